using System.Drawing;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using TestStorage = Welletec.Polynom.Wrappers.Tests.Storage;
using Xunit;
using PropertyDefinitionType = Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyDefinitionType;

// The tests share the process-wide Polynom data folder (Environment.DataPath): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welletec.Polynom.Wrapper.Properties.Tests;

/// <summary> The properties wrapper's jobs on a storage of their own, joined as the tickets registry joins them. </summary>
public class StorageTests
{
    private static IObjectSpace OpenSpace(TestStorage storage) =>
        ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), TestStorage.Models, new ObjectIdGenerator(), true);

    [Fact]
    public void An_element_keeps_table_image_color_rtf_and_reference_list_values()
    {
        using var storage = new TestStorage();
        Guid elementId;
        byte[] picture = [0x89, 0x50, 0x4E, 0x47, 1, 2, 3];
        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            var registry = tickets.PropertiesModelRegistry;
            registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
            var common = registry.CommonModelRegistry;
            var definitions = registry.PropertyDefinitionsPackageRegistry;
            var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Drawings");
            var sheet = definitions.CreateStringPropertyDefinition(node, "Sheet", "SHEET");
            var sheets = definitions.CreatePropDefTable(node, "Sheets", "SHEETS");
            sheets.CreatePropertySource(sheet);
            var image = definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Image, "Picture", "PICTURE");
            var color = definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Color, "Paint", "PAINT");
            var rtf = definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Rtf, "Notes", "NOTES");
            // A reference list: items with a value and a description.
            var status = (IEnumStringPropertyDefinition)definitions.CreatePropertyDefinition(node, PropertyDefinitionType.EnumString, "Status", "STATUS");
            status.AddItem("Draft", "not yet approved");
            var approved = status.AddItem("Approved", "signed off");

            var references = registry.StandardReferencesPackageRegistry;
            var element = references.CreateElement(references.CreateGroup(references.CreateCatalog(references.CreateReference("Parts"), "Main"), "Bolts"), "M8", 0);
            element.AssignPropertyValue(sheets, null, new TablePropertyValueProxy(
                [[new StringPropertyValueProxy("A1", common)], [new StringPropertyValueProxy("A2", common)]], common, null, null));
            element.AssignPropertyValue(image, null, new ImagePropertyValueProxy(picture, common));
            element.AssignPropertyValue(color, null, new ColorPropertyValueProxy(Color.FromArgb(255, 10, 20, 30), common));
            element.AssignPropertyValue(rtf, null, new RtfPropertyValueProxy("Zinc coated", common));
            element.AssignPropertyValue(status, null, new EnumPropertyValueStringProxy(approved, common));
            elementId = element.Id;
            transaction.Commit();
        }

        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var element = tickets.PropertiesModelRegistry.StandardReferencesPackageRegistry.GetClassificationItem(elementId);
            Assert.Equal(picture, ((ImagePropertyValueProxy)element.GetPropertyValue("PICTURE").ToProxy()).Value);
            Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), ((ColorPropertyValueProxy)element.GetPropertyValue("PAINT").ToProxy()).Color.ToArgb());
            var notes = (RtfPropertyValueProxy)element.GetPropertyValue("NOTES").ToProxy();
            Assert.Equal("Zinc coated", notes.PlainText.Trim());
            Assert.StartsWith("{\\rtf", notes.Value);
            var item = ((EnumPropertyValueStringProxy)element.GetPropertyValue("STATUS").ToProxy()).Item;
            Assert.Equal(("Approved", "signed off"), (item.Value, item.Description));
            var table = (TablePropertyValueProxy)element.GetPropertyValue("SHEETS").ToProxy();
            Assert.Equal(["A1", "A2"], table.Value.Select(row => ((StringPropertyValueProxy)row[0]).Value));
        }
    }

    [Fact]
    public void A_number_in_range_value_keeps_its_value_and_its_bounds()
    {
        using var storage = new TestStorage();
        using var space = OpenSpace(storage);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var definitions = registry.PropertyDefinitionsPackageRegistry;
        var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Sizes");
        var size = (IDoublePropertyDefinition)definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Double, "Size", "SIZE");
        size.MeasureEntity = registry.MeasurementsModelRegistry.SizeMeasureEntity;

        var value = size.CreateDoublePropertyValueNumberInRangeData(5, 2, 8, size.MeasureEntity.BasicUnit);

        Assert.Equal((DoubleValueKind.NumberInRange, 5d, 2d, 8d), (value.Kind, value.Value, value.MinValue, value.MaxValue));
    }

    [Fact]
    public void A_concept_appointed_on_a_group_gives_its_elements_the_property_sources_of_the_concept_and_its_super_concept()
    {
        using var storage = new TestStorage();
        Guid elementId, groupId;
        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            var registry = tickets.PropertiesModelRegistry;
            registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
            var common = registry.CommonModelRegistry;
            var definitions = registry.PropertyDefinitionsPackageRegistry;
            var node = definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Fasteners");
            var thread = definitions.CreateStringPropertyDefinition(node, "Thread", "THREAD");
            var length = definitions.CreatePropertyDefinition(node, PropertyDefinitionType.Integer, "Length", "LENGTH");
            var concepts = registry.ConceptsPackageRegistry;
            var fastener = concepts.CreateConcept("Fastener", "FASTENER");
            fastener.CreatePropertySource(thread);
            var bolt = concepts.CreateConcept(fastener, "Bolt", "BOLT");
            bolt.CreatePropertySource(length);

            var references = registry.StandardReferencesPackageRegistry;
            var catalog = references.CreateCatalog(references.CreateReference("Parts"), "Main");
            var group = references.CreateGroup(catalog, "Bolts");
            group.AddConcept(bolt);
            var element = references.CreateElement(references.CreateGroup(group, "Hex"), "M8", 0);
            element.AssignPropertyValue(thread, bolt, new StringPropertyValueProxy("M8x1.25", common));
            element.AssignPropertyValue(length, bolt, new IntegerPropertyValueProxy(40, common));
            (elementId, groupId) = (element.Id, group.Id);
            transaction.Commit();
        }

        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var registry = tickets.PropertiesModelRegistry;
            var bolt = registry.ConceptsPackageRegistry.GetConceptByCode("BOLT");
            Assert.Equal("Fastener", bolt.SuperConcept.Name);
            // The sub-concept holds its super-concept's property sources before its own.
            Assert.Equal(["Thread", "Length"], bolt.ConceptPropertySources.Select(source => source.GetPropDef().Name));
            var group = registry.StandardReferencesPackageRegistry.GetReferenceCatalogNode(groupId);
            Assert.Equal("Main", group.ParentCatalog.Name);
            Assert.Equal(["Hex"], group.ChildNodes.Select(child => child.Name));
            var element = registry.StandardReferencesPackageRegistry.GetClassificationItem(elementId);
            Assert.Equal("Hex", element.OwnerGroup.Name);
            Assert.Contains(bolt, element.AllContracts);
            // The values are kept under the sub-concept's property sources, the inherited one included.
            Assert.Equal("M8x1.25", ((StringPropertyValueProxy)element.GetProperty("THREAD", bolt, false).Value.ToProxy()).Value);
            Assert.Equal(40, ((IntegerPropertyValueProxy)element.GetProperty("LENGTH", bolt, false).Value.ToProxy()).Value);
        }
    }

    [Fact]
    public void A_link_definition_links_elements_within_the_scopes_of_its_ends()
    {
        using var storage = new TestStorage();
        Guid boltId, nutId;
        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            var registry = tickets.PropertiesModelRegistry;
            registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
            var fastener = registry.ConceptsPackageRegistry.CreateConcept("Fastener", "FASTENER");
            var links = registry.LinksPackageRegistry;
            var definition = links.CreateLinkDefinition(links.CreateLinkDefinitionCatalogNode(links.LinkDefCatalog, "Assemblies"), "FITS");
            var bolts = definition.CreateLinkDefinitionEnd(Guid.NewGuid(), "Bolt", LinkDefinitionEndMultiplicity.ZeroOrMany, "FITS_BOLT");
            var nuts = definition.CreateLinkDefinitionEnd(Guid.NewGuid(), "Nut", LinkDefinitionEndMultiplicity.ZeroOrMany, "FITS_NUT");
            Assert.True(bolts.AddScope(fastener) && nuts.AddScope(fastener));

            var references = registry.StandardReferencesPackageRegistry;
            var catalog = references.CreateCatalog(references.CreateReference("Parts"), "Main");
            var group = references.CreateGroup(catalog, "Fasteners");
            group.AddConcept(fastener);
            var bolt = group.CreateElement("M8 bolt", 0);
            var nut = group.CreateElement("M8 nut", 0);
            var washer = references.CreateGroup(catalog, "Other").CreateElement("Washer", 0);
            nuts.CreateLinkInstance(bolt, nut, new ScopeTemporaryCacheInformation());
            // An element outside the end's scopes is refused.
            Assert.Throws<LinksException>(() => nuts.CreateLinkInstance(bolt, washer, new ScopeTemporaryCacheInformation()));
            (boltId, nutId) = (bolt.Id, nut.Id);
            transaction.Commit();
        }

        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var registry = tickets.PropertiesModelRegistry;
            var definition = registry.LinksPackageRegistry.GetLinkDefinitionByCode("FITS");
            Assert.Equal(["Bolt", "Nut"], definition.LinkDefinitionEnds.Select(end => end.Name));
            var bolt = registry.StandardReferencesPackageRegistry.GetClassificationItem(boltId);
            var link = bolt.GetLink(definition.Source);
            Assert.Equal([nutId], link.LinkedItems.Select(item => item.LinkedElement.Id));
            Assert.Equal("M8 bolt", definition.Source.GetFirstMember(registry.StandardReferencesPackageRegistry.GetClassificationItem(nutId)).LinkedElement.Name);
        }
    }

    [Fact]
    public void Scopes_managed_for_a_links_source_are_the_scopes_it_may_link_in()
    {
        using var storage = new TestStorage();
        using var space = OpenSpace(storage);
        using var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction();
        var registry = tickets.PropertiesModelRegistry;
        registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var fastener = registry.ConceptsPackageRegistry.CreateConcept("Fastener", "FASTENER");
        var links = registry.LinksPackageRegistry;
        var definition = links.CreateLinkDefinition(links.CreateLinkDefinitionCatalogNode(links.LinkDefCatalog, "Assemblies"), "FITS");
        var bolts = definition.CreateLinkDefinitionEnd(Guid.NewGuid(), "Bolt", LinkDefinitionEndMultiplicity.ZeroOrMany, "FITS_BOLT");
        var nuts = definition.CreateLinkDefinitionEnd(Guid.NewGuid(), "Nut", LinkDefinitionEndMultiplicity.ZeroOrMany, "FITS_NUT");
        Assert.True(bolts.AddScope(fastener) && nuts.AddScope(fastener));
        var references = registry.StandardReferencesPackageRegistry;
        var group = references.CreateGroup(references.CreateCatalog(references.CreateReference("Parts"), "Main"), "Fasteners");
        group.AddConcept(fastener);
        var bolt = group.CreateElement("M8 bolt", 0);

        var manager = new ManagedScopesManager(bolt.SubscriptionsManager) { LinksSource = bolt };

        Assert.Equal<ILinkScope>([fastener], manager.Scopes);
    }

    [Fact]
    public void A_standard_reference_is_copied_with_its_catalog_concepts_and_groups_cataloguing_the_same_elements()
    {
        using var storage = new TestStorage();
        Guid referenceId, elementId;
        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            var registry = tickets.PropertiesModelRegistry;
            registry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
            var definitions = registry.PropertyDefinitionsPackageRegistry;
            var thread = definitions.CreateStringPropertyDefinition(definitions.CreatePropertyDefinitionCatalogNode(definitions.AllPropDefsCatalog, "Fasteners"), "Thread", "THREAD");
            var fastener = registry.ConceptsPackageRegistry.CreateConcept("Fastener", "FASTENER");
            fastener.CreatePropertySource(thread);
            var references = registry.StandardReferencesPackageRegistry;
            var reference = references.CreateReference("Parts");
            var catalog = reference.CreateCatalog("Main");
            catalog.AddConcept(fastener);
            var element = catalog.CreateGroup("Bolts").CreateElement("M8", 0);
            element.AssignPropertyValue(thread, fastener, new StringPropertyValueProxy("M8x1.25", registry.CommonModelRegistry));
            element.AddExtraLocation("ERP:42");
            var copy = reference.Copy("Parts copy", ClassificationCopyingOptions.Structure | ClassificationCopyingOptions.Elements
                | ClassificationCopyingOptions.AppointedConcepts, new AllowAll());
            (referenceId, elementId) = (copy.Id, element.Id);
            transaction.Commit();
        }

        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var references = tickets.PropertiesModelRegistry.StandardReferencesPackageRegistry;
            var copy = references.GetStandardReference(referenceId);
            Assert.Equal(["Parts", "Parts copy"], copy.ReferencesManager.Instances.Select(reference => reference.Name).Order());
            var catalog = Assert.Single(copy.Catalogs);
            Assert.Contains("Fastener", catalog.Concepts.Select(concept => concept.Name));
            // The copied group catalogues the same element: it stands in both references.
            var group = (IGroup)Assert.Single(catalog.RootNodes);
            Assert.Equal("Bolts", group.Name);
            var element = references.GetClassificationItem(elementId);
            Assert.Contains(group, element.ParentGroups);
            Assert.Equal("M8x1.25", ((StringPropertyValueProxy)element.GetPropertyValue("THREAD").ToProxy()).Value);
            Assert.Equal(elementId, references.GetClassificationItemByExtraLocation("ERP:42").Id);
        }
    }

    [Fact]
    public void Catalogue_rights_given_to_a_role_decide_what_its_users_may_do_in_each_catalogue()
    {
        using var storage = new TestStorage();
        var hash = new PasswordHash("secret");
        Guid mainId, archiveId;
        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(tickets.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            var registry = tickets.PropertiesModelRegistry;
            var security = registry.SecurityModelRegistry;
            security.SecurityManager.LoginAnonymous();
            security.CreateUser("admin");
            var role = security.CreateRole("Engineers");
            role.Data.EnsureRoleUsers(security.CreateUser(Guid.NewGuid(), "ivan", hash).Data);
            var reference = registry.StandardReferencesPackageRegistry.CreateReference("Parts");
            var main = reference.CreateCatalog("Main");
            var archive = reference.CreateCatalog("Archive");
            var full = ((ICatalogWithSecurity)main).Security.AddRight(role);
            (full.Read, full.ReadWrite, full.CreatingDeleting) = (true, true, true);
            ((ICatalogWithSecurity)archive).Security.AddRight(role).Read = true;
            main.CreateGroup("Bolts");
            archive.CreateGroup("Old");
            (mainId, archiveId) = (main.Id, archive.Id);
            transaction.Commit();
        }

        using (var space = OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var registry = tickets.PropertiesModelRegistry;
            var references = registry.StandardReferencesPackageRegistry;
            registry.SecurityModelRegistry.SecurityManager.Login("ivan", hash);
            // The groups take the rights of their catalogue: creating and deleting child items is granted in one only.
            var bolts = (IGroupWithSecurity)Assert.Single(references.GetReferenceCatalog(mainId).RootNodes);
            var old = (IGroupWithSecurity)Assert.Single(references.GetReferenceCatalog(archiveId).RootNodes);
            Assert.True(bolts.Security.CurrentUserCanCreateAndDeleteChildItems);
            Assert.False(old.Security.CurrentUserCanCreateAndDeleteChildItems);
            var right = Assert.Single(old.Security.Rights, right => right.Subject is IRole { Name: "Engineers" });
            Assert.Equal((true, false, false), (right.Read, right.ReadWrite, right.CreatingDeleting));
        }
    }

    private sealed class AllowAll : ICheckProtectionCallback
    {
        public bool CheckAccess(IModelObject owner) => true;
    }
}
