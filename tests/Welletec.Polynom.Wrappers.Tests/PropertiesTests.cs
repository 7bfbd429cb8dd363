using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrappers.Tests;

public class PropertiesTests
{
    [Fact]
    public void An_element_keeps_two_property_values()
    {
        using var storage = new Storage();
        Guid elementId;
        using (var space = SecurityTests.OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            var registry = tickets.PropertiesModelRegistry;
            registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
            var definitions = registry.PropertyDefinitionsPackageRegistry;
            var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Fasteners");
            var designation = definitions.CreateStringPropertyDefinition(node, "Designation", "DESIGNATION");
            var length = definitions.CreatePropertyDefinition(node, Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType.Integer, "Length", "LENGTH");

            var references = registry.StandardReferencesPackageRegistry;
            var catalog = references.CreateCatalog(references.CreateReference("Parts"), "Main");
            var group = references.CreateGroup(catalog, "Bolts");
            var element = references.CreateElement(group, "M8", 0);
            element.AssignPropertyValue(designation, null, new StringPropertyValueProxy("Bolt M8x40", registry.CommonModelRegistry));
            element.AssignPropertyValue(length, null, new IntegerPropertyValueProxy(40, registry.CommonModelRegistry));
            elementId = element.Id;
            transaction.Commit();
        }

        using (var space = SecurityTests.OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var element = tickets.PropertiesModelRegistry.StandardReferencesPackageRegistry.GetClassificationItem(elementId);
            Assert.Equal("Bolt M8x40", ((StringPropertyValueProxy)element.GetPropertyValue("DESIGNATION").ToProxy()).Value);
            Assert.Equal(40, ((IntegerPropertyValueProxy)element.GetPropertyValue("LENGTH").ToProxy()).Value);
        }
    }
}
