using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrappers.Tests;

public class CollectionsTests
{
    [Fact]
    public void A_collection_read_once_follows_commits_and_rollbacks_in_its_session()
    {
        using var storage = new Storage();
        using var space = SecurityTests.OpenSpace(storage);
        using var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        var concepts = registry.PropertiesModelRegistry.ConceptsPackageRegistry;
        registry.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var before = concepts.ConceptManager.RootConcepts.Count;

        using (var transaction = space.BeginTransaction())
        {
            concepts.CreateRootConcept("Pump");
            transaction.Commit();
        }
        Assert.Contains(concepts.ConceptManager.RootConcepts, concept => concept.Name == "Pump");
        Assert.Equal(before + 1, concepts.ConceptManager.RootConcepts.Count);

        using (var transaction = space.BeginTransaction())
        {
            concepts.CreateRootConcept("Valve");
            transaction.Rollback();
        }
        Assert.DoesNotContain(concepts.ConceptManager.RootConcepts, concept => concept.Name == "Valve");
        Assert.Equal(before + 1, concepts.ConceptManager.RootConcepts.Count);
    }
}
