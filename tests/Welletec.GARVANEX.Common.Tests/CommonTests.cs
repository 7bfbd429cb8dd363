using Welletec.GARVANEX.Common.Crypt;

namespace Welletec.GARVANEX.Common.Tests;

public class CommonTests
{
    [Fact]
    public void SimpleCryptRoundTripsAndRejectsForeignText()
    {
        string dir = Path.Combine(Path.GetTempPath(), "garvanex_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        CommonData.ConfigPath = Path.Combine(dir, "appsettings.json");
        try
        {
            Assert.True(SimpleCrypt.GetKeys());
            Assert.True(File.Exists(Path.Combine(dir, "garvanex.key")));
            string secret = SimpleCrypt.Encrypt("пароль-1", false);
            Assert.NotEqual(secret, SimpleCrypt.Encrypt("пароль-1", false));
            var (ok, plain) = SimpleCrypt.Decrypt(secret, "test");
            Assert.True(ok);
            Assert.Equal("пароль-1", plain);
            Assert.Equal("old", SimpleCrypt.Decrypt(SimpleCrypt.Encrypt("old", true), "test").value);
            Assert.False(SimpleCrypt.Decrypt("not encrypted", "test", false).decryptedFlag);
            // A temporary password is built and checked with the same crypt.
            var from = DateTime.Today.AddMonths(-1);
            var password = Licenses.TemporaryPassword.GeneratePassword("client", from, DateTime.Today.AddMonths(1));
            Assert.True(new Licenses.TemporaryPassword(password, "client").Temporary);
            Assert.False(new Licenses.TemporaryPassword(password, "other").Valid);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void NetworkAndValueHelpers()
    {
        Assert.Equal("127.0.0.1", NetworkFunctions.GetHostIPAddress("127.0.0.1", 7180));
        Assert.Equal("", NetworkFunctions.SetMonitorHost("", null));
        Assert.Equal("corp.local", CommonFunc.ExtractDomainName("pc1.corp.local"));
        Assert.Equal("pc1", CommonFunc.ExtractComputerName("pc1.corp.local"));
        Assert.Equal("", CommonFunc.ExtractDomainName("10.0.0.1"));
        Assert.Equal(new[] { 7, 0, 0 }, CommonFunc.DBIntArray(new[] { 7 }, 3));
        Assert.Equal(5, DBNull.Value.DBInt(5));
        Assert.Equal("/mnt/share", CommonFunc.SplitTable("/mnt/share //srv/share rw,addr=10.0.0.2", 3)[0][0]);
        Assert.Equal("rw,addr=10.0.0.2", CommonFunc.SplitTable("/mnt/share //srv/share rw,addr=10.0.0.2", 3)[0][2]);
        Assert.Equal("abc...", "abcdef".Left(3, true));
        var v = new VersionInfo("5.2.10.3");
        Assert.True(string.CompareOrdinal(new VersionInfo("5.10.0.0").ToUnicode(), v.ToUnicode()) > 0);
        Assert.True(VersionInfo.FromUnicode(v.ToUnicode()) == v);
        Assert.True(new VersionInfo("5.10.0.0") > v && v >= new VersionInfo(5, 2, 10, 3));
    }
}
