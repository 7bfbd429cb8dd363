using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using TestStorage = Welletec.Polynom.Wrappers.Tests.Storage;
using Xunit;
using PropertyDefinitionType = Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType;

namespace Welletec.Polynom.Wrapper.Properties.Tests;

/// <summary> What an element keeps when a value proxy is assigned to it. </summary>
public class ValueAssignmentTests
{
    [Fact]
    public void A_yes_no_list_value_keeps_the_assigned_item_among_items_with_the_same_flag()
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var common = registry.CommonModelRegistry;
        var definitions = registry.PropertyDefinitionsPackageRegistry;
        var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Checks");
        var coated = (IEnumBoolPropertyDefinition)definitions.CreatePropertyDefinition(node, PropertyDefinitionType.EnumBool, "Coated", "COATED");
        coated.AddItem(true, "zinc");
        var painted = coated.AddItem(true, "paint");
        coated.AddItem(false, "bare");
        var references = registry.StandardReferencesPackageRegistry;
        var element = references.CreateElement(references.CreateGroup(references.CreateCatalog(references.CreateReference("Parts"), "Main"), "Bolts"), "M8", 0);

        element.AssignPropertyValue(coated, null, new EnumPropertyValueBoolProxy(painted, common));

        var item = ((EnumPropertyValueBoolProxy)element.GetPropertyValue("COATED").ToProxy()).Item;
        Assert.Equal((true, "paint"), (item.Value, item.Description));
    }

    [Fact]
    public void A_table_value_with_a_row_id_given_twice_is_refused()
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var common = registry.CommonModelRegistry;
        var definitions = registry.PropertyDefinitionsPackageRegistry;
        var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Drawings");
        var sheet = definitions.CreateStringPropertyDefinition(node, "Sheet", "SHEET");
        var sheets = definitions.CreatePropDefTable(node, "Sheets", "SHEETS");
        sheets.CreatePropertySource(sheet);
        var references = registry.StandardReferencesPackageRegistry;
        var element = references.CreateElement(references.CreateGroup(references.CreateCatalog(references.CreateReference("Parts"), "Main"), "Bolts"), "M8", 0);

        // Row id 0 marks a new row and may repeat; any other id names one row.
        Assert.Throws<PropertyException>(() => element.AssignPropertyValue(sheets, null, new TablePropertyValueProxy(
            [[new StringPropertyValueProxy("A1", common)], [new StringPropertyValueProxy("A2", common)]], common, null, [7, 7])));
    }
}
