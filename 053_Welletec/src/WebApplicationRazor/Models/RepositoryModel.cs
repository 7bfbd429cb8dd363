/*
 * Holds one package repository: its root folder, login, user IDs, access flags and an in-memory
 * catalogue of StorageItem entries split into eleven lists by StorageListTags. Every list is a
 * ConcurrentDictionary keyed by ShareFilePath and is reached only through GetDictionaryByTag, so
 * adding, updating, finding and removing items all go through that switch. After each add, update
 * or removal, CombineHotfix relinks msp patches to the msi packages they target, and an update
 * also writes the item to a JSON file. Per-package file listings are kept in a dictionary saved to
 * and loaded from PI.det in the repository folder. DirectoryAccessibility sets the read and write
 * flags from the folder's Windows ACL.
 */
using System.Collections.Concurrent;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Serialization;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Welletec.GARVANEX.RepoUtility.Models;
using WixToolset.Dtf.WindowsInstaller;
using Welletec.GARVANEX.RepoUtility.Models.PackagesInfo;

namespace WebApplicationRazor.Models;

[Serializable]
public class RepositoryModel : IDisposable
{
    #region Propertyes      
    /// <summary>
    /// Serialized although private, so stored JSON carries the password in the form SetPassword
    /// produced with SimpleCryptRU.Encrypt; Clone copies it unchanged.
    /// </summary>
    [JsonInclude]
    private string? _password = string.Empty;
    /// <summary>
    /// Root folder of the repository; also the base for PackageInfoFileName, for package keys and
    /// for the ACL check in UpdateRepoRule.
    /// </summary>
    public string Path { get; set; } = string.Empty;   
    public string Login { get; set; } = string.Empty;
    public List<string> UsersID { get; set; } = new List<string>();

    [JsonIgnore]
    public ILogger? Logger { get; set; } = null;
    public int Id { get; set; }
    private string? _name = string.Empty;
    /// <summary>
    /// Falls back to Path while no name is set; Clone copies through this getter, so a clone of an
    /// unnamed model gets Path stored as its name.
    /// </summary>
    public string Name
    {
        get
        {
            if (string.IsNullOrEmpty(_name)) return Path;
            return _name;
        }
        set => _name = value;
    }    
    /// <summary>
    /// Both flags start true and change only in DirectoryAccessibility, which first resets them to
    /// false, and in Clone, which copies them.
    /// </summary>
    [JsonIgnore]
    public bool IsCanRead { get; private set; } = true;
    [JsonIgnore]
    public bool IsCanWrite { get; private set; } = true;

    /// <summary>
    /// Индикатор окончания действия процесса попытки подключения к серверу
    /// </summary>
    public bool IsAvailable { get; set; }
    public DateTime LastRead { get; set; }
    [JsonIgnore]
    public bool IsLoadingData { get; set; }
    /// <summary>
    /// A freshly constructed model has Id 0 and so counts as system until Id is assigned.
    /// </summary>
    [JsonIgnore]
    public bool IsSystem => Id == 0;

    /// <summary>
    /// Name of the package-info cache file, joined with Path by PackageInfoFileName.
    /// </summary>
    private readonly string PACKAGE_INFO_FILE_CACH = "PI.det";
    private string PackageInfoFileName { get { return System.IO.Path.Combine(Path, PACKAGE_INFO_FILE_CACH); } }
    /// <summary>
    /// Maps a package key (the package directory, or the file's own path for items in the
    /// repository root) to its cached file listing.
    /// </summary>
    [JsonIgnore]
    private Dictionary<string, PackageInfo> _packagesInfo { get; set; } = new Dictionary<string, PackageInfo>();

    #region items
    /// <summary>
    /// One dictionary per StorageListTags value, each keyed by ShareFilePath; the same path can sit
    /// in more than one list because each list checks only its own keys.
    /// </summary>
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _msiItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _mspItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _mstItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _scripts = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _exeItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _regItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _agentItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _updaterItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _repoItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _emptyItems = new ConcurrentDictionary<string, StorageItem>();
    [JsonIgnore]
    private ConcurrentDictionary<string, StorageItem> _otherItems = new ConcurrentDictionary<string, StorageItem>();
    #endregion

    #endregion

    #region Destructor
    /// <summary>
    /// Clears every collection through Dispose when the object is finalized.
    /// </summary>
    ~RepositoryModel()
    {
        Dispose();
    }
    #endregion

    #region Public
    public void SetPassword(string password)
    {
        // A null password is stored as the encryption of an empty string.
        _password = SimpleCryptRU.Encrypt(password?.ToString() ?? "");
    }

    /// <summary>
    /// Геттер пароля соединения с репозиторием
    /// </summary>
    /// <returns></returns>
    public string? GetPassword()
    {
        return SimpleCryptRU.Decrypt(_password);
    }

    /// <summary>
    /// Установить новый список пакетов по_рабочему
    /// </summary>
    /// <param name="items"></param>
    /// <param name="tag"></param>
    /// <returns></returns>
    public bool SetItems(List<StorageItem> items, StorageListTags tag)
    {
        // Null items or an unknown tag return false and leave the list as it was; otherwise the
        // list is emptied before refilling. Hotfix links are not rebuilt here; CombineHotfix does
        // that over the msi and msp lists.
        if (items == null) return false;
        var dic = GetDictionaryByTag(tag);
        if (dic == null) return false;
        dic.Clear();
        AddToDic(dic, items);
        return true;
    }
    public void LoadPackageInfo()
    {
        // Replaces the cache with the contents of PI.det when that file exists.
        LoadPackInfo();
    }
    public void EndSetItems()
    {
        // Forces a full garbage collection.
        GC.Collect();
    }

    public void CombineHotfix()
    {
        CombineHotfix(StorageListTags.msi);
    }

    /// <summary>
    /// Получить список пакетов
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    public List<StorageItem> GetItems(StorageListTags tag)
    {
        // An unknown tag yields an empty list rather than null; entries are returned as produced
        // by Clone(), not as the stored instances.
        var lst = new List<StorageItem>();
        var dic = GetDictionaryByTag(tag);
        if (dic == null) return lst;

        foreach (var item in dic.Values)
        {
            lst.Add(item.Clone());
        }
        return lst;
    }
    public StorageItem? GetItem(string SharePath)
    {
        StorageItem? res = null;
        // Scans lists in enum order and returns the stored instance, not a clone, of the first
        // item whose ShareFilePath matches, or null; the dictionary keys are not used, so cost
        // grows with the total item count.
        foreach (StorageListTags val in Enum.GetValues(typeof(StorageListTags)))
        {
            var dic = GetDictionaryByTag(val);
            if (dic != null)
            {
                foreach (var item in dic.Values)
                {
                    if (item.ShareFilePath == SharePath)
                    {
                        return item;
                    }
                }
            }
        }

        return res;
    }
    public bool HasItem(string SharePath)
    {
        var item = GetItem(SharePath);
        if (item != null)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Обновление файла пакета
    /// поиск производится по ShareFilePath
    /// </summary>
    /// <param name="item">Модель файла пакета</param>
    /// <returns>Статус обновления записи</returns>
    public bool UpdateItem(StorageItem item)
    {
        // Tries each list in enum order and stops at the first one that already holds the path;
        // the item is replaced within that list and never moved to another.
        foreach (StorageListTags val in Enum.GetValues(typeof(StorageListTags)))
        {
            var dic = GetDictionaryByTag(val);
            if (dic != null)
            {
                if (UpdateItem(item, val))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Обновление файла пакета
    /// поиск производится по ShareFilePath
    /// </summary>
    /// <param name="item">Модель файла пакета</param>
    /// <returns>Статус обновления записи</returns>
    public bool UpdateItem(StorageItem item, StorageListTags tag)
    {
        // Only replaces an existing entry under the same ShareFilePath; an item not yet in this
        // list returns false instead of being added.
        if (item == null) return false;

        var list = GetDictionaryByTag(tag);
        if (list == null) return false;

        if (list.TryGetValue(item.ShareFilePath, out StorageItem? val))
        {
            // TryUpdate succeeds only while the entry is still the value read just above, so a
            // concurrent replacement in between makes the method return false.
            if (list.TryUpdate(item.ShareFilePath, item, val))
            {
                // Links are rebuilt before the file is written, so the saved item already carries
                // its current Owner or Children.
                CombineHotfix();
                try
                {
                    SaveStorageItem(item);
                }
                catch
                {
                    // If writing the JSON file throws, false is returned although the list already
                    // holds the new item.
                    return false;
                }

                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Builds a fresh PackageInfo by scanning disk, without reading or changing the PI.det cache;
    /// an unknown share path yields a default PackageInfo with no files.
    /// </summary>
    public PackageInfo GetPackageInfo(string sharePath)
    {
        bool isInRElative = false;
        var item = GetItem(sharePath);
        PackageInfo pi = new PackageInfo();
        if(item == null) return pi;
        string key = GetPackageKey(item, out isInRElative);

        pi.Name = string.IsNullOrEmpty(item.PackageName) ? item.Name : item.PackageName;
        // Root items report the repository folder as their package path instead of their own file
        // path.
        pi.PackagePath = isInRElative ? Path : key;
        pi.Files.Clear();
        pi.FullSize = 0;

        List<FileInfo> lstFiles = new List<FileInfo>();
        if (isInRElative)
        {
            lstFiles.Add(new FileInfo(item.ShareFilePath));
        }
        else
        {
            // Lists the package folder recursively; Directory.GetFiles throws when the folder is
            // missing, and nothing here catches it.
            var filesP = Directory.GetFiles(key, "*.*", SearchOption.AllDirectories);
            foreach (var itm in filesP)
            {
                // Files that RUCommonFunc.CheckWRSFile flags are left out of the listing and the
                // size total.
                if(RUCommonFunc.CheckWRSFile(itm)) continue;
                lstFiles.Add(new FileInfo(itm));
            }
        }
        foreach (var fi in lstFiles)
        {
            // LocalName is relative to the package folder: with key C:\repo\pkgA, file
            // C:\repo\pkgA\sub\a.msi gives Substring(key.Length + 1) = sub\a.msi, hence
            // .\sub\a.msi; a root item a.msi gives .\a.msi.
            PackageFileInfo pfi = new PackageFileInfo()
            {
                Name = fi.Name,
                FileSize = (ulong)fi.Length,
                LocalName = isInRElative ? ".\\" +
                fi.Name : ".\\" + fi.FullName.Substring(key.Length + 1)
            };
            pi.Files.Add(pfi);
            pi.FullSize += pfi.FileSize;
        }
        return pi;
    }

    /// <summary>
    /// Creates the cached entry on first use, keeping its CreateDate later, stamps ChangeDate,
    /// rescans the package files, then rewrites the whole cache to PI.det.
    /// </summary>
    private void AddOrUpdatePackageInfo(StorageItem item)
    {
        //key for _packagesInfo
        bool isInRR = false;
        string key = GetPackageKey(item, out isInRR);
        if (!_packagesInfo.ContainsKey(key))
        {
            this._packagesInfo[key] = new PackageInfo()
            {
                Name = string.IsNullOrEmpty(item.PackageName) ? item.Name : item.PackageName,
                PackagePath = isInRR ? Path : key,
                CreateDate = DateTime.Now,
                Files = new List<PackageFileInfo>()
            };
        }
        //Обновление всех свойств
        this._packagesInfo[key].ChangeDate = DateTime.Now;
        // File list and size are rebuilt from scratch on every call, so files deleted from disk
        // drop out of the entry.
        this._packagesInfo[key].Files.Clear();
        this._packagesInfo[key].FullSize = 0;
        this._packagesInfo[key].Name = string.IsNullOrEmpty(item.PackageName) ? item.Name : item.PackageName;
        this._packagesInfo[key].PackagePath = isInRR ? Path : key;

        List<FileInfo> lstFiles = new List<FileInfo>();
        if (isInRR)
        {
            lstFiles.Add(new FileInfo(item.ShareFilePath));
        }
        else
        {
            // Same recursive scan and CheckWRSFile filter as GetPackageInfo.
            var files = Directory.GetFiles(key, "*.*", SearchOption.AllDirectories).Where(f => !RUCommonFunc.CheckWRSFile(f));            
            foreach (var itm in files)
            {
                lstFiles.Add(new FileInfo(itm));
            }
        }

        foreach (var fi in lstFiles)
        {
            // Unlike GetPackageInfo, LocalName here has no leading .\ prefix:
            // C:\repo\pkgA\sub\a.msi under key C:\repo\pkgA becomes sub\a.msi.
            PackageFileInfo pfi = new PackageFileInfo()
            {
                Name = fi.Name,
                FileSize = (ulong)fi.Length,
                LocalName = isInRR ? fi.Name : fi.FullName.Substring(key.Length + 1)
            };
            this._packagesInfo[key].Files.Add(pfi);
            this._packagesInfo[key].FullSize += pfi.FileSize;
        }
        SavePackageInfo();
    }
    private string GetPackageKey(StorageItem item, out bool isInRepoRoot)
    {
        isInRepoRoot = false;
        //PackageKey == null если item в корне репозитория 
        
        var key = RUCommonFunc.GetPackageDirectory(Path, item.ShareFilePath);
        if (string.IsNullOrEmpty(key))
        {
            key = item.ShareFilePath;
            isInRepoRoot = true;
        }
        
        return key;
    }
    /// <summary>
    /// The key covers the whole package, so removing one item drops the cached entry for its entire
    /// folder; PI.det is rewritten only when an entry existed.
    /// </summary>
    private void RemovePackageInfo(StorageItem item)
    {
        bool isInRR = false;
        string key = GetPackageKey(item, out isInRR);
        if (_packagesInfo.ContainsKey(key))
        {
            _packagesInfo.Remove(key); 
            SavePackageInfo();
        }
    }
    /// <summary>
    /// Writes the item's ToJsonString output to the path RUCommonFunc.GetJsonFileFullName derives
    /// from ShareFilePath; IO errors propagate to the caller.
    /// </summary>
    private void SaveStorageItem(StorageItem item)
    {
        var str = item.ToJsonString();
        var filePath = RUCommonFunc.GetJsonFileFullName(item.ShareFilePath);
        var dir = System.IO.Path.GetDirectoryName(filePath);
        // Folder creation is skipped when GetDirectoryName gives null or an empty string.
        if(!System.IO.Directory.Exists(dir) && !string.IsNullOrEmpty(dir))
        {
            System.IO.Directory.CreateDirectory(dir);
        }
        System.IO.File.WriteAllText(filePath, str);
    }
    private void SavePackageInfo()
    {
        // Serialization and write errors are swallowed, so PI.det can differ from the in-memory
        // cache without any signal.
        try
        {
            var json = JsonSerializer.Serialize<Dictionary<string, PackageInfo>>(this._packagesInfo, RUCommonFunc.Options);
            System.IO.File.WriteAllText(PackageInfoFileName, json);
        }
        catch (Exception)
        {
        }
    }
    private void LoadPackInfo()
    {
        try
        {
            // A missing file or a read error keeps the current dictionary; a JSON null replaces it
            // with an empty one.
            if (System.IO.File.Exists(PackageInfoFileName))
            {
                var json = System.IO.File.ReadAllText(PackageInfoFileName);
                this._packagesInfo = JsonSerializer.Deserialize<Dictionary<string, PackageInfo>>(json, RUCommonFunc.Options) ?? new Dictionary<string, PackageInfo>();
            }
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Добавить новый пакет
    /// </summary>
    /// <param name="item"></param>
    /// <param name="tag"></param>
    /// <returns> true если был добавлен item</returns>
    public bool AddItem(StorageItem item, StorageListTags tag)
    {
        if (item == null) return false;

        var list = GetDictionaryByTag(tag);
        if (list == null) return false;

        // Fails when this list already holds the ShareFilePath, leaving the stored item in place;
        // other lists are not checked, and nothing is written to disk.
        if (list.TryAdd(item.ShareFilePath, item))
        {
            CombineHotfix();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Удаление пакета из репозитория
    /// </summary>
    /// <param name="item">файл пакета</param>
    /// <returns></returns>
    public bool RemoveStorageItem(StorageItem item)
    {
        return RemoveStorageItemBySharePath(item.ShareFilePath);
    }
    /// <summary>
    /// Удаление пакета из репозитория
    /// </summary>
    /// <param name="sharePath">Путь к файлу пакета в репозитории</param>
    /// <returns></returns>
    public bool RemoveStorageItemBySharePath(string sharePath)
    {
        // Removes the path from every list that holds it, relinking hotfixes after each removal,
        // and returns true even when no list held it.
        foreach (StorageListTags val in Enum.GetValues(typeof(StorageListTags)))
        {
            var list = GetDictionaryByTag(val);

            if (list != null )
            {
                if (list.TryRemove(sharePath, out StorageItem? _))
                {
                    CombineHotfix();
                }
            }            
        }
        return true;
    }
    /// <summary>
    /// Проверка наличия файла в репозитории
    /// </summary>
    /// <param name="item"></param>
    /// <param name="tag"></param>
    /// <returns></returns>
    public bool HasItem(StorageItem item, StorageListTags tag)
    {
        // Checks only the given list, unlike HasItem(string), which searches all lists.
        if (item == null) return false;
        var list = GetDictionaryByTag(tag);
        if (list == null) return false;
        return list.ContainsKey(item.ShareFilePath);
    }    

    /// <summary>
    /// Клонирование объекта RepoModel
    /// </summary>
    /// <returns></returns>
    public RepositoryModel Clone()
    {
        // Item lists and the package cache become new dictionaries filled from snapshots taken
        // with ToArray or AsEnumerable, so later adds and removes on one model don't show in the
        // other.
        var clone = new RepositoryModel();
        clone._password = _password;
        clone.Id = this.Id;
        clone.Name = this.Name;
        clone.Path = this.Path;
        clone.Login = this.Login;
        clone.IsLoadingData = this.IsLoadingData;
        clone.IsAvailable = this.IsAvailable;
        clone.IsCanWrite = this.IsCanWrite;
        clone.IsCanRead = this.IsCanRead;
        clone.Logger = this.Logger;
        clone.UsersID = new List<string>(this.UsersID);
        // Each delegate assigns a different field of clone, so the parallel tasks never write the
        // same field.
        Parallel.Invoke(
            () => clone._msiItems = new ConcurrentDictionary<string, StorageItem>(this._msiItems.ToArray()),
            () => clone._mspItems = new ConcurrentDictionary<string, StorageItem>(this._mspItems.ToArray()),
            () => clone._mstItems = new ConcurrentDictionary<string, StorageItem>(this._mstItems.ToArray()),
            () => clone._scripts = new ConcurrentDictionary<string, StorageItem>(this._scripts.ToArray()),
            () => clone._exeItems = new ConcurrentDictionary<string, StorageItem>(this._exeItems.ToArray()),
            () => clone._regItems = new ConcurrentDictionary<string, StorageItem>(this._regItems.ToArray()),
            () => clone._agentItems = new ConcurrentDictionary<string, StorageItem>(this._agentItems.ToArray()),
            () => clone._updaterItems = new ConcurrentDictionary<string, StorageItem>(this._updaterItems.ToArray()),
            () => clone._repoItems = new ConcurrentDictionary<string, StorageItem>(this._repoItems.ToArray()),
            () => clone._emptyItems = new ConcurrentDictionary<string, StorageItem>(this._emptyItems.ToArray()),
            () => clone._otherItems = new ConcurrentDictionary<string, StorageItem>(this._otherItems.ToArray()),
            () => clone._packagesInfo = new Dictionary<string, PackageInfo>(this._packagesInfo.AsEnumerable())
            );
        return clone;
    }
    #endregion

    #region private
    /// <summary>
    /// Linear search; returns the first item with a matching path, with outItem null when none
    /// matches.
    /// </summary>
    private bool HasSharePathInList(List<StorageItem> list, string sharePath, out StorageItem? outItem)
    {
        outItem = null;
        foreach (var itm in list)
        {
            if (itm.ShareFilePath == sharePath)
            {
                outItem = itm;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns a new list with each entry produced by Clone().
    /// </summary>
    private List<StorageItem> CloneSIList(List<StorageItem> list)
    {
        var res = new List<StorageItem>();
        foreach (var itm in list)
        {
            res.Add(itm.Clone());
        }
        return res;
    }
    /// <summary>
    /// Items whose path is already present are skipped, so for duplicate paths in the input the
    /// first occurrence wins.
    /// </summary>
    private void AddToDic(ConcurrentDictionary<string, StorageItem> dic, List<StorageItem> items)
    {
        foreach (var item in items)
        {
            if (!dic.ContainsKey(item.ShareFilePath))
            {
                dic.TryAdd(item.ShareFilePath, item);
            }
        }
    }

    /// <summary>
    /// Считывает словарь из репозитория по метке
    /// </summary>
    /// <param name="tag">метка</param>
    /// <returns></returns>
    private ConcurrentDictionary<string, StorageItem>? GetDictionaryByTag(StorageListTags tag)
    {
        // Any tag value not listed gives null, which every caller treats as failure.
        return tag switch
        {
            StorageListTags.msi => _msiItems,
            StorageListTags.mst => _mstItems,
            StorageListTags.msp => _mspItems,
            StorageListTags.script => _scripts,
            StorageListTags.exe => _exeItems,
            StorageListTags.reg => _regItems,
            StorageListTags.agent => _agentItems,
            StorageListTags.updater => _updaterItems,
            StorageListTags.repo => _repoItems,
            StorageListTags.empty => _emptyItems,
            StorageListTags.other => _otherItems,
            _ => null,
        };
    }
    /// <summary>
    /// Обновление связок hotfix c оригинальными пакетами
    /// </summary>
    private void CombineHotfix(StorageListTags tag)
    {
        // Compares every msi entry with every msp entry, so each call costs the product of the two
        // list sizes and runs after every add, update and removal.
        var dicMsi = GetDictionaryByTag(StorageListTags.msi);
        var dicMsp = GetDictionaryByTag(StorageListTags.msp);
        if (dicMsi == null || dicMsp == null) return;

        foreach (var msi in dicMsi.Values)
        {
            // Children are rebuilt from scratch on each pass, so patches no longer matching are
            // dropped from the msi.
            msi.Children.Clear();
            foreach (var msp in dicMsp.Values)
            {
                // A patch attaches when it targets this ProductCode, its target version is at
                // least the msi's, and the upgrade codes match: an msi at 1.2 takes a patch
                // targeting 1.5, not one targeting 1.0.
                if (msp.TargetProductCode.Equals(msi.ProductCode)
                    && msp.TargetVersion.Version >= msi.Version.Version)
                {
                    if (msp.UpgradeCode.Equals(msi.UpgradeCode))
                    {
                        // A patch matching several msi entries ends with Owner set to the last one
                        // iterated, while each of them lists it as a child.
                        msp.Owner = msi;
                        if (!msi.Children.Contains(msp))
                        {
                            msi.Children.Add(msp);
                        }

                        dicMsp.TryUpdate(msp.ShareFilePath, msp, null);
                    }
                }
            }
            dicMsi.TryUpdate(msi.ShareFilePath, msi, null);
        }
    }
    #endregion

    #region IDisposable
    /// <summary>
    /// Empties every item list, the package cache and UsersID; the finalizer also calls this.
    /// </summary>
    public void Dispose()
    {
        DisposeManagedResources();
    }
    /// <summary>
    /// актуализация доступности (прав) репозитория
    /// </summary>
    public void UpdateRepoRule()
    {
        // Rights are checked for the account running the process, not for Login. The check reads
        // Windows ACLs (SupportedOSPlatform windows); elsewhere the flags stay as they are.
        if (OperatingSystem.IsWindows()) DirectoryAccessibility(Path);
        // Logs the flags in every case, so off Windows it reports the values they already held.
        Logger?.LogInformation($"Репозиторий '{Path}'; Read/Write: ({IsCanRead}/{IsCanWrite})");
    }

    //Очистка
    private void DisposeManagedResources()
    {
        _msiItems.Clear();
        _mspItems.Clear();
        _mstItems.Clear();
        _scripts.Clear();
        _exeItems.Clear();
        _regItems.Clear();
        _agentItems.Clear();
        _updaterItems.Clear();
        _repoItems.Clear();
        _emptyItems.Clear();
        _otherItems.Clear();
        _packagesInfo.Clear();
        UsersID.Clear();
    }
    #endregion

    [SupportedOSPlatform("windows")]
    private void DirectoryAccessibility(string DirectoryPath)
    {
        // Both flags start false, so every early return below leaves the repository marked neither
        // readable nor writable.
        IsCanRead = false;
        IsCanWrite = false;

        if (string.IsNullOrEmpty(DirectoryPath)) return;

        try
        {
            FileAttributes attr = System.IO.File.GetAttributes(DirectoryPath);
            // A path that names a file returns here; a missing path makes GetAttributes throw,
            // which also returns.
            if (!attr.HasFlag(FileAttributes.Directory)) return;
        }
        catch
        {
            return;
        }

        if (!Directory.Exists(DirectoryPath)) return;

        DirectoryInfo directoryInfo = new DirectoryInfo(DirectoryPath);

        try
        {
            bool canRead = true;
            bool canWrite = true;
            bool writeGranted = false;
            bool writeLimited = false;
            bool readGranted = false;
            bool readLimited = false;

            DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
            if (directorySecurity is null) return;

            // Includes explicit and inherited rules, with identities as SecurityIdentifier so
            // IdentityReference.Value is a SID string.
            var acl = directorySecurity.GetAccessRules(true, true, typeof(SecurityIdentifier));
            if (acl is null) return;

            var currentUser = WindowsIdentity.GetCurrent();
            var account = new NTAccount(currentUser.Name);
            var sid = currentUser.User;
            // Rules are matched by that SID string against the values of the process identity's
            // claims, which for a WindowsIdentity include the SIDs of the user and its groups.
            var groupSID = new List<string>(currentUser.Claims.Select(c => c.Value));

            foreach (FileSystemAccessRule rules in acl)
            {
                if (!groupSID.Contains(rules.IdentityReference.Value)) continue;

                // Write is cleared by a Deny rule. An Allow rule lacking one of the four write bits
                // clears it only when no Allow rule grants all four. For example, an Allow
                // ReadAndExecute rule for a user's group does not clear write if another rule
                // grants Modify.
                if ((rules.FileSystemRights & (
                    FileSystemRights.WriteData
                    | FileSystemRights.AppendData
                    | FileSystemRights.WriteExtendedAttributes
                    | FileSystemRights.WriteAttributes)) == (FileSystemRights.WriteData
                    | FileSystemRights.AppendData
                    | FileSystemRights.WriteExtendedAttributes
                    | FileSystemRights.WriteAttributes))
                {
                    if (rules.AccessControlType == AccessControlType.Deny)
                    {
                        canWrite &= false;
                    }
                    else
                    {
                        writeGranted = true;
                    }
                }
                else if (rules.AccessControlType == AccessControlType.Deny)
                {
                    canWrite &= false;
                }
                else
                {
                    writeLimited = true;
                }

                // Read is decided the same way as write, using the four read bits.
                if ((rules.FileSystemRights & (
                    FileSystemRights.ReadData
                    | FileSystemRights.ReadExtendedAttributes
                    | FileSystemRights.ReadAttributes
                    | FileSystemRights.ReadPermissions)) == (FileSystemRights.ReadData
                    | FileSystemRights.ReadExtendedAttributes
                    | FileSystemRights.ReadAttributes
                    | FileSystemRights.ReadPermissions))
                {
                    if (rules.AccessControlType == AccessControlType.Deny)
                    {
                        canRead &= false;
                    }
                    else
                    {
                        readGranted = true;
                    }
                }
                else if (rules.AccessControlType == AccessControlType.Deny)
                {
                    canRead &= false;
                }
                else
                {
                    readLimited = true;
                }
            }
            // With no rule for the user's SIDs both results stay true; an Allow ReadAndExecute
            // rule sets readGranted, so read is true; a lone Allow ListDirectory rule lacks
            // ReadAttributes and the other read bits, so readLimited without readGranted gives
            // false.
            IsCanRead = canRead && (readGranted || !readLimited);
            IsCanWrite = canWrite && (writeGranted || !writeLimited);
        }
        catch (Exception ex)
        {
            // Flags are assigned only after the loop, so after an exception both remain false.
            Welletec.GARVANEX.RepoUtility.Program.Logger?.Error($"[RepositoryModel] Ошибка при попытке получить права на доступ к сетевой папке.\n{ex}");
        }
    }
}
