/*
 * Moves a repository package into the archive. It writes an .archive marker file into the package
 * root and every subdirectory below it, then sets the archive flag on the package's storage items.
 * The constructor resolves the package root once from the given file path. Validate checks the
 * repository, write rights and the file before Execute touches the disk. Errors are caught and
 * returned in the CommandResult rather than thrown.
 */
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Комманда перемещения пакета в архив
    /// </summary>
    public class MovePackageToArchive : BaseCommand
    {
        #region Public and private fields and properties
        public override string CommandDescription { get; set; } = "Перемещение файла в архив";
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
        public MovePackageToArchive(RepositoryModel repository, UserModel user, string shareFilePath) :
            base(repository, user)
        {
            _shareFilePath = shareFilePath;
            _shareDirectoryPath = Path.GetDirectoryName(shareFilePath) ?? string.Empty;
            _shareRootDirectoryPath = RUCommonFunc.GetPackageDirectory(Repository, _shareFilePath);

            // An empty result means no package root was found, so the file's own folder is treated
            // as the package; for X\Pkg\sub\a.msi that is X\Pkg\sub.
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
        /// Markers are written before the flags are set. If an exception stops the work partway,
        /// markers already written remain and the item flags are left unchanged.
        /// </summary>
        public override CommandResult Execute()
        {
            CommandResult resCT;
            if (CheckCancellationToken(out resCT))
                return resCT;

            CommandResult res = new CommandResult { IsExecute = true, ErMess = string.Empty };

            try
            {
                //сперва создаем файл-метку в директории самого пакета
                System.IO.File.WriteAllText(Path.Combine(_shareDirectory.FullName, ".archive"), "A");

                //получаем все директории пакета
                var dirList = _shareDirectory.GetDirectories("*", SearchOption.AllDirectories);
                // AllDirectories reaches every nested level, so each subfolder gets its own
                // marker. WriteAllText overwrites an existing marker, so running the command on an
                // already archived package does not fail.
                foreach (var dir in dirList)
                {
                    System.IO.File.WriteAllText(Path.Combine(dir.FullName, ".archive"), "A");
                }

                //Проставляем файлам пакета признак архива
                int itemCount = RUCommonFunc.StorageItemSetArchiveFlag(Repository, _shareDirectory.FullName, true);
                // itemCount is the value StorageItemSetArchiveFlag returns, and it is logged at
                // trace level.
                Logger?.LogTrace("Комманда перемещения В архива, перемещено {} файлов.", itemCount);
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
        /// CommandDescription. The package root itself is not checked here.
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

            res.Append("MovePackageToArchive (");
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
