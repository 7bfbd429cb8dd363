using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Data;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>The download catalogue (download.json and its copy downloadLocal.json in the web root's download folder).</summary>
[Collection("CommonData.WebRootPath")]
public class SoftListTests
{
    /// <summary>A download.json that does not parse is left as it is, with its copy, however often the catalogue is read.</summary>
    [Fact]
    public async Task Unreadable_catalogue_keeps_its_files()
    {
        string root = Path.Combine(Path.GetTempPath(), "welletec_console_" + Guid.NewGuid().ToString("N"));
        string download = Directory.CreateDirectory(Path.Combine(root, "download")).FullName;
        const string json = "[{\"FileName\":\"agent.msi\",\"RelativePath\":\"\",\"Description\":\"the agent\"";
        const string local = "[{\"FileName\":\"agent.msi\",\"RelativePath\":\"\",\"Description\":\"the agent\"}]";
        File.WriteAllText(Path.Combine(download, "download.json"), json);
        File.WriteAllText(Path.Combine(download, "downloadLocal.json"), local);
        CommonData.WebRootPath = root;

        for (int read = 0; read < 2; read++)
        {
            var started = DateTime.Now;
            _ = new SoftList();
            for (int i = 0; i < 100 && SoftList._softTime < started; i++) await Task.Delay(100);
            Assert.True(SoftList._softTime >= started);
            Assert.Equal(json, File.ReadAllText(Path.Combine(download, "download.json")));
            Assert.Equal(local, File.ReadAllText(Path.Combine(download, "downloadLocal.json")));
        }
    }
}
