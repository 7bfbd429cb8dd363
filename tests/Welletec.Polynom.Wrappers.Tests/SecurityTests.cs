using System.Net;
using System.Net.Http.Json;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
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
            // CreateUser makes an ordinary (persistent) user, which a role takes; permanent (built-in) ones it refuses.
            role.AddUser(user);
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

    /// <summary> Creates a password administrator and the given users in one role; runs the action on the registry of a second space. </summary>
    private static void WithUsers(Storage storage, string[] logins, Action<ISecurityModelRegistry> setUp, Action<ISecurityModelRegistry> act)
    {
        using (var space = OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
        using (var transaction = space.BeginTransaction())
        {
            var security = registry.PropertiesModelRegistry.SecurityModelRegistry;
            security.SecurityManager.LoginAnonymous();
            security.CreateUser(Guid.NewGuid(), "admin", new PasswordHash("admin"));
            var role = security.CreateRole("Engineers");
            foreach (var login in logins)
                role.AddUser(security.CreateUser(login));
            setUp(security);
            transaction.Commit();
        }

        using (var space = OpenSpace(storage))
        using (var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator()))
            act(registry.PropertiesModelRegistry.SecurityModelRegistry);
    }

    [Fact]
    public void Domain_users_log_in_through_the_LDAP_server_of_the_domain_setting()
    {
        using var ldap = new Slapd("ivan");
        using var storage = new Storage();
        // The code's own setting: domain.ini under the user's application data folder (XDG_CONFIG_HOME on Linux).
        var config = Path.Combine(ldap.Folder, "config");
        Directory.CreateDirectory(Path.Combine(config, "Welletec", "Polynom"));
        File.WriteAllText(Path.Combine(config, "Welletec", "Polynom", "domain.ini"), $"Domain=127.0.0.1:{ldap.Port};AuthType=0");
        var saved = System.Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
        try
        {
            WithUsers(storage, [@"CORP\ivan", @"CORP\petr"], _ => { }, security =>
            {
                security.SecurityManager.Login(@"CORP\ivan");
                Assert.Equal(@"CORP\ivan", security.SecurityManager.CurrentUser.Login);
                // Registered in the storage, but the directory has no such account.
                Assert.Throws<LoginOrPasswordAreIncorrectException>(() => security.SecurityManager.Login(@"CORP\petr"));
            });
        }
        finally { System.Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved); }
    }

    [Fact]
    public void External_authorization_logs_in_the_user_of_a_good_token_and_refuses_another()
    {
        // The external service's session call (as the common web server answers it), on loopback.
        using var listener = new HttpListener();
        var port = Slapd.FreePort();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var good = context.Request.Url!.AbsolutePath == "/api/auth/get-session" && context.Request.Headers["Authorization"] == "Bearer good-token";
                context.Response.StatusCode = context.Request.HttpMethod == "HEAD" || good ? 200 : 401;
                if (context.Request.HttpMethod == "POST")
                    await JsonContent.Create(good ? (object)new UserSessionDto { User = new UserDto { Login = "ivan" } } : new { error = "invalid_token" })
                        .CopyToAsync(context.Response.OutputStream);
                context.Response.Close();
            }
        });

        using var storage = new Storage();
        WithUsers(storage, ["ivan"], security =>
        {
            var externalAuthorization = security.ExternalAuthorizationModelRegistry.ExternalAuthorization;
            externalAuthorization.Usage = true;
            externalAuthorization.Url = $"http://127.0.0.1:{port}/";
        }, security =>
        {
            var error = Assert.Throws<WebApiClientException>(() => security.SecurityManager.LoginFromExternalAuthorization("stale-token"));
            Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
            security.SecurityManager.LoginFromExternalAuthorization("good-token");
            Assert.Equal("ivan", security.SecurityManager.CurrentUser.Login);
        });
    }
}
