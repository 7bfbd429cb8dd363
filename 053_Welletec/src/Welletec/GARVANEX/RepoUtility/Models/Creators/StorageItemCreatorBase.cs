/*
 * Default creator that turns an uploaded file into a StorageItem and decides where it goes in the
 * repository. Initial must run first: it stores the file and its extra data and computes the
 * target share path. CreateItem then builds the item through CreateDefaultItem, registers it under
 * the "other" tag if absent, and clears its local paths. CreateDefaultItem fills gaps from
 * existing JSON descriptions, deletes stale ones for the same target, and derives the package name
 * and type. Derived creators can change the subdirectory, depth limit, extensions, tag and
 * follow-up command.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.Models.Helpers;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Welletec.GARVANEX.WinRepo.Common;
using Microsoft.Extensions.Logging;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Creators
{
    /// <summary>
    /// Базовый класс для реализации формирования объекта StorageItem для добавления в репозиторий
    /// </summary>
    public class StorageItemCreatorBase : IStorageItemCreator
    {
        /// <summary>
        /// Родительская директория для продуктов
        /// </summary>
        protected string SUBDIRECTORY { get; set; } = "Other";

        /// <summary>
        /// Родительская директория для продуктов
        /// </summary>
        private const string FOLDER = "Distributions";

        /// <summary>
        /// Максимальная глубина размещения продукта в репозитории (относительно Distributions). Значение -1 при отсутстии ограничений 
        /// </summary>
        protected int MaxPathDepth = -1;

        /// <summary>
        /// Локальный путь к хранилищу репозитория
        /// </summary>
        protected string RepoSharePath = string.Empty;

        /// <summary>
        /// Объект файла добавляемого в репозиторий
        /// </summary>
        protected FileInfo? _fileInfo;

        /// <summary>
        /// Объект пакетов и дополнений
        /// </summary>
        protected WelletecProducts _welletecProducts = new WelletecProducts();

        /// <summary>
        /// Путь назначения, куда будет скопирован файл внутри репозитория
        /// </summary>
        protected string _targetShareFilePath = string.Empty;

        /// <summary>
        /// Относительный путь назначения относительно корня репозитория
        /// </summary>
        protected string _relativePath = string.Empty;

        /// <summary>
        /// Родительский путь файла
        /// </summary>
        protected string _parentPath = string.Empty;

        /// <summary>
        /// Доп данные о добавляемом файле
        /// </summary>
        protected FileData _fileData = FileData.Empty();

        /// <summary>
        /// Признак удаления json (с данными о продукте) вместо которого создан новый файл
        /// </summary>
        private bool _removeDepthJson = true;

        /// <summary>
        /// Имя создаваемого продукта
        /// </summary>
        public virtual string ProductName { get; protected set; } = string.Empty;

        /// <summary>
        /// Сообщение об ошибке инициализации
        /// </summary>
        public virtual string ErrorMessage { get; protected set; } = string.Empty;

        /// <summary>
        /// Список расширений файлов поддерживаемых создателем
        /// </summary>
        public virtual List<string> AllowedExtensions { get; } = new List<string>() { "*.*" };

        /// <summary>
        /// The tag under which the item is registered; CreateItem in this class always resets it to
        /// other.
        /// </summary>
        public virtual StorageListTags Tag { get; protected set; } = StorageListTags.other;

        /// <summary>
        /// Логгер
        /// </summary>
        public ILogger Logger { get; set; }

        /// <summary>
        /// Следующая команда для выполнения инициируемая этим классом.
        /// </summary>
        /// <returns></returns>
        public virtual IRepositoryCommand? GetNextCommand() { return null; }

        /// <summary>
        /// Создаем Item и добавляем его в репозиторий, если он там отсутствует. Для пакетов и WRS файлов null
        /// </summary>
        /// <returns></returns>
        public virtual StorageItem? CreateItem(RepositoryModel repository)
        {
            // Packages and WRS files produce no item, so the caller writes no JSON for them.
            if (!_fileData.isPackage && !RUCommonFunc.CheckWRSFile(_fileInfo.FullName))
            {
                StorageItem result = CreateDefaultItem(repository);
                if (result != null)
                {
                    Tag = StorageListTags.other;
                    result.Name = _fileInfo.Name;
                    // The item is added only when absent, so repeated uploads do not duplicate it.
                    if (!repository.HasItem(result, Tag))
                    {
                        repository.AddItem(result, Tag);
                    }
                    // Local source paths are cleared after registration, leaving the returned item
                    // with only its share path.
                    ClearLocalPath(result);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Возвращает путь сохранения файлы
        /// </summary>
        /// <returns></returns>
        public virtual string GetTargetShareFilePath()
        {
            return _targetShareFilePath;
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="fileInfo">Информации *.exe</param>
        /// <returns>True если всё ОК, иначе False</returns>
        public virtual bool Initial(FileInfo fileInfo, string repoSharePath, FileData fileData)
        {
            _fileInfo = fileInfo;
            _relativePath = fileData.webPath;
            _parentPath = fileData.parentPath;
            RepoSharePath = repoSharePath;
            _fileData = fileData;
            ProductName = fileInfo.Name;

            // A file already inside the repository share (case-insensitive prefix match) stays
            // where it is. Its own path becomes the target, so no copy is needed.
            if (_fileInfo.FullName.StartsWith(repoSharePath, StringComparison.InvariantCultureIgnoreCase))
            {
                _targetShareFilePath = _fileInfo.FullName;
            }
            else
            {
                if (!string.IsNullOrEmpty(_parentPath))
                {
                    // With a parent path, the file goes next to it. For example, parent
                    // D:\Repo\Distributions\Pkg\old.exe and file new.exe give
                    // D:\Repo\Distributions\Pkg\new.exe.
                    _targetShareFilePath = Path.Combine(Path.GetDirectoryName(_parentPath), _fileInfo.Name);
                }
                else
                {
                    // Without a web path the file goes under SUBDIRECTORY and the package name;
                    // otherwise under Distributions plus the web path. For example, repository
                    // D:\Repo, web path Tools\v1 and file a.exe give
                    // D:\Repo\Distributions\Tools\v1\a.exe. With no web path and package Pkg the
                    // result is D:\Repo\Other\Pkg\a.exe.
                    if (string.IsNullOrEmpty(_relativePath))
                    {
                        _relativePath = Path.Combine(SUBDIRECTORY, _fileData.packageName);
                    }
                    else
                    {
                        _relativePath = Path.Combine(FOLDER, _relativePath);
                    }
                    _targetShareFilePath = Path.Combine(repoSharePath, _relativePath, _fileInfo.Name);
                }
            }
            // The base creator always accepts the file; ErrorMessage stays empty.
            return true;
        }

        /// <summary>
        /// Создает информацию о продукте «как есть».
        /// </summary>
        /// <returns></returns>
        protected StorageItem? CreateDefaultItem(RepositoryModel? repository = null)
        {
            // With a depth limit set (anything but -1) and exceeded, no item is made. A JSON
            // already at the target is deleted only if it parses. The repository entry for that
            // share path and other JSONs pointing at it are removed too. Errors are logged and
            // swallowed.
            if (GetFilePathDepth() > MaxPathDepth && MaxPathDepth != -1)
            {
                if (_removeDepthJson)
                {
                    try
                    {
                        string pathToDepthJson = RUCommonFunc.GetJsonFileFullName(_targetShareFilePath);
                        var item = new StorageItem().FromJsonFile(pathToDepthJson);
                        if (item != null)
                        {
                            File.Delete(pathToDepthJson);
                            Logger?.LogInformation("CreateDefaultItem() -> delete depth json.\n{}", pathToDepthJson);

                            repository?.RemoveStorageItemBySharePath(_targetShareFilePath);
                            DeleteOldJSON(_targetShareFilePath, "");

                        }
                    }
                    catch (Exception ex)
                    {
                        Logger?.LogError("CreateDefaultItem() -> error delete depth json.\n{}", ex);
                    }
                    
                }
                return null;
            }

            if (_fileInfo != null)
            {
                // The JSON that may already sit beside the source file.
                string pathToJson = RUCommonFunc.GetJsonFileFullName(_fileInfo.FullName);
                if (File.Exists(pathToJson))
                {
                    var item = new StorageItem().FromJsonFile(pathToJson);
                    if (item != null)
                    {
                        // Existing JSON values fill only empty fields. The flags are OR-ed, so a
                        // true in either source stays true.
                        if (string.IsNullOrEmpty(_fileData.packageName))
                        {
                            _fileData.packageName = item.PackageName;
                        }

                        if (string.IsNullOrEmpty(_fileData.description))
                        {
                            _fileData.description = item.Description;
                        }

                        _fileData.AutoInstall = _fileData.AutoInstall || item.AutoInstall;
                        _fileData.AutoUpdate = _fileData.AutoUpdate || item.AutoUpdate;
                    }
                }
                // Other JSONs in the target directory that describe the same target are deleted,
                // but the source's own JSON is kept.
                DeleteOldJSON(_targetShareFilePath, pathToJson);

                // определим пакет 
                bool isPackage = true;
                string realPackageName = string.Empty;
                if (repository != null)
                {
                    // The package name is the name of the package directory that RUCommonFunc
                    // finds for the target path.
                    var packageDir = RUCommonFunc.GetPackageDirectory(repository.Path, _targetShareFilePath);
                    realPackageName = Path.GetFileName(packageDir);
                    // The derived name is dropped when it is empty. It is also dropped for an .exe
                    // when GetImutableDir of the package directory is not Distributions
                    // (case-insensitive); the file data's package name is cleared as well.
                    if (string.IsNullOrEmpty(realPackageName) ||
                       (Path.GetExtension(_targetShareFilePath).ToLower() == ".exe" &&
                       RUCommonFunc.GetImutableDir(repository.Path, packageDir).ToLower() != FOLDER.ToLower()))
                    {

                        realPackageName = string.Empty;
                        _fileData.packageName = string.Empty;
                    }
                }
                // A package name from the file data wins over the derived one; with neither, the
                // item is not a package.
                realPackageName = string.IsNullOrEmpty(_fileData.packageName) ? realPackageName : _fileData.packageName;
                if (string.IsNullOrEmpty(realPackageName))
                {
                    isPackage = false;
                }

                // IsArchive is set by a ".archive" marker file in the source directory. Type
                // parses the upper-cased extension, so ".msi" gives MSI, and an unknown extension
                // gives OTHER.
                return new StorageItem
                {
                    FilePath = _fileInfo.FullName,
                    FileDirectory = _fileInfo.DirectoryName,
                    ShareFilePath = _targetShareFilePath,
                    IsArchive = File.Exists(Path.Combine(_fileInfo.DirectoryName, ".archive")),
                    Type = Enum.TryParse(typeof(StorageItemType), _fileInfo.Extension.TrimStart('.').ToUpper(), out var type) ? (StorageItemType)type : StorageItemType.OTHER,
                    PackageName = realPackageName,
                    Description = _fileData.description,
                    AutoInstall = _fileData.AutoInstall,
                    AutoUpdate = _fileData.AutoUpdate,
                    IsPackage = isPackage
                };
            }
            return null;
        }

        /// <summary>
        /// Removes the local source location so only the share path remains on the item.
        /// </summary>
        protected void ClearLocalPath(StorageItem item)
        {
            item.FilePath = string.Empty;
            item.FileDirectory = string.Empty;
        }
    
        private void DeleteOldJSON(string sourseFilePath, string goodJsonPath)
        {
            // A target directory that does not exist yet has no old JSONs to remove.
            string directory = Path.GetDirectoryName(sourseFilePath);
            if (!Directory.Exists(directory))
            {
                return;
            }

            var files = Directory.GetFiles(Path.GetDirectoryName(sourseFilePath), "*.json", SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                // The source's own JSON is skipped so its data stays.
                if (file == goodJsonPath)
                {
                    continue;
                }

                var item = new StorageItem().FromJsonFile(file);
                if (item != null)
                {
                    // Paths are compared case-insensitively by upper-casing both; matches also
                    // fill an empty package name and description before the file is deleted.
                    if (item.ShareFilePath.ToUpper() == sourseFilePath.ToUpper())
                    {
                        if (string.IsNullOrEmpty(_fileData.packageName))
                        {
                            _fileData.packageName = item.PackageName;
                        }

                        if (string.IsNullOrEmpty(_fileData.description))
                        {
                            _fileData.description = item.Description;
                        }
                        // Удаляем старый JSON
                        File.Delete(file);
                    }
                }
            }

        }

        /// <summary>
        /// Определяет глубину размещения файла в репозитории относительно неизменяемого пути
        /// </summary>
        /// <returns>Количество уровней вложенности файла</returns>
        private int GetFilePathDepth()
        {
            // The repository path and its separator are cut off, then the first immutable prefix
            // that matches. For example, D:\Repo\Distributions\Pkg\a.exe becomes Pkg\a.exe when
            // Distributions is that prefix.
            string fileDir = _targetShareFilePath.Substring(RepoSharePath.Length + 1);
            foreach (var path in RUCommonFunc.GetImutablePath())
            {
                if (fileDir.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
                {
                    fileDir = fileDir.Substring(path.Length + 1);
                    break;
                }
            }

            // Depth is the number of backslash-separated directories left, so Pkg\a.exe gives 1
            // and a bare file name gives 0.
            return fileDir.Split('\\').Length - 1;
        }
    }
}
