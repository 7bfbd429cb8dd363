using Npgsql;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Wrappers.Tests;

/// <summary>
/// A database of its own on the throwaway server (WELLETEC_TEST_PG), named in the storages file,
/// with the engine's storage created in it from the full model manager (the wrapper models).
/// </summary>
public sealed class Storage : IDisposable
{
    static Storage()
    {
        Welletec.Polynom.Common.Environment.DataPath = Directory.CreateTempSubdirectory("welletec_wrappers_").FullName;
    }

    public static IRunTimeModelManager Models { get; } = DatabaseServiceFactory.CreateFullModelManager();

    public Storage()
    {
        var settings = new NpgsqlConnectionStringBuilder(System.Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
            ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set."));
        var name = $"welletec_wrappers_{Guid.NewGuid():N}";
        Configuration = new DatabaseConfiguration
        {
            Name = name,
            ProviderType = "PostgreSql",
            DataSource = settings.Host,
            Port = settings.Port,
            InitialCatalog = name,
            AuthorizationInfo = AuthorizationInfo.Create(settings.Username, string.IsNullOrEmpty(settings.Password) ? "postgres" : settings.Password),
        };
        lock (typeof(Storage))
        {
            var storages = ConfigurationFactory.EnsureGet();
            var storage = storages.CreateStorage(name);
            storage.ProviderType = Configuration.ProviderType;
            storage.DataSource = Configuration.DataSource;
            storage.Port = Configuration.Port;
            storage.InitialCatalog = name;
            storages.Write();
            Configuration.SchemaName = storage.SchemaName;
        }

        DatabaseServiceFactory.Create(Configuration).GetDatabaseTools(true).CreateDatabase(name, null, null);
        Driver = DatabaseServiceFactory.CreateDriver(Configuration);
        try { ObjectSpaceFactory.CreateStorage(Driver, Models); }
        catch { Dispose(); throw; }
    }

    public DatabaseConfiguration Configuration { get; }

    public IDriver Driver { get; }

    public void Dispose()
    {
        NpgsqlConnection.ClearAllPools();
        DatabaseServiceFactory.Create(Configuration).DropDatabase();
    }
}
