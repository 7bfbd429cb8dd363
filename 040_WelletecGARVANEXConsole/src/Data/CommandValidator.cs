/*
 * Checks a task's command against one host or against every host in the task before it runs, and
 * records findings as `HostValidateMessage` entries on each `HostModel`. Both public entry points
 * first clear the earlier command results, then dispatch on `ConsoleCommandType`. Commands with
 * empty cases add nothing. The single-host helpers query the engine per agent. The list helpers
 * issue one bulk query and match the returned rows to hosts by `HostId`. Most findings use the
 * caller's `validateLevel`, while a 64-bit package on a 32-bit OS is always an Error and low disk
 * space always a Warning.
 */
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Data
{
    public class CommandValidator
    {
        public static void Validate(TaskModel job, StorageItem? package, HostModel Host, ConsolePGSQLEngine? pgEngine, HostValidateLevel validateLevel = HostValidateLevel.Error)
        {
            // Reset must come before dispatch, or messages from a previously validated command
            // would stay attached to the host.
            Host.ValidateCommandReset();
            switch (job.ConsoleCommandType)
            {
                case ConsoleCommandType.BackupDB:
                    break;
                case ConsoleCommandType.RestoreDB:
                    break;
                case ConsoleCommandType.InstallAgent:
                    break;
                case ConsoleCommandType.UpdateAgent:
                    break;
                case ConsoleCommandType.AddOnInstall:
                    ValidateInstall(package, Host, pgEngine, false, validateLevel);
                    break;
                case ConsoleCommandType.AddOnUpdate:
                    ValidatePatch(package, Host, pgEngine, validateLevel);
                    break;
                case ConsoleCommandType.AddOnUninstall:
                // Uninstall and terminate share one check: the product must be present on the
                // host.
                case ConsoleCommandType.AddOnTerminate:
                    ValidateUpgradeOrUninstall(package, Host, pgEngine, false, validateLevel);
                    break;
                case ConsoleCommandType.ProductInstall:
                    // `ProductInstall` is routed to the presence check, so it reports when the
                    // product is not installed rather than when it already is.
                    ValidateUpgradeOrUninstall(package, Host, pgEngine, false, validateLevel);
                    break;
                case ConsoleCommandType.UninstallAgent:
                    break;
                case ConsoleCommandType.InstallAgentUnix:
                    ValidateInstall(package, Host, pgEngine, true, validateLevel);
                    break;
                case ConsoleCommandType.ProductInstallUnix:
                    ValidateUpgradeOrUninstall(package, Host, pgEngine, true, validateLevel);
                    break;
                case ConsoleCommandType.UninstallAgentUnix:
                    break;
            }
        }

		/// <summary>
		/// List form of `Validate`: the same dispatch, but every host in `job.HostList` is reset
		/// and then checked in bulk.
		/// </summary>
		public static void ValidateHostList(TaskModel job, StorageItem? package, ConsolePGSQLEngine? pgEngine, HostValidateLevel validateLevel = HostValidateLevel.Error)
        {
            foreach (var value in job.HostList.Data.Values)
                value.ValidateCommandReset();

			switch (job.ConsoleCommandType)
			{
				case ConsoleCommandType.BackupDB:
					break;
				case ConsoleCommandType.RestoreDB:
					break;
				case ConsoleCommandType.InstallAgent:
					break;
				case ConsoleCommandType.UpdateAgent:
					break;
				case ConsoleCommandType.AddOnInstall:
					ValidateInstallList(package, job, pgEngine, false, validateLevel);
					break;
                case ConsoleCommandType.AddOnUpdate:
                    ValidatePatchList(package, job, pgEngine, validateLevel);
                    break;
                case ConsoleCommandType.AddOnUninstall:
				case ConsoleCommandType.AddOnTerminate:
					ValidateUninstallOrUpgradeList(package, job, pgEngine, false, validateLevel);
					break;
				case ConsoleCommandType.ProductInstall:
					ValidateUninstallOrUpgradeList(package, job, pgEngine, false, validateLevel);
					break;
				case ConsoleCommandType.UninstallAgent:
					break;
				case ConsoleCommandType.InstallAgentUnix:
					ValidateInstallList(package, job, pgEngine, true, validateLevel);
					break;
				case ConsoleCommandType.ProductInstallUnix:
					ValidateUninstallOrUpgradeList(package, job, pgEngine, true, validateLevel);
					break;
				case ConsoleCommandType.UninstallAgentUnix:
					break;
			}
		}

        private static void ValidateInstall(StorageItem? package, HostModel Host, ConsolePGSQLEngine? pgEngine, bool unix, HostValidateLevel validateLevel)
        {
            // A null package yields no messages at all, and the same holds for every helper below.
            if (package == null) return;

            // On a bitness mismatch the database is not queried, so that host gets only this one
            // error.
            if (!Host.Is64bitOS && package.IsX64)
            {
                Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Нельзя установить 64-разрядный пакет на 32-разрядную ОС", HostValidateLevel.Error));
            }
            else
            {
                try
                {
                    List<object[]>? products;
                    // Windows packages are looked up by `ProductCode`, Unix packages by `Name`.
                    if (!unix)
                        products = pgEngine.GetProductForHost(Host.AgentId, package.ProductCode);
                    else
                        products = pgEngine.GetProductForHost(Host.AgentId, package.Name);
                    if (products != null && products.Count > 0)
                    {
                        object[] p = products[0];
                        VersionInfo installedVersion = new VersionInfo(CommonFunc.DBString(p[1]));

                        // For Unix any installed row counts as already installed, whatever its
                        // version. Otherwise an equal version means already installed, and a
                        // different one produces the other-version message.
                        if (unix || (package.Version != null && package.Version.IsEquals(installedVersion)))
                        {
                            Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Выбранный продукт уже установлен", validateLevel));
                        }
                        else
                        {
                            Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, $"Уже установлен этот продукт другой версии ({installedVersion.Version})", validateLevel));
                            // The low-space warning needs a positive `FreeSpace` below 2 GB.
                            // Example: 1.5 GB warns, while 0 or 3 GB do not.
                            if (Host.FreeSpace > 0 && Host.FreeSpace < 2L * SizeExtension.GB)
                            {
                                Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Мало свободного места на диске (" + CommonFunc.BytesTo(Host.FreeSpace) + ")", HostValidateLevel.Warning));
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any exception, including from the query, is logged and not rethrown, so the
                    // host keeps whatever messages were added before it.
                    CommonData.LogError("ValidateInstall error " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Bulk form of `ValidateInstall`. Unlike the single-host path, a host that fails the
        /// bitness check is still matched against installed products below and can receive further
        /// messages.
        /// </summary>
        private static void ValidateInstallList(StorageItem? package, TaskModel job, ConsolePGSQLEngine? pgEngine, bool unix, HostValidateLevel validateLevel)
        {
            if (package == null) return;

            foreach (var Host in job.HostList.Data.Values)
            {
                if (!Host.Is64bitOS && package.IsX64)
                {
                    Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Нельзя установить 64-разрядный пакет на 32-разрядную ОС", HostValidateLevel.Error));
                }
            }

            try
            {
                var hostIDs = string.Empty;
                // The id string comes from `GetHostIDs` only when there are 100 hosts or fewer.
                // Above that an empty string is passed to `GetHostsForProduct`.
                if (job.HostList.Data.Count() <= 100)
                {
                    hostIDs = job.HostList.GetHostIDs();
                }
                List<HostProductInfo> installedProductInfo = new List<HostProductInfo>();
                List<object[]>? products = null;
                if (!unix)
                {
                    products = pgEngine.GetHostsForProduct(hostIDs, package.ProductCode);
                }
                else
                {
                    products = pgEngine.GetHostsForProduct(hostIDs, package.Name);
                }   
                if (products != null)
                {
                    // Row layout: 0 host id, 1 package code, 2 installed version, 3 upgrade code.
                    // A malformed GUID makes `new Guid` throw, and the catch below then ends
                    // validation quietly, leaving later hosts unchecked.
                    foreach (object[] p in products)
                    {
                        installedProductInfo.Add(new HostProductInfo()
                        {
                            HostId = CommonFunc.DBInt(p[0]),
                            PackageCode = new Guid(CommonFunc.DBString(p[1])),
                            InstalledVersion = new VersionInfo(CommonFunc.DBString(p[2])),
                            UpgradeCode = new Guid(CommonFunc.DBString(p[3]))
                        });
                    }
                }

                foreach (var Host in job.HostList.Data.Values)
                {
                    // `Find` takes the first row for the host. Hosts without a row are treated as
                    // not having the product and get no message.
                    HostProductInfo found = installedProductInfo.Find(i => i.HostId == Host.HostId);
                    if (found != null)
                    {
                        if (unix || (package.Version != null && package.Version.IsEquals(found.InstalledVersion)))
                        {
                            Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Выбранный продукт уже установлен", validateLevel));
                        }
                        else
                        {
                            Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, $"Уже установлен этот продукт другой версии ({found.InstalledVersion.Version})", validateLevel));
                            if (Host.FreeSpace > 0 && Host.FreeSpace < 2L * SizeExtension.GB)
                            {
                                Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Мало свободного места на диске (" + CommonFunc.BytesTo(Host.FreeSpace) + ")", HostValidateLevel.Warning));
                            }
                        }
                    }
                }
            }
            catch 
            { 

            }
        }

        /// <summary>
        /// Single-host patch check. It queries by the patch's `TargetProductCode`, and each row
        /// supplies an upgrade code (0) and a version (1). Only rows whose upgrade code equals the
        /// package's count as the product the patch is for. No exception handling here, so query or
        /// parse errors propagate to the caller.
        /// </summary>
        private static void ValidatePatch(StorageItem? package, HostModel Host, ConsolePGSQLEngine? pgEngine, HostValidateLevel validateLevel)
        {
            if (package == null) return;

            List<object[]>? products = pgEngine.GetProductForHost(Host.AgentId, package.TargetProductCode);
            if (products != null && products.Count > 0)
            {
                bool found = false;
                foreach (object[] p in products)
                {
                    Guid productUprgadeCode = new Guid(CommonFunc.DBString(p[0]));
                    if (productUprgadeCode.Equals(package.UpgradeCode))
                    {
                        found = true;
                        VersionInfo productVersion = new VersionInfo(CommonFunc.DBString(p[1]));
                        if (package.Version != null && productVersion.Version != null)
                        {
                            var productVer = productVersion.Version;
                            productVer = new Version(productVer.Major, productVer.Minor, Math.Max(productVer.Build, 0), 0);
                            var updateVer = package.Version.Version;
                            updateVer = new Version(updateVer.Major, updateVer.Minor, Math.Max(updateVer.Build, 0), 0);
                            if (productVer <= updateVer)
                            {
                                if (pgEngine.GetPatchForProductForHost(Host.AgentId, package.TargetProductCode, package.PatchCode))
                                {
                                    Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Исправление " + package.Name + " уже установлено", validateLevel));
                                }
                            }
                            else if (productVer > updateVer)
                            {
                                Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, $"Исправление не подходит для установленной версии продукта.\nВерсия продукта ({productVer}) больше версии исправления ({updateVer})", validateLevel));
                            }
                        }

                        // The target-version check runs independently of the one above, so one row
                        // can add two messages. Example: installed 5.1.0 against target 5.2.0
                        // reports that the product version is lower than the patch's target.
                        if (package.TargetVersion != null && productVersion.Version != null)
                        {
                            var productVer = productVersion.Version;
                            productVer = new Version(productVer.Major, productVer.Minor, Math.Max(productVer.Build, 0), 0);
                            var targetVersion = package.TargetVersion.Version;
                            targetVersion = new Version(targetVersion.Major, targetVersion.Minor, Math.Max(targetVersion.Build, 0), 0);
                            if (productVer < targetVersion)
                            {
                                Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, $"Исправление не подходит для установленной версии продукта.\nВерсия продукта ({productVer}) меньше целевой версии исправления ({targetVersion})", validateLevel));
                            }
                        }
                    }
                }

                // Rows existed but none carried the package's upgrade code, so the product is
                // reported as missing, the same as when there are no rows.
                if (!found)
                    Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Продукт для этого исправления не установлен", validateLevel));
            }
            else
            {
                Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Продукт для этого исправления не установлен", validateLevel));
            }
        }

        /// <summary>
        /// Bulk patch check. It adds the bitness check that `ValidatePatch` lacks, then makes one
        /// query with the array of host ids, the target product code and the patch code. The
        /// returned `Count` replaces the per-host `GetPatchForProductForHost` call.
        /// </summary>
        private static void ValidatePatchList(StorageItem? package, TaskModel job, ConsolePGSQLEngine? pgEngine, HostValidateLevel validateLevel)
        {
            if (package == null) return;

            foreach (var Host in job.HostList.Data.Values)
            {
                if (!Host.Is64bitOS && package.IsX64)
                {
                    Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Нельзя установить 64-разрядный пакет на 32-разрядную ОС", HostValidateLevel.Error));
                }
            }

            List<HostProductInfo> installedProductWithPackages = new List<HostProductInfo>();
            List<object[]>? hosts = pgEngine.GetHostsForPatchForProduct(job.HostList.Data.Select(h => h.Value.HostId).ToArray(), package.TargetProductCode, package.PatchCode);
            if (hosts != null)
            {
                foreach (object[] p in hosts)
                {
                    installedProductWithPackages.Add(new HostProductInfo()
                    {
                        HostId = CommonFunc.DBInt(p[0]),
                        PackageCode = new Guid(CommonFunc.DBString(p[1])),
                        InstalledVersion = new VersionInfo(CommonFunc.DBString(p[2])),
                        UpgradeCode = new Guid(CommonFunc.DBString(p[3])),
                        Count = CommonFunc.DBInt(p[4])
                    });
                }
            }

            foreach (var Host in job.HostList.Data.Values)
            {
                // A match needs both the host id and the package's upgrade code. Rows for other
                // upgrade codes are ignored.
                HostProductInfo found = installedProductWithPackages.Find(i => i.HostId == Host.HostId && i.UpgradeCode.Equals(package.UpgradeCode));
                if (found == null)
                {
                    // Unlike the other checks, this one also sets `ValidateMessage` on the host.
                    Host.ValidateMessage = "Продукт для этого исправления не установлен";
                    Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Продукт для этого исправления не установлен", validateLevel));
                }
                else
                {
                    if (package.Version != null && found.InstalledVersion.Version != null)
                    {
                        // Same normalization as in `ValidatePatch`: revision dropped and a missing
                        // Build treated as 0 before comparing.
                        var productVer = found.InstalledVersion.Version;
                        productVer = new Version(productVer.Major, productVer.Minor, Math.Max(productVer.Build, 0), 0);
                        var updateVer = package.Version.Version;
                        updateVer = new Version(updateVer.Major, updateVer.Minor, Math.Max(updateVer.Build, 0), 0);
                        if (productVer <= updateVer)
                        {
                            if (found.Count > 0)
                            {
                                Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Исправление " + package.Name + " уже установлено", validateLevel));
                            }
                        }
                        else if (productVer > updateVer)
                        {
                            Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, $"Исправление не подходит для установленной версии продукта.\nВерсия продукта ({productVer}) больше версии исправления ({updateVer})", validateLevel));
                        }
                    }

                    if (package.TargetVersion != null && found.InstalledVersion.Version != null)
                    {
                        var productVer = found.InstalledVersion.Version;
                        productVer = new Version(productVer.Major, productVer.Minor, Math.Max(productVer.Build, 0), 0);
                        var targetVersion = package.TargetVersion.Version;
                        targetVersion = new Version(targetVersion.Major, targetVersion.Minor, Math.Max(targetVersion.Build, 0), 0);
                        if (productVer < targetVersion)
                        {
                            Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, $"Исправление не подходит для установленной версии продукта.\nВерсия продукта ({productVer}) меньше целевой версии исправления ({targetVersion})", validateLevel));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks only that at least one row exists for the host. Version and bitness are not
        /// examined here.
        /// </summary>
        private static void ValidateUpgradeOrUninstall(StorageItem? package, HostModel Host, ConsolePGSQLEngine? pgEngine, bool unix, HostValidateLevel validateLevel)
        {
            if (package == null) return;

            List<object[]>? products;
            if (!unix)
                products = pgEngine.GetProductForHost(Host.AgentId, package.ProductCode);
            else
                products = pgEngine.GetProductForHost(Host.AgentId, package.Name);
            if (products == null || products.Count == 0)
            {
                Host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Выбранный продукт не установлен", validateLevel));
            }
        }

        /// <summary>
        /// Bulk presence check: bitness is checked for each host, then one query lists the hosts
        /// that have the product.
        /// </summary>
        private static void ValidateUninstallOrUpgradeList(StorageItem? package, TaskModel job, ConsolePGSQLEngine? pgEngine, bool unix, HostValidateLevel validateLevel)
        {
            if (package == null) return;
                      
            foreach (var host in job.HostList.Data.Values)
            {
                if (!host.Is64bitOS && package.IsX64)
                {
                    host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Нельзя установить 64-разрядный пакет на 32-разрядную ОС", HostValidateLevel.Error));
                }
            }

            var hostIDs = string.Empty;
            // The threshold here is strict, so exactly 100 hosts already pass an empty id string,
            // unlike the `<= 100` in `ValidateInstallList`.
            if (job.HostList.Data.Count() < 100)
            {
                hostIDs = job.HostList.GetHostIDs();
            }
            List<HostProductInfo> installedProductInfo = new List<HostProductInfo>();
            List<object[]>? products = null;
            if (!unix)
            {
                products = pgEngine.GetHostsForProduct(hostIDs, package.ProductCode);
            }
            else
            {
                products = pgEngine.GetHostsForProduct(hostIDs, package.Name);
            }
            if (products != null)
            {
                foreach (object[] p in products)
                {
                    // Only the host id column is read from these rows.
                    installedProductInfo.Add(new HostProductInfo()
                    {
                        HostId = CommonFunc.DBInt(p[0])                       
                    });
                }
            }
            // With no rows every host is marked as lacking the product. Otherwise only hosts with
            // no matching row are marked.
            if (products == null || products.Count == 0)
            {
                foreach (var host in job.HostList.Data.Values)
                {
                    host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Выбранный продукт не установлен", validateLevel));
                }
            }
            else
            {
                foreach (var host in job.HostList.Data.Values)
                {
                    HostProductInfo found = installedProductInfo.Where(i => i.HostId == host.HostId).FirstOrDefault();
                    if (found == null)
                    {
                        host.ValidateErrorMessages.Add(new HostValidateMessage(HostValidateGroup.Command, "Выбранный продукт не установлен", validateLevel));
                    }
                }
            }
        }
    }
}
