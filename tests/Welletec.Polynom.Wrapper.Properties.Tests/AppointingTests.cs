using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using TestStorage = Welletec.Polynom.Wrappers.Tests.Storage;
using Xunit;
using PropertyDefinitionType = Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType;

namespace Welletec.Polynom.Wrapper.Properties.Tests;

/// <summary> What a group inherits from the groups and the catalogue above it; a link definition's direction and its ends' counts. </summary>
public class AppointingTests
{
    [Fact]
    public void A_sub_group_inherits_the_formula_of_its_nearest_ancestor_that_appoints_one()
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
        var bolt = registry.ConceptsPackageRegistry.CreateConcept("Bolt", "BOLT");
        bolt.CreatePropertySource(length);
        var source = Assert.Single(bolt.ConceptPropertySources);
        var formulas = registry.FormulasPackageRegistry;
        var node = formulas.CreateFormulaCatalogNode(formulas.FormulaCatalog, "Lengths");
        var standard = formulas.CreateFormula(CoreObjectStorageType.Persistent, node, "Standard");
        var metric = formulas.CreateFormula(CoreObjectStorageType.Persistent, node, "Metric");

        var references = registry.StandardReferencesPackageRegistry;
        var catalog = references.CreateCatalog(references.CreateReference("Parts"), "Main");
        catalog.AddConcept(bolt);
        var bolts = references.CreateGroup(catalog, "Bolts");
        var hex = references.CreateGroup(bolts, "Hex");
        catalog.AddAppointedFormula(source, standard);
        bolts.AddAppointedFormula(source, metric);

        // The group's own formula overrides the catalogue's, and its sub-group takes it over.
        Assert.Equal("Metric", Assert.Single(bolts.AllAppointedFormulas).Formula.Name);
        Assert.Equal("Metric", Assert.Single(hex.AllAppointedFormulas).Formula.Name);
    }

    [Fact]
    public void A_link_definition_turned_from_forward_to_backward_reads_backward()
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var links = registry.LinksPackageRegistry;
        var definition = links.CreateLinkDefinition(links.CreateLinkDefinitionCatalogNode(links.LinkDefCatalog, "Assemblies"), "CONTAINS");
        var assembly = definition.CreateLinkDefinitionEnd(Guid.NewGuid(), "Assembly", LinkDefinitionEndMultiplicity.ZeroOrMany, "CONTAINS_ASSEMBLY");
        var part = definition.CreateLinkDefinitionEnd(Guid.NewGuid(), "Part", LinkDefinitionEndMultiplicity.ZeroOrMany, "CONTAINS_PART");

        definition.Direction = LinkDefDirection.Forward;
        Assert.Equal(LinkDefDirection.Forward, definition.Direction);
        definition.Direction = LinkDefDirection.Backward;

        Assert.Equal(LinkDefDirection.Backward, definition.Direction);
        Assert.Equal((false, true), (assembly.Aggregate, part.Aggregate));
    }

    [Fact]
    public void A_link_end_with_no_upper_limit_keeps_it_when_its_minimum_is_set()
    {
        using var storage = new TestStorage();
        using var space = ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var links = registry.LinksPackageRegistry;
        var definition = links.CreateLinkDefinition(links.CreateLinkDefinitionCatalogNode(links.LinkDefCatalog, "Assemblies"), "CONTAINS");
        var count = definition.CreateLinkDefinitionEnd(Guid.NewGuid(), "Part", LinkDefinitionEndMultiplicity.ZeroOrMany, "CONTAINS_PART").JoinPointsCount;

        count.IsMaxValueInfinity = true;
        count.MinValue = 2;

        Assert.Equal((true, 2, true), (count.IsRange, count.MinValue, count.IsMaxValueInfinity));
    }
}
