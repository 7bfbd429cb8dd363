/*
 * Builds a zip of a package directory inside the repository and exposes it as a file download
 * through Result. The constructor derives the package directory from the repository path and the
 * given file name. Validate checks that the repository exists, is readable and that this directory
 * exists. Execute then zips every file under it into a per-user folder and sets Result. Failures
 * are reported through the returned CommandResult and ResultMessage rather than thrown, and Result
 * stays null when the archive could not be built.
 */
using System.IO.Compression;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    public class GetZipPackageFile : BaseCommand
    {
        #region Public and private fields and properties
        /// <summary>
        /// Результат отдачи файла пользователю.
        /// </summary>
        public IResult? Result { get; private set; }

        public override string CommandDescription { get; set; } = "Подготовка архива для скачивания.";

        private string _fileFullName = string.Empty;
        /// <summary>
        /// Root of the package being zipped; entry names inside the archive are paths relative to
        /// it.
        /// </summary>
        private string _directory = string.Empty;
        #endregion


        #region Constructor
        /// <summary>
        /// Конструктор.
        /// </summary>
        public GetZipPackageFile(RepositoryModel repository, UserModel user,
            string fileFullName) :
            base(repository, user)
        {
            _fileFullName = fileFullName;
            _directory = RUCommonFunc.GetPackageDirectory(Repository.Path, _fileFullName);
        }
        #endregion


        #region Methods
        /// <summary>
        /// Names the archive after the file without its extension and puts it in a folder per user,
        /// so downloads of the same package by different users go to different folders.
        /// </summary>
        public override CommandResult Execute()
        {
            CommandResult resCT;
            if (CheckCancellationToken(out resCT))
                return resCT;

            CommandResult res = new CommandResult { IsExecute = true, ErMess = string.Empty };
            try
            {
                // Example: for a file name ending in setup.msi the archive is setup.zip.
                string zipFileName = Path.GetFileNameWithoutExtension(Path.GetFileName(_fileFullName)) + ".zip";
                // A user without a name shares the NoName folder.
                string zipFolderPath = Path.Combine(ServiceSettings.ZipPackagePath, User?.Name ?? "NoName");
                string zipFilePath = Path.Combine(zipFolderPath, zipFileName);
                CreateDirectory(zipFolderPath);
                CreateZip(zipFilePath);

                string mimeType = "";
                var provider = new FileExtensionContentTypeProvider();
                // The content type is looked up from the .zip extension; if the provider knows
                // none, the generic binary type is used instead.
                provider.TryGetContentType(zipFilePath, out mimeType);
                if (string.IsNullOrEmpty(mimeType))
                    mimeType = "application/octet-stream";

                // The download name is the archive's own file name, so the user receives, for
                // example, setup.zip.
                Result = Results.File(zipFilePath, mimeType, Path.GetFileName(zipFilePath));
            }
            catch (Exception ex)
            {
                // Any exception from creating the folder, building the zip or looking up the type
                // ends here, with the message stored in both ResultMessage and the returned
                // result.
                res.IsExecute = false;
                ResultMessage = ex.Message;
                res.ErMess = ex.Message;
            }

            return res;
        }

        /// <summary>
        /// Rebuilds the archive from scratch on every call.
        /// </summary>
        private void CreateZip(string zipFilePath)
        {
            // Opening an existing archive in Update mode keeps its old entries, so a leftover
            // archive from an earlier download is removed first and no entry name is added twice.
            if (File.Exists(zipFilePath))
                File.Delete(zipFilePath);

            int countFiles = 0;
            Int64 sizeFiles = 0;
            Int64 maxSizeMb = 300;
            // 300 MB in bytes: 1024 * 1024 * 300 = 314,572,800.
            Int64 maxSizeBytes = (1024 * 1024) * maxSizeMb;
            using (var zipArchive = ZipFile.Open(zipFilePath, ZipArchiveMode.Update))
            {
                var fileLst = Directory.GetFiles(_directory, "*", SearchOption.AllDirectories);
                // Sums file sizes only to decide whether to warn. At the first file that pushes
                // the total past the limit, the note is appended once to CommandDescription and
                // the scan stops, but the archive is still built from every file.
                foreach (var file in fileLst)
                {
                    FileInfo fInfo = new FileInfo(file);
                    sizeFiles += fInfo.Length;
                    if (sizeFiles > maxSizeBytes)
                    {
                        CommandDescription += $" Размер файлов в пакете превышает {maxSizeMb} мб, операция может занять продолжительное время.";
                        break;
                    }
                }

                foreach (var storageItem in fileLst)
                {
                    // Files for which CheckWRSFile returns true are left out of the archive.
                    if (RUCommonFunc.CheckWRSFile(storageItem))
                        continue;
                    // The entry name drops _directory and the separator after it, so
                    // D:\Repo\Pkg\sub\a.dll becomes sub\a.dll; this relies on _directory having no
                    // trailing separator.
                    zipArchive.CreateEntryFromFile(storageItem, storageItem.Substring(_directory.Length + 1));
                    countFiles++;
                }
            }
            GC.Collect();
        }

        private void CreateDirectory(string zipFolderPath)
        {
            if (!Directory.Exists(zipFolderPath))
                Directory.CreateDirectory(zipFolderPath);
        }

        /// <summary>
        /// Checks run in order: repository present, read rights, package directory present. The
        /// first failing check returns and appends its message to CommandDescription.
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
            // This failure fills only ErMess, leaving ResultMessage as it was, and sets IsBreak to
            // false explicitly.
            if (!Repository.IsCanRead)
            {
                res.IsExecute = false;
                res.IsBreak = false;
                res.ErMess = "Недостаточно прав для чтения из репозитория.";
                CommandDescription += " " + res.ErMess;
                return res;
            }

            if (!Directory.Exists(_directory))
            {
                ResultMessage = "Пакет не доступен или отсутвует!";
                CommandDescription += " " + ResultMessage;
                res.IsExecute = false;
                res.ErMess = ResultMessage;
                return res;
            }

            return res;
        }
        #endregion

        #region Segment of ToString method
        public override string ToString()
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder();

            res.Append("GetZipPackageFile (");
            res.Append(_directory);
            res.Append(")");
            return res.ToString();
        }
        #endregion
    }
}
