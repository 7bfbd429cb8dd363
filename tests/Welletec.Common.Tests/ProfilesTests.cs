using Npgsql;
using Welletec.Data;
using Welletec.Profiles;
using Xunit;

namespace Welletec.Common.Tests;

/// <summary>
/// Profiles stored and read on the throwaway PostgreSQL (WELLETEC_TEST_PG), each test in its own database.
/// The current storage is named by a file in WELLETEC_COD_PATH, so these tests run one after another.
/// </summary>
public class ProfilesTests : IDisposable
{
    private readonly NpgsqlConnectionStringBuilder _Server;
    private readonly string _CodPath = Directory.CreateTempSubdirectory("welletec_cod_").FullName;
    private readonly List<string> _Databases = new();

    public ProfilesTests()
    {
        var connectionString = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(connectionString), "WELLETEC_TEST_PG is not set");
        _Server = new NpgsqlConnectionStringBuilder(connectionString);
        Environment.SetEnvironmentVariable("WELLETEC_COD_PATH", _CodPath);
    }

    private RepositoryLocation NewLocation()
    {
        var name = "welletec_common_" + Guid.NewGuid().ToString("N");
        _Databases.Add(name);
        return new RepositoryLocation($"pgsql://Server={_Server.Host};Port={_Server.Port};Database={name};User ID={_Server.Username};Password={_Server.Password}");
    }

    [Fact]
    public void ProfileNodesAndValuesAreStoredAndReadBack()
    {
        var location = NewLocation();
        var manager = new RepositoriesManager();
        Assert.Equal(RepositoryStatus.NotExists, manager.GetRepositoryStatus(location));

        manager.CreateRepository(location, null);
        Assert.Equal(RepositoryStatus.Normal, manager.GetRepositoryStatus(location));
        manager.SetCurrentRepositoryLocation(location);
        Assert.Equal(location, manager.GetCurrentRepositoryLocation());

        var id = Guid.NewGuid();
        var profile = ProfilesManager.Create(id, "Test profile");
        var node = profile.EnsureNode(profile.CommonSection, "Cutting/Modes");
        node.Parameters.Add("Speed", ProfileParameterValueType.Double).Value = 1.5;
        node.Parameters.Add("Title", ProfileParameterValueType.String).Value = "Резание";
        node.Parameters.Add("Count", ProfileParameterValueType.Int);

        var reopened = ProfilesManager.Open(id);
        Assert.Equal("Test profile", reopened.Name);
        Assert.Equal(Environment.UserName, reopened.UserSection.Name);
        var readNode = reopened.FindNode(reopened.CommonSection, "Cutting/Modes");
        Assert.Equal(1.5, readNode.Parameters["Speed"].Value);
        Assert.Equal("Резание", readNode.Parameters["Title"].Value);
        Assert.Equal(0, readNode.Parameters["Count"].Value);
        Assert.Throws<ArgumentException>(() => readNode.Parameters["Count"].Value = 2L);

        var service = new ProfilesService();
        Assert.Contains(service.GetProfiles(), item => item.Id == id);
        var missing = Assert.Throws<NotFoundException>(() => service.GetProfile(Guid.NewGuid()));
        Assert.Contains("не найден", missing.Message);
    }

    [Fact]
    public void ExportedArchiveImportsIntoAnotherStorage()
    {
        var source = NewLocation();
        var target = NewLocation();
        var manager = new RepositoriesManager();
        manager.CreateRepository(source, null);
        manager.CreateRepository(target, null);
        manager.SetCurrentRepositoryLocation(source);
        var id = Guid.NewGuid();
        var profile = ProfilesManager.Create(id, "Archived");
        profile.EnsureNode(profile.CommonSection, "Node").Parameters.Add("Data", ProfileParameterValueType.Binary).Value = new byte[] { 1, 2, 3 };

        var archive = Path.Combine(_CodPath, "profiles.zip");
        manager.ExportRepository(source, new RepositoryLocation("file://" + archive), null);
        manager.ImportRepository(target, new RepositoryLocation("file://" + archive), null);

        manager.SetCurrentRepositoryLocation(target);
        var imported = ProfilesManager.Open(id);
        Assert.Equal(new byte[] { 1, 2, 3 }, imported.FindNode(imported.CommonSection, "Node").Parameters["Data"].Value);
        // The identity sequences were moved past the imported ids, so new nodes still get fresh ones.
        Assert.NotNull(imported.EnsureNode(imported.CommonSection, "Other"));
    }

    [Fact]
    public void StorageOf2018IsFoundAndMovedToCurrentLayout()
    {
        var location = NewLocation();
        var database = new NpgsqlConnectionStringBuilder(_Server.ConnectionString) { Database = _Databases[^1] };
        using (var admin = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(_Server.ConnectionString) { Database = "postgres" }.ConnectionString))
        {
            admin.Open();
            using var create = new NpgsqlCommand($"CREATE DATABASE \"{database.Database}\"", admin);
            create.ExecuteNonQuery();
        }
        using (var connection = new NpgsqlConnection(database.ConnectionString))
        {
            connection.Open();
            // The 2018 layout, created unquoted as the update reads it; section 2 is not carried over.
            using var command = new NpgsqlCommand(@"
CREATE TABLE SECTION (Id integer, Guid uuid, Name varchar(255));
CREATE TABLE KEY (Id integer, SectionId integer, Name varchar(255), ParentId integer);
CREATE TABLE DWORD_VALUE (Id integer, KeyId integer, Name varchar(255), Value integer);
CREATE TABLE QWORD_VALUE (Id integer, KeyId integer, Name varchar(255), Value bigint);
CREATE TABLE UTFSTR_VALUE (Id integer, KeyId integer, Name varchar(255), Value text);
CREATE TABLE BYTESTR_VALUE (Id integer, KeyId integer, Name varchar(255), Value bytea);
INSERT INTO SECTION VALUES (1, '2aa1ffd1-5bc9-48b3-9b1a-017a4cf227b3', 'Complex'), (2, '0b2f1a50-8a3e-4c55-9d52-3c1e2b7e6a10', 'Other');
INSERT INTO KEY VALUES (10, 1, '{3D03FA92-4F6E-40B1-9CCA-32BD7026A5AB}', NULL), (11, 1, 'Cutting', 10), (20, 2, 'Other', NULL);
INSERT INTO DWORD_VALUE VALUES (1, 11, 'Speed', 5), (2, 20, 'Count', 7);", connection);
            command.ExecuteNonQuery();
        }

        var manager = new RepositoriesManager();
        Assert.Equal(RepositoryStatus.UpdateRequired, manager.GetRepositoryStatus(location));
        manager.UpdateRepository(location, null);
        Assert.Equal(RepositoryStatus.Normal, manager.GetRepositoryStatus(location));

        manager.SetCurrentRepositoryLocation(location);
        var profile = ProfilesManager.Open(new Guid("2aa1ffd1-5bc9-48b3-9b1a-017a4cf227b3"));
        Assert.Equal("Комплекс", profile.Name);
        Assert.Equal(5, profile.FindNode(profile.CommonSection, "Cutting").Parameters["Speed"].Value);
        using (var connection = new NpgsqlConnection(database.ConnectionString))
        {
            connection.Open();
            // The parameters of a section that was not carried over go with its nodes.
            using var command = new NpgsqlCommand("SELECT COUNT(*) FROM Parameters WHERE NodeId NOT IN (SELECT Id FROM Nodes)", connection);
            Assert.Equal(0L, command.ExecuteScalar());
        }
    }

    [Fact]
    public void ServiceReportsMissingStorageAsUnsupportedVersion()
    {
        new RepositoriesManager().SetCurrentRepositoryLocation(NewLocation());

        Assert.Throws<UnsupportedVersionException>(() => new ProfilesService().GetProfiles());
    }

    [Fact]
    public void PreferredSymbolsSetMadeFromCharactersKeepsThem()
    {
        var location = NewLocation();
        var manager = new RepositoriesManager();
        manager.CreateRepository(location, null);
        manager.SetCurrentRepositoryLocation(location);
        ProfilesManager.Create(new Guid("2aa1ffd1-5bc9-48b3-9b1a-017a4cf227b3"), "Комплекс");

        var created = SymbolsSetsRepository.CreatePreferred("Greek", new[] { 'α', 'β', 'ω' });

        Assert.Equal(3, created.Count);
        Assert.Equal(new[] { 'α', 'β', 'ω' }, SymbolsSetsRepository.ReadPreferred("Greek"));
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("WELLETEC_COD_PATH", null);
        NpgsqlConnection.ClearAllPools();
        var admin = new NpgsqlConnectionStringBuilder(_Server.ConnectionString) { Database = "postgres" };
        using var connection = new NpgsqlConnection(admin.ConnectionString);
        connection.Open();
        foreach (var name in _Databases)
        {
            using var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{name}\" WITH (FORCE)", connection);
            command.ExecuteNonQuery();
        }

        Directory.Delete(_CodPath, true);
    }
}
