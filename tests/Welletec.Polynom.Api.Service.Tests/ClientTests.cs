using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using RabbitMQ.Client;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools.User;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.Extensions;
using Xunit;
using IServiceConnection = Welletec.Polynom.Tools.Config.IServiceConnection;
using UserDto = Welletec.Common.Web.DataModels.Synchronization.UserDto;

namespace Welletec.Polynom.Api.Service.Tests;

/// <summary>
/// The client side of 027 against the application server: closing a session, a session faulted by
/// the server's end, the server program's own configuration files, a login with an external token,
/// the external-authorization consumer of the server program, the security manager of a session, its metadata.
/// </summary>
public class ClientTests
{
    private static IServiceConnection Connect(int port)
    {
        var connection = ServiceConnectionFactory.Create();
        connection.Address = "127.0.0.1";
        connection.Port = port.ToString();
        return connection;
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The server registers a session in the storage's session table under the client's connection
    /// info (its machine and process); Close ends it there and raises Closed once.
    /// </summary>
    [Fact]
    public void Close_raises_Closed_once_and_ends_the_session_on_the_server()
    {
        using var server = new Server();
        var info = SessionFactory.GetClientConnectionInfo();
        var session = SessionFactory.Create((UserAccount)null, server.Definition(server.Connection()), new SessionOptions(), ClientType.Client, false, info);
        var closed = 0;
        var faulted = 0;
        session.Closed += (_, _) => closed++;
        session.Faulted += (_, _) => faulted++;
        Assert.Contains((info.MachineName, info.ProcessName), StorageSessions(server));

        session.Close();
        session.Dispose();

        Assert.Equal(1, closed);
        Assert.Equal(0, faulted);
        Assert.ThrowsAny<Exception>(() => session.Objects);
        for (var i = 0; i < 50 && StorageSessions(server).Contains((info.MachineName, info.ProcessName)); i++)
            Thread.Sleep(100);
        Assert.DoesNotContain((info.MachineName, info.ProcessName), StorageSessions(server));
    }

    /// <summary>A session is active from its opening until it is closed.</summary>
    [Fact]
    public void IsActive_is_true_while_the_session_is_open_and_false_once_it_is_closed()
    {
        using var server = new Server();
        var session = SessionFactory.Create((UserAccount)null, server.Definition(server.Connection()), new SessionOptions(), ClientType.Client, false, SessionFactory.GetClientConnectionInfo());
        Assert.True(session.IsActive);

        session.Close();

        Assert.False(session.IsActive);
    }

    /// <summary>The sessions the storage's session table holds: machine and process of each.</summary>
    private static List<(string, string)> StorageSessions(Server server)
    {
        Welletec.Polynom.Tools.Config.IStorageConfiguration storage;
        lock (typeof(Server))
            storage = ConfigurationFactory.EnsureGet().GetStorage(server.StorageId);
        var settings = new Npgsql.NpgsqlConnectionStringBuilder(System.Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")) { Database = storage.InitialCatalog, Pooling = false };
        using var connection = new Npgsql.NpgsqlConnection(settings.ConnectionString);
        connection.Open();
        using var command = new Npgsql.NpgsqlCommand($"SELECT * FROM \"{storage.SchemaName}\".\"MU_SESSION\"", connection);
        using var reader = command.ExecuteReader();
        var sessions = new List<(string, string)>();
        while (reader.Read())
            sessions.Add((reader["MACHINENAME"] as string, reader["MODULENAME"] as string));
        return sessions;
    }

    /// <summary>
    /// Welletec.Polynom.Api.Server started as its own process on the data folder holding Service.xml
    /// (its address and port) and Storages.xml; killing it faults the client's session.
    /// </summary>
    [Fact]
    public void Server_program_reads_its_files_and_its_stop_faults_the_session()
    {
        using var server = new Server();
        var dataFolder = ServerDataFolder(server);
        var service = ServiceConfigurationFactory.Get(Path.Combine(dataFolder, "Service.xml"));
        using var program = StartServerProgram(dataFolder);
        try
        {
            var connection = Connect(int.Parse(service.Port));
            WaitListening(connection, program);
            var definition = Assert.Single(SessionFactory.GetSessionDefinitions(connection));
            Assert.Equal(("Client storage", "127.0.0.1", service.Port),
                (definition.DisplayName, definition.Connection.Address, definition.Connection.Port));

            using var session = SessionFactory.CreateAnonymous(definition, new SessionOptions(), ClientType.Client, false);
            Assert.NotEqual(Guid.Empty, session.Id);
            var faulted = 0;
            session.Faulted += (_, _) => faulted++;

            program.Kill();
            program.WaitForExit();

            var error = Assert.Throws<SocketException>(() => session.Objects.StartTransaction());
            Assert.Equal(SocketError.ConnectionRefused, error.SocketErrorCode);
            Assert.Equal(1, faulted);
            Assert.False(session.IsActive);
        }
        finally
        {
            if (!program.HasExited)
                program.Kill();
            Directory.Delete(dataFolder, true);
        }
    }

    /// <summary>
    /// The external authentication service's session call (as the common web server answers it) on
    /// loopback: the token "good-token" is ivan's session, any other is refused.
    /// </summary>
    [Fact]
    public void External_token_opens_a_session_of_the_user_the_service_names()
    {
        using var listener = new HttpListener();
        var port = FreePort();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var good = context.Request.Url!.AbsolutePath == "/api/auth/get-session" && context.Request.Headers["Authorization"] == "Bearer good-token";
                context.Response.StatusCode = context.Request.HttpMethod == "HEAD" || good ? 200 : 401;
                if (context.Request.HttpMethod == "POST" && good)
                    await JsonContent.Create(new UserSessionDto { User = new Welletec.Common.Web.DataModels.UserDto { Login = "ivan" } })
                        .CopyToAsync(context.Response.OutputStream);
                context.Response.Close();
            }
        });
        using var server = new Server();
        Configure(server, security =>
        {
            security.CreateUser("ivan");
            var externalAuthorization = security.ExternalAuthorizationModelRegistry.ExternalAuthorization;
            externalAuthorization.Usage = true;
            externalAuthorization.Url = $"http://127.0.0.1:{port}/";
        });
        var definition = server.Definition(server.Connection());

        using (var session = SessionFactory.Create("good-token", definition, new SessionOptions(), ClientType.Client, null))
            Assert.Equal("ivan", session.SecurityManager.CurrentUser.Login);
        var error = Assert.Throws<FaultException>(() => SessionFactory.Create("stale-token", definition, new SessionOptions(), ClientType.Client, null));
        Assert.Contains("401", error.Message);
    }

    /// <summary>
    /// The server program's external-authorization consumer: the storage names the broker
    /// (WELLETEC_TEST_RABBITMQ, on 127.0.0.1) and its queue, Service.xml lists the queue; user
    /// messages published there create the users and advance the storage's timestamp.
    /// </summary>
    [Fact]
    public void RabbitMq_consumer_creates_the_users_of_its_messages()
    {
        var broker = new Uri(System.Environment.GetEnvironmentVariable("WELLETEC_TEST_RABBITMQ")
            ?? throw new InvalidOperationException("WELLETEC_TEST_RABBITMQ is not set."));
        var (login, password) = (broker.UserInfo.Split(':')[0], broker.UserInfo.Split(':')[1]);
        var queue = $"welletec_api_service_{Guid.NewGuid():N}";
        var previous = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        using var server = new Server();
        Configure(server, security =>
        {
            var registry = security.ExternalAuthorizationModelRegistry;
            registry.Deploy();
            registry.ExternalAuthorization.Usage = true;
            registry.ExternalAuthorization.LastTimestamp = previous;
            registry.ExternalAuthorization.SyncProcessState = true;
            var rabbitMq = registry.RabbitMqConfiguration;
            rabbitMq.Host = "127.0.0.1";
            rabbitMq.Port = broker.Port;
            rabbitMq.Login = login;
            rabbitMq.Password = password;
            rabbitMq.VirtualHost = "/";
            rabbitMq.QueueName = queue;
        });
        var dataFolder = ServerDataFolder(server, service => service.ExternalAuthorizationQueues = [queue]);
        using var program = StartServerProgram(dataFolder);
        try
        {
            var factory = new ConnectionFactory { HostName = "127.0.0.1", Port = broker.Port, UserName = login, Password = password };
            using var connection = factory.CreateConnection();
            using var channel = connection.CreateModel();
            channel.QueueDeclare(queue, true, false, false);
            // The second message names a stale previous timestamp: it is still acted on, but the
            // storage's synchronization state is cleared.
            var user = new UserDto { Id = Guid.NewGuid(), Login = "petr", FirstName = "Petr", LastName = "Petrov" };
            Publish(channel, queue, previous, previous.AddDays(1), user);
            Publish(channel, queue, previous, previous.AddDays(2), new UserDto { Id = Guid.NewGuid(), Login = "sidor" });

            (Welletec.Polynom.Wrapper.Security.Extensions.Model.IUser Petr, bool Sidor, DateTime Last, bool InSync) seen = default;
            for (var i = 0; i < 300 && seen.Last != previous.AddDays(2); i++)
            {
                Thread.Sleep(100);
                Configure(server, security =>
                {
                    var externalAuthorization = security.ExternalAuthorizationModelRegistry.ExternalAuthorization;
                    seen = (security.SecurityManager.GetUserByLogin("petr"), security.SecurityManager.GetUserByLogin("sidor") != null,
                        externalAuthorization.LastTimestamp, externalAuthorization.SyncProcessState);
                    if (seen.Petr != null)
                        Assert.Equal(("Petr", "Petrov", user.Id), (seen.Petr.FirstName, seen.Petr.LastName, seen.Petr.ExternalId));
                }, false);
            }

            Assert.Equal((previous.AddDays(2), false, true), (seen.Last, seen.InSync, seen.Sidor));
            Assert.NotNull(seen.Petr);
            channel.QueueDelete(queue);
        }
        finally
        {
            program.Kill();
            program.WaitForExit();
            Directory.Delete(dataFolder, true);
        }
    }

    /// <summary>
    /// The security manager of an administrator's session: the current user, users, roles, and a new
    /// user who then logs in with the password given. (Its create and find calls reach the wrappers'
    /// security registry through FullMdm/Interfaces/SecurityManagerCreateMembers.cs.)
    /// </summary>
    [Fact]
    public void Security_manager_lists_users_and_roles_and_creates_a_user()
    {
        using var server = new Server();
        var definition = server.Definition(server.Connection());
        DirectlyUserCreationFactory.CreateUser("ivan", false, "secret", definition, "ivan", false, "secret");
        // With a user in the storage, anonymous sessions are no longer allowed.
        Assert.False(SessionFactory.CanCreateAnonymous(definition, new SessionOptions()));

        using (var session = SessionFactory.Create(UserAccount.Create("ivan", "secret"), definition, new SessionOptions(),
                   ClientType.Client, false, null))
        {
            var security = session.SecurityManager;
            Assert.Equal("ivan", security.CurrentUser.Login);
            Assert.Equal(["ivan"], security.AllUsers.ToList().Select(user => user.Login));
            var administrators = Assert.Single(security.AllRoles.ToList(), role => role.Users.ToList().Contains(security.CurrentUser));
            Assert.Contains(administrators, security.CurrentUser.Roles.ToList());
            Assert.Same(security.CurrentUser, security.GetUser("ivan"));

            var transaction = session.Objects.StartTransaction();
            var role = security.CreateRole("Engineers");
            var petr = security.CreateUser("petr", "petr-secret", false, firstname: "Petr");
            role.AddUser(petr);
            transaction.Commit();
            Assert.Same(petr, security.GetUser("petr"));
        }

        using (var session = SessionFactory.Create(UserAccount.Create("petr", "petr-secret"), definition, new SessionOptions(),
                   ClientType.Client, false, null))
        {
            Assert.Equal(["Engineers"], session.SecurityManager.CurrentUser.Roles.ToList().Cast<IAbleToHaveName>().Select(role => role.Name));
            Assert.Equal(["ivan", "petr"], session.SecurityManager.AllUsers.ToList().Select(user => user.Login).Order());
        }
    }

    /// <summary>
    /// The administrator's other security calls: departments, positions and permissions made and
    /// found by id, a user's names and password changed (he logs in with the new one), then taken
    /// out of his role and deleted (he can no longer log in).
    /// </summary>
    [Fact]
    public void Security_manager_finds_edits_and_deletes_security_objects()
    {
        using var server = new Server();
        var definition = server.Definition(server.Connection());
        DirectlyUserCreationFactory.CreateUser("ivan", false, "secret", definition, "ivan", false, "secret");
        ISession Login(string login, string password) =>
            SessionFactory.Create(UserAccount.Create(login, password), definition, new SessionOptions(), ClientType.Client, false, null);

        Guid petrId, roleId;
        using (var session = Login("ivan", "secret"))
        {
            var security = session.SecurityManager;
            var transaction = session.Objects.StartTransaction();
            var department = security.CreateDepartment("Design", "D1", phone: "123");
            var drafting = department.CreateSubDepartment("Drafting", "D2");
            var position = drafting.CreatePosition("Engineer");
            var permission = security.CreatePermission("Approve", "APPROVE");
            var role = security.CreateRole("Engineers");
            var petr = security.CreateUser("petr", "petr-secret", false);
            petr.AddRole(role);
            petr.AddPosition(position);
            petr.FirstName = "Petr";
            petr.LastName = "Petrov";
            petr.SetPassword("new-secret");
            transaction.Commit();
            (petrId, roleId) = (petr.Id, role.Id);

            Assert.Same(petr, security.GetUser(petr.Id));
            Assert.Same(role, security.GetRole(role.Id));
            Assert.Same(role, security.GetSecurityAccessSubject(role.Id.ToString()));
            Assert.Equal([role], petr.Roles.ToList());
            Assert.Equal([position], petr.Positions.ToList());
            Assert.Same(department, security.GetDepartment(department.Id));
            Assert.Same(position, security.GetPosition(position.Id));
            Assert.Same(drafting, position.Department);
            Assert.Equal(("D1", "123", department), (department.Code, department.Phone, drafting.SuperDepartment));
            Assert.Contains(department, security.AllDepartments.ToList());
            Assert.Contains(position, security.AllPositions.ToList());
            Assert.Contains(permission, security.AllPermissions.ToList());
            Assert.True(permission.CurrentUserHasPermission);
        }

        using (var session = Login("petr", "new-secret"))
            Assert.Equal(("Petr", "Petrov", petrId), (session.SecurityManager.CurrentUser.FirstName, session.SecurityManager.CurrentUser.LastName, session.SecurityManager.CurrentUser.Id));
        Assert.Throws<FaultException>(() => Login("petr", "petr-secret"));

        using (var session = Login("ivan", "secret"))
        {
            var security = session.SecurityManager;
            var transaction = session.Objects.StartTransaction();
            var petr = security.GetUser(petrId);
            Assert.True(security.GetRole(roleId).RemoveUser(petr));
            Assert.Empty(petr.Roles.ToList());
            petr.Delete();
            transaction.Commit();
            Assert.Null(security.GetUser("petr"));
        }

        Assert.Throws<FaultException>(() => Login("petr", "new-secret"));
    }

    /// <summary>The session's metadata: a property type's comparison operations, as the storage's meta information describes them.</summary>
    [Fact]
    public void Session_metadata_describes_a_property_type()
    {
        using var server = new Server();
        using var session = server.Open();
        var metadata = session.Metadata.GetPropertyDefinitionMetadata(PropertyType.String);
        Assert.Equal(PropertyType.String, metadata.PropertyType);
        Assert.True(metadata.IsComparable);
        Assert.False(string.IsNullOrEmpty(metadata.DisplayName));
        Assert.NotEmpty(metadata.CompareOperationsMetadata);
    }

    private static void Publish(IModel channel, string queue, DateTime previous, DateTime timestamp, UserDto user)
    {
        var message = new MessageDto { Type = ActionType.AddUser, Timestamp = timestamp, PrevTimestamp = previous, Data = JsonSerializer.Serialize(user) };
        channel.BasicPublish(string.Empty, queue, null, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message)));
    }

    private static readonly Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeModelManager Models = DatabaseServiceFactory.CreateFullModelManager();

    /// <summary>Runs the action on the security registry of the server's storage (logged in anonymously unless told not to), in a transaction that is committed.</summary>
    private static void Configure(Server server, Action<ISecurityModelRegistry> action, bool anonymous = true)
    {
        Welletec.Polynom.Tools.Config.IStorageConfiguration storage;
        lock (typeof(Server))
            storage = ConfigurationFactory.EnsureGet().GetStorage(server.StorageId);
        var driver = DatabaseServiceFactory.CreateDriver(storage.ToDatabaseConfiguration());
        using var space = ObjectSpaceFactory.Create(driver, SessionInfoFactory.Create(), Models, new ObjectIdGenerator(), true);
        using var registry = TicketsModelRegistry.Create(space, new ObjectIdGenerator());
        using var transaction = space.BeginTransaction();
        var security = registry.PropertiesModelRegistry.SecurityModelRegistry;
        if (anonymous)
            security.SecurityManager.LoginAnonymous();
        action(security);
        transaction.Commit();
    }

    /// <summary>A data folder for the server program: the server's storage alone in Storages.xml, Service.xml on a free loopback port.</summary>
    private static string ServerDataFolder(Server server, Action<IServiceConfiguration> configure = null)
    {
        var dataFolder = Directory.CreateTempSubdirectory("welletec_api_server_").FullName;
        var storages = ConfigurationFactory.Create();
        lock (typeof(Server))
            storages.CreateStorage("Client storage", ConfigurationFactory.EnsureGet().GetStorage(server.StorageId));
        storages.Write(Path.Combine(dataFolder, "Storages.xml"));
        var service = ServiceConfigurationFactory.Create();
        service.Address = "127.0.0.1";
        service.Port = FreePort().ToString();
        configure?.Invoke(service);
        service.Write(Path.Combine(dataFolder, "Service.xml"));
        return dataFolder;
    }

    private static Process StartServerProgram(string dataFolder)
    {
        var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var root = output;
        while (!File.Exists(Path.Combine(root.FullName, "Welletec.slnx")))
            root = root.Parent ?? throw new InvalidOperationException("Welletec.slnx not found above " + output.FullName);
        var program = Path.Combine(root.FullName, "Welletec.Polynom.Api.Server", "bin", output.Parent!.Name, output.Name,
            "Welletec.Polynom.Api.Server.dll");
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(program);
        start.ArgumentList.Add(dataFolder);
        var process = Process.Start(start)!;
        process.OutputDataReceived += (_, _) => { };
        process.ErrorDataReceived += (_, _) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        return process;
    }

    private static void WaitListening(IServiceConnection connection, Process program)
    {
        for (var i = 0; i < 300 && !program.HasExited; i++)
        {
            try
            {
                using var client = new TcpClient();
                client.Connect(connection.Address, int.Parse(connection.Port));
                return;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }

        throw new InvalidOperationException("The server program did not start listening.");
    }
}
