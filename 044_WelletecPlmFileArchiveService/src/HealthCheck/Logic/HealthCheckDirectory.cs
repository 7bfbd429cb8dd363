/*
 * A node of the folder tree that the health check builds. It holds a name, a full path, a
 * precomputed size and file count, and lists of child files and folders. The persister fills those
 * lists through AddFile and AddDirectory while it builds the tree, and readers receive copies of
 * them through Files and Directories.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Plm.FileArchiveService.HealthCheck.Logic
{
    public class HealthCheckDirectory
    {
        private readonly List<HealthCheckFile> _files;
        private readonly List<HealthCheckDirectory> _directories;

        public string Name { get; }
        public string Path { get; }
        public HealthCheckDirectorySize Size { get; }
        public int CountFiles { get; }

        /// <summary>
        /// ToList returns a fresh copy on every read, so callers cannot change the internal list,
        /// and each access allocates a new list.
        /// </summary>
        public IReadOnlyList<HealthCheckFile> Files => _files.ToList();

        public IReadOnlyList<HealthCheckDirectory> Directories => _directories.ToList();

        /// <summary>
        /// This constructor leaves Size at zero bytes and CountFiles at 0; a null name or path
        /// throws ArgumentNullException.
        /// </summary>
        public HealthCheckDirectory(string name, string path)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Path = path ?? throw new ArgumentNullException(nameof(path));
            Size = HealthCheckDirectorySize.FromByte(0);

            _files = new List<HealthCheckFile>();
            _directories = new List<HealthCheckDirectory>();
        }

        /// <summary>
        /// This constructor chains to the first one for the null checks and list setup, then
        /// overwrites the size and the count.
        /// </summary>
        public HealthCheckDirectory(string name, string path, HealthCheckDirectorySize size, int countFiles)
            : this(name, path)
        {
            Size = size;
            CountFiles = countFiles;
        }

        public void AddFile(HealthCheckFile file)
        {
            _files.Add(file);
        }

        public void AddFileRange(IEnumerable<HealthCheckFile> files)
        {
            foreach (var file in files)
            {
                AddFile(file);
            }
        }

        public void AddDirectory(HealthCheckDirectory directory)
        {
            _directories.Add(directory);
        }

        public void AddDirectoryRange(IEnumerable<HealthCheckDirectory> directories)
        {
            foreach (var directory in directories)
            {
                AddDirectory(directory);
            }
        }
    }
}
