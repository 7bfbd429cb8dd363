/*
 * Holds the state of one launch: three LauncherPackage slots (script before, main package, script
 * after), feature lists to add and remove, ordered parameters, and a cached list of installed
 * products. GetInstalledProducts fills that cache, either from the workspace's product list or
 * from the database for one task, and keeps only products that match the job's platform.
 * GetProducts filters the cache by name, and GetInstalledProduct searches it by code, name and
 * version. Both read only InstalledProducts, so they return nothing useful until
 * GetInstalledProducts has run or a source instance has supplied the list.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    public class LauncherData
    {
        private ILogger _logger;

        /// <summary>
        /// Copied from a source instance in the constructor, together with CompositeErrors. Reset
        /// does not touch either of them.
        /// </summary>
        public bool CompositeValidated { get; set; }        
        public List<string> CompositeErrors = new List<string>();

        public LauncherPackage ScriptBefore = new LauncherPackage("ScriptBefore");
        public LauncherPackage ScriptAfter = new LauncherPackage("ScriptAfter");
        public LauncherPackage Package = new LauncherPackage("MainPackage");

        /// <summary>
        /// When true, GetInstalledProducts can read a per-task product list from the database
        /// instead of the workspace list (see the taskId rule there).
        /// </summary>
        public bool LimitedProductList;
        /// <summary>
        /// Starts at 50, and Reset puts it back to 50.
        /// </summary>
        public int? MaxAutocompleteItems { get; set; } = 50;

        private readonly WorkSpace _workSpace;

        public List<ProductTreeItem> TaskProducts { get; set; } = new List<ProductTreeItem>();
        public List<ProductFeature> ADDLOCAL { get; set; } = new List<ProductFeature>();
        public List<ProductFeature> REMOVE { get; set; } = new List<ProductFeature>();
        public List<IndexedString> Parameters { get; set; } = new List<IndexedString>();

        public string filter { get; set; } = "";
        public bool InstalledProductsForUnix { get; set; } = false;
        public bool GetInstalledProcessed { get; set; } = false;

        public List<StorageItem> InstalledProducts { get; set; } = new List<StorageItem>();

        public List<string> errorsm = new List<string>();


        public event EventHandler GetInstalledProductsStartedNotify;
        public event EventHandler GetInstalledProductsFinishedNotify;
        
        /// <summary>
        /// With a source, InstalledProducts and CompositeErrors are taken by reference, so both
        /// instances share the same list objects until one of them assigns a new list. The logger
        /// stays null if CommonData.LoggerFactory is null.
        /// </summary>
        public LauncherData(bool limitedProductList, WorkSpace workSpace, LauncherData source = null)
        {
            LimitedProductList = limitedProductList;
            _workSpace = workSpace;
            _logger = CommonData.LoggerFactory?.CreateLogger<LauncherData>();

            if (source != null)
            {
                InstalledProducts = source.InstalledProducts;
                CompositeValidated = source.CompositeValidated;
                CompositeErrors = source.CompositeErrors;
            }

        }

        public void ClearErrors()
        {
            errorsm.Clear();
        }
        public event EventHandler PackageSelectNotify;

        /// <summary>
        /// Assigns new lists instead of clearing the old ones, so code still holding the old
        /// ADDLOCAL, REMOVE or Parameters lists keeps their contents. All three packages are reset
        /// fully, which also drops their repository selection. InstalledProducts and the composite
        /// state are kept.
        /// </summary>
        public void Reset()
        {
            ClearErrors();
            ADDLOCAL = new List<ProductFeature>();
            REMOVE = new List<ProductFeature>();
            Scenario = null;
            Parameters = new List<IndexedString>();
            Package.Reset(true);
            ScriptBefore.Reset(true);
            ScriptAfter.Reset(true);
            MaxAutocompleteItems = 50;        
        }

        /// <summary>
        /// Returns only the values, in list order. Each entry's Index is not used.
        /// </summary>
        public IEnumerable<string> GetParameters()
        {
            var ret = new List<string>();

            Parameters.ForEach(p => ret.Add(p.Value));
            return ret;
        }
        /// <summary>
        /// Appends to the existing Parameters and never clears them. The index restarts at 0 on
        /// every call, so two calls with two values each give indexes 0, 1, 0, 1. A null argument
        /// changes nothing.
        /// </summary>
        public void SetParameters(IEnumerable<string> prms)
        {
            if (prms != null)
            {
                int j = 0;
                foreach (var prm in prms)
                {
                    Parameters.Add(new IndexedString() { Index = j++, Value = prm });
                }
            }

        }

        public StorageItem Scenario { get; set; }

        /// <summary>
        /// When the cache is empty or the filter is null or blank, the cached list object itself is
        /// returned, not a copy. Otherwise the match is a case-insensitive substring test done by
        /// lower-casing both sides: filter "AB" matches the name "xabc". Any exception during the
        /// match, such as a null Name, gives an empty list.
        /// </summary>
        public List<StorageItem> GetProducts(string _filter = "")
        {
            List<StorageItem> ret;

            if (InstalledProducts.Count == 0)
            {
                ret = InstalledProducts;
            }
            else if (string.IsNullOrWhiteSpace(_filter ?? ""))
            {
                ret = InstalledProducts;
            }
            else
            {
                _filter = _filter.ToLower();
                try
                {
                    ret = InstalledProducts.Where(p => p.Name.ToLower().Contains(_filter)).ToList();
                }
                catch
                {
                    ret = new List<StorageItem>();
                }
            }

            return ret;

        }

        /// <summary>
        /// Rebuilds InstalledProducts for the given job. The finished event and the timing log in
        /// finally run even when the build throws.
        /// </summary>
        public async Task GetInstalledProducts(TaskModel job, ConsolePGSQLEngine pgEngine)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                // Stays true only while the build runs. The finally block always sets it back to
                // false.
                GetInstalledProcessed = true;

                GetInstalledProductsStartedNotify?.Invoke(this, EventArgs.Empty);

                var unix = job != null && job.Unix;
                // Picks the product source. A null or locked job gives 0. An unlocked job gets its
                // TaskId only when LimitedProductList is on and the job has at most 100 hosts. For
                // example, with the flag on, 80 hosts give a per-task database read, while 150
                // hosts fall back to the workspace list.
                var taskId = job == null ? 0 : job.Locked ? 0 : LimitedProductList && job.HostList.Count() <= 100 ? job.TaskId : 0;
                List<ProductTreeItem> allProducts;

                if (taskId == 0)
                    allProducts = _workSpace.AllProducts;
                else
                    allProducts = await pgEngine.ReadAllProductsAsync(taskId);

                var products = new List<StorageItem>();
                InstalledProductsForUnix = unix;

                // IsUnix is tri-state. A Unix job keeps products marked true or null, and any
                // other job keeps products marked false or null, so products with an unknown
                // platform appear in both lists.
                foreach (var p in allProducts.Where(p => (unix && p.IsUnix != false) || (!unix && p.IsUnix != true)))
                {
                    var item = p.Value;
                    // Only ProductInfo values become StorageItems, and other values are skipped.
                    // new Guid throws on a badly formed ProductCode, which ends the method before
                    // InstalledProducts is replaced.
                    if (item is ProductInfo ii)
                    {
                        var product = new StorageItem()
                        {
                            InstalledId = ii.InstalledId,
                            InstalledIds = ii.InstalledIds,
                            InstalledHash = ii.InstalledHash,
                            InstalledHashes = ii.InstalledHashes,
                            ProductCode = new Guid(ii.ProductCode),
                            PackageName = ii.Name,
                            Name = ii.Name,
                            Version = ii.ProductVersionInfo,
                            Installer = (Installers)p.Installer,
                            QuietUninstall = p.QuietUninstall,
                            ManyLang = ii.ManyLang,
                            Language = ii.Language,
                            OneProductCodeForMultipleMajorMinor = ii.OneProductCodeForMultipleMajorMinor,
                            OneProductCodeForIsX64 = ii.OneProductCodeForIsX64,
                        };

                        products.Add(product);
                    }

                }

                // Assigns a new list instead of filling the old one. Another LauncherData that
                // took the previous list through its constructor keeps the old contents.
                InstalledProducts = products;
            }
            finally
            {
                GetInstalledProcessed = false;
                GetInstalledProductsFinishedNotify?.Invoke(this, EventArgs.Empty);

                stopwatch.Stop();
                var time = stopwatch.ElapsedMilliseconds;

                var logger = _logger;                
                CommonData.LogInfo(logger, $"GetInstalledProducts({job?.TaskId ?? 0}) выполнен за: {CommonFunc.MsecTime(time)}");
            }
        }

        /// <summary>
        /// After a save the task's host list may have changed, so the installed products are read again.
        /// </summary>
        public Task GetInstalledProductsChanges(TaskModel job, ConsolePGSQLEngine pgEngine) => GetInstalledProducts(job, pgEngine);

        /// <summary>
        /// Searches the cache in narrowing steps and returns the first hit, or null. When the code
        /// is not an empty GUID according to EmptyGuid, the search tries code plus name plus
        /// version, then code plus name, then code alone. If nothing is found yet and a version was
        /// given, it tries name plus version. Names are compared ignoring case with the invariant
        /// culture.
        /// </summary>
        public async Task<StorageItem> GetInstalledProduct(WorkSpace workSpace, TaskModel job, string productCode, string productName, string productVersion, ConsolePGSQLEngine pgEngine)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            try
            {
                var unix = job != null && job.Unix;
                var taskId = job == null ? 0 : job.Locked ? 0 : LimitedProductList && job.HostList.Count() <= 100 ? job.TaskId : 0;

                var io = StringComparison.InvariantCultureIgnoreCase;
                StorageItem result = null;
                // Built even when productVersion is empty. It is only used in the version
                // comparisons.
                var vi = new VersionInfo(productVersion);

                if (!productCode.EmptyGuid())
                {
                    // Throws if productCode is not a valid GUID string. The finally block still
                    // logs the timing.
                    var pg = new Guid(productCode);
                    result = InstalledProducts.Find(sti => sti.ProductCode.Equals(pg) && sti.PackageName.Equals(productName, io) && sti.Version != null && sti.Version.Equals(vi));
                    if (result == null)
                        result = InstalledProducts.Find(sti => sti.ProductCode.Equals(pg) && sti.PackageName.Equals(productName, io));
                    if (result == null)
                        result = InstalledProducts.Find(sti => sti.ProductCode.Equals(pg));
                }
                // This name-and-version fallback also runs when the code was empty. With no
                // version given, a failed code search returns null.
                if ((result == null) && (!string.IsNullOrEmpty(productVersion)))
                {
                    result = InstalledProducts.Find(sti => sti.PackageName.Equals(productName, io) && sti.Version != null && sti.Version.Equals(vi));

                }

                return result;
            }
            finally
            {
                stopwatch.Stop();
                var time = stopwatch.ElapsedMilliseconds;

                var logger = _logger;
                CommonData.LogInfo(logger, $"GetInstalledProduct({job?.TaskId ?? 0},{productCode}, {productName}, {productVersion}) выполнен за: {CommonFunc.MsecTime(time)}");
            }
        }

    }

}
