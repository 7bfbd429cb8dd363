using System.IO.Compression;

namespace Welletec.IO
{
    /// <summary>
    /// A folder inside a zip archive: the entries whose full name starts with "Name/".
    /// </summary>
    public class ZipArchiveDirectory
    {
        public ZipArchiveDirectory(ZipArchive archive, string name)
        {
            Archive = archive ?? throw new ArgumentNullException(nameof(archive));
            Name = name.Trim('/');
        }

        public ZipArchive Archive { get; }

        public string Name { get; }

        /// <summary>
        /// Entries of the folder in archive order (an archive opened for creation has none to list).
        /// </summary>
        public IReadOnlyList<ZipArchiveEntry> Entries =>
            Archive.Mode == ZipArchiveMode.Create
                ? Array.Empty<ZipArchiveEntry>()
                : Archive.Entries.Where(entry => entry.FullName.StartsWith(Name + "/", StringComparison.Ordinal) && entry.Name.Length > 0).ToList();

        public ZipArchiveEntry CreateEntry(string name) => Archive.CreateEntry(Name + "/" + name);

        public ZipArchiveEntry GetEntry(string name) => Archive.GetEntry(Name + "/" + name);
    }
}
