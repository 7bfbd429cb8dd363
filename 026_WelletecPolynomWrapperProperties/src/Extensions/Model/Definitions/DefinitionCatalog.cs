/*
 * Wraps definition catalog data as a catalog model object that reports its default location and an
 * access right. The right is read from the registry's shared DefinitionsSecurity data. The first
 * call to CalculateRight also subscribes this catalog to changes of that data.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;

using Common.Extensions.Model.Catalogization;
using Common.Extensions.Model.BOSimpleProvider;
using Common.Extensions.Model.Events;
using Common.Extensions.Model;
using Welletec.Polynom.Common.Subscriptions;

/// <summary>
/// Cистема классификации определений.
/// Безразмерный класс для группировки определений.
/// </summary>
public abstract class DefinitionCatalog : BaseCatalog, IDefinitionCatalog
{
    private readonly IPropertiesModelRegistry _registry;
    private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

    protected DefinitionCatalog(IDefinitionCatalogData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        : base(data, registry.CommonModelRegistry, subscriptionsManager)
    {
        _registry = registry;
        _locateableApiObjectBehavior = _registry.CommonModelRegistry.ModelObjectsFactory.CreateLocateableApiObjectBehavior(this);
    }

    public new IDefinitionCatalogData Data => (IDefinitionCatalogData)base.Data;

    public string GetDefaultLocation()
    {
        return _locateableApiObjectBehavior.GetDefaultLocation();
    }

    public Engine.Concurrency.Package.Right? CalculateRight()
    {
        // The subscription is made lazily and once per instance; later calls reuse the provider
        // and only read the current right.
        if (_rightChangedEventProvider == null)
        {
            _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
            _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
        }
        // Returns the right of the shared security data rather than one stored on this catalog, so
        // all catalogs of the same registry report the same value.
        return _registry.DefinitionsSecurity.Data.Right;
    }

    public abstract LocationableObjectInfo LocationableObjectInfo { get; }
    private readonly ILocateableApiObjectBehavior _locateableApiObjectBehavior;
}
