using Welletec.GARVANEX.WinRepo;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.RepoSettings.Tests;

/// <summary>The folder-based Windows repository with items placed in its model.</summary>
public class WinRepositoryTests
{
    [Fact]
    public void ScriptsWithoutAParentAreFilteredByName()
    {
        var repo = new WinRepository(new WinRepositoryFolderSettings(), null);
        repo.ScriptItems().Add(new StorageItem { Name = "backup.ps1" });
        repo.ScriptItems().Add(new StorageItem { Name = "cleanup.ps1" });
        Assert.Equal(new[] { "backup.ps1" }, repo.GetScripts(null, "backup").Select(s => s.Name));
        Assert.Equal(2, repo.GetScripts(null).Count);
    }
}
