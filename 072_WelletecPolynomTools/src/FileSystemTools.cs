/*
 * Small file-system helpers: free space for the drive holding a path, quiet single or bulk file
 * deletion, a recursive directory copy, and a check of a directory's access rules for write
 * rights. The helpers share no state. Deletion errors are logged and swallowed, while copy and
 * permission errors reach the caller.
 */
namespace Welletec.Polynom.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    #region Usings

    #endregion

    /// <summary>
    /// Набор утилит для работы с файловой системой.
    /// </summary>
    public static class FileSystemTools
    {
        #region Public members

        /// <summary>
        /// Получить размер доступного места на диске.
        /// </summary>
        /// <param name="path">Путь к диску.</param>
        /// <returns>Размер доступного места на диске в байтах.</returns>
        public static long GetDiskFreeSpace(string path)
        {
            var di = new DirectoryInfo(path);

            // Only the root matters. For example, "C:\data\logs" gives "C:\", and the free space
            // of that drive is returned.
            var rootPath = di.Root.Name;

            try
            {
                var drive = new DriveInfo(rootPath);
                return drive.AvailableFreeSpace;
            }
            catch (ArgumentException)
            {
                // A root that DriveInfo rejects gives 0 instead of an exception; any other
                // exception still propagates.
                return 0;
            }
        }

        /// <summary>
        /// Удалить файл.
        /// </summary>
        /// <param name="file">Имя файла.</param>
        public static void DeleteFile(string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                // Failures such as a locked file or missing rights are only logged as warnings, so
                // the caller never learns that the file remains.
                Log.Logger.Current.Warn(ex.ToString());
            }
        }

        /// <summary>
        /// Удалить файлы.
        /// </summary>
        /// <param name="files">Список файлов.</param>
        public static void DeleteFiles(IEnumerable<string> files)
        {
            // Each file is deleted separately, so one failure does not stop the rest. A null
            // sequence throws at the foreach.
            foreach (var file in files)
            {
                FileSystemTools.DeleteFile(file);
            }
        }

        /// <summary>
        /// Скопировать деректорию.
        /// </summary>
        /// <param name="sourceDirName">Имя директории источника.</param>
        /// <param name="destDirName">Имя директории приемника.</param>
        /// <param name="copySubDirs">Копировать подпапки.</param>
        public static void DirectoryCopy(
            string sourceDirName,
            string destDirName,
            bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // Subdirectories are listed before the destination is created. When the destination
            // lies inside the source, the new folder is therefore not in the list and is not
            // copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // Existing files with the same name in the destination are overwritten.
                file.CopyTo(temppath, true);
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // Each subdirectory is copied into a folder of the same name under the
                    // destination, and the recursion carries copySubDirs down the whole tree.
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
        #endregion


        /// <summary>
        /// Проверить права доступа директории.
        /// </summary>
        /// <param name="dir">Проверяемая директория.</param>
        /// <returns>Признак наличия прав доступа.</returns>
        public static bool HasWritePermission(string dir)
        {
            var allow = false;
            var deny = false;
            var dSecurity = new DirectoryInfo(dir).GetAccessControl();

            if (dSecurity == null)
            {
                return false;
            }

            // Both explicit and inherited rules are read, with identities as SIDs.
            var accessRules = dSecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));
            foreach (FileSystemAccessRule rule in accessRules)
            {
                // A rule counts only if it holds every bit of FileSystemRights.Write. A rule
                // granting only part of it, such as WriteData alone, is skipped.
                if ((FileSystemRights.Write & rule.FileSystemRights) != FileSystemRights.Write)
                {
                    continue;
                }

                switch (rule.AccessControlType)
                {
                    case AccessControlType.Allow:
                        allow = true;
                        break;
                    case AccessControlType.Deny:
                        deny = true;
                        break;
                }
            }

            // One matching Deny rule outweighs any number of Allow rules. The rule's identity is
            // not compared with the current account, so the answer describes the directory's rules
            // as a whole.
            return allow && !deny;
        }
    }
}
