/*
 * Collects a Windows host's software inventory into an INSTALLED_PRODUCTS message, and can also
 * find the quiet uninstall command of one product. Get runs two collectors. One reads Windows
 * Installer products through the DTF library, with their patches and visible features. The other
 * scans registry Uninstall keys in HKLM, in loaded user hives and in profile hives it mounts with
 * the reg tool. Registry entries are added only where the MSI list has no match. The static logger
 * and userProfileList are shared, so logger must be set and GetProfileList run before the methods
 * that read them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using WixToolset.Dtf.WindowsInstaller;
using WixToolset.Dtf.WindowsInstaller.Package;
using PatchStates = WixToolset.Dtf.WindowsInstaller.PatchStates;
using InstallState = Welletec.GARVANEX.Grpc.InstallState;
using Process = System.Diagnostics.Process;

namespace Welletec.GARVANEX.DCTX.Collectors.Windows
{
    /// <summary>
    /// Static class, so every field below is process-wide and shared by all calls, including the
    /// two collectors that Get may run at the same time.
    /// </summary>
    static class c_INSTALLED_PRODUCTS
    {
        /// <summary>
        /// Periodic timer that drives OnMemoryLogTimer every 5000 ms while Get is collecting; Get
        /// stops it before re-arming it and again once collection ends.
        /// </summary>
        static private SimpleTimer MemoryLogTimer = new SimpleTimer("MemoryTimer");
        /// <summary>
        /// Null until Get or GetCustomInstalledProduct assigns it; every other method here logs
        /// through it, so one of those two must run first.
        /// </summary>
        private static ILogger logger = null;
        /// <summary>
        /// Recreated on each Get call for the agent process; the timer callback reads its CPU
        /// figures to decide lowPriority.
        /// </summary>
        private static ProcessMemory processMemory;
        /// <summary>
        /// Read once by Get to choose sequential or parallel collection. It starts false and, being
        /// static, holds whatever the timer callback last computed, which can come from an earlier
        /// Get call.
        /// </summary>
        private static bool lowPriority = false;
        private static AgentSettingsStorage agentSettings
        {
            get
            {
                // Read afresh on every access, so a changed LowPriority setting or AgentId is
                // picked up by the next timer tick or the next result.
                return AgentSettingsService.AgentSettings;
            }
        }
        /// <summary>
        /// Таймер контроля потребления памяти
        /// </summary>
        async static private void OnMemoryLogTimer()
        {
            // Refreshes the agent's usage figures before the priority decision below reads them.
            await processMemory.GetProcessMemory(false);

            // Example: CpuPercentTotal 85 gives true; 50 gives true only when the LowPriority
            // setting is on. A null App counts as 0 percent.
            lowPriority = (processMemory.App?.CpuPercentTotal ?? 0) > 80 || agentSettings.LowPriority;
        }

        static internal async Task<INSTALLED_PRODUCTS> Get(ILoggerFactory _loggerFactory, CancellationToken? token = null)
        {
            // Assigned before anything else logs; GetCustomInstallerProducts and GetProfileList
            // depend on this assignment.
            logger = _loggerFactory.CreateLogger(typeof(c_INSTALLED_PRODUCTS).FullName);

            // Only logs whether two EULA values exist; the outcome does not change how collection
            // proceeds.
            GetEulaAccepted();

            // Stops any timer left running from an earlier call before it is re-armed with the new
            // ProcessMemory instance.
            MemoryLogTimer.Stop("");
            // A fresh result per call, so items from a previous run never carry over.
            INSTALLED_PRODUCTS result = new INSTALLED_PRODUCTS();

            processMemory = new ProcessMemory("Welletec.GARVANEX.Agent", _loggerFactory);
            // Re-arms the timer every 5000 ms so lowPriority can be recomputed while collection
            // runs.
            MemoryLogTimer.SetTimer(5000, OnMemoryLogTimer, true);
            // Takes an initial reading; unlike the timer callback this call does not update
            // lowPriority.
            await processMemory.GetProcessMemory(true);

            CancellationTokenSource cts = null;
            CancellationToken ct;
            // Without a caller token, collection is bounded by a local ten-minute timeout. That
            // source is cancelled and disposed in finally only in this case, so a caller's token
            // is never disposed here.
            if (!token.HasValue)
            {
                cts = new CancellationTokenSource(TimeSpan.FromMinutes(10));
                ct = cts.Token;
            }
            else
            {
                ct = token.Value;
            }

            // Filled by the registry collector; starts empty so the merge below is skipped when
            // that collector produced nothing.
            List<INSTALLED_PRODUCT> customInstallProducts = new List<INSTALLED_PRODUCT>();

            try
            {
                // Low priority runs the two collectors one after the other with 500 ms pauses.
                // Otherwise both run on the thread pool at once. The MSI collector writes into
                // result and the registry collector into customInstallProducts, so the two tasks
                // never add to the same list.
                if (lowPriority)
                {
                    GetWinInstallerProducts(result, ct);
                    ct.ThrowIfCancellationRequested();
                    await Task.Delay(500);
                    customInstallProducts = GetCustomInstallerProducts(ct);
                    await Task.Delay(500);
                }
                else
                {
                    // Passing ct to Task.Run also keeps a task from starting when cancellation is
                    // already requested; WhenAll then throws, which lands in the
                    // OperationCanceledException handler.
                    Task tasGetWinInstallerProducts = Task.Run(() =>
                    {
                        ct.ThrowIfCancellationRequested();
                        GetWinInstallerProducts(result, ct);
                    }, ct);

                    Task taskGetCustomInstallerProducts = Task.Run(() =>
                    {
                        ct.ThrowIfCancellationRequested();
                        customInstallProducts = GetCustomInstallerProducts(ct);
                    }, ct);

                    await Task.WhenAll(tasGetWinInstallerProducts, taskGetCustomInstallerProducts);
                }

                // Turns a timeout that fired during collection into the cancellation path, even
                // when a collector swallowed its own cancellation exception.
                ct.ThrowIfCancellationRequested();

                // Registry entries that INSTALLED_PRODUCT_COMPARER matches to an MSI entry are
                // dropped, so the MSI record with its patches and features wins. Only the
                // remaining registry entries are appended to result.
                if (customInstallProducts.Count > 0 && !ct.IsCancellationRequested)
                {
                    // Добавим продукты. которые есть только дуе пользователей
                    IEnumerable<INSTALLED_PRODUCT> intersection = customInstallProducts.Intersect(result.Items, new INSTALLED_PRODUCT_COMPARER());
                    result.Items.AddRange(customInstallProducts.Except<INSTALLED_PRODUCT>(intersection));
                }
            }
            catch (OperationCanceledException ex)
            {
                CommonData.LogWarning(logger, "Сбор информации об установленных пакетах был прерван: " + ex.Message);
                result = new INSTALLED_PRODUCTS();
            }
            catch (Exception ex)
            {
                CommonData.LogError(logger, "Ошибка сбора информации об установленном ПО: " + ex.Message);
            }
            finally
            {
                // Only the locally created timeout source is cancelled and disposed; a
                // caller-supplied token is left to its owner.
                if (!token.HasValue)
                {
                    cts?.Cancel();
                    cts?.Dispose();
                }
            }

            // Reached on success and on both failure paths, so the timer never outlives the call.
            MemoryLogTimer?.Stop("");
            logger.LogInformation($"Завершен сбор информации об установленных пакетах. Найдено установленных продуктов: {result.Items.Count()}");

            // Stamped after the try, so an empty or partial result still identifies the agent and
            // the host.
            result.AgentId = agentSettings.AgentId;
            result.HostName = CommonData.Hostname;

            return result;
        }
        static private void DeduplicatePatchesAndFeatures(INSTALLED_PRODUCTS products)
        {
        }

        /// <summary>
        /// Builds one INSTALLED_PRODUCT per Windows Installer product that has a cached local
        /// package and appends it to products; products without a LocalPackage are never added.
        /// Each product has its own try, so one bad package only logs and skips that product. Patch
        /// failures leave Patches empty but keep the product. A failure to reopen the package for
        /// features drops it.
        /// </summary>
        static private void GetWinInstallerProducts(this INSTALLED_PRODUCTS products, CancellationToken ct)
        {
            logger.LogInformation("30:Запущен сбор информации об установленных пакетах WinInstaller.");
            // Cancellation is checked before each product, so a timeout stops the scan between
            // products rather than inside one.
            IEnumerable<ProductInstallation> productInstallations = ProductInstallation.AllProducts;
            foreach (ProductInstallation product in productInstallations)
            {
                ct.ThrowIfCancellationRequested();

                try
                {
                    INSTALLED_PRODUCT p = new INSTALLED_PRODUCT
                    {
                        Features = new INSTALLED_FEATURES(),
                        Patches = new INSTALLED_PATCHES()
                    };
                    // Codes are normalised to the braced upper-case form, so
                    // 1a2b3c4d-0000-1111-2222-333344445555 becomes
                    // {1A2B3C4D-0000-1111-2222-333344445555}. A missing code becomes Guid.Empty in
                    // the same form. new Guid throws on malformed text, which drops the product
                    // through the outer catch.
                    p.ProductCode = string.IsNullOrEmpty(product.ProductCode)
                        ? Guid.Empty.ToString("B").ToUpper()
                        : new Guid(product.ProductCode).ToString("B").ToUpper();
                    // Читаем информацию из локального пакета (msi-файла)
                    if (product.LocalPackage != null)
                    {
                        // Opened read-only and disposed right after these reads; the package is
                        // opened again later for the Feature table.
                        using (InstallPackage package = new InstallPackage(product.LocalPackage, DatabaseOpenMode.ReadOnly))
                        {
                            p.UpgradeCode = string.IsNullOrEmpty(package.Property["UpgradeCode"])
                                ? Guid.Empty.ToString("B").ToUpper()
                                : new Guid(package.Property["UpgradeCode"]).ToString("B").ToUpper();
                            // A substring test on the summary Template: a value such as x64;1033
                            // gives true, while one without 64 gives false.
                            p.IsX64 = package.SummaryInfo.Template.Contains("64");
                            // Both vendor checks are substring tests that ignore case. The
                            // product-name check decides the special patch and feature filtering
                            // below.
                            p.IsWelletecProduct = package.SummaryInfo.Author.Contains("АСКОН", StringComparison.InvariantCultureIgnoreCase)
                                || package.SummaryInfo.Author.Contains("WELLETEC", StringComparison.InvariantCultureIgnoreCase);
                            p.IsWelletecComplexProduct = product.ProductName.Contains("КОМПЛЕКС РЕШЕНИЙ АСКОН", StringComparison.InvariantCultureIgnoreCase);
                        }
                        p.PackageCode = string.IsNullOrEmpty(product.AdvertisedPackageCode)
                            ? Guid.Empty.ToString("B").ToUpper()
                            : new Guid(product.AdvertisedPackageCode).ToString("B").ToUpper();
                        try
                        {
                            // Per-user installs carry a SID that is translated to an account name.
                            // Translation failures are swallowed, so ManagedBy keeps its default
                            // and the product is still collected.
                            p.ManagedBy = !string.IsNullOrEmpty(product.UserSid)
                                ? new System.Security.Principal.SecurityIdentifier(product.UserSid).Translate(typeof(System.Security.Principal.NTAccount)).ToString()
                                : "";
                        }
                        catch
                        { 
                        }

                        p.ProductName = string.IsNullOrEmpty(product.ProductName) ? "Без имени" : product.ProductName;
                        p.ProductVersion = product.ProductVersion == null ? "0.0.0.0" : product.ProductVersion.ToString();
                        // InstallDate is converted to UTC because Timestamp.FromDateTime accepts
                        // only UTC values.
                        p.InstallDate = Timestamp.FromDateTime(product.InstallDate.ToUniversalTime());
                        // AdvertisedLanguage must be numeric text; Convert.ToInt32 throws
                        // otherwise, and that skips the whole product through the outer catch.
                        p.Language = string.IsNullOrEmpty(product.AdvertisedLanguage) ? 0 : Convert.ToInt32(product.AdvertisedLanguage);
                        p.InstallLocation = product.InstallLocation;
                        p.InstallSource = product.InstallSource;
                        p.LocalPackage = product.LocalPackage;
                        // Every MSI product is recorded as installed for all users, even when
                        // UserSid is set.
                        p.InstallForUser = "all";
                        // Обработка патчей
                        try
                        {
                            INSTALLED_PATCHES patches = new INSTALLED_PATCHES();
                            // Lists this product's patches in all user contexts and all states, so
                            // obsolete and superseded patches are flagged rather than dropped.
                            var patch_installatios = PatchInstallation.GetPatches(null, product.ProductCode, null, UserContexts.All, PatchStates.All);
                            foreach (PatchInstallation patchInstallation in patch_installatios)
                            {
                                try
                                {
                                    // Despite its name, skip set to true means the patch is kept.
                                    // For ordinary products every patch is kept. For the complex
                                    // product, a patch is kept only when the registry check below
                                    // finds a child entry.
                                    bool skip = false;
                                    if (p.IsWelletecComplexProduct)
                                    {
                                        // The Uninstall key is read in the view that matches the
                                        // product's bitness and is rescanned for each patch.
                                        // Example: product X with a subkey X.Part whose
                                        // ParentKeyName is X keeps the patch. If no subkey
                                        // qualifies, the patch is left out.
                                        string productKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                                        RegistryKey localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, p.IsX64 ? RegistryView.Registry64 : RegistryView.Registry32);
                                        RegistryKey productSubkey = localMachine.OpenSubKey(productKey);
                                        string[] subkeysNames = productSubkey.GetSubKeyNames();
                                        foreach (string subkeyName in subkeysNames)
                                        {
                                            if (subkeyName.StartsWith(p.ProductName + "."))
                                            {
                                                object parentKeyName = productSubkey.OpenSubKey(subkeyName).GetValue("ParentKeyName");
                                                if (parentKeyName != null)
                                                {
                                                    if (p.ProductName.Equals(parentKeyName.ToString()))
                                                    {
                                                        skip = true;
                                                        break;
                                                    }

                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        skip = true;
                                    }

                                    if (skip)
                                    {
                                        // PatchCode uses the same braced upper-case form. State is
                                        // cast by number, so the two PatchStates enums must keep
                                        // matching values.
                                        patches.Items.Add(new INSTALLED_PATCH()
                                        {
                                            DisplayName = patchInstallation.DisplayName,
                                            InstallDate = Timestamp.FromDateTime(patchInstallation.InstallDate.ToUniversalTime()),
                                            IsObsoleted = patchInstallation.IsObsoleted,
                                            IsSuperseded = patchInstallation.IsSuperseded,
                                            LocalPackage = patchInstallation.LocalPackage,
                                            PatchCode = new Guid(patchInstallation.PatchCode).ToString("B").ToUpper(),
                                            State = (Welletec.GARVANEX.Grpc.PatchStates)patchInstallation.State
                                        });
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failing patch, for example one whose PatchCode is not a
                                    // GUID, is logged and only that patch is lost.
                                    logger.LogException(ex);
                                }
                            }
                            // The empty INSTALLED_PATCHES from the initializer stays when no patch
                            // was kept.
                            if (patches.Items.Count > 0)
                            {
                                p.Patches = patches;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.LogException(ex);
                        }
                        // Обработка компонентов, читаем из пакета Feature
                        // https://docs.microsoft.com/en-us/windows/win32/msi/installationstate
                        try
                        {
                            // Collected into a separate container so Features is replaced only
                            // when at least one feature passed the filters.
                            INSTALLED_FEATURES features = new INSTALLED_FEATURES();
                            // If the package cannot be reopened, the exception reaches the catch
                            // after this block and the product is not added.
                            using (InstallPackage package = new InstallPackage(product.LocalPackage, DatabaseOpenMode.ReadOnly))
                            {
                                try
                                {
                                    // Only features with a positive Display value are listed, in
                                    // display order; in the MSI Feature table a Display of 0 hides
                                    // a feature. Record columns are 1 Title, 2 Feature and 3
                                    // Feature_Parent.
                                    string query = "SELECT `Title`,`Feature`,`Feature_Parent` FROM `Feature` WHERE `Display` > 0 ORDER BY `Display`";

                                    WixToolset.Dtf.WindowsInstaller.View view = package.OpenView(query);

                                    view.Execute();
                                    WixToolset.Dtf.WindowsInstaller.Record record = view.Fetch();
                                    while (record != null)
                                    {
                                        INSTALLED_FEATURE feature = new INSTALLED_FEATURE();
                                        // Feature is the key column and cannot be empty in a valid
                                        // package; an empty parent is stored as an empty string.
                                        feature.Name = record.GetString(2);
                                        feature.ParentName = string.IsNullOrEmpty(record.GetString(3)) ? "" : record.GetString(3);
                                        // A feature with no Title shows its key as the display
                                        // text.
                                        feature.Display = string.IsNullOrEmpty(record.GetString(1)) ? record.GetString(2) : record.GetString(1);
                                        // The installed state comes from the product's own feature
                                        // list. With no matching name, State keeps its default;
                                        // with duplicate names, the last match wins.
                                        foreach (FeatureInstallation featureInst in product.Features)
                                        {
                                            if (featureInst.FeatureName.Equals(feature.Name))
                                            {
                                                feature.State = (InstallState)featureInst.State;
                                            }
                                        }
                                        // For the complex product, only COMPLEX_ROOT (shown with a
                                        // new display text), COMMON and features with a parent are
                                        // kept. Example: a top-level feature EXTRA is skipped,
                                        // while EXTRA_SUB with parent EXTRA is kept. Other
                                        // products keep every listed feature.
                                        if (p.IsWelletecComplexProduct)
                                        {
                                            if (feature.Name.Equals("COMPLEX_ROOT"))
                                            {
                                                feature.Display = "Компоненты";
                                                features.Items.Add(feature);
                                            }
                                            else if(feature.Name.Equals("COMMON"))
                                            {
                                                features.Items.Add(feature);
                                            }
                                            else if(!string.IsNullOrEmpty(record.GetString(3))) //если это подкомпонент
                                            {
                                                features.Items.Add(feature);
                                            }
                                        }
                                        else
                                        {
                                            features.Items.Add(feature);
                                        }
                                        // Each record is closed before the next Fetch; Fetch
                                        // returns null after the last row, which ends the loop.
                                        record.Close();
                                        record = view.Fetch();
                                    }
                                    view.Close();
                                }
                                catch (Exception ex)
                                {
                                    // Query errors are logged here, so the product is still added
                                    // with whatever features were read before the error.
                                    logger.LogException(ex);
                                }
                            }
                            if (features.Items.Count > 0)
                            {
                                p.Features = features;
                            }
                            // Taken per product, so the products of one scan carry slightly
                            // different times.
                            p.ObtainedAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime());
                            p.Installer = Welletec.GARVANEX.Grpc.Installer.Msi;
                            // MSI products are always marked for quiet uninstall; registry entries
                            // get this only from a QuietUninstallString value.
                            p.QuietUninstall = true;
                            products.Items.Add(p);
                        }
                        catch (Exception ex)
                        {
                            logger.LogException(ex);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.LogException(ex);
                }
            }
            logger.LogInformation("Завершен сбор информации об установленных пакетах WinInstaller.");
        }
        /// <summary>
        /// Scans one Uninstall key in the given hive. In listing mode (uninstProduct null or empty)
        /// it appends each entry that is neither MSI nor the complex product to products and
        /// returns an empty list. In search mode it appends nothing and returns one
        /// UninstallRegistryData per entry whose name and version match, with that entry's quiet
        /// string, which may be empty. A failing subkey skips that entry.
        /// </summary>
        static private List<UninstallRegistryData> GetProductRegistryInfo
        (
            this List<INSTALLED_PRODUCT> products,
            string address,
            RegistryHive hive,
            string user = "all",
            WinUninstallProductParameter uninstProduct = null
        )
        {
            // Search mode needs a non-empty target; otherwise the method only lists products.
            bool searchQuietUninstall = uninstProduct != null && !uninstProduct.Empty();
            // This is declared outside the subkey loop and reset for each entry, so an entry
            // without QuietUninstallString gets an empty value.
            string quietUninstallString = string.Empty;

            List<UninstallRegistryData> list = new List<UninstallRegistryData>();
            // On a 64-bit OS the 64-bit view is used, so the plain path reads native entries and
            // the Wow6432Node path supplies the 32-bit ones.
            var view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            try
            {
                using (RegistryKey localMachine = RegistryKey.OpenBaseKey(hive, view))
                using (RegistryKey key = localMachine.OpenSubKey(address))
                {
                    // A missing key, for example no Wow6432Node in a user hive, yields an empty
                    // result instead of an error.
                    if (key != null)
                    {
                        foreach (string subkeyName in key.GetSubKeyNames())
                        {
                            try
                            {
                                bool isWindowsInstaller = false;
                                quietUninstallString = string.Empty;
                                using (RegistryKey productSubkey = key.OpenSubKey(subkeyName))
                                {
                                    string[] vName = productSubkey.GetValueNames();
                                    // Entries without a DisplayName value are not listed as
                                    // products. A DisplayName that is not a string is skipped by
                                    // the type test below.
                                    if (vName.Length == 0 || !vName.Contains("DisplayName")) continue;

                                    //details код продукта из ветки реестра
                                    if (productSubkey.GetValue("DisplayName") is string productName)
                                    {
                                        // Starts with empty feature and patch containers, because
                                        // registry entries carry neither.
                                        INSTALLED_PRODUCT p = new INSTALLED_PRODUCT()
                                        {
                                            Features = new INSTALLED_FEATURES(),
                                            Patches = new INSTALLED_PATCHES()
                                        };


                                        p.ProductName = string.IsNullOrEmpty(productName) ? "Без имени" : productName;

                                        // The caller supplies all for HKLM or an account name for
                                        // a user hive.
                                        p.InstallForUser = user;

                                        // определим код продукта
                                        string prodstr = subkeyName;
                                        // GetSubKeyNames returns bare child names, so prodstr is
                                        // usually the whole name, for example {GUID}_is1.
                                        // ExtractGuidFromString then picks out the GUID when it
                                        // finds one.
                                        if (subkeyName.LastIndexOf("\\") >= 0)
                                        {
                                            prodstr = subkeyName.Substring(subkeyName.LastIndexOf("\\") + 1);
                                        }

                                        // An entry without a recognisable GUID gets an empty code
                                        // here, which is later replaced by Guid.Empty in braced
                                        // form.
                                        string productCode = CommonFunc.ExtractGuidFromString(prodstr);
                                        if (productCode != null)
                                            p.ProductCode = productCode;
                                        else
                                            p.ProductCode = "";

                                        //details цикл чтения свойств 1 ветки реестра
                                        foreach (string valueName in vName)
                                        {
                                            // инфо о версии
                                            if (valueName.Equals("DisplayVersion", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                // Values are handled in registry enumeration order,
                                                // and each continue moves on to the next value name.
                                                // An empty DisplayVersion leaves ProductVersion
                                                // unset and only skips that value.
                                                if (productSubkey.GetValue("DisplayVersion") is string prodver)
                                                {
                                                    // продукт с пустой версией пропускается
                                                    // например продукты Microsoft обновления
                                                    if (string.IsNullOrEmpty(prodver)) continue;
                                                    p.ProductVersion = prodver;
                                                }
                                                continue;
                                            }
                                            // Version is a fallback, used only while
                                            // ProductVersion is still empty. If it is enumerated
                                            // before DisplayVersion, DisplayVersion later
                                            // overwrites it. A DWORD goes through
                                            // RegDwordVersionParse and a string through
                                            // VersionInfo.
                                            if (valueName.Equals("Version", StringComparison.InvariantCultureIgnoreCase)
                                                && string.IsNullOrEmpty(p.ProductVersion))
                                            {
                                                object version = productSubkey.GetValue("Version");
                                                if (version is int)
                                                {
                                                    int ver = (int)version;
                                                    p.ProductVersion = CommonFunc.RegDwordVersionParse(ver).ToString();
                                                }
                                                else
                                                {
                                                    if (productSubkey.GetValue("Version") is string prodver)
                                                    {
                                                        p.ProductVersion = new VersionInfo(prodver).ToString();
                                                    }
                                                }
                                                continue;
                                            }
                                            // продукты msi для них не определеяем пути инсталляции, источника и инсталлятора
                                            if (valueName.Equals("WindowsInstaller", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                // A non-zero WindowsInstaller DWORD marks an
                                                // MSI-managed entry, which GetWinInstallerProducts
                                                // already covers. Reading stops and the entry is
                                                // neither added nor matched.
                                                object winInst = productSubkey.GetValue(valueName);
                                                if (winInst is int)
                                                {
                                                    int winIst = (int)winInst;
                                                    if (winIst != 0)
                                                    {
                                                        isWindowsInstaller = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            // пути
                                            if (valueName.Equals("InstallLocation", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                if (productSubkey.GetValue(valueName) is string instLoc)
                                                {
                                                    // A non-string InstallLocation falls through to the
                                                    // remaining checks and is not stored.
                                                    p.InstallLocation = instLoc;
                                                    continue;
                                                }
                                            }
                                            // определим локаль
                                            if (valueName.Equals("Language", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                // An exact Language DWORD always wins. Other values
                                                // whose names contain Language and hold a string set
                                                // the locale only while it is still 0: text
                                                // containing ru gives 1049, text containing eng
                                                // gives 1033, and anything else gives 0.
                                                object lang = productSubkey.GetValue(valueName);
                                                if (lang is int)
                                                {
                                                    int locale = (int)lang;
                                                    p.Language = locale;
                                                    continue;
                                                }
                                            }
                                            if (!valueName.Equals("Language", StringComparison.InvariantCultureIgnoreCase)
                                                && valueName.Contains("Language", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                if (productSubkey.GetValue(valueName) is string filename)
                                                {
                                                    if (p.Language == 0)
                                                    {
                                                        p.Language = filename.Contains("ru", StringComparison.InvariantCultureIgnoreCase)
                                                        ? 1049 : filename.Contains("eng", StringComparison.InvariantCultureIgnoreCase)
                                                        ? 1033 : 0;
                                                    }
                                                    continue;
                                                }
                                            }
                                            // пути
                                            if (valueName.Equals("InstallSource", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                if (productSubkey.GetValue(valueName) is string instSrc)
                                                {
                                                    p.InstallSource = instSrc;
                                                    continue;
                                                }
                                            }
                                            // x32 или x64
                                            if (valueName.Equals("UninstallString", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                // IsX64 is a path test. An UninstallString
                                                // containing program files (x86) in any case gives
                                                // false; anything else gives true, including paths
                                                // outside Program Files.
                                                if (productSubkey.GetValue(valueName) is string uinstStr)
                                                {
                                                    p.IsX64 = !uinstStr.Contains("program files (x86)", StringComparison.InvariantCultureIgnoreCase);
                                                    continue;
                                                }
                                            }
                                            // тихое удаление
                                            if (valueName.Equals("QuietUninstallString", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                // The string is kept outside p because only search
                                                // mode reports it. A value that is not a string
                                                // leaves QuietUninstall false.
                                                if (productSubkey.GetValue(valueName) is string quietUninstStr)
                                                {
                                                    p.QuietUninstall = true;
                                                    quietUninstallString = quietUninstStr;
                                                    continue;
                                                }
                                            }
                                            // дата установки
                                            if (valueName.Equals("InstallDate", StringComparison.InvariantCultureIgnoreCase))
                                            {
                                                // Only an 8-character yyyyMMdd string is parsed, as
                                                // local midnight converted to UTC. An 8-character
                                                // string that is not a valid date throws, and the
                                                // per-subkey catch skips the whole entry.
                                                if (productSubkey.GetValue(valueName) is string instDate)
                                                {
                                                    if (instDate.Length == 8)
                                                    {
                                                        p.InstallDate = Timestamp.FromDateTime(DateTime.ParseExact(instDate, "yyyyMMdd", CultureInfo.InvariantCulture).ToUniversalTime());
                                                    }
                                                }
                                            }
                                        } // foreach ветку реестра

                                        // Computed after all values are read; the complex product
                                        // is excluded here because the MSI collector handles it.
                                        p.IsWelletecComplexProduct = p.ProductName.Contains("КОМПЛЕКС РЕШЕНИЙ АСКОН", StringComparison.InvariantCultureIgnoreCase);


                                        // пакеты Windows installer к этой функции не относятся
                                        if (!isWindowsInstaller && !p.IsWelletecComplexProduct)
                                        {
                                            // определяем инсталлер продукта
                                            if (vName.Any(vName => vName.Contains("Inno Setup", StringComparison.InvariantCultureIgnoreCase)))
                                            {
                                                // The installer type is detected only from a value
                                                // name containing the tag tested above; every other
                                                // entry gets None.
                                                p.Installer = Welletec.GARVANEX.Grpc.Installer.InnoSetup;
                                            }
                                            else
                                            {
                                                p.Installer = Welletec.GARVANEX.Grpc.Installer.None;
                                            }

                                            // Registry entries get the current time as their
                                            // collection time, the same as MSI products.
                                            p.ObtainedAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime());

                                            // Registry entries have no package or upgrade code, so
                                            // both get Guid.Empty in braced form. new Guid on
                                            // ProductCode relies on ExtractGuidFromString having
                                            // returned parseable text.
                                            p.PackageCode = Guid.Empty.ToString("B").ToUpper();
                                            p.UpgradeCode = Guid.Empty.ToString("B").ToUpper();
                                            p.ProductCode = string.IsNullOrEmpty(p.ProductCode)
                                                ? Guid.Empty.ToString("B").ToUpper()
                                                : new Guid(p.ProductCode).ToString("B").ToUpper();
                                            // The full key name, including the hive prefix, lets
                                            // the entry be found again later.
                                            p.RegistryPath = productSubkey.Name;
                                            if (searchQuietUninstall)
                                            {
                                                // A match needs both name and version equal,
                                                // ignoring case; the same name with another version
                                                // is ignored. The quiet string may be empty, and the
                                                // caller filters it.
                                                if (p.ProductName.Equals(uninstProduct.ProductName, StringComparison.InvariantCultureIgnoreCase)
                                                    && p.ProductVersion.Equals(uninstProduct.ProductVersion, StringComparison.InvariantCultureIgnoreCase)
                                                    )
                                                {
                                                    list.Add(new UninstallRegistryData()
                                                    {
                                                        QuietUninstallString = quietUninstallString,
                                                        ReqistryPath = productSubkey.Name
                                                    }
                                                    );
                                                }

                                            }
                                            else
                                            {
                                                products.Add(p);
                                            }
                                        }
                                    } //if (productSubkey.GetValue("DisplayName") is string productName)
                                    RegistryNativeMethods.RegCloseKey(productSubkey);
                                } //using (RegistryKey productSubkey = key.OpenSubKey(subkeyName))
                            }
                            catch (Exception)
                            {
                                // НЕ БЛОКИРУЕМ ВЫПОЛНЕНИЕ
                            }
                        }//foreach (string subkeyName in key.GetSubKeyNames())
                        RegistryNativeMethods.RegCloseKey(key);
                    } //if (key != null)
                } //using (RegistryKey localMachine = RegistryKey.OpenBaseKey(hive,view))
            }
            catch (Exception)
            {
                // НЕ БЛОКИРУЕМ ВЫПОЛНЕНИЕ
            }
            return list;
        }
        #region Обработка пользовательских профилей

        //обработка всех пользоват.профилей
        private static List<(string, string, string, string, bool)> userProfileList = new List<(string, string, string, string, bool)>();



        /// <summary>
        /// Формирует список пользователей<SID,AccountName,LocalPath,fileName,FileExis> userProfileList
        /// </summary>
        static void GetProfileList()
        {
            // Rebuilds the shared profile list from scratch on each call. The tuple items are SID,
            // account name, hive path to load, original hive path, and whether the hive file
            // exists. The list is fed from two sources: the ProfileList registry key, then WMI for
            // profiles that are neither special nor loaded.
            userProfileList.Clear();
            // Network-hosted hives are copied under the temp folder so reg load can read a local
            // file.
            string outputPath = Path.GetTempPath();
            // Основной список профилей пользователей из реестра ProfileList
            var view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;

            string keyName = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";
            try
            {
                using (RegistryKey localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey productKey = localMachine.OpenSubKey(keyName))
                {
                    if (productKey != null)
                    {
                        try
                        {
                            foreach (string productSubkeyName in productKey.GetSubKeyNames())
                            {
                                try
                                {

                                    using (RegistryKey productSubkey = productKey.OpenSubKey(productSubkeyName))
                                    {
                                        string[] vName = productSubkey.GetValueNames();
                                        // Only entries with a string ProfileImagePath become
                                        // profiles; per-entry failures are swallowed.
                                        if (vName.Length > 0 && vName.Contains("ProfileImagePath"))
                                        {
                                            if (productSubkey.GetValue("ProfileImagePath") is string UserProfilePath)
                                            {
                                                // ProfileList subkey names are SIDs; taking the text
                                                // after the last backslash returns the whole name
                                                // when it has none.
                                                string UserSID = productSubkeyName.Substring(productSubkeyName.LastIndexOf("\\") + 1);
                                                // GetUserAccount's fallback reads userProfileList,
                                                // which does not yet contain this SID, so an
                                                // untranslatable SID yields the SID itself here.
                                                string UserAccount = GetUserAccount(UserSID);
                                                var user = (UserSID, UserAccount, UserProfilePath, UserProfilePath, false);
                                                // The profile path goes through
                                                // MaterializeEnvironment before NTUSER.dat is
                                                // appended. Item4 keeps this path even if Item3
                                                // later points to a copy.
                                                user.Item3 = Path.Combine(user.Item3.MaterializeEnvironment(), "NTUSER.dat").Trim();
                                                user.Item4 = user.Item3;
                                                user.Item5 = File.Exists(user.Item3);
                                                var t = CommonFunc.IsNetworkDirectory(Path.GetDirectoryName(user.Item3));
                                                // When the hive exists on a network directory, it is
                                                // copied to UserProfile/SID/NTUSER.dat under the
                                                // temp folder. Item3 switches to the copy only if
                                                // the copy exists, so a failed copy leaves the
                                                // network path in place.
                                                if (user.Item5 && (t == true))
                                                {
                                                    Directory.CreateDirectory(Path.Combine(outputPath, "UserProfile"));
                                                    string newPath = Path.Combine(outputPath, "UserProfile", user.Item1);
                                                    Directory.CreateDirectory(newPath);
                                                    string newFile = Path.Combine(newPath, "NTUSER.dat");
                                                    try
                                                    {
                                                        File.Copy(user.Item3, newFile, true);
                                                        if (File.Exists(newFile)) user.Item3 = newFile;
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                // Added whether or not the hive exists; GetUsersData
                                                // later acts only on entries whose Item5 is true.
                                                userProfileList.Add(user);
                                            }
                                        }
                                        RegistryNativeMethods.RegCloseKey(productSubkey);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            RegistryNativeMethods.RegCloseKey(productKey);
                        }
                        catch { }
                    }
                }
            }
            catch { }

            //отлов отключенного профиля
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_UserProfile " +
                                                "WHERE Special = FALSE AND Loaded = FALSE");
            // WMI adds profiles whose Special and Loaded are both false. A SID missing from the
            // registry list is appended, using the last folder of LocalPath as its account name.
            var userProfiles = new ManagementObjectSearcher(query);
            logger.LogInformation($"Запущен сбор данных из ветки реестра: HKEY_USERS из {userProfiles.Get().Count} профилей пользователей");
            foreach (var userProfile in userProfiles.Get())
            {
                string userSID = userProfile["SID"].ToString();
                string userProfPath = userProfile["LocalPath"].ToString();
                string lastSecName = GetLastSection(userProfPath);
                (string, string, string, string, bool) user = userProfileList.Find(p => p.Item1 == userSID);
                // Find returns a default tuple when nothing matches, and this all-null test
                // detects that case.
                if (user.Item1 == null && user.Item2 == null && user.Item3 == null && user.Item4 == null && user.Item5 == false)
                {
                    CommonData.LogInfo($":( НЕ НАЙДЕН в userProfileList SID {userSID}"); 
                    user = (userSID, lastSecName, userProfPath, userProfPath, false);
                    user.Item3 = Path.Combine(user.Item3.MaterializeEnvironment(), "NTUSER.dat").Trim();
                    user.Item5 = File.Exists(user.Item3);
                    userProfileList.Add(user);
                }
                else user.Item2 = lastSecName;
            }
        }

        /// <summary>
        /// Returns the text after the last backslash. DOMAIN\name gives name, a string with no
        /// backslash comes back whole, and a trailing backslash gives an empty string.
        /// </summary>
        private static string GetLastSection(string fullName)
        {
            string[] t = fullName.Split("\\");
            return t[t.Length - 1];

        }

        /// <summary>
        /// Попытка получить имя учетной записи по SID для current user
        /// Если нет, делаем предположение, если доступен NTUSER.dat,
        /// то имя учетной записи есть последняя папка, в которой он хранится
        /// Иначе имя учетной записи равно SID
        /// </summary>
        /// <param name="SID"></param>
        /// <returns></returns>
        private static string GetUserAccount(string SID)
        {
            try
            {
                // Translation works only for a resolvable account SID; on success only the part
                // after the domain is returned.
                string t = new System.Security.Principal.SecurityIdentifier(SID).Translate(typeof(System.Security.Principal.NTAccount)).ToString();
                return GetLastSection(t);
            }
            catch 
            { 
            }
            // Otherwise returns the last section of the stored hive path when one is recorded for
            // the SID, and falls back to the SID itself. A default tuple from Find has a null
            // Item4.
            var u = userProfileList.Find(p => p.Item1 == SID);
            if (u.Item4 != null && !u.Item4.Empty())
            {
                return GetLastSection(u.Item4);
            }
            return SID;
        }

        /// <summary>
        /// Scans both Uninstall paths in every hive currently under HKEY_USERS, including names
        /// such as SID_Classes, and tags products with the account name from GetUserAccount. A
        /// failure in one hive is logged and the next hive is scanned. In search mode the matches
        /// are returned and products gets nothing.
        /// </summary>
        internal static List<UninstallRegistryData> GetCustomInstallerProductsForUser(this List<INSTALLED_PRODUCT> products, CancellationToken? ct = null, WinUninstallProductParameter uninstProduct = null)
        {
            List<UninstallRegistryData> list = new List<UninstallRegistryData>();
            string[] d = Registry.Users.GetSubKeyNames();
            foreach (var u in d)
            {
                // This check sits outside the per-hive try, so cancellation propagates to the
                // caller.
                ct?.ThrowIfCancellationRequested();
                string accountName = GetUserAccount(u);
                List<INSTALLED_PRODUCT> userProducts = new List<INSTALLED_PRODUCT>();
                try
                {
                    // The subkey name is joined to both paths because the hive passed below is
                    // HKEY_USERS itself.
                    string key64 = u + @"\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                    string key32 = u + @"\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                    list.AddRange(GetProductRegistryInfo(userProducts, key64, RegistryHive.Users, accountName, uninstProduct));
                    list.AddRange(GetProductRegistryInfo(userProducts, key32, RegistryHive.Users, accountName, uninstProduct));
                }
                catch (Exception ex)
                {
                    //ошибка может вполне оказаться, допустим-нет прав на ветку реестра
                    CommonData.LogError("GetProductRegistryInfo(HKEY_USERS\\" + u + ") error: " + ex.Message);
                }

                // Products found in the same hive before a failure are still added.
                products.AddRange(userProducts); // добавим
            }
            return list;
        }
        internal static List<INSTALLED_PRODUCT> GetCustomInstallerProducts(CancellationToken? ct = null)
        {
            // Must come first, because GetUsersData reads the list it fills.
            GetProfileList();
            ct?.ThrowIfCancellationRequested();

            // products receives the merged result only at the end, so an exception before that
            // returns an empty list.
            List<INSTALLED_PRODUCT> products = new List<INSTALLED_PRODUCT>();

            List<INSTALLED_PRODUCT> products32 = new List<INSTALLED_PRODUCT>();
            List<INSTALLED_PRODUCT> products64 = new List<INSTALLED_PRODUCT>();
            List<INSTALLED_PRODUCT> productsByUser = new List<INSTALLED_PRODUCT>();
            try
            {
                logger.LogInformation("Запущен сбор информации о пакетах, установленных кастомными инсталляторами.");

                string key64 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                string key32 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

                // Listing mode: the return values are empty and only the product lists are filled,
                // in the order HKLM native, HKLM 32-bit, loaded user hives, then unloaded profile
                // hives.
                GetProductRegistryInfo
                (
                    products64,
                    key64, RegistryHive.LocalMachine
                );
                ct?.ThrowIfCancellationRequested();
                GetProductRegistryInfo
                (
                    products32,
                    key32, RegistryHive.LocalMachine
                );
                ct?.ThrowIfCancellationRequested();

                GetCustomInstallerProductsForUser(productsByUser, ct);
                ct?.ThrowIfCancellationRequested();
                // Mounts and scans profiles that are not loaded; its products join the per-user
                // list.
                GetUsersData(productsByUser, ct);
                CommonData.LogInfo($"GetCustomInstallerProductsForUser get {productsByUser.Count()} data");
                ct?.ThrowIfCancellationRequested();

                products64.Intersect(products32, new INSTALLED_PRODUCT_COMPARER());

                products64.Intersect(productsByUser, new INSTALLED_PRODUCT_COMPARER());

                products32.Intersect(productsByUser, new INSTALLED_PRODUCT_COMPARER());

                products.AddRange(products64);
                products.AddRange(products32);
                products.AddRange(productsByUser);
                // Distinct keeps the first item of each group the comparer treats as equal, so
                // order sets precedence: HKLM 64-bit first, then 32-bit, then per-user entries.
                products = products.Distinct(new INSTALLED_PRODUCT_COMPARER()).ToList();

            }
            catch (Exception ex)
            {
                // Cancellation from the checks above is caught here like any error. Get's own
                // check after the collectors then turns a timeout into its cancellation path.
                logger.LogException(ex);
            }
            finally
            {
                logger.LogInformation("Завершен сбор информации о пакетах, установленных кастомными инсталляторами.");
            }

            products32.Clear();
            products64.Clear();
            productsByUser.Clear();
            // The three intermediate lists are cleared and a full collection is forced, so the
            // scan's memory is released promptly.
            GC.Collect();

            return products;
        }
        /// <summary>
        /// находит ветку узнаистала тихий или НЕ тихий, а также для /Х{ProductGuid} 
        /// HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{AB1FCECE-09EE-44A4-9E69-4A200C1B404B}_is1
        /// HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall{2638F3DB-E982-4TTE-BCA8-0C9357F67EF6}.
        /// И для пользователей HKEY_USERS\7916c397-0e6d-4f74-b13b-c5a63b95a4dd_Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\Uninstall
        /// </summary>
        /// <param name="loggerFactory"></param>
        /// <param name="uninstProduct"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        internal static UninstallRegistryData GetCustomInstalledProduct(ILoggerFactory loggerFactory, WinUninstallProductParameter uninstProduct, CancellationToken? ct = null)
        {
            // Searches HKLM native, HKLM 32-bit, loaded user hives and then unloaded hives. It
            // returns the first match with a non-empty quiet uninstall string and stops at the
            // first source that has one. It returns null when nothing is found or on any error,
            // including cancellation and a null uninstProduct.
            logger = loggerFactory.CreateLogger(typeof(c_INSTALLED_PRODUCTS).FullName);
            List<UninstallRegistryData> list = new List<UninstallRegistryData>();
            // Fills userProfileList, which the last search step needs.
            GetProfileList();

            List<INSTALLED_PRODUCT> products = new List<INSTALLED_PRODUCT>();

            List<INSTALLED_PRODUCT> products32 = new List<INSTALLED_PRODUCT>();
            List<INSTALLED_PRODUCT> products64 = new List<INSTALLED_PRODUCT>();
            List<INSTALLED_PRODUCT> productsByUser = new List<INSTALLED_PRODUCT>();

            try
            {
                logger.LogInformation($"Поиск строки тихого удаления {uninstProduct.ProductName} {uninstProduct.ProductVersion}");

                string key64 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                string key32 = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

                //https://www.ibm.com/docs/en/imam/8.4?topic=scripts-create-prerequisite-script-that-checks
                list = GetProductRegistryInfo(products64, key64, RegistryHive.LocalMachine, "all", uninstProduct);

                // Matches with an empty quiet string do not count, so the search moves on to the
                // next source.
                if (list.Any(urd => !urd.QuietUninstallString.Empty()))
                {
                    return list.Where(urd => !urd.QuietUninstallString.Empty()).First();
                }
                ct?.ThrowIfCancellationRequested();

                list = GetProductRegistryInfo(products32, key32, RegistryHive.LocalMachine, "all", uninstProduct);
                if (list.Any(urd => !urd.QuietUninstallString.Empty()))
                {
                    return list.Where(urd => !urd.QuietUninstallString.Empty()).First();
                }
                ct?.ThrowIfCancellationRequested();

                // Loaded user hives are searched with the same target and matches are returned.
                list = GetCustomInstallerProductsForUser(productsByUser, ct, uninstProduct);
                if (list.Any(urd => !urd.QuietUninstallString.Empty()))
                {
                    return list.Where(urd => !urd.QuietUninstallString.Empty()).First();
                }
                ct?.ThrowIfCancellationRequested();

                // Last resort: mounts profiles that are not loaded and searches them the same way.
                list = GetUsersData(productsByUser, ct, uninstProduct);
                if (list.Any(urd => !urd.QuietUninstallString.Empty()))
                {
                    return list.Where(urd => !urd.QuietUninstallString.Empty()).First();
                }


            }
            catch (Exception ex)
            {
                logger.LogException(ex);
            }
            finally
            {
                // Also runs on the early returns, so the completion message is logged whichever
                // source matched.
                logger.LogInformation("Завершен сбор информации о пакетах, установленных кастомными инсталляторами.");
            }

            // Reached when no source produced a non-empty quiet string, or after a logged error.
            return null;
        }

        /// <summary>
        /// Все пользовательские ветки реестра
        /// </summary>
        /// <param name="products"></param>
        /// <param name="ct"></param>
        private static List<UninstallRegistryData> GetUsersData(this List<INSTALLED_PRODUCT> products, CancellationToken? ct = null, WinUninstallProductParameter uninstProduct = null)
        {
            // Mounts each profile hive that exists on disk and is not already under HKEY_USERS,
            // scans both Uninstall paths, then unmounts it. Each hive is mounted under the
            // upper-cased account name from the profile list.
            List<UninstallRegistryData> list = new List<UninstallRegistryData>();
            string[] RegistrySubkeys = Registry.Users.GetSubKeyNames();
            foreach ((string, string, string, string, bool) userData in userProfileList)
            {
                if (userData.Item5)
                {
                    string regUserKey = userData.Item2.Trim().ToUpper();
                    bool IsHKEY_USER = false;
                    // A hive that is already loaded, found by SID or by that name, is skipped here
                    // because GetCustomInstallerProductsForUser covers loaded hives.
                    if (RegistrySubkeys.Contains(userData.Item1) || RegistrySubkeys.Contains(regUserKey))
                    {
                        IsHKEY_USER = true;
                    }
                    if (!IsHKEY_USER)
                    {
                        // Uses Item3, which is the local copy for network profiles. The reg load
                        // result is not checked, so a failed load shows up as the missing key
                        // below.
                        RegProcess($"LOAD \"HKU\\{regUserKey}\" \"{userData.Item3}\"", 60);
                        using (RegistryKey key = Registry.Users.OpenSubKey($"{regUserKey}"))
                        {
                            if (key != null)
                            {
                                List<INSTALLED_PRODUCT> userProducts = new List<INSTALLED_PRODUCT>();
                                try
                                {
                                    string key64 = $@"{regUserKey}\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                                    string key32 = $@"{regUserKey}\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                                    // Cancellation thrown here is caught by the catch below like
                                    // any error. It ends only this user's scan, and the hive is
                                    // still unloaded.
                                    ct?.ThrowIfCancellationRequested();
                                    list.AddRange(GetProductRegistryInfo(userProducts, key64, RegistryHive.Users, userData.Item2, uninstProduct));
                                    ct?.ThrowIfCancellationRequested();
                                    list.AddRange(GetProductRegistryInfo(userProducts, key32, RegistryHive.Users, userData.Item2, uninstProduct));
                                }
                                catch (Exception ex)
                                {
                                    CommonData.LogError("GetProductRegistryInfo(HKEY_USERS\\" + regUserKey + ") error: " + ex.Message);
                                }
                                products.AddRange(userProducts); // добавим
                                RegistryNativeMethods.RegCloseKey(key);
                            }
                            else
                            {
                                CommonData.LogError("NOT FOUND HKEY_USERS\\" + regUserKey);
                            }
                        }
                        // Runs after the using block has closed its handle into the mounted hive,
                        // which reg unload needs. It also runs when the key was not found.
                        RegProcess("UNLOAD \"HKU\\" + regUserKey + "\"");
                    }
                }
            }
            return list;
        }
        #endregion

        /// <summary>
        /// "EulaAccepted", 0x00000001 при наличии этого параметра SysInternals не выдаёт запрос !ИСХОДИМ НА ТО ЧТО DWORD INT 1 или 0
        /// </summary>
        private static void GetEulaAccepted()
        {
            // Reads the HKCU key named here and only logs whether DWORD values EulaAccepted and
            // eula exist, with their values. Nothing is written or returned. A value of another
            // type is logged as not found.
            string productKey = @"SOFTWARE\Sysinternals\PsExec";
            int? EulaAccepted = null;
            int? eula = null;
            var view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            // HKCU resolves to the hive of the account the agent runs under, so the log reflects
            // that account only.
            using (RegistryKey localMachine = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view))
            using (RegistryKey productSubkey = localMachine.OpenSubKey(productKey))
            {
                {
                    if (productSubkey != null)
                    {
                        string[] vName = productSubkey.GetValueNames();
                        foreach (string keyName in vName)
                        {
                            if (keyName.Equals("EulaAccepted", StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (productSubkey.GetValue(keyName) is Int32)
                                {
                                    int vall = (int)productSubkey.GetValue(keyName);
                                    EulaAccepted = vall;
                                }
                            }
                            else if (keyName.Equals("eula", StringComparison.InvariantCultureIgnoreCase))
                            {
                                if (productSubkey.GetValue(keyName) is Int32)
                                {
                                    int vall = (int)productSubkey.GetValue(keyName);
                                    eula = vall;
                                }
                            }
                        }
                        if (EulaAccepted is null) CommonData.LogInfo($"EulaAccepted NOT FOUND");
                        else CommonData.LogInfo($"EulaAccepted FOUND: {EulaAccepted}");
                        if (eula is null) CommonData.LogInfo($"eula NOT FOUND");
                        else CommonData.LogInfo($"eula FOUND: {eula}");
                    }
                    else CommonData.LogInfo($"HKCU\\SOFTWARE\\Sysinternals\\PsExec NOT FOUND");
                }
            }
        }

        /// <summary>
        /// Runs reg with args and returns its exit code, standard output and standard error. Both
        /// streams are read to the end before waiting, so the timeout only starts once the process
        /// has closed its output. Errors, including the timeout, are logged and stored in error
        /// rather than thrown.
        /// </summary>
        private static (int, string StandardOutput, string StandardError) RegProcess(string args, int timeoutSec = 60)
        {
            int exitCode = 0;
            string output = string.Empty, error = string.Empty;
            // On .NET Core, Encoding.GetEncoding(866) below needs the code-pages provider
            // registered first.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            using (Process process = new Process())
            {
                process.StartInfo.FileName = $"REG";
                process.StartInfo.Arguments = args ?? "";
                process.StartInfo.CreateNoWindow = true;
                // Shell execution must be off for stream redirection to work.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.StandardOutputEncoding = Encoding.GetEncoding(866);
                process.StartInfo.StandardErrorEncoding = Encoding.GetEncoding(866);
                try
                {
                    process.Start();
                    output = process.StandardOutput.ReadToEnd();
                    error = process.StandardError.ReadToEnd();

                    process.WaitForExit(timeoutSec * 1000);
                    if (!process.HasExited)
                    {
                        // A process still running after the limit is killed, and the timeout is
                        // reported through the catch below.
                        process.Kill();
                        process.Close();
                        throw new Exception($"Команда Reg {args} выполняется больше {timeoutSec} сек. Выполнение прервано.");
                    }
                }
                catch (Exception ex)
                {
                    error = $"Ошибка при выполнении Команды Reg {args}:\n{ex.Message}";
                    CommonData.LogInfo(error);
                }
                exitCode = process.ExitCode;
            }
            // The caller can tell failure from the exit code or the error text; callers in this
            // class ignore both.
            return (exitCode, output, error);
        }
    }
}
