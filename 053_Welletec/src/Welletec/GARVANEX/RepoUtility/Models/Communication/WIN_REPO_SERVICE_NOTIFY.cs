namespace Welletec.GARVANEX.RepoUtility.Models.Communication
{
    /// <summary>What a message to the consoles tells them: files were read, added or removed.</summary>
    public enum WIN_REPO_SERVICE_NOTIFY
    {
        read,
        add,
        remove
    }
}
