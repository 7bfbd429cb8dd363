/*
 * One deletable pair mapping a source character to a similar one, backed by
 * ISimilarCharactersData.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters
{
    public interface ISimilarCharacters : IModelObject, IDeleteable
    {
        ISimilarCharactersData Data { get; }

        char SourceSymbol { get; set; }

        char SimilarSymbol { get; set; }
    }
}
