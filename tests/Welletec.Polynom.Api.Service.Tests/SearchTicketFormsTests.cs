using Welletec.Polynom.Api.Service.Remote;
using Welletec.Polynom.Tools.User;
using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Search conditions, the event log root and the tickets manager's members as the web API's data services
/// call them, through 027's SessionFactory against the application server on loopback.
/// </summary>
public class SearchTicketFormsTests
{
    [Fact]
    public void Name_condition_finds_the_element_and_the_loaded_index_reports_itself_loaded()
    {
        using var server = new Server();
        var definitionOfStorage = server.Definition(server.Connection());
        DirectlyUserCreationFactory.CreateUser("ivan", false, "secret", definitionOfStorage, "ivan", false, "secret");
        using var session = SessionFactory.Create(UserAccount.Create("ivan", "secret"), definitionOfStorage, new SessionOptions(), ClientType.Client, false, null);
        var objects = session.Objects;
        var transaction = objects.StartTransaction();
        var group = objects.CreateReference("Equipment").CreateCatalog("Pumps").CreateGroup("Station");
        var element = group.CreateElement("P-101");
        group.CreateElement("P-102");
        transaction.Commit();

        // The web API's condition on the name of the elements (its duplicate search).
        var definition = (IStringPropertyDefinition)objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.Name);
        var name = objects.GetKnownConcept(KnownConceptKind.Element).GetConceptPropertySource(definition);
        var data = definition.CreateStringPropertyValueData("P-101");
        transaction = objects.StartTransaction();
        var condition = (IPropertyOwnerScope)objects.CreateSimpleCondition(name, (int)StringCompareOperation.Match, data);
        Assert.Equal([element], condition.ToCollection<IElement>().ToList());
        transaction.Rollback();
        Assert.Empty(session.SecurityManager.CurrentUser.Options.StoredConditions.ToList());

        var load = session.LoadFullTextIndexAsync();
        load.Start();
        load.Wait();
        Assert.True((bool)session.FullTextIndex.GetType().GetMethod("CheckIsLoaded")!.Invoke(session.FullTextIndex, null)!);
    }

    [Fact]
    public void Fresh_session_reads_the_event_log_trees_root_and_the_tickets_managers_members()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        // The tree's root is the session's event log root, read before anything else of the log.
        var root = (IEventLogRoot)objects.CreateEventLogTree().RootNode.NodeObject;
        Assert.True(root.IsLoggingEnabled);
        Assert.Same(objects.EventLogRoot, root);

        var tickets = objects.TicketsManager;
        // The template's appointer (stored on first read) and the table of every ticket.
        Assert.NotNull(tickets.ConceptAppointer.Concepts.ToList());
        var table = tickets.CreateAllTicketsTableAsync();
        table.Start();
        table.Wait();
        Assert.Equal(0, table.Result.RowsCount);
    }
}
