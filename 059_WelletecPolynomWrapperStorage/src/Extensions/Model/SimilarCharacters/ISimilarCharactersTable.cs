/*
 * Set of source-to-similar character pairs: Values is the lookup keyed by source,
 * SimilarCharactersItems holds the pair objects, and UseTable is a switch.
 */
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters
{
    public interface ISimilarCharactersTable : IModelObject
    {
        ISimilarCharactersTableData Data { get; }

        IReadOnlyDictionary<char, char> Values { get; }

        bool UseTable { get; set; }

        IModelCollection<ISimilarCharacters> SimilarCharactersItems { get; }

        void AddSimilarCharacters(char source, char similar);

        void DeleteSimilarCharacters(char source);
    }
}
