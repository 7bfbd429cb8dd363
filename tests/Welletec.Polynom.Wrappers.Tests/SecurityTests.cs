using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrappers.Tests;

public class SecurityTests
{
    internal static IObjectSpace OpenSpace(Storage storage) =>
        ObjectSpaceFactory.Create(storage.Driver, SessionInfoFactory.Create(), Storage.Models, new ObjectIdGenerator(), true);

    [Fact]
    public void Users_roles_and_rights_are_created_and_users_log_in()
    {
        using var storage = new Storage();
        var hash = new PasswordHash("secret");
        Guid granted = Guid.NewGuid(), denied = Guid.NewGuid();
        using (var space = OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.BeginTransaction())
        {
            var security = registry.PropertiesModelRegistry.SecurityModelRegistry;
            // With no administrator yet, anonymous login is allowed; the first user created becomes the administrator.
            security.SecurityManager.LoginAnonymous();
            Assert.True(security.CreateUser("admin").IsAdministrator);
            var user = security.CreateUser(Guid.NewGuid(), "ivan", hash);
            var role = security.CreateRole("Engineers");
            // Role.AddUser refuses users, which CreateUser makes Permanent: the role is linked through its data.
            role.Data.EnsureRoleUsers(user.Data);
            security.CreatePosition(security.CreateDepartment(null, "Design"), "Designer");
            var permission = security.CreatePermission(granted, "Edit drawings", "EDIT_DRAWINGS");
            security.CreatePermission(denied, "Sign drawings", "SIGN_DRAWINGS");
            permission.PermissionItems.Single(item => item.Role == role).Value = true;
            transaction.Commit();
        }

        using (var space = OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        {
            var security = registry.PropertiesModelRegistry.SecurityModelRegistry;
            var manager = security.SecurityManager;
            Assert.Throws<CannotLoginAnonymousWhenIsSomeUserException>(manager.LoginAnonymous);
            Assert.Throws<LoginOrPasswordAreIncorrectException>(() => manager.Login("ivan", new PasswordHash("wrong")));
            // Login by name alone is the domain login: a user without Windows authorization is not registered for it.
            Assert.Throws<UserIsNotRegisteredException>(() => manager.Login("ivan"));
            manager.Login("ivan", hash);
            Assert.Equal("ivan", manager.CurrentUser.Login);
            Assert.Equal(["Engineers"], manager.CurrentUser.Roles.Select(role => role.Name));
            Assert.Contains(security.AllDepartments, department => department.Name == "Design");
            Assert.True(security.GetPermission(granted).CurrentUserHasPermission);
            Assert.False(security.GetPermission(denied).CurrentUserHasPermission);
        }
    }
}
