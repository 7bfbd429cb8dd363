namespace Welletec.GARVANEX.RepoUtility.StaticClasses
{
    /// <summary>The lists of a repository (RepositoryModel keeps one dictionary for each).</summary>
    public enum StorageListTags
    {
        msi,
        mst,
        msp,
        script,
        exe,
        reg,
        agent,
        updater,
        repo,
        empty,
        other
    }

    /// <summary>Encrypts the passwords and handles the utility keeps in memory (070's SimpleCrypt).</summary>
    public static class SimpleCryptRU
    {
        public static string Encrypt(string text) => Welletec.GARVANEX.Common.Crypt.SimpleCrypt.Encrypt(text, false);

        public static string Decrypt(string text) => Welletec.GARVANEX.Common.Crypt.SimpleCrypt.Decrypt(text, "SimpleCryptRU", false).value;
    }
}
