using System.Security.Cryptography;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.Extensions;
using Welletec.Polynom.Tools.User;
using Xunit;

namespace Welletec.Polynom.Tools.Tests;

public class ConfigurationTests
{
    [Fact]
    public void StorageConfigurationFile_RoundTrip_KeepsStoragesAndEncryptsPassword()
    {
        var path = TestSetup.TempFile("Storages.xml");
        var configuration = ConfigurationFactory.Create();
        var storage = configuration.CreateStorage("Main");
        storage.ProviderType = DbmsTypes.PostgreSql.ToString();
        storage.DataSource = "127.0.0.1";
        storage.Port = 55432;
        storage.InitialCatalog = "polynom";
        storage.AuthorizationInfo = AuthorizationInfo.Create("postgres", "s3cret-pw");
        configuration.CreateStorage("Second").ProviderType = DbmsTypes.Oracle.ToString();

        configuration.Write(path);

        Assert.DoesNotContain("s3cret-pw", File.ReadAllText(path));
        var read = ConfigurationFactory.Get(path);
        var main = ConfigurationFactory.GetStorageConfiguration(read, "MAIN");
        Assert.Equal(storage.Id, main.Id);
        Assert.Equal(("PostgreSql", "127.0.0.1", 55432, "polynom"), (main.ProviderType, main.DataSource, main.Port, main.InitialCatalog));
        Assert.Equal("POLYNOM", main.SchemaName);
        Assert.Equal(("postgres", "s3cret-pw", false), (main.AuthorizationInfo.UserName, main.AuthorizationInfo.Password, main.AuthorizationInfo.IntegratedSecurity));
        // The provider sets its default port.
        Assert.Equal(1521, read.GetStorage("Second").Port);
        Assert.Throws<ArgumentException>(() => ConfigurationFactory.GetStorageConfiguration(read, "Missing"));
        Assert.Throws<ArgumentException>(() => read.CreateStorage("main"));
    }

    [Fact]
    public void StorageConfiguration_MissingOrBadFile()
    {
        // No file at the standard path: an empty configuration.
        Assert.Empty(ConfigurationFactory.EnsureGet().Storages);
        var missing = TestSetup.TempFile("none.xml");
        Assert.Contains(missing, Assert.ThrowsAny<Exception>(() => ConfigurationFactory.Get(missing)).Message);
        Assert.Contains(missing, Assert.ThrowsAny<Exception>(() => new XmlObjectRepository<object>().Read(missing)).Message);
        var bad = TestSetup.TempFile("bad.xml");
        Directory.CreateDirectory(Path.GetDirectoryName(bad)!);
        File.WriteAllText(bad, "<configuration><storages>");
        Assert.StartsWith("Файл конфигурации является повреждённым", Assert.ThrowsAny<Exception>(() => ConfigurationFactory.Get(bad)).Message);
    }

    [Fact]
    public void LocalStorage_FollowsTheSetting()
    {
        var saved = ConfigurationFactory.LocalStorageSetting;
        try
        {
            ConfigurationFactory.LocalStorageSetting = "Host=127.0.0.1;Port=55432;Username=postgres;Password=postgres";
            var local = ConfigurationFactory.Local.GetStorage("LocalBase");
            Assert.Equal(("127.0.0.1", 55432, "postgres", "postgres"),
                (local.DataSource, local.Port, local.AuthorizationInfo.UserName, local.AuthorizationInfo.Password));
        }
        finally
        {
            ConfigurationFactory.LocalStorageSetting = saved;
        }
    }

    [Fact]
    public void ServiceConfigurationAndRegistryFiles_RoundTrip()
    {
        var path = TestSetup.TempFile("Service.xml");
        var service = ServiceConfigurationFactory.Create();
        service.Address = "127.0.0.1";
        service.Port = "49001";
        service.AuthorizationInfo = AuthorizationInfo.Create("svc", "svc-pw");
        service.ExternalAuthorizationQueues = new List<string> { "queue1" };

        service.Write(path);

        Assert.DoesNotContain("svc-pw", File.ReadAllText(path));
        var read = ServiceConfigurationFactory.Get(path);
        Assert.Equal((service.Id, "127.0.0.1", "49001", "svc", "svc-pw"),
            (read.Id, read.Address, read.Port, read.AuthorizationInfo.UserName, read.AuthorizationInfo.Password));
        Assert.Equal(new[] { "queue1" }, read.ExternalAuthorizationQueues);

        var registryPath = TestSetup.TempFile("AppServices.xml");
        var registry = ServiceRegistryFactory.Create();
        registry.Add(read);
        registry.Write(registryPath);
        var readRegistry = ServiceRegistryFactory.Get(registryPath);
        // The local entry is not stored, but every registry has it once.
        Assert.Equal(2, readRegistry.Count());
        var entry = Assert.Single(readRegistry, t => t.Id == service.Id);
        Assert.Equal(("127.0.0.1", "49001", true), (entry.Address, entry.Port, entry.IsValid));
    }

    [Fact]
    public void LocalSystemAccount_SurvivesCopyAndServiceFileRoundTrip()
    {
        var localSystem = AuthorizationInfo.CreateNetworkServiceSecurity();
        Assert.Equal(localSystem, AuthorizationInfo.Create(localSystem));

        var path = TestSetup.TempFile("Service.xml");
        var service = ServiceConfigurationFactory.Create();
        service.AuthorizationInfoWeb = AuthorizationInfo.CreateNetworkServiceSecurity();
        service.Write(path);

        var read = ServiceConfigurationFactory.Get(path);
        Assert.Equal(("LocalSystem", true, "LocalSystem", true),
            (read.AuthorizationInfo.UserName, read.AuthorizationInfo.IntegratedSecurity,
             read.AuthorizationInfoWeb.UserName, read.AuthorizationInfoWeb.IntegratedSecurity));
    }

    [Fact]
    public void Passwords_EncryptAndDecrypt()
    {
        var encrypted = CryptographyTools.EncryptText("pässwörd");
        Assert.NotEqual("pässwörd", encrypted);
        Assert.Equal("pässwörd", CryptographyTools.DecryptText(encrypted));
        Assert.ThrowsAny<CryptographicException>(() => CryptographyTools.DecryptText(encrypted, "another key"));

        var account = UserAccount.Create("user", "pässwörd");
        Assert.NotEqual("pässwörd", account.PasswordData);
        Assert.Equal("pässwörd", new UserAccount { PasswordData = account.PasswordData }.Password);
        Assert.Equal(AuthorizationInfo.Create("u", "p"), AuthorizationInfo.Create("u", "p"));
        Assert.Equal(string.Empty, AuthorizationInfo.Create("u", null).Password);
    }
}
