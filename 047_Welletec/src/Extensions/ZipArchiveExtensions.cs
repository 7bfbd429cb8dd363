using System.IO.Compression;
using Welletec.IO;

namespace Welletec.Extensions
{
    /// <summary>
    /// Folders and buffered entry streams of zip archives.
    /// </summary>
    public static class ZipArchiveExtensions
    {
        /// <summary>
        /// The folder with the given name, or null when the archive has no entry in it.
        /// </summary>
        public static ZipArchiveDirectory GetDirectory(this ZipArchive archive, string name)
        {
            var directory = new ZipArchiveDirectory(archive, name);
            return directory.Entries.Count > 0 ? directory : null;
        }

        /// <summary>
        /// A folder to create entries in (zip folders exist through their entries).
        /// </summary>
        public static ZipArchiveDirectory CreateDirectory(this ZipArchive archive, string name)
        {
            return new ZipArchiveDirectory(archive, name);
        }

        /// <summary>
        /// Opens the entry through a buffer.
        /// </summary>
        public static Stream OpenBuffered(this ZipArchiveEntry entry)
        {
            return new BufferedStream(entry.Open());
        }
    }
}
