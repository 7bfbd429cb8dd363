namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using Welletec.Polynom.Common.Cache;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Numerators;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.StringAttributes;

    /// <summary>
    /// Фабрика моделей.
    /// </summary>
    /// <remarks>
    /// Предполагается, что данный класс будет использоваться силами
    /// модельного реестра, создавая объекты разных типов определённым способом
    /// (например, только строковых атрибутов) и помещая их в кэш (механизмом
    /// подписки).
    /// </remarks>
    [SuppressMessage("ReSharper", "RedundantTypeArgumentsOfMethod")]
    public class CommonModelFactory: ICommonModelFactory
    {
        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        /// <param name="cache">Кэш объектов.</param>
        /// <param name="subscriptionsManager">Механизм работы с подпиской.</param>
        public CommonModelFactory(IObjectCache<CoreObjectIdentifier, IModelObject> cache,
            ISubscriptionsManager subscriptionsManager)
        {
            // The factory takes ownership of the cache and disposes it in Dispose.
            _cache = cache;
            _subscriptionsManager = subscriptionsManager;
        }

        /// <inheritdoc />
        public void Init(ICommonModelRegistry registry)
        {
            // Must be called before creating any objects; the string attribute, subscription,
            // numerator, owner and location wrappers receive the registry as it stands at the time
            // of the call, null if Init has not yet been called.
            _commonModelRegistry = registry;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Repeated Dispose calls are ignored, so the cache is disposed once.
            if (_isDisposed)
            {
                return;
            }

            _cache.Dispose();
            _isDisposed = true;
        }

        /// <inheritdoc />
        public IModelObject Create(ICoreObject coreObject)
        {
            // Only these three data kinds produce model objects; any other core object, and null,
            // yield null.
            switch (coreObject)
            {
                case IStringAttributeData stringAttributeData:
                    return CreateStringAttribute(stringAttributeData);
                case IPersistentSubscriptionData persistentSubscriptionData:
                    return CreatePersistentSubscription(persistentSubscriptionData);
                case INumeratorData numeratorData:
                    return CreateNumerator(numeratorData);
            }

            return null;
        }

        /// <inheritdoc />
        public void FreeObjects()
        {
            // Releases only hard references; cached objects still referenced elsewhere stay
            // reachable through the cache.
            _cache.ClearHardReferences();
        }

        /// <inheritdoc />
        public IStringAttribute CreateStringAttribute(IStringAttributeData data)
        {
            // Reuses the cached wrapper for the same identifier, so repeated calls with one record
            // return one instance; a new wrapper is built only on a cache miss or after a
            // disconnected entry is evicted.
            return
                Get<IStringAttribute>(data) ??
                Add<StringAttribute, IStringAttributeData>(data,
                    () => new StringAttribute(data, _commonModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc />
        public IPersistentSubscription CreatePersistentSubscription(IPersistentSubscriptionData data)
        {
            return
                Get<IPersistentSubscription>(data) ??
                Add<PersistentSubscription, IPersistentSubscriptionData>(data,
                    () => new PersistentSubscription(data, _commonModelRegistry, _subscriptionsManager));
        }

        /// <inheritdoc />
        public INumerator CreateNumerator(INumeratorData data)
        {
            // The numerator constructor takes the subscriptions manager before the registry, the
            // reverse of the other two wrappers.
            return
                Get<INumerator>(data) ??
                Add<Numerator, INumeratorData>(data,
                    () => new Numerator(data, _subscriptionsManager, _commonModelRegistry));
        }

        /// <inheritdoc />
        public IPersistentPublisherBehavior CreatePersistentPublisherBehavior(IPersistentPublisher publisher)
        {
            // Behaviour objects are not cached; each call returns a new instance.
            return new PersistentPublisherBehavior(publisher);
        }

        /// <inheritdoc />
        public IStringAttributeOwnerBehavior CreateStringAttributeOwnerBehavior(IStringAttributeOwner owner)
        {
            return new StringAttributeOwnerBehavior(owner, _commonModelRegistry);
        }

        /// <inheritdoc />      
        public ICodeableApiObjectBehavior CreateAbleToHaveCodeBehavior(ICodeableApiObject codeableApiObject)
        {
            return new CodeableApiObjectBehavior(codeableApiObject);
        }

        /// <inheritdoc />
        public IAbsoluteCodeableApiObjectBehavior CreateAbleToHaveAbsoluteCodeBehavior()
        {
            return new AbsoluteCodeableApiObjectBehavior();
        }

        /// <inheritdoc />
        public ILocateableApiObjectBehavior CreateLocateableApiObjectBehavior(ILocateableApiObject locateableApiObject)
        {
            return new LocateableApiObjectBehavior(locateableApiObject, _commonModelRegistry);
        }

        /// <summary>
        /// Получить модельный объект с указанным идентификатором, если он есть в кэше
        /// </summary>
        /// <typeparam name="TModel">Тип искомого модельного объекта</typeparam>
        /// <param name="data">Объект, идентифицирующий искомый модельный объект</param>
        /// <returns>Модельный объект</returns>
        private TModel Get<TModel>(ICoreObject data) where TModel: IModelObject
        {
            // Also evicts the entry when its data is disconnected, so the caller then builds a
            // fresh wrapper.
            return CommonModelFunctions.Get<TModel>((IObjectIdentifier)data, _cache);
        }

        /// <summary>
        /// Добавить модельный объект в кэш
        /// </summary>
        /// <typeparam name="TModel">Тип модельного объекта</typeparam>
        /// <typeparam name="TData">Тип объекта данных (обёртывается модельный объект)</typeparam>
        /// <param name="data">Объект данных</param>
        /// <param name="creationFunc">Метод, создающий модельный объект</param>
        /// <returns>Созданный и помещённый в кэш модельный объект</returns>
        private TModel Add<TModel, TData>(TData data,
            Func<TModel> creationFunc) where TModel : IModelObject where TData : ICoreObject
        {
            return CommonModelFunctions.Add<TModel, TData>(data, creationFunc, _cache);
        }

        /// <summary>
        /// Кэш объектов.
        /// </summary>
        private readonly IObjectCache<CoreObjectIdentifier, IModelObject> _cache;

        /// <summary>
        /// Реестр модельных объектов.
        /// </summary>
        private ICommonModelRegistry _commonModelRegistry;

        /// <summary>
        /// Механизм работы с подпиской.
        /// </summary>
        private readonly ISubscriptionsManager _subscriptionsManager;

        /// <summary>
        /// Был ли объекта объект освобождён.
        /// </summary>
        private bool _isDisposed;
    }
}
