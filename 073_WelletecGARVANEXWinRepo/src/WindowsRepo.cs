/*
 * Abstract base for Windows package repositories that wraps a RepositorySettings object, exposes
 * its name and id with fallbacks, and declares the item queries each concrete repository must
 * supply for MSI, MSP, script, EXE and reg entries, each in a plain and a NoArchive form. The
 * static factory picks the concrete repository class from the runtime type of the settings. The
 * count helpers and MSP filters use only those abstract enumerations, so their results depend
 * wholly on what the subclass returns. An error message string is kept for display and cleared by
 * ResetError.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using System.Data.Common;

namespace Welletec.GARVANEX.WinRepo
{
    public abstract class WindowsRepo : Repository
    {
        /// <summary>
        /// Starts as null despite its non-nullable type, so it must be assigned before any logging
        /// call or that call throws NullReferenceException.
        /// </summary>
        protected ILogger logger = null!;
        /// <summary>
        /// Хранилище
        /// </summary>
        public override string Name { get => Settings?.Name ?? ""; }


        /// <summary>
        /// Id хранилища
        /// </summary>
        public override int Id { get => Settings?.Id ?? 0; }


        /// <summary>
        /// Путь к хранилищу
        /// </summary>
        public abstract string Path { get; }


        /// <summary>
        /// Сообщение об ошибке репозитария для вывода в этом репозитарии
        /// </summary>
        public string? WinRepoErrorMessage { get; set; } = "";
        

        /// <summary>
        /// Returns the inherited settings field that the constructor passes to the base class.
        /// </summary>
        public virtual Welletec.GARVANEX.RepoSettings.RepositorySettings Settings
        {
            get
            {
                return settings;
            }
        }
        public WindowsRepo(Welletec.GARVANEX.RepoSettings.RepositorySettings settings) : base (settings) { }


        public abstract Task<bool?> GetWriteEnabled();

        public abstract (bool, StorageItem?) ContainsFile(string fileName, StorageItemType itemType, int subRepoId = 0);

        public abstract Task<bool?> ContainsAnyData();

        public abstract Task<bool?> RepoNoEmpty();

        public abstract Task GetData(string requestSource, bool force = false, CancellationToken ct = default);

        public abstract StorageItem? GetScript(StorageItem parent, string shareFilePath, int subRepoId = 0);

        public abstract HashSet<StorageItem> GetScripts(StorageItem Parent, string filter = "");

        public abstract IEnumerable<StorageItem> MsiItems(string filter = "");

        public abstract IEnumerable<StorageItem> MspItems(string filter = "");

        public abstract IEnumerable<StorageItem> ScriptItems(string filter = "");

        public abstract IEnumerable<StorageItem> ExeItems(string filter = "");

        public abstract IEnumerable<StorageItem> RegItems(string filter = "");

        public abstract IEnumerable<StorageItem> MsiItemsNoArchive(string filter = "");

        public abstract IEnumerable<StorageItem> MspItemsNoArchive(string filter = "");

        public abstract IEnumerable<StorageItem> ScriptItemsNoArchive(string filter = "");

        public abstract IEnumerable<StorageItem> ExeItemsNoArchive(string filter = "");

        public abstract IEnumerable<StorageItem> RegItemsNoArchive(string filter = "");

        public abstract Task<(bool, string, string)> GetScriptText(string path, string username, int subRepoId = 0);

        public abstract Task<(bool, Stream, string)> GetFileStream(string path, int subRepoId = 0);

        public abstract override Task Update(bool force = false, int subRepoId = 0, CancellationToken ct = default);


        /// <summary>
        /// Создает репозиторий с заданными настройками
        /// </summary>
        /// <param name="settings">Настройки репозитория</param>
        /// <returns>Созданный репозиторий или null если указаны неподходящие настройки</returns>
        public static WindowsRepo? WithSettings(RepositorySettings settings, ILoggerFactory loggerFactory)
        {
            // Type patterns are tried in order and the first match wins; any other settings type,
            // and null settings, fall through to return null.
            if (settings is WinRepositoryWebServiceSettings webSettings)
            {
                return new WebRepository(webSettings, loggerFactory);
            }
            else if (settings is WinRepositoryFolderSettings dirSettings)
            {
                return new WinRepository(dirSettings, loggerFactory);

            }
            return null;
        }


        /// <summary>
        /// Устанавливает для сообщения об ошибке репозитария пустую строку
        /// </summary>
        protected void ResetError()
        {
            // Clears the message to an empty string, matching its initial value.
            WinRepoErrorMessage = "";
        }

        /// <summary>
        /// Получает  количество инсталляционных пакетов
        /// </summary> 
        public int GetMsiCount()
        {
            // Count() enumerates the whole sequence on every call; the null-conditional turns a
            // null sequence from the subclass into 0.
            return MsiItemsNoArchive()?.Count() ?? 0;
        }

        /// <summary>
        /// Возвращает количество обновлений
        /// </summary>
        public int GetMspCount()
        {
            return MspItemsNoArchive()?.Count() ?? 0;
        }

        /// <summary>
        /// Возвращает количество скриптов
        /// </summary>
        public int GetScriptCount()
        {
            return ScriptItemsNoArchive()?.Count() ?? 0;
        }


        /// <summary>
        /// Возвращает количество исполняемых файлов
        /// </summary>
        public int GetExeCount()
        {
            return ExeItemsNoArchive()?.Count() ?? 0;
        }


        /// <summary>
        /// Возвращает количество reg-файлов
        /// </summary>
        public int GetRegCount()
        {
            return RegItemsNoArchive()?.Count() ?? 0;
        }


        /// <summary>
        /// Возвращает обновления для автоустановки/обновления
        /// </summary>
        /// <param name="subRepoId"> Id под репозитория</param>
        public IEnumerable<StorageItem> MspAuto(int subRepoId = 0)
        {
            var result = new List<StorageItem>();
            // A subRepoId of 0 means every sub-repository, otherwise only matching ones; for
            // example, with subRepoId 3 an AutoInstall item with SubRepoID 3 is kept and one with
            // SubRepoID 5 is dropped. This reads MspItems, not the NoArchive variant.
            foreach (StorageItem msp in MspItems().Where(item => item.AutoInstall && (subRepoId == 0 || (subRepoId != 0 && item.SubRepoID == subRepoId))))
            {
                // Copying into a list gives the caller a fixed snapshot instead of a lazy query
                // over MspItems.
                result.Add(msp);
            }


            return result;
        }

        /// <summary>
        /// Возвращает обновления, предназначенные для продукта
        /// </summary>
        /// <param name="msi">Продукт, для которого запрашиваются обновления</param>
        public IEnumerable<StorageItem> GetMspFor(StorageItem msi)
        {
            var result = new List<StorageItem>();

            // Keeps updates whose TargetProductCode equals the product's ProductCode;
            // msi.ProductCode is read inside the predicate, so a null msi throws only if MspItems
            // yields at least one item.
            result.AddRange(MspItems().Where(p => p.TargetProductCode == msi.ProductCode));

            return result;
        }
    }
}
