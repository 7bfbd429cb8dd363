/*
 * Stored record of one pair. It keeps the symbols as strings, whereas ISimilarCharacters exposes
 * char, and it links back to its table.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Storage
{
    public interface ISimilarCharactersData : ICoreObject
    {
        string SimilarSymbol { get; set; }

        string SourceSymbol { get; set; }

        ISimilarCharactersTableData SimilarCharactersTable { get; set; }
    }
}
