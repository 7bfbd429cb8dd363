using System.Xml.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Deployment.Import;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrappers.Tests;

public class MeasurementsModelTests
{
    /// <summary> The measurements registry as the tickets registry joins it, over a space of the storage. </summary>
    private static T With<T>(Storage storage, Func<IMeasurementsModelRegistry, T> act, bool commit = false)
    {
        using var space = SecurityTests.OpenSpace(storage);
        using var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.BeginTransaction();
        var result = act(registry.PropertiesModelRegistry.MeasurementsModelRegistry);
        if (commit)
            transaction.Commit();
        return result;
    }

    [Fact]
    public void The_measurements_model_deploys_its_measures_and_units()
    {
        // A new storage runs the model deployers (MeasurementsModelDeployer among them).
        using var storage = new Storage();
        With(storage, registry =>
        {
            var size = registry.GetMeasureEntity(MeasurementsModelDeployer.MeasureEntitySizeId);
            Assert.Equal("байт", size.BasicUnit.Designation);
            Assert.Contains(size.Units, unit => unit.CodeOkei == "256" && unit.ToBasicFactor == 1024);
            Assert.NotNull(registry.DimensionlessMeasureEntity);
            Assert.True(registry.AllMeasureUnits.Count() > size.Units.Count());
            return 0;
        });
    }

    [Fact]
    public void A_measure_exported_from_one_storage_imports_into_another()
    {
        using var source = new Storage();
        using var target = new Storage();
        var lengthId = Guid.NewGuid();
        var (xml, table) = With(source, registry =>
        {
            var length = registry.CreateMeasureEntity(lengthId, "Протяжённость");
            length.Code = "VLENGTH";
            length.BasicUnit = length.CreateMeasureUnit(Guid.NewGuid(), "Метр");
            var millimetre = length.CreateMeasureUnit(Guid.NewGuid(), "Миллиметр");
            millimetre.Designation = "мм";
            millimetre.Code = "VMM";
            millimetre.FromBasicFactor = 1000;
            return (new MeasureExportImport(registry).GetXml(), registry.CreateMeasurementExportWriter().ExportMeasurementToXml());
        }, commit: true);
        Assert.Contains("<MNature ID=\"VLENGTH\" Name=\"Протяжённость\"", table);

        // Both storages hold the deployed measures already: the new one alone goes across.
        var document = XDocument.Parse(xml);
        document.Root!.Elements().Where(entity => entity.Attribute("code")!.Value != "VLENGTH").Remove();
        With(target, registry => { new MeasureExportImport(registry).CreateData(document.ToString()); return 0; }, commit: true);
        With(target, registry =>
        {
            var length = registry.GetMeasureEntity(lengthId);
            Assert.Equal("Метр", length.BasicUnit.Name);
            Assert.Equal(2.5, length.Units.Single(unit => unit.Designation == "мм").ConvertToBasicUnit(2500));
            Assert.Equal(2, length.Units.Count());
            return 0;
        });
    }
}
