/*
 * Registry for the storage model: it exposes its factory, the common registry, the options object,
 * the similar-character table and all data patches. Patches can be looked up by id or by data
 * record, and created with or without a given id.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model
{
    public interface IStorageModelRegistry : IModelRegistry
    {
        IStorageModelFactory ModelObjectsFactory
        {
            get;
        }

        IModelCollection<IDataPatch> AllDataPatches
        {
            get;
        }

        IStorage StorageOptions
        {
            get;
        }

        ICommonModelRegistry CommonModelRegistry
        {
            get;
        }

        IDataPatch GetDataPatch(Guid id);

        IDataPatch GetDataPatch(IDataPatchData data);

        IDataPatch CreateDataPatch(Guid id);

        IDataPatch CreateDataPatch();

        void Deploy();

        ISimilarCharactersTable SimilarCharactersTable { get; }

        /// <summary>
        /// SimilarCharactersTable.AddSimilarCharacters calls this after its checks; a direct call
        /// does not run those checks.
        /// </summary>
        ISimilarCharacters CreateSimilarCharacters(ISimilarCharactersTable similarCharactersTable, char source, char similar);
    }
}
