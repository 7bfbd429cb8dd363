using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrappers.Tests;

public class UserDeletionTests
{
    [Fact]
    public void The_signed_in_only_administrator_cannot_delete_themself()
    {
        using var storage = new Storage();
        var hash = new PasswordHash("admin");
        using (var space = SecurityTests.OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.BeginTransaction())
        {
            var security = registry.PropertiesModelRegistry.SecurityModelRegistry;
            security.SecurityManager.LoginAnonymous();
            security.CreateUser(Guid.NewGuid(), "admin", hash);
            transaction.Commit();
        }

        using (var space = SecurityTests.OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (space.BeginTransaction())
        {
            var security = registry.PropertiesModelRegistry.SecurityModelRegistry;
            security.SecurityManager.Login("admin", hash);
            var user = security.SecurityManager.CurrentUser;
            Assert.True(user.IsAdministrator);

            // Deleting the signed-in user is refused, and the user stays.
            Assert.ThrowsAny<Exception>(user.Delete);
            Assert.Contains(user, security.AllUsers);
        }
    }
}
