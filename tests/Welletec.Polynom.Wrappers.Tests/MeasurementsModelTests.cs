using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Export;

namespace Welletec.Polynom.Wrappers.Tests;

/// <summary>
/// The measurement wrappers over their data, as the tickets factory (066, not built yet) makes them.
/// </summary>
internal sealed class MeasurementsFactory(ObjectCache<CoreObjectIdentifier, IModelObject> cache, ISubscriptionsManager subscriptions) : IMeasurementsModelFactory
{
    public MeasurementsModelRegistry Registry { get; set; }

    public IModelObject Create(ICoreObject coreObject) => coreObject switch
    {
        IMeasureEntityData entity => CreateMeasureEntity(entity),
        IMeasureUnitData unit => CreateMeasureUnit(unit),
        IMeasureManagerData manager => CreateMeasureManager(manager),
        _ => null,
    };

    public IMeasureEntity CreateMeasureEntity(IMeasureEntityData data) => Ensure(data, () => new MeasureEntity(data, Registry, subscriptions, null));

    public IMeasureUnit CreateMeasureUnit(IMeasureUnitData data) => Ensure(data, () => new MeasureUnit(data, Registry, subscriptions, null));

    public IMeasureManager CreateMeasureManager(IMeasureManagerData data) => Ensure(data, () => new MeasureManager(data, Registry, subscriptions));

    public IMeasurementExportWriter CreateMeasurementExportSystem() => new MeasurementExportWriter(Registry);

    public void FreeObjects() => cache.ClearHardReferences();

    public void Dispose() { }

    private T Ensure<T>(ICoreObject data, Func<T> create) where T : class, IModelObject =>
        CommonModelFunctions.Get<T>((Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier)data, cache) ?? CommonModelFunctions.Add(data, create, cache);
}

public class MeasurementsModelTests
{
    private static MeasurementsModelRegistry Open(Registries registries)
    {
        var factory = new MeasurementsFactory(registries.Cache, registries.Space.SubscriptionsManager);
        factory.Registry = new MeasurementsModelRegistry(factory, registries.Space.CoreObjectManager, registries.Common);
        registries.Members.Init(factory.Registry);
        return factory.Registry;
    }

    [Fact]
    public void The_measurements_model_deploys_its_measures_and_units()
    {
        using var storage = new Storage();
        var writer = new Registries(storage);
        using (writer.Space)
        using (var transaction = writer.Space.BeginTransaction())
        {
            Open(writer).Deploy();
            transaction.Commit();
        }

        var reader = new Registries(storage);
        using (reader.Space)
        {
            var registry = Open(reader);
            var size = registry.GetMeasureEntity(MeasurementsModelDeployer.MeasureEntitySizeId);
            Assert.Equal("байт", size.BasicUnit.Designation);
            Assert.Contains(size.Units, unit => unit.CodeOkei == "256" && unit.ToBasicFactor == 1024);
            Assert.NotNull(registry.DimensionlessMeasureEntity);
            Assert.True(registry.AllMeasureUnits.Count() > size.Units.Count());
        }
    }
}
