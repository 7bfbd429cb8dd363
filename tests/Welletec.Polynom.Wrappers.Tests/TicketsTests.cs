using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrappers.Tests;

public class TicketsTests
{
    private static void Run(ITicket ticket, params string[] commands)
    {
        foreach (var name in commands)
            ticket.Commands.Single(command => command.Name == name && command.CanExecute).Execute(name);
    }

    [Fact]
    public void Tickets_are_created_commented_approved_rejected_and_logged()
    {
        using var storage = new Storage();
        Guid approvedId, rejectedId, elementId;
        using (var space = SecurityTests.OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(registry.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            registry.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
            var references = registry.PropertiesModelRegistry.StandardReferencesPackageRegistry;
            var element = references.CreateElement(references.CreateGroup(references.CreateCatalog(references.CreateReference("Parts"), "Main"), "Bolts"), "M8", 0);
            elementId = element.Id;
            var approved = registry.TicketsManager.CreateTicket("Parts/Bolts");
            // A completed ticket goes into the tickets log of the object it names.
            approved.SetObjectLocation(element.Id.ToString(), "M8");
            registry.TicketsManager.CreateTicketMessage(approved, TicketMessageType.None, "Check the thread", "Thread", DateTime.Now, false, null);
            // Accepted, taken into work and the stage confirmed: the ticket completes.
            Run(approved, "Принять", "Взять в работу", "Подтвердить");
            Assert.Equal(TicketStatus.Completed, approved.Status);

            var rejected = registry.TicketsManager.CreateTicket("Parts/Bolts");
            Run(rejected, "Принять", "Взять в работу", "Отклонить");
            Assert.Equal(TicketStatus.Rejected, rejected.Status);
            (approvedId, rejectedId) = (approved.Id, rejected.Id);
            transaction.Commit();
        }

        using (var space = SecurityTests.OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var tickets = registry.TicketsManager.AllTickets;
            var approved = tickets.Single(ticket => ticket.Id == approvedId);
            Assert.Equal(TicketStatus.Completed, approved.Status);
            Assert.Equal(["Check the thread"], approved.Comments.Select(message => message.Body));
            Assert.Equal(TicketStatus.Rejected, tickets.Single(ticket => ticket.Id == rejectedId).Status);
            var element = registry.PropertiesModelRegistry.StandardReferencesPackageRegistry.GetClassificationItem(elementId);
            Assert.Same(approved, Assert.Single(registry.TicketsManager.GetTicketsLog(element).CompletedTicketRecords).Ticket);
        }
    }

    [Fact]
    public void A_ticket_edit_the_rights_deny_is_refused_with_an_access_control_error()
    {
        using var storage = new Storage();
        var hash = new PasswordHash("secret");
        Guid ticketId;
        using (var space = SecurityTests.OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.EnsureWrappersData(registry.PropertiesModelRegistry).TransactionManager.StartTransaction())
        {
            var security = registry.PropertiesModelRegistry.SecurityModelRegistry;
            security.SecurityManager.LoginAnonymous();
            security.CreateUser("admin");
            security.CreateRole("Engineers").Data.EnsureRoleUsers(security.CreateUser(Guid.NewGuid(), "ivan", hash).Data);
            var ticket = registry.TicketsManager.CreateTicket("Parts/Bolts");
            ticket.Name = "Check the thread";
            ticketId = ticket.Id;
            transaction.Commit();
        }

        using (var space = SecurityTests.OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            // Ivan is neither a tickets administrator nor the owner of the ticket's current lane.
            registry.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.Login("ivan", hash);
            var ticket = registry.TicketsManager.AllTickets.Single(t => t.Id == ticketId);
            Assert.False(ticket.CanComment);
            Assert.Throws<AccessControlException>(() => ticket.Name = "Renamed");
            Assert.Throws<AccessControlException>(() => ticket.Priority = TicketPriority.High);
            Assert.Equal("Check the thread", ticket.Name);
        }
    }
}
