/*
 * Walks a directory tree depth-first from a root path. Files whose extension is in the given list
 * are collected in foundFiles, and every subdirectory met is recorded in dirs. Search empties both
 * lists before each walk but leaves log alone, so messages pile up across calls. Folders named
 * CONSOLE or MONITOR are recorded in dirs but not entered.
 */
using System.Collections.Specialized;

namespace Welletec.GARVANEX.WinRepo.Common
{
    public class RecursiveFileSearch
    {
        public StringCollection log { get; set; } = [];
        public List<FileInfo> foundFiles { get; set; } = [];
        public List<DirectoryInfo> dirs { get; set; } = [];
        public void Search(string rootDirPath, string[] fileExtensions)
        {
            DirectoryInfo rootDir = new(rootDirPath);
            foundFiles.Clear();
            dirs.Clear();
            WalkDirectoryTree(rootDir, fileExtensions);
        }
        void WalkDirectoryTree(DirectoryInfo root, string[] fileExtensions)
        {
            DirectoryInfo[] subDirs = [];
            try
            {
                // The extension is lowercased before lookup, so list entries must be lowercase
                // with the leading dot: ".msi" matches "SETUP.MSI", but "MSI" matches nothing.
                foundFiles.AddRange([.. root.GetFiles().Where(fi => fileExtensions.Contains(fi.Extension.ToLower()))]);
                subDirs = root.GetDirectories();
            }
            catch (UnauthorizedAccessException e)
            {
                log.Add("UnauthorizedAccessException: " + e.Message);
            }
            catch (DirectoryNotFoundException e)
            {
                log.Add("DirectoryNotFoundException: " + e.Message);
            }

            // A folder that cannot be listed is logged above and skipped, and the search goes on.
            foreach (var d in subDirs)
            {
                dirs.Add(d);
                // The name check is exact and case-sensitive, so a folder named "Console" is still
                // entered.
                if (!d.Name.Equals("CONSOLE") && !d.Name.Equals("MONITOR"))
                    WalkDirectoryTree(d, fileExtensions);
            }
        }
    }
}
