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
            Assert.NotEqual(default, approved.DateOfCompletion);
            Assert.Equal(["Check the thread"], approved.Comments.Select(message => message.Body));
            Assert.Equal(TicketStatus.Rejected, tickets.Single(ticket => ticket.Id == rejectedId).Status);
            var element = registry.PropertiesModelRegistry.StandardReferencesPackageRegistry.GetClassificationItem(elementId);
            Assert.Same(approved, Assert.Single(registry.TicketsManager.GetTicketsLog(element).CompletedTicketRecords).Ticket);
        }
    }

    [Fact]
    public void Business_process_commands_return_resume_approve_and_cancel()
    {
        using var storage = new Storage();
        using var space = SecurityTests.OpenSpace(storage);
        using var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(registry.PropertiesModelRegistry).TransactionManager.StartTransaction();
        registry.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var ticket = registry.TicketsManager.CreateTicket("Parts/Bolts");
        ticket.BusinessProcess.AddApprovementStage();
        Assert.Equal(["Принять", "Отменить"], ticket.Commands.Select(command => command.Name));
        Run(ticket, "Принять", "Взять в работу");

        // A return (user task) keeps its comment; the initiator's confirm (a sequence flow) drops it and resumes the work.
        Run(ticket, "Возврат");
        Assert.Equal((TicketStatus.Returned, "Возврат"), (ticket.Status, ticket.SystemEvents.Last().Body.Split(Environment.NewLine).Last()));
        Run(ticket, "Подтвердить");
        Assert.Equal((TicketStatus.Active, "Подтвердить/Возврат/Отклонить"), (ticket.Status, string.Join("/", ticket.Commands.Select(command => command.Name))));
        Assert.DoesNotContain("Подтвердить", ticket.SystemEvents.Last().Body);

        // Into the added approval stage, returned from it to the executor, confirmed back (a sequence flow) and completed (a finish event).
        Run(ticket, "Подтвердить", "Взять в работу", "Возврат");
        Assert.Equal((TicketStatus.Returned, "Подтвердить/Возврат/Отклонить"), (ticket.Status, string.Join("/", ticket.Commands.Select(command => command.Name))));
        Run(ticket, "Подтвердить");
        Assert.Equal((TicketStatus.Active, "Подтвердить/Возврат"), (ticket.Status, string.Join("/", ticket.Commands.Select(command => command.Name))));
        Run(ticket, "Подтвердить");
        Assert.Equal(TicketStatus.Completed, ticket.Status);
        Assert.Empty(ticket.Commands);

        var canceled = registry.TicketsManager.CreateTicket("Parts/Bolts");
        Run(canceled, "Отменить");
        Assert.Equal(TicketStatus.Canceled, canceled.Status);
    }

    [Fact]
    public void A_step_that_asks_for_a_comment_sets_no_dates()
    {
        using var storage = new Storage();
        using var space = SecurityTests.OpenSpace(storage);
        using var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(registry.PropertiesModelRegistry).TransactionManager.StartTransaction();
        registry.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        var ticket = registry.TicketsManager.CreateTicket("Parts/Bolts");
        Run(ticket, "Принять", "Взять в работу");
        var (start, completion) = (ticket.DateOfStart, ticket.DateOfCompletion);
        Run(ticket, "Возврат");
        Assert.Equal((start, completion), (ticket.DateOfStart, ticket.DateOfCompletion));
    }

    [Fact]
    public void A_ticket_is_numbered_by_a_template_written_in_capitals()
    {
        using var storage = new Storage();
        using var space = SecurityTests.OpenSpace(storage);
        using var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.EnsureWrappersData(registry.PropertiesModelRegistry).TransactionManager.StartTransaction();
        registry.PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.LoginAnonymous();
        // The template check takes the tokens in any case, and so does the numbering.
        registry.TicketsManager.Numerator.NumberTemplate = "T-[YYYY]/[MM]-[COUNTER:D3]";
        var ticket = registry.TicketsManager.CreateTicket("Parts/Bolts");
        Assert.Matches($@"^T-{ticket.DateOfCreation:yyyy}/{ticket.DateOfCreation:MM}-\d{{3}}$", ticket.Number);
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
            Assert.Equal([false, false], ticket.Commands.Select(command => command.CanExecute));
            Assert.Throws<AccessControlException>(() => ticket.Name = "Renamed");
            Assert.Throws<AccessControlException>(() => ticket.Priority = TicketPriority.High);
            Assert.Equal("Check the thread", ticket.Name);
        }
    }
}
