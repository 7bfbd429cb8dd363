using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// A group's table (BaseGroup.CreateTableAsync, the web API's table view) built by the server, and
/// the items of a group, a catalog and a reference collected as scopes.
/// </summary>
public class TableCollectionTests
{
    [Fact]
    public void A_groups_table_lists_its_elements_and_scopes_collect_their_items()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var reference = objects.CreateReference("Equipment");
        var catalog = reference.CreateCatalog("Pumps");
        var group = catalog.CreateGroup("Station");
        var first = group.CreateElement("P-101");
        var second = group.CreateElement("P-102");
        transaction.Commit();

        var table = group.CreateTableAsync();
        table.Start();
        table.Wait();
        Assert.Equal(AsyncOperationState.SuccessfullyFinished, table.OperationState);
        Assert.Equal([first, second], table.Result.Rows.Select(row => row.Owner).ToList());

        Assert.Equal([first, second], group.ToCollection<IElement>().OrderBy(e => e.Name).ToList());
        Assert.Equal([first, second], catalog.ToCollection<IElement>().OrderBy(e => e.Name).ToList());
        Assert.Equal([first, second], reference.ToCollection<IElement>().OrderBy(e => e.Name).ToList());
    }
}
