/*
 * Keeps the contents of one Windows installer repository in separate observable lists per item
 * kind and rebuilds them from JSON descriptor files found under the repository folder.
 * Update(ILogger) maps the network drive and checks that the folder exists. It then walks the
 * folder tree with ReadJsons, splits the items by Type, and calls sortStorageItems to order each
 * list and hang patches and scripts under matching MSI items. The Contains* methods are linear
 * lookups over those lists. The static ReplaceResourcePath, CheckupFileExists and
 * NotFoundFilesCount are shared by every instance and every call, so one repository's scan changes
 * how later scans resolve file paths.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;

namespace Welletec.GARVANEX.WinRepo.Storage
{
    /// <summary>
    /// Класс описывает контейнер файлов установщиков
    /// </summary>
    public class StorageContainerModel : ObservableObject
    {
        /// <summary>
        /// Supplies Use, Name, Path, ResourcePath, IsMounted and RepoFolder, which the Update
        /// methods read.
        /// </summary>
        public readonly WinRepositoryFolderSettings _winRepoSettings;
		/// <summary>
		/// Stays null when the settings-only constructor is used; Update then passes 0 and an empty
		/// name as the repository id and name.
		/// </summary>
		public readonly WinRepository Parent;

        public bool ViewAll
        {
            get => viewAll;
            set
            {
                // Only a true value clears the sibling flags, and their setters get false, so they
                // never re-enter this branch and there is no recursion loop. Setting false changes
                // nothing else, so all three flags can end up false.
                if (value)
                {
                    ViewActive = false;
                    ViewArchive = false;
                }
                SetProperty(ref viewAll, value);      
            }
        }
        /// <summary>
        /// Starts true, so a new model shows everything, and sortStorageItems attaches every
        /// matching patch regardless of archive state.
        /// </summary>
        private bool viewAll = true;
        public bool ViewActive
        {
            get => viewActive;
            set
            {
                if (value)
                {
                    ViewAll = false;
                    ViewArchive = false;
                }
                SetProperty(ref viewActive, value);
            }
        }
        private bool viewActive;
        public bool ViewArchive
        {
            get => viewArchive;
            set
            {
                if (value)
                {
                    ViewAll = false;
                    ViewActive = false;
                }
                SetProperty(ref viewArchive, value);
            }
        }
        private bool viewArchive;

        /// <summary>
        /// The item lists are replaced wholesale by Update and sortStorageItems rather than edited
        /// in place, so SetProperty raises a change for the property; anyone holding the old
        /// collection instance keeps the previous contents.
        /// </summary>
        public ObservableCollection<StorageItem> MsiItems
        {
            get => msiItems;
            set
            {
                SetProperty(ref msiItems, value);                
            }
        }
        private ObservableCollection<StorageItem> msiItems;
        /// <summary>
        /// Only ContainsMsiPackage reads this list; Update(ILogger) does not reassign it, so its
        /// contents survive a refresh.
        /// </summary>
        public ObservableCollection<StorageItem> GARVANEXItems
        {
            get => garvanexItems;
            set
            {
                SetProperty(ref garvanexItems, value);                
            }
        }
        private ObservableCollection<StorageItem> garvanexItems;
        public ObservableCollection<StorageItem> MspItems
        {
            get => mspItems;
            set
            {
                SetProperty(ref mspItems, value);                
            }
        }
        private ObservableCollection<StorageItem> mspItems;

        public ObservableCollection<StorageItem> MstItems
        {
            get => mstItems;
            set
            {
                SetProperty(ref mstItems, value);
            }
        }
        private ObservableCollection<StorageItem> mstItems;

        public ObservableCollection<StorageItem> ScriptItems
        {
            get => scriptItems;
            set
            {
                SetProperty(ref scriptItems, value);                
            }
        }
        private ObservableCollection<StorageItem> scriptItems;
        public ObservableCollection<StorageItem> ExeItems
        {
            get => exeItems;
            set
            {
                SetProperty(ref exeItems, value);                
            }
        }
        private ObservableCollection<StorageItem> exeItems;
        public ObservableCollection<StorageItem> RegItems
        {
            get => regItems;
            set
            {
                SetProperty(ref regItems, value);
            }
        }
        private ObservableCollection<StorageItem> regItems;

        /// <summary>
        /// Creates empty lists so that lookups and sortStorageItems can enumerate them before the
        /// first Update.
        /// </summary>
        public StorageContainerModel(WinRepositoryFolderSettings settings, WinRepository parent)
        {
            Parent = parent;
            _winRepoSettings = settings;

            MsiItems = new ObservableCollection<StorageItem>();
            MspItems= new ObservableCollection<StorageItem>();

            GARVANEXItems = new ObservableCollection<StorageItem>();
			ScriptItems = new ObservableCollection<StorageItem>();
			ExeItems = new ObservableCollection<StorageItem>();
			RegItems= new ObservableCollection<StorageItem>();
		}

		/// <summary>
		/// Builds default folder settings and copies only the repository location, and only when
		/// the argument is a WinRepoSettings; any other implementation leaves the defaults. Parent
		/// stays null.
		/// </summary>
		public StorageContainerModel(Settings.IRepoSettings winRepoSettings)
		{
            _winRepoSettings = new WinRepositoryFolderSettings();
            if(winRepoSettings is Settings.WinRepoSettings wrs)
            {
				_winRepoSettings.RepoFolder.iPath.Location = wrs.RepoLocation;
			}            
            
			MsiItems = new ObservableCollection<StorageItem>();
			MspItems = new ObservableCollection<StorageItem>();

			GARVANEXItems = new ObservableCollection<StorageItem>();
			ScriptItems = new ObservableCollection<StorageItem>();
			ExeItems = new ObservableCollection<StorageItem>();
			RegItems = new ObservableCollection<StorageItem>();
		}

		/// <summary>
		/// Проверяет наличие в хранилище продукта кода ProductCode с версией ProductVersion
		/// </summary>
		/// <param name="ProductCode"></param>
		/// <param name="ProductVersion"></param>
		/// <returns>Если продукт найден, то возвращает StorageItem, иначе - null</returns>
		public StorageItem? ContainsProduct(Guid ProductCode, VersionInfo ProductVersion, Guid UpgradeCode)
        {
            // Linear scan in list order; the first item matching all three values is returned.
            foreach (var item in MsiItems)
            {
                // This matches only when the stored version equals the requested one, and an
                // empty list gives null.
                if (ProductCode.Equals(item.ProductCode) && ProductVersion.IsEquals(item.Version) && UpgradeCode.Equals(item.UpgradeCode))
                {
                    return item;
                }
            }

            return null;
        }

		/// <summary>
		/// Проверяет наличие в хранилище пакета кода PackageCode и версией ProductVersion
		/// </summary>
		/// <param name="PackageCode"></param>
		/// <param name="ProductVersion"></param>
		/// <returns>Если Пакет найден, то возвращает StorageItem, иначе - null</returns>
		public StorageItem? ContainsPackage(Guid PackageCode, VersionInfo ProductVersion)
        {
            // Searches MsiItems only and needs both the package code and an equal version; the
            // first match wins.
            foreach (var item in MsiItems)
            {
                if (PackageCode.Equals(item.PackageCode) && ProductVersion.IsEquals(item.Version))
                {                    
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Delegates to GARVANEXHelper and does not consult any of this model's lists.
        /// </summary>
        public bool IsGARVANEXProduct(Guid ProductCode) => GARVANEXHelper.IsGARVANEXProduct(ProductCode);

		/// <summary>
		/// Проверяет наличие в хранилище пакета кода PackageCode
		/// </summary>
		/// <param name="PackageCode"></param>		
		/// <returns>Если Пакет найден, то возвращает StorageItem, иначе - null</returns>
		public StorageItem? ContainsMsiPackage(Guid PackageCode)
        {
            // This pass ignores version, so an item of any version with that package code is
            // returned.
            foreach (var item in MsiItems)
            {
                if (PackageCode.Equals(item.PackageCode))
                {                 
                    return item;
                }
            }

			// MSI items are searched before GARVANEX items, so a code present in both returns the MSI
			// one.
			foreach (var item in GARVANEXItems)
			{
                if(PackageCode.Equals(item.PackageCode))
                {
                    return item;
                }
			}
			
			return null;
        }

		/// <summary>
		/// Проверяет наличие в хранилище патча с кодом PackageCode
		/// </summary>
		/// <param name="PackageCode"></param>		
		/// <returns>Если Пакет найден, то возвращает StorageItem, иначе - null</returns>
		public StorageItem? ContainsMspPackage(Guid PackageCode)
        {
            // Only MspItems are searched, so an MSI with the same package code is not found here.
            foreach (var item in MspItems)
            {
                if (PackageCode.Equals(item.PackageCode))
                {                    
                    return item;
                }
            }            

            return null;
        }

        /// <summary>
        /// Marks MSI items that have at least one patch targeting their product code; it only ever
        /// sets the flag to true and never clears it. The Update methods start it with Task.Run
        /// without awaiting, so flags may be set after Update has returned, on whatever lists the
        /// fields hold at that moment.
        /// </summary>
        private void DefineHasPatches() 
        {
            foreach (var msp in mspItems)
            {
                // FirstOrDefault flags only the first MSI with that product code, so other stored
                // versions of the same product stay unflagged.
                var msi = msiItems.Where(msi => msi.ProductCode == msp.TargetProductCode).FirstOrDefault();
                if (msi != null)
                {
                    msi.HasPatches = true;
                }
			}
        }

        /// <summary>
        /// Обновляет содержимое хранилища, полностом очищает и заполняет коллекции экземпляров заново.
        /// </summary>
        /// <returns>Если Хранилище существует и работа прошла успешно - возвращает true,
        /// Если Хранилища не существует или при обновлении возникли ошибки - возвращает false
        /// </returns>
        public virtual async Task<bool> Update(ILogger? logger, string requestSource = "", CancellationToken ct = default)
        {
            // The lists are cleared before the Use check, so a disabled repository ends up empty
            // and Update still returns true.
            MsiItems = new ObservableCollection<StorageItem>();
            MspItems = new ObservableCollection<StorageItem>();
            ScriptItems = new ObservableCollection<StorageItem>();
            ExeItems = new ObservableCollection<StorageItem>();
            RegItems = new ObservableCollection<StorageItem>();

            if (!_winRepoSettings.Use) return true;

            CommonData.LogInfo($"WinRepo {_winRepoSettings.Name} Update (GetData) {requestSource} {(_winRepoSettings.UseNeworkCredentials ? (_winRepoSettings.NetworkDriveMapped ? "NETWORK DRIVE MAPPED" : "NETWORK DRIVE IS NOT MAPPED") + _winRepoSettings.NetworkCredentialsInfo() : "")}");

            await _winRepoSettings.RepoFolder.MapNetworkDrive($"WinRepo {_winRepoSettings.Name} Update (GetData) {requestSource}", 10, false);

            // A cancellation here, outside the try block, propagates to the caller as
            // OperationCanceledException.
            ct.ThrowIfCancellationRequested();

            bool result = false;
  
            // Item1 of the returned tuple is taken as whether the repository folder exists; when
            // it is false nothing is read and false is returned.
            if((await CommonFunc.GetDirectoryExistsAsync(_winRepoSettings.Path, 5)).Item1)
            {
                try
                {                    
                    CommonData.LogInfo($"WinRepo({_winRepoSettings.Name}).Update: Path {_winRepoSettings.Path} FOUND");

                    // Level 0 makes ReadJsons reset NotFoundFilesCount before the scan.
                    List<StorageItem> items = ReadJsons(ct, _winRepoSettings.ResourcePath, _winRepoSettings.IsMounted, _winRepoSettings.Path, Parent?.Id??0, Parent?.Name??"", OperatingSystem.IsLinux(), 0);

                    MsiItems = new ObservableCollection<StorageItem>(items.Where(c => c.Type == StorageItemType.MSI));
                    MspItems = new ObservableCollection<StorageItem>(items.Where(c => c.Type == StorageItemType.MSP));
                    // Scripts whose PackageName is set are left out of ScriptItems, so only
                    // standalone scripts are listed.
                    ScriptItems = new ObservableCollection<StorageItem>(items.Where(c => (c.Type == StorageItemType.PS1 || c.Type == StorageItemType.CMD || c.Type == StorageItemType.BASH || c.Type == StorageItemType.VBS || c.Type == StorageItemType.BAT) && string.IsNullOrEmpty(c.PackageName)));
                    ExeItems = new ObservableCollection<StorageItem>(items.Where(c => c.Type == StorageItemType.EXE));
                    RegItems = new ObservableCollection<StorageItem>(items.Where(c => c.Type == StorageItemType.REG));

                    // Must follow all the assignments above, because it attaches patches and
                    // scripts to MSI items already in place.
                    sortStorageItems();

                    CommonData.LogInfo($"WinRepo({_winRepoSettings.Name}).Update Найдено MsiItems {MsiItems.Count()} MspItems {MspItems.Count()} ScriptItems {ScriptItems.Count()} ExeItems {ExeItems.Count()}");

                    result = true;
				}
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        CommonData.LogError(logger, $"WinRepo({_winRepoSettings.Name}).Update.error: " + ex.Message);
                    }
				}
                finally
                {                    
                    // Runs even after a failure and is not awaited, so HasPatches flags are filled
                    // in asynchronously on whatever lists were assigned.
                    Task.Run(() => DefineHasPatches());
				}
            }
            else
            {
                CommonData.LogInfo($"WinRepo({_winRepoSettings.Name}).Update {_winRepoSettings.Path} NOT FOUND");
            }

            return result;
        }

		/// <summary>
		/// Once set to true, by a caller or by ReadJsons, every later descriptor path is rewritten
		/// against the resource path with no existence check.
		/// </summary>
		public static bool ReplaceResourcePath { get; set; } = false;
		/// <summary>
		/// ReadJsons sets this to false after the first resolved file. For example, if the first
		/// descriptor's file exists, every later descriptor in any repository is accepted with its
		/// path unchanged and without File.Exists.
		/// </summary>
		public static bool CheckupFileExists { get; set; } = true;
        /// <summary>
        /// Counts descriptors whose file was not found since the last success; it is reset at the
        /// start of each top-level scan.
        /// </summary>
        public static int NotFoundFilesCount { get; set; } = 0;

		/// <summary>
		/// Walks the folder tree depth first, turning each descriptor JSON into a StorageItem with
		/// a resolved FilePath. A folder's own files come before the items of its subfolders.
		/// </summary>
		private List<StorageItem> ReadJsons(CancellationToken ct, string resourcePath, bool replaceResourcePathRequired, string path, int parentId, string parentName, bool unix, int level, bool stop = false)
        {
			if (level == 0)
			{                
				NotFoundFilesCount = 0;
            }

            List<StorageItem> result = new List<StorageItem>();
			DirectoryInfo dir = new DirectoryInfo(path);
			var files = dir.GetFiles("*.json");
			if (files != null && files.Count() > 0)
			{
				foreach (var file in files)
				{
                    ct.ThrowIfCancellationRequested();

					// The repository descriptor file is skipped in every folder, not only at the
					// root.
					if (file.Name != "desc.json") //описатель Репозитория-приложения НЕ обрабатывается 
					{
						StorageItem? jsonItem = new StorageItem().FromJsonFile(file.FullName);
						// Files that FromJsonFile cannot turn into an item are skipped silently.
						if (jsonItem != null)
						{                          
							if (string.IsNullOrEmpty(jsonItem.ShareFilePath))
							{
								CommonData.LogWarning($"Не задано свойство {nameof(StorageItem.ShareFilePath)} в {file.FullName}");
								// A descriptor without a share path is skipped and does not change
								// NotFoundFilesCount.
								continue;
							}

							string path_abs = jsonItem.ShareFilePath;
							bool success = false;

							//Если заведомо известно, что json'ы описывают дореактные RepoShare
							if (replaceResourcePathRequired || ReplaceResourcePath)
							{
								// With rewriting requested, the path is rebuilt with
								// CommonFunc.ReplaceFirstPath against resourcePath and accepted
								// without checking the file.
								path_abs = CommonFunc.ReplaceFirstPath(path_abs, resourcePath);
								success = true;
							}
							else
							{
								// When existence checks are off, the descriptor path is accepted
								// exactly as written.
								success = !CheckupFileExists;

								if(!success)
								{
									success = File.Exists(path_abs);

									if (!success) //Файл, указанный в описателе, не найден
									{
										// If the original path is missing, the rewritten path is
										// tried as a fallback.
										path_abs = CommonFunc.ReplaceFirstPath(path_abs, resourcePath);
										success = File.Exists(path_abs);

										// A hit on the rewritten path switches ReplaceResourcePath
										// on for all later descriptors, so they skip the existence
										// checks entirely.
										if (success)
										{																			
											//Был найден файл по адресу, который ДОЛЖЕН БЫТЬ ЗА ПРЕДЕЛАМИ репозитория, но путь к дистрибутиву в описателе совпал с КОРРНЕВЫМ путём репозитория                                            
											ReplaceResourcePath = true;
										}
									}
								}
							}

							if (success)
							{
								// FilePath gets the resolved path, while ShareFilePath keeps the
								// value read from the descriptor.
								jsonItem.FilePath = path_abs;
								jsonItem.RepoID = parentId;
								jsonItem.RepoName = parentName;
								result.Add(jsonItem);
								// After any success, existence checks are off for the rest of this
								// scan and for later scans.
								CheckupFileExists = false;
								NotFoundFilesCount = 0;
							}
							else
							{
								// Example: four misses in a row take the count to 4, which exceeds
								// 3, so checks are switched off and later descriptors are accepted
								// with their paths as written.
								NotFoundFilesCount++;

								if (NotFoundFilesCount > 3) //не нашли файл более 3 раз подряд, отключаем проверку существования файлов
								{
									CheckupFileExists = false;
								}

								// The item is dropped from the result; only a log line records it.
								CommonData.LogInfo($"Не найден файл-объект {path_abs} для json-описателя: {file.FullName}");
							}
						}
					}
				}
			}

			ct.ThrowIfCancellationRequested();

			var directories = dir.GetDirectories();
			foreach (var subdir in directories)
			{
				ct.ThrowIfCancellationRequested();
				// Each subfolder is scanned with the same settings and level plus one; its items
				// are appended after this folder's items.
				result.AddRange(ReadJsons(ct, resourcePath, replaceResourcePathRequired, subdir.FullName, parentId, parentName, unix, level + 1, result.Count() > 0));
			}

			return result;
		}

		/// <summary>
		/// Обновляет содержимое хранилища, полностом очищает и заполняет коллекции экземпляров заново.
		/// </summary>
		/// <returns>Если Хранилище существует и работа прошла успешно - возвращает true,
		/// Если Хранилища не существует или при обновлении возникли ошибки - возвращает false
		/// </returns>
		public virtual async Task<bool> Update(StorageItemType type)
        {            
            // Unlike Update(ILogger), this overload does not check Use and does not clear lists
            // first.
            await _winRepoSettings.RepoFolder.MapNetworkDrive($"WinRepo {_winRepoSettings.Name} Update (Get {type})", 10, false);

			var exists = await CommonFunc.GetDirectoryExistsAsync(_winRepoSettings.Path, 5);

			if (exists.Item1)
            {
                // Reads only the JSON files in the immediate subfolders of Path, not Path itself
                // or anything deeper.
                var subDirectories = Directory.EnumerateDirectories(_winRepoSettings.Path);

				List<string> files = new();

                foreach (var dir in subDirectories)
                {
                    files.AddRange(Directory.EnumerateFiles(dir, "*.json", SearchOption.TopDirectoryOnly));
                }

				// Items are used as FromJsonFile returns them, without the path resolution, RepoID
				// or RepoName that ReadJsons adds.
				var stors = files.Select(c => new StorageItem().FromJsonFile(c)).Where(c => c != null);

                // Only one list is replaced. A type with no case here, such as CMD, replaces
                // nothing, although sortStorageItems still runs for it. The PS1 case collects
                // every script kind and does not exclude scripts with a PackageName.
                switch (type)
                {
					case StorageItemType.MSI:
						MsiItems = new ObservableCollection<StorageItem>(stors.Where(c => c.Type == StorageItemType.MSI));
                        break;
					case StorageItemType.MSP:
						MspItems = new ObservableCollection<StorageItem>(stors.Where(c => c.Type == StorageItemType.MSP));
						break;
					case StorageItemType.PS1:
						ScriptItems = new ObservableCollection<StorageItem>(stors.Where(c => c.Type == StorageItemType.PS1 || c.Type == StorageItemType.CMD || c.Type == StorageItemType.BASH || c.Type == StorageItemType.VBS || c.Type == StorageItemType.BAT));
						break;
					case StorageItemType.EXE:
						ExeItems = new ObservableCollection<StorageItem>(stors.Where(c => c.Type == StorageItemType.EXE));
						break;
					case StorageItemType.REG:
						RegItems = new ObservableCollection<StorageItem>(stors.Where(c => c.Type == StorageItemType.REG));
                        break;
				}				
				sortStorageItems(type);
            }

			// This runs for MSI even when the folder was not found, over the lists as they stand.
			if (type == StorageItemType.MSI)
            {
                Task.Run(() => DefineHasPatches());
			}

			// Returns only whether the folder existed; exceptions from enumerating files are not
			// caught here.
			return exists.Item1;
        }
                       
        /// <summary>
        /// A null type processes every kind in this order: MSI, MSP, scripts, EXE, REG. MSI must be
        /// sorted before patches attach to it, and MSI and MSP before scripts attach to them.
        /// </summary>
        protected void sortStorageItems(StorageItemType? type = null)
        {
            if (type is null || type == StorageItemType.MSI)
            {
                if (MsiItems.Count > 0)
                {
                    // A descending sort on a bool puts Welletec products first. Each sort builds a
                    // new collection, so bindings see a property change rather than moved items.
                    MsiItems = new ObservableCollection<StorageItem>(MsiItems.OrderByDescending(c => c.IsWelletecProduct).ThenBy(c => c.Name).ThenBy(c => c.Version?.Version));
                }
            }

            if (type is null || type == StorageItemType.MSP)
            {
                if (MspItems.Count>0)
                {
                    MspItems = new ObservableCollection<StorageItem>(MspItems.OrderByDescending(c => c.IsWelletecProduct).ThenBy(c => c.Name));

                    if (MsiItems.Count>0)
                    {
                        // Iterates a snapshot of the patches, and each patch's lookup is wrapped
                        // separately.
                        MspItems.ToList().ForEach(mspItem =>
                        {
                            StorageItem? item;
                            try
                            {
                                // The owner is the first MSI, in current list order, with the same
                                // target product code and upgrade code and a version not above the
                                // patch's TargetVersion. Example: MSI 1.0 and 2.0 with the same
                                // name and a patch targeting 2.0 both qualify, and 1.0 wins
                                // because the list is ascending by version. An exception, for
                                // instance from a missing version, skips only that patch.
                                item = MsiItems.FirstOrDefault(c => mspItem.TargetProductCode.Equals(c.ProductCode) && mspItem.TargetVersion.Version >= c.Version.Version && mspItem.UpgradeCode.Equals(c.UpgradeCode));
                                if (item != null)
                                {
                                    mspItem.Owner = item;
                                    // Owner is always set on a match, but the patch becomes a
                                    // child only when both items share the same archive state, or
                                    // when ViewAll is on.
                                    if (mspItem.IsArchive && item.IsArchive || !mspItem.IsArchive && !item.IsArchive || ViewAll)
                                    {
                                        item.Children.Add(mspItem);
                                    }
                                }
                            }
                            catch { }
                        });
                    }
                }
            }

            if (type is null || type == StorageItemType.PS1)
            {
                if (ScriptItems.Count > 0)
                {
                    ScriptItems = new ObservableCollection<StorageItem>(ScriptItems.OrderByDescending(c => c.IsWelletecProduct).ThenBy(c => c.Name));

                    if (MsiItems.Count>0 || MspItems.Count > 0 )
                    {
                        
                        ScriptItems.ToList().ForEach(scriptItem =>
                        {
                            if(scriptItem is not null)
                            {
                                StorageItem? item;
                                try
                                {
                                    // A script is attached to the first MSI in the same folder,
                                    // compared case-insensitively, and only if there is none, to
                                    // the first patch in that folder.
                                    item = MsiItems.FirstOrDefault(c => scriptItem.FileDirectory.Equals(c.FileDirectory, StringComparison.InvariantCultureIgnoreCase)) ??
                                        MspItems.FirstOrDefault(c => scriptItem.FileDirectory.Equals(c.FileDirectory, StringComparison.InvariantCultureIgnoreCase));
                                    if (item != null)
                                    {
                                        scriptItem.Owner = item;
                                        item.Children.Add(scriptItem);
                                    }
                                }
                                catch { }
                            }
                        });
                    }
                }
            }

			if (type is null || type == StorageItemType.EXE)
			{
				// Sorted even when empty, and ordered by name and then by the Version object
				// itself.
				if (ExeItems is not null)
				{
					ExeItems = new ObservableCollection<StorageItem>(ExeItems.OrderByDescending(c => c.IsWelletecProduct).ThenBy(c => c.Name).ThenBy(c=>c.Version));
				}
			}

            if (type is null || type == StorageItemType.REG)
            {
                // Register items are ordered only by the Welletec flag and name, with no version
                // key.
                if(RegItems is not null && RegItems.Count>0)
                {
                    RegItems = new ObservableCollection<StorageItem>(RegItems.OrderByDescending(c => c.IsWelletecProduct).ThenBy(c => c.Name));
                }
            }
		}
    }
}
