using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Tickets and the event log through 027's SessionFactory against the application server on loopback.
/// </summary>
public class TicketsEventLogTests
{
    [Fact]
    public void Ticket_on_an_element_is_commented_completed_and_read_from_its_tickets_log()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;
        var tickets = objects.TicketsManager;
        var transaction = objects.StartTransaction();
        var group = objects.CreateReference("Parts").CreateCatalog("Main").CreateGroup("Bolts");
        var element = group.CreateElement("M8");
        // The group's own accountable-users settings, with an approvement stage.
        var settings = tickets.GetAccountableUsersSettingsFor(group);
        settings.IsOverriden = true;
        settings.CreateApprovementStage("Review");
        Assert.True(settings.IsOverriden);
        Assert.Equal(["Review"], settings.ApprovementStages.ToList().Select(stage => stage.Name));
        var ticket = tickets.CreateTicket("Parts/Bolts");
        ticket.Name = "Check the thread";
        ticket.SetObjectLocation(element.Id.ToString(), "M8");
        tickets.CreateTicketMessage(ticket, TicketMessageType.None, "The thread is worn", "Thread", DateTime.Now, false, null);
        // Accepted, taken into work and confirmed: the ticket's business process completes.
        foreach (var name in new[] { "Принять", "Взять в работу", "Подтвердить" })
            ticket.Commands.Single(command => command.Name == name).Execute(name);
        transaction.Commit();

        Assert.Equal(TicketStatus.Completed, ticket.Status);
        Assert.Equal(["The thread is worn"], ticket.Comments.ToList().Select(message => message.Body.Value));
        Assert.Contains(ticket, tickets.AllTicketsCategory.Tickets.ToList());
        var record = Assert.Single(tickets.GetTicketsLog(element).CompletedTicketRecords.ToList());
        Assert.Equal((ticket, "Check the thread"), (record.Ticket, record.TicketName));
    }

    [Fact]
    public void Event_log_holds_each_sessions_transactions_and_records()
    {
        using var server = new Server();
        ApiObjectIdentifier pump;
        using (var first = server.Open())
        {
            var transaction = first.Objects.StartTransaction();
            var concept = first.Objects.CreateConcept("Pump", "P1");
            first.Objects.EventLogRoot.AddRecord("Pump checked", EventRecordType.Event, concept);
            transaction.Commit();
            pump = concept.Identifier;
        }

        using var session = server.Open();
        var root = session.Objects.EventLogRoot;
        // The server's event logger keeps a group for each session (the first one closed) and one for
        // the first session's transaction, which holds the concept's creation and the record added about it.
        var sessions = root.SessionRecordsGroups.ToList();
        Assert.Equal(2, sessions.Count);
        Assert.Contains(sessions, group => group.SessionResult == SessionRecordsGroupResult.Opened);
        var closed = Assert.Single(sessions, group => group.SessionResult == SessionRecordsGroupResult.Closed);
        var transactionGroup = Assert.Single(closed.TransactionRecordsGroups.ToList());
        Assert.Equal(TransactionRecordsGroupResult.Commited, transactionGroup.TransactionResult);
        var records = transactionGroup.EventRecords.ToList();
        Assert.Equal(2, records.Count);
        Assert.Contains(records, created => created.Message == "Создан концепт: Pump" && created.LoggedObjectId.Equals(pump));
        var record = Assert.Single(records, added => added.Message == "Pump checked");
        Assert.Equal((EventRecordType.Event, pump), (record.Type, record.LoggedObjectId));
        Assert.Same(record, Assert.Single(root.FindEventRecordsContainsMessage("checked").ToList()));

        // The event log tree shows the sessions, their transactions and the records.
        var tree = session.Objects.CreateEventLogTree();
        var sessionNode = Assert.Single(tree.RootNode.Children.ToList(), node => ReferenceEquals(node.NodeObject, closed));
        var transactionNode = Assert.Single(sessionNode.Children.ToList());
        var recordNodes = transactionNode.Children.ToList();
        var recordNode = Assert.Single(recordNodes, node => node.DisplayName == "Pump checked");
        Assert.Equal(recordNodes.IndexOf(recordNode), recordNode.GetIndex());
        Assert.Same(recordNode, transactionNode.FindNode(record));

        // Logging is switched off once the session's transaction is over.
        session.Objects.StartTransaction().Commit();
        root.IsLoggingEnabled = false;
        Assert.False(root.IsLoggingEnabled);
    }

    [Fact]
    public void Exclusive_session_logs_its_exclusive_start_in_its_own_group()
    {
        using var server = new Server();
        SessionFactory.CreateAnonymous(server.Definition(server.Connection()), SessionOptions.Exclusive, ClientType.Client, false).Dispose();

        using var session = server.Open();
        var closed = Assert.Single(session.Objects.EventLogRoot.SessionRecordsGroups.ToList(),
            group => group.SessionResult == SessionRecordsGroupResult.Closed);
        Assert.Contains(closed.EventRecords.ToList(), record => record.Message.EndsWith(" переведена в эксклюзивный режим"));
    }
}
