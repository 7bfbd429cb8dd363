/*
 * Builds an HTTP file response for a file in the repository. Validate checks that the repository
 * exists, that reading is allowed, that the path resolves inside the repository root and that the
 * file exists. Execute then picks a content type from the file extension and stores the response
 * in Result for the caller to return.
 */
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Microsoft.AspNetCore.Http;
using System.IO;
using System.Text;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Команда получения файла из репозитория
    /// </summary>
    public class GetFile : BaseCommand
    {
        /// <summary>
        /// Stays null until Execute succeeds.
        /// </summary>
        public IResult Result { get; private set; }

        /// <summary>
        /// Описание команды
        /// </summary>
        public override string CommandDescription { get; set; } = "Получение файла из репозитория.";

        /// <summary>
        /// Путь к файлу в репоритории
        /// </summary>
        private string _fileFullName = string.Empty;
        /// <summary>
        /// Конструктор команды
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="user"></param>
        public GetFile(RepositoryModel repository, UserModel user, string fileFullName) : base(repository, user)
        {
            _fileFullName = fileFullName;
        }
        /// <summary>
        /// Выполнение команды
        /// </summary>
        /// <returns>Результат выполнения команды</returns>
        public override CommandResult Execute()
        {
            if (CheckCancellationToken(out var tokenResult))
            {
                return tokenResult;
            }

            CommandResult result = new() { IsExecute = true, ErMess = string.Empty };

            try
            {
                string contentType = "";
                // The content type comes from the file extension. For example, ".pdf" maps to
                // application/pdf, while an unknown extension leaves contentType empty and falls
                // back to application/octet-stream below.
                new Microsoft.AspNetCore.StaticFiles.FileExtensionContentTypeProvider().TryGetContentType(_fileFullName, out contentType);
                if(string.IsNullOrEmpty(contentType))
                {
                    contentType = "application/octet-stream";
                }
                // The download name offered to the client is the file name without its directory.
                Result = Results.File(_fileFullName, contentType, Path.GetFileName(_fileFullName));
            }
            catch (Exception ex)
            {
                // Any exception while building the response becomes a failed result carrying the
                // exception message.
                result.IsExecute = false;
                ResultMessage = ex.Message;
                result.ErMess = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Проверка
        /// </summary>
        /// <returns>Результат проверки перед выполнением</returns>
        public override CommandResult Validate()
        {
            if (CheckCancellationToken(out var tokenResult))
            {
                return tokenResult;
            }

            CommandResult result = new() { IsExecute = true, ErMess = string.Empty };

            // Checked first, because every later check reads from Repository.
            if (Repository == null)
            {
                ResultMessage = "Репозиторий не найден!";
                CommandDescription += $" {ResultMessage}";
                result.IsExecute = false;
                result.ErMess = ResultMessage;
                return result;
            }

            if (!Repository.IsCanRead)
            {
                result.IsExecute = false;
                result.IsBreak = false;
                result.ErMess = $"Недостаточно прав для чтения из репозитория.";
                CommandDescription += " " + result.ErMess;
                return result;
            }

            // Containment is tested first. Because of short-circuiting, File.Exists is never
            // called for a path outside the repository.
            if (!IsInsideRepository(_fileFullName) || !File.Exists(_fileFullName))
            {
                ResultMessage = "Файл не доступен или отсутвует!";
                CommandDescription += $" {ResultMessage}";
                result.IsExecute = false;
                result.ErMess = ResultMessage;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Проверяет, что путь расположен внутри хранилища репозитория
        /// </summary>
        private bool IsInsideRepository(string path)
        {
            try
            {
                // An empty repository path is treated as the current directory.
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(Repository.Path) ? "." : Repository.Path);
                string fullPath = Path.GetFullPath(path);
                // Example: base C:\Repo and file C:\Repo\a\b.exe give a\b.exe, which is accepted.
                // C:\Other\x gives ..\Other\x, which is rejected. A path on another drive comes
                // back rooted and is rejected too.
                string relative = Path.GetRelativePath(basePath, fullPath);
                return relative != ".."
                    && !Path.IsPathRooted(relative)
                    && !relative.StartsWith(".." + Path.DirectorySeparatorChar)
                    && !relative.StartsWith(".." + Path.AltDirectorySeparatorChar);
            }
            catch (Exception)
            {
                // Any failure to resolve the paths counts as outside the repository.
                return false;
            }
        }

        /// <summary>
        /// Shows the requested file path.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GetFile ");
            sb.Append("(");
            sb.Append(_fileFullName);
            sb.Append(")");

            return sb.ToString();
        }
    }
}
