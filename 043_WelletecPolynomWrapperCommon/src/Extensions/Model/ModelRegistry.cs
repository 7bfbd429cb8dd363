/*
 * Lets callers work with model objects instead of raw core objects. Most methods hand the request
 * to _objectManager and pass each core object it returns through ModelObjectsFactory.Create.
 * Lookups by type id, identifier, class and role all take this path. GetDataObject,
 * CreateSearchQuery and FetchAttributes return or act on the core layer directly.
 * GetAbleToHaveIdObject finds an object by Guid among implementing classes, first through each
 * class's Id index and then through a persistent-storage query.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    public abstract class ModelRegistry : IModelRegistry
    {
        /// <summary>
        /// Shared with derived classes; every lookup here goes through this manager.
        /// </summary>
        protected readonly ICoreObjectManager _objectManager;

        protected ModelRegistry(IModelObjectsFactory modelObjectsFactory, ICoreObjectManager objectManager)
        {
            _objectManager = objectManager;

            ModelObjectsFactory = modelObjectsFactory;
        }

        public IModelObjectsFactory ModelObjectsFactory { get; }

        public IModelObject GetObject(short typeId, int objectId)
        {
            return ModelObjectsFactory.Create(_objectManager.GetObject(typeId, objectId));
        }

        public IModelObject GetObject(CoreObjectIdentifier identifier)
        {
            return ModelObjectsFactory.Create(_objectManager.GetObject(identifier));
        }

        public Type GetDataTypeByTypeId(short typeId)
        {
            Type dataType;
            // Resolves in two steps: the type id to its run-time class, then that class to its
            // data type.
            _objectManager.ModelManager.TryGetClass(typeId, out var @class);
            _objectManager.ModelManager.TryGetType(@class, out dataType);
            return dataType;
        }

        public IAbleToHaveId GetAbleToHaveIdObject(Guid id, IEnumerable<IRunTimeClass> implementors)
        {
            // An empty Guid returns null at once, before any index or storage search runs.
            if (id == Guid.Empty) return null;

            // Both search stages read this bag, and the using disposes it when the method returns.
            using var implementorsBag = implementors.ToManagedBag();

            // Первый этап - пробуем быстрый поиск по индексу Id для таблицы каждого объекта-реализации
            foreach (var runTimeClass in implementorsBag)
            {
                // Takes each class's index on the Id attribute member, so the Guid is matched
                // through that index rather than a table scan.
                var runTimeIndex = runTimeClass.GetIndex(runTimeClass.GetValidRunTimeClassifierMember(IAbleToHaveIdDataProxy.AttributeId));

                foreach (var implObject in _objectManager.FindByIndex(runTimeIndex, new object[] { id }))
                {
                    // The first hit the factory wraps to a non-null object ends the search; a null
                    // moves on to the next hit, then to the next class.
                    var result = (IAbleToHaveId)ModelObjectsFactory.Create(_objectManager.GetObject(implObject));
                    if (result != null)
                        return result;
                }
            }

            // Второй этап - пробуем более долгий поиск, если не нашлось в индексе
            using var persistentImplementors = implementorsBag.Where(t => t.IsPersistent && !t.IsAbstract).ToManagedBag();
            // Рассчитываем все наследники объекта из персистентного хранилища поли-запросом
            switch (persistentImplementors.Count)
            {
                // With no persistent, non-abstract implementor, storage cannot hold a match, and
                // the index stage has already found nothing, so the result is null.
                case 0:
                    return null;
                case 1:
                    // Только один наследник - поиск в базе одного типа: быстрее чем поли-запрос
                    var runTimeClass = persistentImplementors.First();
                    var search = _objectManager.CreateSearchQuery(runTimeClass);
                    search.Where(runTimeClass.ClassifierType, "Id", ComparisonMethod.EqualTo, id);
                    // Only the first matching record is used; with none, the method returns null.
                    var objectData = search.Execute<IAbleToHaveIdData>().FirstOrDefault();
                    return objectData != null ? (IAbleToHaveId)ModelObjectsFactory.Create(objectData) : null;
                default:
                    // Несколько возможных наследников - поиск в базе с помощью поли-запроса
                    runTimeClass = persistentImplementors.First();
                    search = _objectManager.CreateSearchQuery(runTimeClass);
                    search.Where(runTimeClass.ClassifierType, "Id", ComparisonMethod.EqualTo, id);

                    // Выполняем поли-запрос
                    foreach (var implementor in persistentImplementors.Skip(1))
                    {
                        var impSearch = _objectManager.CreateSearchQuery(implementor);
                        impSearch.Where(implementor.ClassifierType, "Id", ComparisonMethod.EqualTo, id);
                        search = search.UnionWith(impSearch);
                    }

                    // An empty identifier here means no class matched, so the method returns null;
                    // otherwise the object is loaded and wrapped.
                    var objectIdentifier = search.Execute().FirstOrDefault();

                    return objectIdentifier.IsEmpty
                        ? null
                        : (IAbleToHaveId)ModelObjectsFactory.Create(_objectManager.GetObject(objectIdentifier));
            }
        }

        public ICoreObject GetDataObject(CoreObjectIdentifier identifier)
        {
            return _objectManager.GetObject(identifier);
        }

        public IEnumerable<IModelObject> GetObjectCollection(IRunTimeClass @class, DataObjectLoadType loadType)
        {
            // ToList loads the whole collection from the manager right away. Wrapping and the
            // IsAlive filter then run lazily, on each enumeration of the result.
            return _objectManager.GetObjectCollection(@class, loadType).ToList().Select(ModelObjectsFactory.Create)
                .Where(o => o.IsAlive);
        }

        public IList<IModelObject> GetObjects(IEnumerable<CoreObjectIdentifier> itemsIdentifiers, DataObjectLoadType loadType)
        {
            // Unlike GetObjectCollection, nothing is filtered by IsAlive: every returned core
            // object is wrapped, and the list is built eagerly.
            return _objectManager.GetObjects(itemsIdentifiers, loadType).Select(ModelObjectsFactory.Create).ToList();
        }

        public FetchedData FetchByRoleAndGetFetchedData(IEnumerable<IModelObject> sourceObjects,
            IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.WithAttributes)
        {
            // Unwraps each model object to its Data for the role fetch, then returns the manager's
            // fetched data unchanged.
            return _objectManager.FetchByRole(sourceObjects.Select(o => o.Data), role, loadType);
        }

        public Dictionary<IModelObject, IEnumerable<IModelObject>> FetchManyEndRoleObjects(
            IEnumerable<IModelObject> sourceObjects, IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.WithAttributes)
        {
            var storageResult =
                _objectManager.FetchManyEndRoleObjects<ICoreObject>(sourceObjects.Select(o => o.Data), role, loadType);
            // Keys become model objects through GetObject. Each value sequence is wrapped lazily,
            // only when it is enumerated.
            return storageResult.ToDictionary(pair => GetObject(pair.Key),
                pair => pair.Value.Select(ModelObjectsFactory.Create));
        }

        public Dictionary<IModelObject, IModelObject> FetchOneEndRoleObjects(IEnumerable<IModelObject> sourceObjects, IRunTimeRole role,
            DataObjectLoadType loadType = DataObjectLoadType.WithAttributes)
        {
            var storageResult =
                _objectManager.FetchOneEndRoleObjects<ICoreObject>(sourceObjects.Select(o => o.Data), role, loadType);
            // Each key and its single related core object are both wrapped eagerly as the
            // dictionary is built.
            return storageResult.ToDictionary(pair => GetObject(pair.Key), pair => ModelObjectsFactory.Create(pair.Value));
        }

        /// <summary>
        /// Defaults to loading identifiers only, whereas the fetch methods above default to
        /// WithAttributes.
        /// </summary>
        public IList<IModelObject> GetObjects(IModelObject modelObject,
            IRunTimeRole role,
            DataObjectLoadType loadType = DataObjectLoadType.LoadIdentifiers)
        {
            return _objectManager.GetObjects(modelObject.Data, role, loadType).Select(ModelObjectsFactory.Create).ToList();
        }

        public ISearchQuery CreateSearchQuery(IRunTimeClass @class)
        {
            return _objectManager.CreateSearchQuery(@class);
        }

        public void FreeObjects()
        {
            // Frees the factory's model objects first, then the manager's core objects.
            ModelObjectsFactory.FreeObjects();
            _objectManager.FreeObjects();
        }

        public void FetchAttributes(IEnumerable<ICoreObject> objects, 
            IReadOnlyCollection<IRunTimeAttribute> attributes)
        {
            _objectManager.FetchAttributes(objects, attributes);
        }
    }
}
