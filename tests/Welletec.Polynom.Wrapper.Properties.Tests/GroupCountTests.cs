using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using TestStorage = Welletec.Polynom.Wrappers.Tests.Storage;
using Xunit;

namespace Welletec.Polynom.Wrapper.Properties.Tests;

/// <summary> A group's count over its scope unions queries that join tables under aliases. </summary>
public class GroupCountTests
{
    [Fact]
    public void A_group_counts_its_element_and_the_table_rows_of_its_scope()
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
        var group = references.CreateGroup(references.CreateCatalog(references.CreateReference("Parts"), "Main"), "Bolts");
        var element = group.CreateElement("M8", 0);
        element.AssignPropertyValue(sheets, null, new TablePropertyValueProxy([[new StringPropertyValueProxy("A1", common)]], common, null, null));
        group.AssignPropertyValue(sheets, null, new TablePropertyValueProxy([[new StringPropertyValueProxy("B1", common)]], common, null, null));
        transaction.Commit();

        Assert.Equal(1, group.GetCount<IElement>(new ScopeTemporaryCacheInformation()));
        // The group's own row is out of its scope (only its child groups' rows are in): the element's row counts.
        Assert.Equal(1, group.GetCount<TablePropertyRow>(new ScopeTemporaryCacheInformation()));
    }
}
