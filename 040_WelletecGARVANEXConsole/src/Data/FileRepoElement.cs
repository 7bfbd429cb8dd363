// An element (file or folder) of the console file repository, as ConsoleFileRepository lists it.
namespace Welletec.GARVANEX.Console.Data
{
    public class FileRepoElement
    {
        public string RepoName { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        /// <summary>Folder of the element, relative to the repository root ("" at the root).</summary>
        public string RelativePath { get; set; } = string.Empty;
        public bool IsFolder { get; set; }
        public bool Root { get; set; }
        public int Level { get; set; }
        public long FileSize { get; set; }
        public bool LinuxScript { get; set; }
        public string Description { get; set; } = string.Empty;

        /// <summary>Path relative to the repository root: folder and name.</summary>
        public string FullName => FullRelativePath;
        public string FullRelativePath => RelativePath.Length == 0 ? Name : Path.Combine(RelativePath, Name);
    }
}
