/*
 * Stored record of a table: its UseTable flag and its collection of pair records.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Storage
{
    public interface ISimilarCharactersTableData : ICoreObject
    {
        bool UseTable { get; set; }

        ICoreObjectWrapperCollection<ISimilarCharactersData> AllSimilarCharacters { get; }
    }
}
