// Tree/table row of the console file repository page: one FileRepoElement with its place in the folder tree.

namespace Welletec.GARVANEX.Console.Data
{
    public class RepoItem
    {
        public RepoItem(FileRepoElement item) { Item = item; }

        public FileRepoElement Item { get; set; }
        public RepoItem? Parent { get; set; }
        public int Index { get; set; }
        public bool HasChildren { get; set; }
        public bool IsExpanded { get; set; }
        public bool Root => Item.IsFolder && Item.Root;
        public string FullRelativePath => Item.FullRelativePath;

        /// <summary>Copy of the row for undoing an edit: a new element with the same values.</summary>
        public RepoItem Clone() => new RepoItem(new FileRepoElement
        {
            RepoName = Item.RepoName, Name = Item.Name, RelativePath = Item.RelativePath, IsFolder = Item.IsFolder,
            Root = Item.Root, Level = Item.Level, FileSize = Item.FileSize, LinuxScript = Item.LinuxScript, Description = Item.Description
        }) { Parent = Parent, Index = Index, HasChildren = HasChildren, IsExpanded = IsExpanded };
    }
}
