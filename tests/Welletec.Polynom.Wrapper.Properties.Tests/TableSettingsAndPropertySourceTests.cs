using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using TestStorage = Welletec.Polynom.Wrappers.Tests.Storage;
using Xunit;
using PropertyDefinitionType = Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType;

namespace Welletec.Polynom.Wrapper.Properties.Tests;

/// <summary> A group's columns follow settings it gets later; a property source keeps following what it points at. </summary>
public class TableSettingsAndPropertySourceTests
{
    [Fact]
    public void A_group_without_settings_shows_the_columns_of_settings_its_catalog_gets_later()
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var definitions = registry.PropertyDefinitionsPackageRegistry;
        var length = definitions.CreatePropertyDefinition(definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Sizes"),
            PropertyDefinitionType.Integer, "Length", "LENGTH");
        var references = registry.StandardReferencesPackageRegistry;
        var catalog = references.CreateCatalog(references.CreateReference("Parts"), "Main");
        var group = references.CreateGroup(catalog, "Bolts");
        catalog.TableSettings.AddTableColumnDefinition(length);
        var catalogSettings = catalog.TableSettingsStorable;
        group.TableSettingsStorable = null;
        catalog.TableSettingsStorable = null;
        var settings = group.TableSettings;
        Assert.Empty(settings.TableColumnDefinitions);

        catalog.TableSettingsStorable = catalogSettings;

        Assert.Same(length, Assert.Single(settings.TableColumnDefinitions).PropertyQualifier);
    }

    [Fact]
    public void A_property_source_given_the_same_link_end_and_definition_again_follows_their_changes()
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var definitions = registry.PropertyDefinitionsPackageRegistry;
        var length = definitions.CreatePropertyDefinition(definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Sizes"),
            PropertyDefinitionType.Integer, "Length", "LENGTH");
        var links = registry.LinksPackageRegistry;
        var contains = links.CreateLinkDefinition(links.CreateLinkDefinitionCatalogNode(links.LinkDefCatalog, "Assemblies"), "CONTAINS");
        var part = contains.CreateLinkDefinitionEnd(Guid.NewGuid(), "Part", LinkDefinitionEndMultiplicity.ZeroOrMany, "CONTAINS_PART");
        var source = registry.ConceptsPackageRegistry.CreateConcept("Bolt", "BOLT").CreatePropertySource(part, length);

        source.Update(length, part, null);
        length.Code = "LEN";

        Assert.EndsWith("LEN", source.AbsoluteCode);
        Assert.Contains(source, part.PersistentSubscribers);
    }
}
