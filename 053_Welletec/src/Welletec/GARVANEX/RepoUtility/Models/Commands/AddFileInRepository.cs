/*
 * Adds one file to the repository in two phases, and Validate must run before Execute. Validate
 * picks a storage item creator by the file's extension. It lets the creator compute the target
 * path, refuses if a file is already there, and prepares a RemoveFile rollback. Execute writes a
 * JSON description of the item next to the source file. It then copies the file and that JSON into
 * the target directory and runs any follow-up command the creator supplies. For EXE and MSI items
 * it may also queue an auto-update subcommand. _targetPath and _storageItemCreator are set only in
 * Validate, and Execute reads them.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.Models.Communication;
using Welletec.GARVANEX.RepoUtility.Models.Factory;
using Welletec.GARVANEX.RepoUtility.Models.Helpers;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Microsoft.Extensions.Logging;
using Microsoft.VisualBasic;
using System.Text;
using WebApplicationRazor.Models;
using SearchOption = System.IO.SearchOption;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Команда добавления файла в репозиторий
    /// </summary>
    public class AddFileInRepository : BaseCommand
    {
        /// <summary>
        /// Описание команды
        /// </summary>
        public override string CommandDescription { get; set; } = "Добавление файла в репозиторий";

        /// <summary>
        /// Путь назначения файла в репозитории
        /// </summary>
        private string _targetPath = string.Empty;

        /// <summary>
        /// Имя файла
        /// </summary>
        public string FileName => _file.Name;

        /// <summary>
        /// Объект файла
        /// </summary>
        private FileInfo? _file = null;

        /// <summary>
        /// Объект информации о файле
        /// </summary>
        private StorageItem? _storageItem = null;

        /// <summary>
        /// Создатель информационного объекта о файле
        /// </summary>
        private IStorageItemCreator? _storageItemCreator = null;

        /// <summary>
        /// Доп данные о добавляемом файле
        /// </summary>
        private FileData _fileData;

        /// <summary>
        /// Конструктор команды
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="user"></param>
        /// <param name="file"></param>
        public AddFileInRepository(RepositoryModel repository, UserModel user, FileInfo file, FileData fileData) : base(repository, user)
        {

            // The base constructor already sets the repository, user, ID, times and state; these
            // lines set them again and also keep the file and its extra data.
            Repository = repository;
            _file = file;
            User = user;
            CommandState = CommandState.Create;
            CreateTime = DateTime.Now;
            LaunchTime = DateTime.Now;
            _fileData = fileData;
            RepositoryID = repository.Id;
        }
        /// <summary>
        /// Выполнение
        /// </summary>
        public override CommandResult Execute()
        {
            // A cancelled token ends the command at once with the break result built by
            // CheckCancellationToken.
            if (CheckCancellationToken(out var tokenResult))
            {
                return tokenResult;
            }

            CommandResult result = new() { IsExecute = true };

            StorageItem? item = null;
            // The directory the file will land in, taken from the target path that Validate
            // computed.
            var fileDir = Path.GetDirectoryName(_targetPath) ?? string.Empty;
            // The JSON path is derived from the source file; only its file name is reused, so the
            // copy in the repository keeps the same name.
            var jsonPath = RUCommonFunc.GetJsonFileFullName(_file.FullName);
            var jsonRepoName = Path.GetFileName(jsonPath);

            // Создание информационного объекта о продукте
            if (_storageItemCreator != null)
            {
                // The JSON is written beside the source file first, so the copy step below can
                // take it from there; the repository's in-memory data is updated too.
                item = _storageItemCreator.CreateItem(Repository);
                if (item != null)
                {
                    // сериализация в json 
                    string jsonString = item.ToJsonString();

                    // создаем json файл
                    File.WriteAllText(jsonPath, jsonString);
                    // обновили данные в репе
                    Repository.UpdateItem(item);
                }
            }

            // The target directory may be new for this upload, and the copy needs it to exist.
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }

            // Копирование продукта
            if (_file.FullName != _targetPath)
            {
                // The copy is skipped when source and target are the same path, which happens when
                // Initial found the file already inside the repository share.
                FileSystem.FileCopy(_file.FullName, _targetPath);
            }

            // Копирование файла информации о продукте с именем .exe
            var destinationJson = Path.Combine(fileDir, jsonRepoName);
            // The JSON exists only if an item was created above; it is not copied onto itself when
            // the source already sits in the target directory.
            if (item != null && jsonPath != destinationJson)
            {
                FileSystem.FileCopy(jsonPath, destinationJson);
            }

            // Если следующая команда есть то регистрируем её выполнение
            var nextCommand = _storageItemCreator?.GetNextCommand();
            // A follow-up command from the creator runs as a subcommand under the same user.
            if (nextCommand != null)
            {
                nextCommand.User = User;
                nextCommand.IsSubCommand = true;
                CommandDriver.SubCommandExecution(nextCommand);
            }

            // Если мы загружаем продукт в репо добавляем его в список адм. конслоей с авто установкой
            if (item != null)
            {
                if (item.Type == StorageItemType.EXE || item.Type == StorageItemType.MSI)
                {
                    // The stored item is looked up by its share path, so the repository's own copy
                    // decides auto-install. Auto-update is requested when its owner has
                    // AutoInstall set or the uploader ticked isCheck.
                    if (Repository.GetItem(item.ShareFilePath) is StorageItem storedItem)
                    {
                        if (storedItem.Owner?.AutoInstall == true || _fileData.isCheck == true)
                        {
                            var autoupdate = new SetAutoUpdate(Repository, User, storedItem.ShareFilePath, true)
                            {
                                IsSubCommand = true
                            };

                            CommandDriver.SubCommandExecution(autoupdate);
                        }
                    }
                }

            }


            // The success message is set only after every step above finished without throwing.
            ResultMessage = $"Файл '{_file.Name}' успешно добавлен в репозиторий";

            result.ErMess = ResultMessage;
            Logger?.LogDebug(result.ErMess);
            return result;
        }

        /// <summary>
        /// Проверка
        /// </summary>
        /// <returns></returns>
        public override CommandResult Validate()
        {
            if (CheckCancellationToken(out var tokenResult))
            {
                return tokenResult;
            }

            CommandResult result = new() { IsExecute = false };

            // Writing needs write rights. The result is not marked as a break, so a failure here
            // only rejects this command.
            if (!Repository.IsCanWrite)
            {
                result.IsExecute = false;
                result.IsBreak = false;
                result.ErMess = $"Недостаточно прав для записи в репозиторий.";
                CommandDescription += " " + result.ErMess;
                return result;
            }

            // When the factory has no creator for the extension, the checks below are skipped and
            // validation succeeds with _targetPath unchanged.
            _storageItemCreator = StorageItemCreatorFactory.GetStorageItemCreator(_file.Extension);
            if (_storageItemCreator != null)
            {
                if (!_storageItemCreator.Initial(_file, Repository.Path, _fileData))
                {
                    result.IsExecute = false;
                    // Double quotes in the creator's message become single quotes before it is
                    // stored and logged.
                    ResultMessage = _storageItemCreator.ErrorMessage.Replace('"', '\'');
                    result.ErMess = ResultMessage;
                    result.ErrorCode = ResultErrorCode.FileError;
                    CommandDescription += $" не удалось. {ResultMessage}";

                    Logger?.LogDebug(result.ErMess);
                    return result;
                }

                _targetPath = _storageItemCreator.GetTargetShareFilePath();
                // An existing file at the target path is never overwritten; the product is
                // reported as already present.
                if (File.Exists(_targetPath))
                {
                    result.IsExecute = false;
                    ResultMessage = $"Продукт '{_storageItemCreator.ProductName}' уже есть в репозитории по пути: '{_targetPath}'";
                    result.ErMess = ResultMessage;
                    CommandDescription += $" не удалось. {ResultMessage}";

                    Logger?.LogDebug(result.ErMess);
                    return result;
                }
                // The rollback deletes the target file, so it can only be built once the target
                // path is known.
                RollbackCommand = new RemoveFile(Repository, User, _targetPath, false)
                {
                    IsSubCommand = true,
                    IsSendMessageToConsole = false,
                };
            }

            result.IsExecute = true;
            return result;
        }

        /// <summary>
        /// Shows the file name and the target path, which stays empty until Validate has run.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("AddFileInRepository ");
            sb.Append("(Файл: ");
            sb.Append(_file.Name);
            sb.Append(", путь: ");
            sb.Append(_targetPath);
            sb.Append(")");

            return sb.ToString();
        }
    }
}
