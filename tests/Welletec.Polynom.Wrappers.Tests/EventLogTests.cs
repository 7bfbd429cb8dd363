using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.TreeView;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrappers.Tests;

public class EventLogTests
{
    [Fact]
    public void Session_transaction_and_event_records_are_written_and_read_back()
    {
        using var storage = new Storage();
        var start = new DateTime(2026, 1, 2, 3, 4, 5);
        using (var space = SecurityTests.OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var log = EventLogRecordsModelRegistry.Create(space, tickets);
            using var transaction = log.BeginTransaction();
            var session = log.CreateSessionRecordsGroup(log.EventLogRoot, "Tests", "host", 0, 7, start, start.AddHours(1), SessionResultTypes.Closed);
            var group = log.CreateTransactionRecordsGroup(session, start, start.AddMinutes(1), TransactionResultTypes.Commited);
            log.CreateEventRecord(group, "Element created", start, 0, 0, EventRecordTypes.Event, Guid.Empty);
            transaction.Commit();
        }

        using (var space = SecurityTests.OpenSpace(storage))
        using (var tickets = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var log = EventLogRecordsModelRegistry.Create(space, tickets);
            var session = Assert.IsAssignableFrom<ISessionRecordsGroup>(Assert.Single(log.EventLogRoot.Children));
            var group = Assert.IsAssignableFrom<ITransactionRecordsGroup>(Assert.Single(session.Children));
            var record = Assert.Single(group.EventRecords);
            Assert.Equal(("Element created", start), (record.Message, record.DateTime));
            Assert.Same(record, Assert.Single(log.FindEventRecordsContainsMessage("created")));

            // The event log tree lists sessions under the root, then transactions, then records (captioned by message).
            // Filtered by text, it keeps the matching record and its groups, and nothing for text no record starts with.
            EventLogTree Tree(string text)
            {
                var tree = new EventLogTree(log, space.SubscriptionsManager, tickets.PropertiesModelRegistry);
                tree.EventLogFilter.Filter(new EventLogTreeViewFilterInformation { Text = text });
                return tree;
            }
            var node = Assert.Single(Assert.Single(Assert.Single(Tree("Element").RootNode.Children).Children).Children);
            Assert.Equal((record, "Element created"), (node.InnerObject as IEventRecord, node.DisplayName));
            Assert.Empty(Tree("Missing").RootNode.Children);
        }
    }

    [Fact]
    public void The_kinds_the_application_server_appended_have_message_texts()
    {
        // The application server formats a record's message from the kind's text; a kind without one throws.
        var texts = new EventKindToMessagesMapper().EventByKindMessageFoundations;
        Assert.All(Enum.GetValues<EventKind>().Where(kind => kind > EventKind.SimilarCharactersTablePropertyEditingError),
            kind => Assert.True(texts.ContainsKey(kind), kind.ToString()));
        Assert.Equal("Добавлен указанный концепт Part в группу Bolts", string.Format(texts[EventKind.AddAppointedConcept], "Bolts", "Part"));
        Assert.Equal("Изменено свойство Name у схожих символов с a на b",
            string.Format(texts[EventKind.SimilarCharactersPropertyEditing], "Name", "a", "b"));
    }
}
