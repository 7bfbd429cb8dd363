using Npgsql;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Extensions;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Engine.Core.Tests;

/// <summary>
/// A database of its own on the throwaway server (WELLETEC_TEST_PG), made through the storage
/// service's tools and named in the storages file (in a data folder of the test run), with the
/// engine's storage created in it by the engine's builders.
/// </summary>
public sealed class Storage : IDisposable
{
    static Storage()
    {
        Welletec.Polynom.Common.Environment.DataPath = Directory.CreateTempSubdirectory("welletec_core_").FullName;
    }

    public Storage(bool create = true, IRunTimeModelManager models = null)
    {
        var settings = new NpgsqlConnectionStringBuilder(System.Environment.GetEnvironmentVariable("WELLETEC_TEST_PG")
            ?? throw new InvalidOperationException("WELLETEC_TEST_PG is not set."));
        UserName = settings.Username;
        Password = string.IsNullOrEmpty(settings.Password) ? "postgres" : settings.Password;
        Name = $"welletec_core_{Guid.NewGuid():N}";
        Configuration = new DatabaseConfiguration
        {
            Name = Name,
            ProviderType = "PostgreSql",
            DataSource = settings.Host,
            Port = settings.Port,
            InitialCatalog = Name,
            AuthorizationInfo = AuthorizationInfo.Create(UserName, Password),
        };
        lock (typeof(Storage))
        {
            var storages = ConfigurationFactory.EnsureGet();
            var storage = storages.CreateStorage(Name);
            storage.ProviderType = Configuration.ProviderType;
            storage.DataSource = Configuration.DataSource;
            storage.Port = Configuration.Port;
            storage.InitialCatalog = Name;
            storages.Write();
            Configuration.SchemaName = storage.SchemaName;
        }

        DatabaseServiceFactory.Create(Configuration).GetDatabaseTools(true).CreateDatabase(Name, null, null);
        Driver = DatabaseServiceFactory.CreateDriver(Configuration);
        ModelManager = models ?? RunTimeModelManagerFactory.Create(new TestModelSource());
        if (create)
            ObjectSpaceFactory.CreateStorage(Driver, ModelManager);
    }

    public Storage(IRunTimeModelManager models)
        : this(true, models)
    {
    }

    public string Name { get; }

    public string UserName { get; }

    public string Password { get; }

    public DatabaseConfiguration Configuration { get; }

    public IDriver Driver { get; }

    public IRunTimeModelManager ModelManager { get; }

    public void Dispose()
    {
        NpgsqlConnection.ClearAllPools();
        DatabaseServiceFactory.Create(Configuration).DropDatabase();
    }
}
