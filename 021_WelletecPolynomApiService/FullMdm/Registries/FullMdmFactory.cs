using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Api;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.FullMdm.Base;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// Makes the in-process API objects of one session: each wrapper object is shown through the
    /// API interface of its name (see <see cref="ApiObjectProxy"/>) under the identifier the
    /// session's mapper gives it, and kept in the session's cache, so one wrapper gives one API
    /// object.
    /// </summary>
    internal sealed class FullMdmFactory : IFullMdmFactory
    {
        private static readonly MethodInfo CreateCollectionMethod =
            typeof(FullMdmFactory).GetMethod(nameof(CreateTypedCollection), BindingFlags.NonPublic | BindingFlags.Instance)!;

        private readonly ISubscriptionsManager _subscriptionsManager;
        private readonly FullMdmRegistry _registry;
        private readonly IObjectIdMapper _objectIdMapper;
        private readonly ObjectCache<ApiObjectIdentifier, IApiObject> _cache;

        public FullMdmFactory(ISubscriptionsManager subscriptionsManager, FullMdmRegistry registry, IObjectIdMapper objectIdMapper,
            ObjectCache<ApiObjectIdentifier, IApiObject> cache)
        {
            _subscriptionsManager = subscriptionsManager;
            _registry = registry;
            _objectIdMapper = objectIdMapper;
            _cache = cache;
        }

        internal FullMdmRegistry Registry => _registry;

        public Func<bool> GetCheckLinkScopesFunc { get; set; } = () => true;

        public Func<ICheckProtectionCallback> CheckProtectionCallbackFunc { get; set; } = () => null!;

        public IApiObject Create(object wrapper) => Create(wrapper, typeof(IApiObject));

        /// <summary>
        /// The API object for a wrapper, shown through an API interface assignable to the
        /// requested one. An API object passed in is returned as it is.
        /// </summary>
        public IApiObject Create(object wrapper, Type requested)
        {
            ArgumentNullException.ThrowIfNull(wrapper);
            if (wrapper is IApiObject apiObject)
                return apiObject;

            var apiInterface = ApiTypes.GetApiInterface(wrapper.GetType(), requested)
                               ?? throw new NotSupportedException($"No API interface shows {wrapper.GetType().FullName} as {requested.Name}.");
            var identifier = _objectIdMapper.GetFullMdmApiObjectIdentifier(wrapper);
            return _cache.GetOrCreate(identifier, () => NewApiObject(wrapper, apiInterface, identifier));
        }

        /// <summary>
        /// False for a wrapper object whose engine class the API has no object type for.
        /// </summary>
        internal bool HasApiType(object wrapper) =>
            wrapper is not Welletec.Polynom.Engine.Common.Interfaces.IIdentificable identificable || _objectIdMapper.IsMapped(identificable.TypeId);

        private IApiObject NewApiObject(object wrapper, Type apiInterface, ApiObjectIdentifier identifier)
        {
            var apiObject = (ApiObjectProxy)DispatchProxy.Create(ApiTypes.GetProxyInterface(wrapper.GetType(), apiInterface), typeof(ApiObjectProxy));
            apiObject.Init(this, wrapper, apiInterface, identifier);
            return (IApiObject)apiObject;
        }

        public ISessionObjects CreateSessionObjects(ApiObjectIdentifier identifier)
        {
            // The registry's identifier stands for its session objects on the client.
            identifier = ApiObjectIdentifier.Create(identifier.ObjectId, (int)ObjectType.SessionObjects);
            var sessionObjects = (ISessionObjects)NewApiObject(new SessionObjectsSource(_registry), typeof(ISessionObjects), identifier);
            _cache.Set(identifier, sessionObjects);
            return sessionObjects;
        }

        public ISession CreateSession(ApiObjectIdentifier identifier, Guid sessionId)
        {
            var session = (ISession)NewApiObject(new SessionSource(_registry, sessionId), typeof(ISession), identifier);
            _cache.Set(identifier, session);
            return session;
        }

        public IProperty CreateProperty(object wrapperProperty) => (IProperty)Create(wrapperProperty, typeof(IProperty));

        public ITableRow CreateTableRow(object wrapperTableRow) => (ITableRow)Create(wrapperTableRow, typeof(ITableRow));

        public ITableCellValue CreateTableCellValue(object wrapperTableCellValue) =>
            (ITableCellValue)Create(wrapperTableCellValue, typeof(ITableCellValue));

        public IPropertyValueData CreatePropertyValueData(PropertyValueProxy proxy, bool hasValue, int hash, Guid signature)
        {
            // The proxy was made from the client's value together with its hash; a value the
            // client did not send stays the null value of its definition's type.
            var valueData = (ApiObjectProxy)DispatchProxy.Create(typeof(IPropertyValueData), typeof(ApiObjectProxy));
            valueData.Init(this, proxy, typeof(IPropertyValueData), _objectIdMapper.GetFullMdmApiObjectIdentifier(proxy));
            return (IPropertyValueData)valueData;
        }

        /// <summary>
        /// An API collection over a wrapper collection, its items shown as API objects.
        /// </summary>
        internal object CreateCollection(object wrapperCollection, Type itemType, IEnumerable<object?> items) =>
            CreateCollectionMethod.MakeGenericMethod(itemType).Invoke(this, new[] { wrapperCollection, items })!;

        private ApiReadOnlyCollection<T> CreateTypedCollection<T>(object wrapperCollection, IEnumerable<object?> items) where T : IApiObject =>
            new(wrapperCollection, _objectIdMapper.GetFullMdmApiObjectIdentifier(wrapperCollection), () => items.Cast<T>());

        /// <summary>
        /// Why the wrapper refuses changes, as the wrapper tells it; null when it does not.
        /// </summary>
        internal string? GetProtectionMessage(object wrapper) =>
            wrapper.GetType().GetMethod("GetProtectionMessage", Type.EmptyTypes)?.Invoke(wrapper, null) as string;

        public void Dispose()
        {
            _cache.Dispose();
        }
    }
}
