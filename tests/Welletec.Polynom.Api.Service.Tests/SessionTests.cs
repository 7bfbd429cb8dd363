using Xunit;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// Sessions through 027's SessionFactory against the application server on loopback.
/// </summary>
public class SessionTests
{
    [Fact]
    public void Server_lists_its_storage_and_allows_anonymous_sessions()
    {
        using var server = new Server();
        var definition = server.Definition(server.Connection());

        Assert.True(SessionFactory.CanCreateAnonymous(definition, new SessionOptions()));
    }

    [Fact]
    public void Unknown_user_is_refused_with_the_servers_error()
    {
        using var server = new Server();
        var definition = server.Definition(server.Connection());

        var error = Assert.Throws<FaultException>(() => SessionFactory.Create(UserAccount.Create("nobody", "wrong"), definition,
            new SessionOptions(), ClientType.Client, false, SessionFactory.GetClientConnectionInfo()));
        Assert.Contains("nobody", error.Message);
    }

    [Fact]
    public void Password_login_after_the_user_is_created_and_wrong_password_refused()
    {
        using var server = new Server();
        var definition = server.Definition(server.Connection());
        // A blank storage has no users: the first one is created directly, as its administrator.
        DirectlyUserCreationFactory.CreateUser("ivan", false, "secret", definition, "ivan", false, "secret");

        using (var session = SessionFactory.Create(UserAccount.Create("ivan", "secret"), definition, new SessionOptions(),
                   ClientType.Client, false, SessionFactory.GetClientConnectionInfo()))
            Assert.Equal("ivan", session.SecurityManager.CurrentUser.Login);

        var error = Assert.Throws<FaultException>(() => SessionFactory.Create(UserAccount.Create("ivan", "wrong"), definition,
            new SessionOptions(), ClientType.Client, false, SessionFactory.GetClientConnectionInfo()));
        // The wrapper's own refusal, as the server sends it.
        var wrapperTexts = new System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Security.Resources.StringResources",
            typeof(Welletec.Polynom.Wrapper.Security.Extensions.Model.Exceptions.LoginOrPasswordAreIncorrectException).Assembly);
        Assert.Equal(wrapperTexts.GetString("SecurityLoginOrPasswordAreIncorrectException"), error.Message);
    }

    [Fact]
    public void Anonymous_session_creates_two_concepts_and_reads_them_back()
    {
        using var server = new Server();
        using var session = server.Open();
        var objects = session.Objects;

        var transaction = objects.StartTransaction();
        var pump = objects.CreateConcept("Pump", "P1");
        var valve = objects.CreateConcept("Valve", "V1");
        transaction.Commit();

        Assert.Same(pump, objects.Get(pump.Identifier));
        Assert.Same(valve, objects.Get(valve.Identifier));
        Assert.NotEqual(pump.Identifier, valve.Identifier);
    }
}
