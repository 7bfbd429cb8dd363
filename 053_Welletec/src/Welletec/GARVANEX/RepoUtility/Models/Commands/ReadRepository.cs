/*
 * Loads a repository's contents from the JSON descriptor files under its path. It sorts the
 * resulting storage items into tagged lists by type, product code and folder, and hands each list
 * to the repository. Validate refreshes the repository's rights, raises an InfoCommand warning
 * through CommandDriver for each missing read or write right, and fails only when read rights are
 * missing. Execute then scans the disk and finishes with CombineHotfix, IsLoadingData and
 * EndSetItems. A system repository passes both steps once the cancellation check passes, without
 * its rights being checked or its folder scanned.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using Microsoft.AspNetCore.Http;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
    /// <summary>
    /// Комманда чтения содержимого репозитория repo.
    /// </summary>
    public class ReadRepository : BaseCommand
    {
        #region Public and private fields and properties
        public override string CommandDescription { get; set; } = "Чтение содержимого репозитория";
        /// <summary>
        /// Name and path are captured at construction and used only by ToString.
        /// </summary>
        private string _repoName;
        private string _repoPath;
        #endregion


        #region Constructor
        /// <summary>
        /// Конструктор.
        /// </summary>
        public ReadRepository(RepositoryModel repository, UserModel? user = null) :
            base(repository, user)
        {
            _repoName = Repository.Name;
            _repoPath = Repository.Path;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Выполнить операцию.
        /// </summary>
        public override CommandResult Execute()
        {
            CommandResult resCT;
            if (CheckCancellationToken(out resCT))
                return resCT;

            CommandResult res = new CommandResult { IsExecute = true, ErMess = string.Empty };
            // A system repository is not read from disk; Execute reports success and leaves its
            // lists untouched.
            if (Repository.IsSystem)
                return res;

            try
            {
                if (Directory.Exists(Repository.Path))
                {
                    // Every .json file at any depth is read. Descriptors for which FromJsonFile
                    // returns null are dropped rather than failing the whole read.
                    var files = Directory
                        .EnumerateFiles(Repository.Path, "*.json", SearchOption.AllDirectories)
                        .ToList();
                    var items = files
                        .Select(c => new StorageItem().FromJsonFile(c))
                        .Where(c => c != null).ToList()!;

                    // Non-GARVANEX products go to the msi list. GARVANEX products are split by
                    // GARVANEXProductType into the updater, agent and repo lists, and GARVANEX products of
                    // any other type land in none of them.
                    var msiItems = new List<StorageItem>(items
                        .Where((StorageItem c) => (c.Type == StorageItemType.Product) && !c.ProductCode.IsGARVANEXProduct())
                        .OrderBy(c => c.Name).ToList());

                    // The product type is compared exactly with these lowercase strings.
                    var updaterItems = new List<StorageItem>(items
                        .Where(c => (c.Type == StorageItemType.Product) && c.ProductCode.IsGARVANEXProduct() &&
                            c.ProductCode.GARVANEXProductType() == "updater5")
                        .OrderBy(c => c.Name).ToList());

                    var agentItems = new List<StorageItem>(items
                        .Where(c => (c.Type == StorageItemType.Product) && c.ProductCode.IsGARVANEXProduct() &&
                            c.ProductCode.GARVANEXProductType() == "agent5")
                        .OrderBy(c => c.Name).ToList());

                    var repoItems = new List<StorageItem>(items
                        .Where(c => (c.Type == StorageItemType.Product) && c.ProductCode.IsGARVANEXProduct() &&
                            c.ProductCode.GARVANEXProductType() == "repotool5")
                        .OrderBy(c => c.Name).ToList());

                    // Patches go to the msp list whatever their product code.
                    var mspItems = new List<StorageItem>(items
                        .Where(c => c.Type == StorageItemType.Patch)
                        .OrderBy(c => c.Name).ToList());

                    // The five license types share the script list.
                    var scriptItems = new List<StorageItem>(items
                        .Where(c => (c.Type == StorageItemType.License_Credentials) ||
                            (c.Type == StorageItemType.License_Exchange) ||
                            (c.Type == StorageItemType.License_Raw_CRT) ||
                            (c.Type == StorageItemType.License_WMDM) ||
                            (c.Type == StorageItemType.License_WMReg))
                        .OrderBy(c => c.Name).ToList());

                    var exeItems = new List<StorageItem>(items
                        .Where(c => c.Type == StorageItemType.Executable)
                        .OrderBy(c => c.Name).ToList());

                    var regItems = new List<StorageItem>(items
                        .Where(c => c.Type == StorageItemType.Reg)
                        .OrderBy(c => c.Name).ToList());

                    // Membership here is by folder or type. Any item whose ShareFilePath starts
                    // with Repository.Path\Other, compared ignoring case, joins this list whatever
                    // its type. For example, a product under Other appears in both the msi and the
                    // other lists.
                    string otherPath = System.IO.Path.Combine(Repository.Path, "Other");
                    var otherItems = new List<StorageItem>(items
                        .Where(c => c.ShareFilePath.StartsWith(otherPath, true, System.Globalization.CultureInfo.InvariantCulture) ||
                            (c.Type == StorageItemType.Other))
                        .OrderBy(c => c.Name).ToList());

                    // otherPath is reused for the Distributions folder. A Distribution item counts
                    // only inside that folder, while a Distribution_Windows_x64 item counts
                    // wherever it lies.
                    otherPath = System.IO.Path.Combine(Repository.Path, "Distributions");
                    var distItems = new List<StorageItem>(items
                        .Where(c => (c.ShareFilePath.StartsWith(otherPath, true, System.Globalization.CultureInfo.InvariantCulture) &&
                            c.Type == StorageItemType.Distribution) ||
                            (c.Type == StorageItemType.Distribution_Windows_x64))
                        .OrderBy(c => c.Name).ToList());


                    // Each list goes under its own tag, with the distribution list under the empty
                    // tag. All lists are set before CombineHotfix and EndSetItems run, and
                    // IsLoadingData is set to true just before EndSetItems.
                    Repository.SetItems(msiItems, StorageListTags.msi);
                    Repository.SetItems(updaterItems, StorageListTags.updater);
                    Repository.SetItems(agentItems, StorageListTags.agent);
                    Repository.SetItems(repoItems, StorageListTags.repo);
                    Repository.SetItems(mspItems, StorageListTags.msp);
                    Repository.SetItems(scriptItems, StorageListTags.script);
                    Repository.SetItems(exeItems, StorageListTags.exe);
                    Repository.SetItems(regItems, StorageListTags.reg);
                    Repository.SetItems(otherItems, StorageListTags.other);
                    Repository.SetItems(distItems, StorageListTags.empty);
                    Repository.CombineHotfix();

                    Repository.IsLoadingData = true;
                    Repository.EndSetItems();

                    res.IsExecute = true;
                    res.ErMess = string.Empty;
                }
                else
                {
                    // A missing repository folder is a failure and appends its message to
                    // CommandDescription; the lists keep their previous contents.
                    res.IsExecute = false;
                    res.ErMess = "Репозиторий не доступен.";
                    CommandDescription = CommandDescription + " " + res.ErMess;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from scanning, parsing or setting the lists end here with the message
                // in ResultMessage and ErMess. Lists set before the exception stay set, and
                // EndSetItems is not reached.
                res.IsExecute = false;
                ResultMessage = ex.Message;
                res.ErMess = ex.Message;
            }

            return res;
        }

        public override CommandResult Validate()
        {
            CommandResult resCT;
            if (CheckCancellationToken(out resCT))
                return resCT;

            CommandResult res = new CommandResult { IsExecute = true, ErMess = string.Empty };
            // A system repository succeeds at once, before any rights are refreshed or checked.
            if (Repository.IsSystem)
            {
                res.IsExecute = true;
                return res;
            }

            if (Repository == null)
            {
                ResultMessage = "Репозиторий не найден!";
                CommandDescription = CommandDescription + " " + ResultMessage;
                res.IsExecute = false;
                res.ErMess = ResultMessage;
                return res;
            }

            //Обновить информацию о правах
            Repository.UpdateRepoRule();

            // Rights come from the refresh just above. A repository with neither right raises two
            // warnings and then fails below. A read-only repository raises only the write warning,
            // and validation succeeds.
            if (!Repository.IsCanRead)
            {
                // The warning text sits in MessInComplite, so the InfoCommand shows it once it
                // reaches the complete state; ExtensionData marks it as warning_info.
                InfoCommand cmd = new InfoCommand(Repository, User!)
                {
                    MessInComplite = "Недостаточно прав для чтения из репозитория.",
                    ExtensionData = "warning_info",
                };
                CommandDriver.CommandExecution(cmd);
            }
            if (!Repository.IsCanWrite)
            {
                InfoCommand cmd = new InfoCommand(Repository, User!)
                {
                    MessInComplite = "Недостаточно прав для записи в репозиторий.",
                    ExtensionData = "warning_info",
                };
                CommandDriver.CommandExecution(cmd);
            }

            // Only missing read rights stop the read; missing write rights were reported above but
            // do not fail validation.
            if (!Repository.IsCanRead)
            {
                ResultMessage = "Недостаточно прав для чтения из репозитория!";
                CommandDescription = CommandDescription + " " + ResultMessage;
                res.IsExecute = false;
                res.ErMess = ResultMessage;
                return res;
            }

            return res;
        }
        #endregion

        #region Segment of ToString method
        /// <summary>
        /// Uses the name and path captured in the constructor rather than the repository's current
        /// values.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder();

            res.Append("ReadRepository (");
            res.Append("Имя репозитория: ");
            res.Append(_repoName);
            res.Append(", путь: ");
            res.Append(_repoPath);
            res.Append(")");
            return res.ToString();
        }
        #endregion
    }
}
