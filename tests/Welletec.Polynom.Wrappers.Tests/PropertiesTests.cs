using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using PropertyDefinitionType = Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType;

namespace Welletec.Polynom.Wrappers.Tests;

public class PropertiesTests
{
    [Fact]
    public void An_element_keeps_property_values_of_each_simple_kind()
    {
        using var storage = new Storage();
        Guid elementId, keyValue = Guid.NewGuid();
        Engine.Common.Identificable.CoreObjectIdentifier kilobyte;
        using (var space = SecurityTests.OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            var registry = tickets.PropertiesModelRegistry;
            registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
            var definitions = registry.PropertyDefinitionsPackageRegistry;
            var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Fasteners");
            var designation = definitions.CreateStringPropertyDefinition(node, "Designation", "DESIGNATION");
            var length = definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Integer, "Length", "LENGTH");

            var references = registry.StandardReferencesPackageRegistry;
            var catalog = references.CreateCatalog(references.CreateReference("Parts"), "Main");
            var group = references.CreateGroup(catalog, "Bolts");
            var element = references.CreateElement(group, "M8", 0);
            element.AssignPropertyValue(designation, null, new StringPropertyValueProxy("Bolt M8x40", registry.CommonModelRegistry));
            element.AssignPropertyValue(length, null, new IntegerPropertyValueProxy(40, registry.CommonModelRegistry));
            // Double with a unit (the size measure, kilobytes), boolean, date, enum and guid definitions.
            var size = (IDoublePropertyDefinition)definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Double, "Size", "SIZE");
            size.MeasureEntity = registry.MeasurementsModelRegistry.SizeMeasureEntity;
            kilobyte = size.MeasureEntity.Units.Single(unit => unit.CodeOkei == "256").Identifier;
            var coated = definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Boolean, "Coated", "COATED");
            var issued = definitions.CreateDateTimePropertyDefinition(node, "Issued", "ISSUED");
            var finish = definitions.CreateEnumPropertyDefinition(node, "Finish", "FINISH");
            finish.AddItem("Zinc");
            finish.AddItem("Black");
            var key = definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Guid, "Key", "KEY");
            var common = registry.CommonModelRegistry;
            element.AssignPropertyValue(size, null, new DoublePropertyValueProxy(2.5, common, measureUnitId: kilobyte));
            element.AssignPropertyValue(coated, null, new BooleanPropertyValueProxy(true, common));
            element.AssignPropertyValue(issued, null, new DateTimePropertyValueProxy(new DateTime(2026, 3, 4), false, common));
            element.AssignPropertyValue(finish, null, new EnumPropertyValueProxy(new global::Polynom.Values.EnumItem("Black"), common));
            element.AssignPropertyValue(key, null, new GuidPropertyValueProxy(keyValue, common));
            elementId = element.Id;
            transaction.Commit();
        }

        using (var space = SecurityTests.OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var element = tickets.PropertiesModelRegistry.StandardReferencesPackageRegistry.GetClassificationItem(elementId);
            Assert.Equal("Bolt M8x40", ((StringPropertyValueProxy)element.GetPropertyValue("DESIGNATION").ToProxy()).Value);
            Assert.Equal(40, ((IntegerPropertyValueProxy)element.GetPropertyValue("LENGTH").ToProxy()).Value);
            // 2.5 kilobytes are kept in the basic unit (bytes), with the unit they were given in.
            var size = (IDoublePropertyValue)element.GetPropertyValue("SIZE");
            Assert.Equal((2560d, kilobyte), (size.Value, size.MeasureUnit?.Identifier));
            Assert.True(((BooleanPropertyValueProxy)element.GetPropertyValue("COATED").ToProxy()).Value);
            Assert.Equal(new DateTime(2026, 3, 4), ((DateTimePropertyValueProxy)element.GetPropertyValue("ISSUED").ToProxy()).Value);
            Assert.Equal("Black", ((EnumPropertyValueProxy)element.GetPropertyValue("FINISH").ToProxy()).Item.Value);
            Assert.Equal(keyValue, ((GuidPropertyValueProxy)element.GetPropertyValue("KEY").ToProxy()).Value);
        }
    }
}
