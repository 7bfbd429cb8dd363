/*
 * Factory that wraps each kind of data record in its model object: storage options, data patches,
 * single similar-character pairs and whole tables. Being IDisposable, it is released through
 * Dispose.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;
using System;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model
{
    public interface IStorageModelFactory : IModelObjectsFactory, IDisposable
    {
        public IStorage CreateOptions(IStorageData data);

        public IDataPatch CreateDataPatch(IDataPatchData data);

        public ISimilarCharacters CreateSimilarCharacters(ISimilarCharactersData data);

        public ISimilarCharactersTable CreateSimilarCharactersTable(ISimilarCharactersTableData data);
    }
}
