using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters;

namespace Welletec.Polynom.Wrapper.Storage.Extensions.Model
{
    /// <summary>
    /// Creates the storage wrappers, one per stored object (kept in the cache).
    /// </summary>
    public class StorageModelFactory : IStorageModelFactory
    {
        private readonly IObjectCache<CoreObjectIdentifier, IModelObject> _cache;
        private readonly ISubscriptionsManager _subscriptionsManager;
        private IStorageModelRegistry _registry;
        private bool _isDisposed;

        public StorageModelFactory(IObjectCache<CoreObjectIdentifier, IModelObject> cache, ISubscriptionsManager subscriptionsManager)
        {
            _cache = cache;
            _subscriptionsManager = subscriptionsManager;
        }

        /// <summary>
        /// Must be called before any wrapper is created.
        /// </summary>
        public void Init(IStorageModelRegistry registry)
        {
            _registry = registry;
        }

        public IModelObject Create(ICoreObject coreObject)
        {
            switch (coreObject)
            {
                case IStorageData storageData:
                    return CreateOptions(storageData);
                case IDataPatchData dataPatchData:
                    return CreateDataPatch(dataPatchData);
                case ISimilarCharactersData similarCharactersData:
                    return CreateSimilarCharacters(similarCharactersData);
                case ISimilarCharactersTableData similarCharactersTableData:
                    return CreateSimilarCharactersTable(similarCharactersTableData);
            }

            return null;
        }

        public IStorage CreateOptions(IStorageData data) =>
            Get<IStorage>(data) ?? Add<Storage, IStorageData>(data,
                () => new Storage(data, _registry, data.ObjectManager.AccessControlManager, _subscriptionsManager));

        public IDataPatch CreateDataPatch(IDataPatchData data) =>
            Get<IDataPatch>(data) ?? Add<DataPatch, IDataPatchData>(data,
                () => new DataPatch(data, _registry, _subscriptionsManager));

        public ISimilarCharacters CreateSimilarCharacters(ISimilarCharactersData data) =>
            Get<ISimilarCharacters>(data) ?? Add<Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters.SimilarCharacters, ISimilarCharactersData>(data,
                () => new Welletec.Polynom.Wrapper.Storage.Extensions.Model.SimilarCharacters.SimilarCharacters(data, _registry, _subscriptionsManager));

        public ISimilarCharactersTable CreateSimilarCharactersTable(ISimilarCharactersTableData data) =>
            Get<ISimilarCharactersTable>(data) ?? Add<SimilarCharactersTable, ISimilarCharactersTableData>(data,
                () => new SimilarCharactersTable(data, _registry, _subscriptionsManager));

        public void FreeObjects()
        {
            _cache.ClearHardReferences();
        }

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _cache.Dispose();
            _isDisposed = true;
        }

        private TModel Get<TModel>(ICoreObject data) where TModel : IModelObject =>
            CommonModelFunctions.Get<TModel>((IObjectIdentifier)data, _cache);

        private TModel Add<TModel, TData>(TData data, Func<TModel> creationFunc) where TModel : IModelObject where TData : ICoreObject =>
            CommonModelFunctions.Add<TModel, TData>(data, creationFunc, _cache);
    }
}
