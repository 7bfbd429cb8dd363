using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// A collection the client has read once follows the commits and rollbacks of its session.
/// </summary>
public class CollectionsTests
{
    [Fact]
    public void A_collection_read_once_follows_commit_and_rollback()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var before = objects.RootConcepts.ToList();

        var transaction = objects.StartTransaction();
        var pump = objects.CreateConcept("Pump", "P1");
        transaction.Commit();
        Assert.Equal(before.Count + 1, objects.RootConcepts.ToList().Count);
        Assert.Contains(pump, objects.RootConcepts.ToList());

        var rolledBack = objects.StartTransaction();
        var valve = objects.CreateConcept("Valve", "V1");
        rolledBack.Rollback();
        Assert.DoesNotContain(valve, objects.RootConcepts.ToList());
        Assert.Equal(before.Count + 1, objects.RootConcepts.ToList().Count);
    }
}
