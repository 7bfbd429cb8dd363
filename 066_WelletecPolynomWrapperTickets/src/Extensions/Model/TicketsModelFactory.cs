/*
 * Keeps the services a tickets model factory works with: the constructor takes them, and Init
 * binds the model registry in a second step. Until Init runs, both registry fields are null.
 * Dispose empties the object cache and disposes the common model factory.
 */
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using System;
using System.Collections.Generic;
using systemToolsShared = Welletec.Polynom.Common;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    public partial class TicketsModelFactory : ITicketsModelFactory
    {
        readonly IObjectCache<CoreObjectIdentifier, IModelObject> _cache;
        readonly ISubscriptionsManager _subscriptionsManager;
        readonly IAccessControlManager _accessControlManager;
        readonly IDatabaseTools _databaseTools;
        /// <summary>
        /// Starts empty and belongs to this instance, unlike the injected cache.
        /// </summary>
        readonly Dictionary<Guid, CoreObjectIdentifier> _objectsByIds = new Dictionary<Guid, CoreObjectIdentifier>();
        readonly systemToolsShared.IRtfTools _rtfTools;
        readonly ISubscribersFactory _subscribersFactory;
        readonly ICommonModelFactory _commonModelFactory;
        readonly Func<bool> _getCheckLinkScopesFunc;
        ITicketsModelRegistry _registry;
        IPropertiesModelRegistry _propertiesModelRegistry;

        public TicketsModelFactory(ICommonModelFactory commonModelFactory,
            ISubscriptionsManager subscriptionsManager,
            IObjectCache<CoreObjectIdentifier, IModelObject> cache,
            systemToolsShared.IRtfTools rtfTools,
            IDatabaseTools databaseTools,
            ISubscribersFactory subscribersFactory,
            IAccessControlManager accessControlManager,
            Func<bool> getCheckLinkScopesFunc)
        {
            this._subscriptionsManager = subscriptionsManager;
            this._cache = cache;
            this._commonModelFactory = commonModelFactory;
            this._rtfTools = rtfTools;
            this._databaseTools = databaseTools;
            this._subscribersFactory = subscribersFactory;
            this._accessControlManager = accessControlManager;
            // A null delegate is replaced by one that returns false, so the field can be invoked
            // without a null check.
            this._getCheckLinkScopesFunc = getCheckLinkScopesFunc ?? (() => false);
        }

        public void Init(ITicketsModelRegistry registry)
        {
            this._registry = registry;
            // The properties registry is read once here, so later changes to
            // registry.PropertiesModelRegistry are not picked up. A null registry throws at this
            // line, after _registry has already been set to null.
            this._propertiesModelRegistry = registry.PropertiesModelRegistry;
        }

        public void Dispose()
        {
            // The cache is only cleared, not disposed. It is emptied before the common factory is
            // disposed.
            this._cache.Clear();
            this._commonModelFactory.Dispose();
        }
    }
}
