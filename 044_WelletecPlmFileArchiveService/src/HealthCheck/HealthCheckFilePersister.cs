/*
 * Wraps the file-system calls the health check needs and converts a directory into a
 * HealthCheckDirectory tree. The private recursive CreateDirectory records each folder's immediate
 * files and subfolders. It gives each folder a size and a count taken from all content.bin files
 * beneath it at any depth.
 */
using Welletec.Plm.FileArchiveService.HealthCheck.Logic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Welletec.Plm.FileArchiveService.HealthCheck
{
    public class HealthCheckFilePersister
    {
        public HealthCheckDirectory CreateDirectory(string path)
        {
            var directoryInfo = new DirectoryInfo(path);
            return CreateDirectory(directoryInfo);
        }

        public bool DirectoryIsExist(string directoryPath)
        {
            return Directory.Exists(directoryPath);
        }

        public string ReadFileContent(string path)
        {
            return File.ReadAllText(path);
        }

        private static HealthCheckFile CreateFile(FileInfo fileInfo)
        {
            return new HealthCheckFile(fileInfo.Name, fileInfo.FullName);
        }

        private List<FileInfo> GetAllDirectoryFiles(string directoryPath, string searchPattern = "*")
        {
            return new DirectoryInfo(directoryPath)
                .EnumerateFiles(searchPattern, SearchOption.AllDirectories)
                .ToList();
        }

        private HealthCheckDirectory CreateDirectory(DirectoryInfo directoryInfo)
        {
            // Only files with exactly this name count toward the size and CountFiles; other files
            // appear in Files but add nothing to the totals.
            const string dataFileName = "content.bin";

            // The search uses AllDirectories, so a parent's totals include its subfolders: a
            // folder whose two subfolders each hold one 10-byte content.bin reports 20 bytes and 2
            // files.
            var directoryNestedFiles = GetAllDirectoryFiles(directoryInfo.FullName, dataFileName);

            var directory = new HealthCheckDirectory(directoryInfo.Name, directoryInfo.FullName,
                HealthCheckDirectorySize.FromByte(directoryNestedFiles.Sum(f => f.Length)),
                directoryNestedFiles.Count);

            foreach (var fileInfo in directoryInfo.GetFiles())
            {
                var file = CreateFile(fileInfo);
                directory.AddFile(file);
            }

            foreach (var directoryInf in directoryInfo.GetDirectories())
            {
                // Each subfolder is built by the same method, so every level of the tree gets its
                // own totals and child lists.
                var directorySubTree = CreateDirectory(directoryInf);
                directory.AddDirectory(directorySubTree);
            }

            return directory;
        }
    }
}
