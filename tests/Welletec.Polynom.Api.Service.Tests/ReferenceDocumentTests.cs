using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// A reference's viewpoint and document catalogs through the application server, as the web API's
/// reference and document routes use them.
/// </summary>
public class ReferenceDocumentTests
{
    [Fact]
    public void Reference_catalogs_document_groups_and_documents_are_created_and_located()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var reference = objects.CreateReference("Equipment");
        var viewpoints = reference.ViewpointCatalog;
        viewpoints.ClassId = "VIEWS";
        var documents = reference.DocumentCatalog;
        var drawings = documents.CreateDocumentGroup("Drawings");
        var pumps = drawings.CreateDocumentGroup("Pumps");
        var document = pumps.CreateDocument("P-101 drawing");
        transaction.Commit();

        Assert.Equal((reference, "VIEWS"), (viewpoints.Reference, viewpoints.ClassId));
        Assert.Equal([document], pumps.Documents.ToList());
        Assert.Equal(new IApiObject[] { reference, documents, drawings, pumps }, pumps.GetPath());
        Assert.Same(document, objects.Get(document.Identifier));
    }
}
