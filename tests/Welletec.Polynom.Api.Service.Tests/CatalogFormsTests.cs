using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Document groups and documents made through the server's forms (FullMdm/Interfaces/DocumentCreateMembers.cs),
/// objects found by their code or absolute code, and new groups listed by catalogs the session read before.
/// </summary>
public class CatalogFormsTests
{
    [Fact]
    public void Client_creates_document_groups_and_finds_definitions_by_code()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var catalog = objects.CreateReference("Parts", documentCatalogId: Guid.NewGuid()).DocumentCatalog;
        transaction.Commit();
        var catalogGroups = (IApiReadOnlyCollection<IDocumentGroup>)catalog.GetType().GetProperty("DocumentGroups")!.GetValue(catalog)!;
        Assert.Empty(catalogGroups.ToList());
        var propDefGroups = objects.PropDefCatalog.PropDefGroups.ToList();

        transaction = objects.StartTransaction();
        var drawings = catalog.CreateDocumentGroup("Drawings", iconCode: 3);
        var sheets = drawings.CreateDocumentGroup("Sheets");
        var document = sheets.CreateDocument("Frame", designation: "FR-1", protection: Protection.None);
        var marks = objects.PropDefCatalog.CreatePropDefGroup("Marks");
        var mark = marks.CreateStringPropertyDefinition("Mark", "MARK");
        var pump = objects.CreateConcept("Pump", "P1");
        var source = pump.GetConceptPropertySource(pump.CreatePropertySource(mark));
        var assembly = objects.LinkDefCatalog.CreateLinkDefGroup("Structure").CreateLinkDefinition("Assembly", "Part", LinkEndMultiplicity.ZeroOrMany, LinkEndMultiplicity.ZeroOrMany);
        assembly.Direction = LinkDefinitionDirection.Forward;
        transaction.Commit();

        Assert.Equal([drawings], catalogGroups.ToList());
        Assert.Equal([sheets], drawings.DocumentGroups.ToList());
        Assert.Equal(("Frame", "FR-1", sheets), (document.Name, document.Designation, document.OwnerGroup));
        Assert.Equal([.. propDefGroups, marks], objects.PropDefCatalog.PropDefGroups.ToList());
        Assert.Equal((IApiObject)mark, objects.GetByCode<IPropertyDefinition>("MARK"));
        Assert.Null(objects.GetByCode<ILinkDefinition>("MARK"));
        // Concepts and their property sources by absolute code (the engine's AbsCodeHash index).
        Assert.Equal((IApiObject)pump, objects.Get<IConcept>(pump.AbsoluteCode));
        Assert.Equal((IApiObject)source, objects.Get<IConceptPropertySource>(source.AbsoluteCode));
        // A link definition's direction set through the client's interface reaches the storage.
        using var other = server.Open();
        Assert.Equal(LinkDefinitionDirection.Forward, other.Objects.AllLinkDefinitions.ToList().Single(d => d.Id == assembly.Id).Direction);
    }
}
