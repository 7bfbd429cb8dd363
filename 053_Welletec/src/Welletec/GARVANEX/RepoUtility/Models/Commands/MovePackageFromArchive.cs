/*
 * Takes a repository package out of the archive. It removes the .archive marker file from the
 * package root and from every subdirectory below it, then clears the archive flag on the package's
 * storage items. The constructor resolves the package root once from the given file path. Validate
 * checks the repository, write rights and the file before Execute changes anything. Errors are
 * caught and returned in the CommandResult rather than thrown.
 */
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Комманда перемещения пакета из архива
    /// </summary>
    public class MovePackageFromArchive : BaseCommand
    {

        #region Public and private fields and properties

        public override string CommandDescription { get; set; } = "Перемещение файла из архива";
        private string _shareFilePath = string.Empty;
        private string _shareDirectoryPath = string.Empty;
        private string _shareRootDirectoryPath = string.Empty;

        /// <summary>
        /// Package root resolved once in the constructor and used by Execute and ToString.
        /// </summary>
        private DirectoryInfo _shareDirectory;
        #endregion


        #region Constructor
        /// <summary>
        /// Конструктор.
        /// </summary>
        public MovePackageFromArchive(RepositoryModel repository, UserModel user, string shareFilePath) :
            base(repository, user)
        {
            _shareFilePath = shareFilePath;
            _shareDirectoryPath = Path.GetDirectoryName(shareFilePath) ?? string.Empty;
            _shareRootDirectoryPath = RUCommonFunc.GetPackageDirectory(Repository, _shareFilePath);

            // An empty result means no package root was found, so the file's own folder is the
            // package; for X\Pkg\sub\a.msi that is X\Pkg\sub.
            if (string.IsNullOrEmpty(_shareRootDirectoryPath))
            {
                _shareDirectory = new DirectoryInfo(_shareDirectoryPath);
            }
            else
            {
                _shareDirectory = new DirectoryInfo(_shareRootDirectoryPath);
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// Markers are removed before the flags are cleared. If an exception stops the work
        /// partway, markers already deleted stay deleted and the item flags are left unchanged.
        /// </summary>
        public override CommandResult Execute()
        {
            CommandResult resCT;
            if (CheckCancellationToken(out resCT))
                return resCT;

            CommandResult res = new CommandResult { IsExecute = true, ErMess = string.Empty };

            try
            {
                //сперва удаляем файл в директории самого пакета
                System.IO.File.Delete(Path.Combine(_shareDirectory.FullName, ".archive"));

                //получаем все директории пакета
                var dirList = _shareDirectory.GetDirectories("*", SearchOption.AllDirectories);
                // GetDirectories with AllDirectories returns every nested level, so no subfolder
                // keeps its marker. File.Delete does not throw when the marker file is absent, so
                // folders that never had one do not fail the command.
                foreach (var dir in dirList)
                {
                    System.IO.File.Delete(Path.Combine(dir.FullName, ".archive"));
                }

                //Снимаем с файлов пакета признак архива
                int itemCount = RUCommonFunc.StorageItemSetArchiveFlag(Repository, _shareDirectory.FullName, false);
                // itemCount is the value StorageItemSetArchiveFlag returns, and it is logged at
                // trace level.
                Logger?.LogTrace("Комманда перемещения ИЗ архива, перемещено {} файлов.", itemCount);
            }
            catch (Exception ex)
            {
                res.IsExecute = false;
                ResultMessage = ex.Message;
                res.ErMess = ex.Message;
            }

            return res;
        }

        /// <summary>
        /// Checks run in order: repository present, write rights, repository lists the item, file
        /// exists on disk. The first failure returns with its message appended to
        /// CommandDescription. Only the file is checked here, not the package root.
        /// </summary>
        public override CommandResult Validate()
        {
            CommandResult resCT;
            if (CheckCancellationToken(out resCT))
                return resCT;

            CommandResult res = new CommandResult { IsExecute = true, ErMess = string.Empty };
            if (Repository == null)
            {
                ResultMessage = "Репозиторий не найден!";
                CommandDescription += " " + ResultMessage;
                res.IsExecute = false;
                res.ErMess = ResultMessage;
                return res;
            }
            // This failure sets only ErMess, not ResultMessage, and sets IsBreak to false
            // explicitly.
            if (!Repository.IsCanWrite)
            {
                res.IsExecute = false;
                res.IsBreak = false;
                res.ErMess = "Недостаточно прав для записи в репозиторий.";
                CommandDescription += " " + res.ErMess;
                return res;
            }

            if (!Repository.HasItem(_shareFilePath))
            {
                ResultMessage = "Файл не найден!";
                CommandDescription += " " + ResultMessage;
                res.IsExecute = false;
                res.ErMess = ResultMessage;
                return res;
            }

            if (!File.Exists(_shareFilePath))
            {
                ResultMessage = "Файл не доступен!";
                CommandDescription += " " + ResultMessage;
                res.IsExecute = false;
                res.ErMess = ResultMessage;
                return res;
            }

            return res;
        }
        #endregion

        #region Segment of ToString method
        /// <summary>
        /// Reports the file name without its folder, followed by the full package root.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder();
            
            res.Append("MovePackageFromArchive (");
            res.Append("Файл: ");
            res.Append(Path.GetFileName(_shareFilePath));
            res.Append(", пакет: ");
            res.Append(_shareDirectory.FullName);
            res.Append(")");
            return res.ToString();
        }
        #endregion
    }
}
