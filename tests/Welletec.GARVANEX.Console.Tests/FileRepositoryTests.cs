using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.RepoSettings;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

/// <summary>The console's file repository (the files page's move and rename) over a folder of its own.</summary>
public class FileRepositoryTests
{
    private static async Task<(ConsoleFileRepository repo, string root)> Repository(params string[] files)
    {
        string root = Path.Combine(Path.GetTempPath(), "welletec_filerepo_" + Guid.NewGuid().ToString("N"));
        foreach (var file in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file))!);
            File.WriteAllText(Path.Combine(root, file), file);
        }
        var repo = new ConsoleFileRepository(new ConsoleFileRepositorySettings(null, root), null!);
        await repo.Update();
        return (repo, root);
    }

    [Fact]
    public async Task Moving_a_file_into_the_folder_it_is_in_keeps_the_file()
    {
        var (repo, root) = await Repository("docs/a.txt");
        var file = repo.StorageFiles!.Single(f => f.FullRelativePath == "docs/a.txt");

        await repo.MoveToFolder("docs", new List<FileRepoElement> { file });

        Assert.Equal("docs/a.txt", File.ReadAllText(Path.Combine(root, "docs", "a.txt")));
    }

    [Fact]
    public async Task Renaming_a_folder_renames_it_and_moves_only_its_own_files()
    {
        var (repo, _) = await Repository("old/a.txt", "old_archive/b.txt");

        Assert.Equal((true, ""), await repo.RenameFolder("old", "", "new"));

        Assert.Contains(repo.StorageFiles!, f => f.IsFolder && f.FullRelativePath == "new");
        Assert.DoesNotContain(repo.StorageFiles!, f => f.FullRelativePath == "old");
        Assert.Contains(repo.StorageFiles!, f => !f.IsFolder && f.FullRelativePath == "new/a.txt");
        Assert.Contains(repo.StorageFiles!, f => !f.IsFolder && f.FullRelativePath == "old_archive/b.txt");
    }
}
