using Xunit;

namespace Welletec.Polynom.Web.Host.Tests;

/// <summary>Reference/Delete through the V1 routes, as the Polynom user of the fixture's storage.</summary>
[Collection("WebHost")]
public class ReferenceDeleteApiTests(HostFixture fixture) : IClassFixture<HostFixture>
{
    [Fact]
    public async Task ReferenceWithCatalogIsDeleted()
    {
        var client = await SignedInAsync(fixture);
        var name = NewName("Reference");
        var reference = await Post(client, "Reference/Create", new { name });
        await Post(client, "ElementCatalog/Create", new { reference = Id(reference), name = "Parts" });
        await Text(client, "Reference/Delete", Id(reference));
        Assert.DoesNotContain(name, Names(await Post(client, "Reference/GetAll", null)));
    }
}
