/*
 * Runs Windows Installer jobs and custom uninstalls for an agent task. Each public Install
 * overload turns a command parameter into an MSI property string and hands it to InstallThread;
 * native uninstalls go to QuietCustomUninstall instead. Both workers create a Unicode log file in
 * the temp folder, note any pending system restart, refuse to start while the Windows Installer
 * execute mutex exists, run optional scripts before and after the job, and return the log path
 * wrapped in §LF§ markers. InstallThread also registers an event-log waiter and a timer whose
 * callback, OnAfterInstallTimer, refreshes and reports the installed-products list when no
 * event-log notification arrived.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Collectors.Windows;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Proto;
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.Text;
using System.Threading;
using WixToolset.Dtf.WindowsInstaller;
using WixToolset.Dtf.WindowsInstaller.Package;
using Installer = WixToolset.Dtf.WindowsInstaller.Installer;

namespace Welletec.GARVANEX.DCTX.Executers.Windows
{
    public partial class MsiExecuter
    {
        #region Events

        public event EventHandler TaskCompleteNotify;

        #endregion

        /// <summary>
        /// Keeps the task id, which MessageRecordHandler puts into every progress event, and builds
        /// the logger used for the log-file announcements and the timer callback.
        /// </summary>
        public MsiExecuter(int taskId, IRootContext client, GetInstallService installService, PID monitor, ILoggerFactory loggerFactory)
        {
            TaskId = taskId;
            _context = client;
            _logger = loggerFactory.CreateLogger<MsiExecuter>();
            _monitor = monitor;
        }

        private int TaskId;
        private PID _monitor;

        private ILogger<MsiExecuter> _logger;

        private ILoggerFactory _loggerFactory;
        private IRootContext _context;

        /// <summary>
        /// Time of the last progress event. It starts at construction, so the first progress report
        /// can come no sooner than three minutes after the object is created.
        /// </summary>
        private DateTime MessageTime = DateTime.Now;

        /// <summary>
        /// Read through the static service on every access, so OnAfterInstallTimer sees the monitor
        /// host and agent id current at the moment it runs.
        /// </summary>
        private AgentSettingsStorage _agentSettings => AgentSettingsService.AgentSettings;

        private GetInstallService _installService => DCTXCommon.GetInstallService;


        /// <summary>
        /// Writes the same whitelist entry into both the 32-bit and 64-bit registry views, so the
        /// entry exists in each view.
        /// </summary>
        public void AddProductToWhiteList(string ProductCode)
        {
            SetWhiteList(ProductCode, RegistryView.Registry32);
            SetWhiteList(ProductCode, RegistryView.Registry64);
        }

        private void SetWhiteList(string ProductCode, RegistryView rw)
        {
            // Creates the Installer policy key if it is absent and sets SecureRepairPolicy to 2 as
            // a DWORD. It then adds the upper-cased product code, with an empty string value,
            // under SecureRepairWhitelist. Any failure, including a null product code or missing
            // rights to HKLM, is only printed to the console, so the install goes on without the
            // entry.
            try
            {
                var rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, rw);

                var rkGARVANEXSoft = rk.CreateSubKey(@"SOFTWARE\Policies\Microsoft\Windows\Installer", permissionCheck: RegistryKeyPermissionCheck.ReadWriteSubTree);
                rkGARVANEXSoft.SetValue("SecureRepairPolicy", 2/*dword*/);
                var rkSecureRepairWhitelist = rkGARVANEXSoft.CreateSubKey("SecureRepairWhitelist", RegistryKeyPermissionCheck.ReadWriteSubTree);
                rkSecureRepairWhitelist.SetValue(ProductCode.ToUpper() ?? "", @"");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps a restart source to a Russian user message. NoRestart, or any value not listed,
        /// falls through the switch and returns an empty string.
        /// </summary>
        public string GetRestartPendingMessage(PendingRestartSource Reason)
        {
            string Message = "";
            switch (Reason)
            {
                case PendingRestartSource.ComponentBasedServicing:
                    Message = "Не закончена установка базовых сервисов.";
                    break;
                case PendingRestartSource.PendingFileRenameOperations:
                    Message = "Не закончено обновление занятых файлов.";
                    break;
                case PendingRestartSource.RenameComputer:
                    Message = "Не закончено переименование компьютера.";
                    break;
                case PendingRestartSource.SystemCenterConfigurationManager:
                    Message = "Не закончена операция Microsoft System Center.";
                    break;
                case PendingRestartSource.WindowsUpdate:
                    Message = "Не закончены операции WindowsUpdate.";
                    break;
            }
            return Message;
        }

        /// <summary>
        /// Runs four checks in a fixed order and returns the first hit: the Windows Update
        /// RebootRequired key, a configured computer name that differs from the active one, the
        /// Component Based Servicing RebootPending key, and the Configuration Manager client's WMI
        /// method. A hit in an earlier check hides the later ones.
        /// </summary>
        public PendingRestartSource GetRestartPending()
        {
            try
            {
                RegistryKey rk;

                // Проверка 1
                rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
                var rkRebootWU = rk.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired");
                if (rkRebootWU != null)
                    return PendingRestartSource.WindowsUpdate;

                // Проверка 2
                rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
                var rkActiveComputerName = rk.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\ComputerName\ActiveComputerName");
                var rkComputerName = rk.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\ComputerName\ComputerName");
                // Both names default to empty when the value is missing. A rename that waits for a
                // restart leaves the configured name different from the active one.
                var ComputerName = rkComputerName.GetValue("ComputerName", "").ToString();
                var ActiveComputerName = rkActiveComputerName.GetValue("ComputerName", "").ToString();
                if (!ComputerName.Equals(ActiveComputerName))
                    return PendingRestartSource.RenameComputer;

                // Проверка 3
                rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
                var rkRebootCBS = rk.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\RebootPending");
                if (rkRebootCBS != null)
                    return PendingRestartSource.ComponentBasedServicing;

                // Проверка 4
                ConnectionOptions connOptions = new ConnectionOptions();
                var managementScope = new ManagementScope(@"\\.\ROOT\ccm\ClientSDK", connOptions);
                var managementPath = managementScope.Path;
                var managementPathPath = managementPath.Path;
                var managementClass = new ManagementClass(managementPathPath, "CCM_ClientUtilities", null);
                var methodResult = managementClass.InvokeMethod("DetermineIfRebootPending", null, null);
                // Either a normal or a hard pending reboot reported by the client maps to the same
                // SystemCenterConfigurationManager result.
                if ((bool)methodResult["RebootPending"])
                    return PendingRestartSource.SystemCenterConfigurationManager;
                if ((bool)methodResult["IsHardRebootPending"])
                    return PendingRestartSource.SystemCenterConfigurationManager;
            }
            catch { }
            return PendingRestartSource.NoRestart;
        }

        /// <summary>
        /// Builds the MSI command line. Example: a ScenarioFilePath ending in .MST plus Arguments
        /// X=1 give REBOOT=R ALLUSERS=1 TRANSFORMS="&lt;path&gt;" X=1. A scenario path with any
        /// extension other than .scn or .mst adds nothing, and REBOOT=R tells Windows Installer not
        /// to restart on its own.
        /// </summary>
        public string Install(WinInstallProductParameter Command, ILogger _logger = null)
        {
            string autocfgCommad = "REBOOT=R ALLUSERS=1";

            if (!string.IsNullOrEmpty(Command.ScenarioFilePath))
            {
                if (Path.GetExtension(Command.ScenarioFilePath).Equals(".scn", StringComparison.InvariantCultureIgnoreCase))
                    autocfgCommad += " AUTOCFGFILE=\"" + Command.ScenarioFilePath + "\"";

                if (Path.GetExtension(Command.ScenarioFilePath).Equals(".mst", StringComparison.InvariantCultureIgnoreCase))
                    autocfgCommad += " TRANSFORMS=\"" + Command.ScenarioFilePath + "\"";
            }

            if (!string.IsNullOrEmpty(Command.Arguments))
            {
                autocfgCommad += " " + Command.Arguments;
            }


            // An already installed product is refused with a WarningException before any log file
            // is created. The GUID is formatted with braces, the form Windows Installer uses for
            // product codes.
            if (Command.ProductCode != null)
            {
                var pi = new ProductInstallation(Command.ProductCode.Value.ToString("B"));
                if (pi.IsInstalled)
                    throw new WarningException($"Уже установлен продукт {pi.ProductName} {pi.ProductVersion}");
            }

            return InstallThread(Command.PackageFilePath, Command.BeforeScriptParameter, Command.AfterScriptParameter, autocfgCommad);
        }

        public string Install(WinUninstallProductParameter Command, int TaskId, ILoggerFactory loggerFactory)
        {
            // Native uninstalls look up the product's quiet uninstall string and run it as an
            // executable. Every other installer kind goes through Windows Installer.
            if (Command.Installer == WinUninstallProductParameter.Types.Installer.Native)
            {
                var uniData = c_INSTALLED_PRODUCTS.GetCustomInstalledProduct(loggerFactory, Command);

                if (uniData == null)
                    throw new Exception($"Не найдена инструкция автономного удаления продукта {Command.ProductName} {Command.ProductVersion}");

                return QuietCustomUninstall(uniData.QuietUninstallString
                    , TaskId
                    , Command.BeforeScriptParameter, Command.AfterScriptParameter);
            }
            else
            {
                // Uses the locally cached package of the installed product as the database, so the
                // original media is not needed. REMOVE=ALL removes every feature, and a product
                // that is not installed raises a WarningException.
                var pi = new ProductInstallation(Command.ProductCode.ToString("B"));
                if (!pi.IsInstalled)
                    throw new WarningException($"Не установлен продукт {pi.ProductName} {pi.ProductVersion}");

                return InstallThread(pi.LocalPackage
                    , Command.BeforeScriptParameter, Command.AfterScriptParameter
                    , "REBOOT=R REMOVE=ALL MUNINSTALLMODE=1");
            }
        }

        public string QuietCustomUninstall(string UninstallString, int TaskId, RunScriptParameter ScriptInfoBefore, RunScriptParameter ScriptInfoAfter)
        {
            string uninstallString = UninstallString.TrimUndue();
            string uninstallParameters = "";
            string splitter = ".exe\" ";
            int iParam = uninstallString.LastIndexOf(splitter);

            if (iParam == -1)
            {
                splitter = ".exe ";
                iParam = uninstallString.LastIndexOf(splitter);
            }

            if (iParam > 0)
            {
                uninstallParameters = uninstallString.Substring(iParam + splitter.Length).TrimUndue();
                uninstallString = uninstallString.Substring(0, iParam + splitter.Length).TrimUndue();
            }

            // Strips surrounding double quotes and then single quotes, so a quoted path with no
            // arguments also ends up as a plain file path for File.Exists.
            uninstallString = uninstallString.Trim('\"');
            uninstallString = uninstallString.Trim('\'');

            string Base = Path.GetTempPath();
            string Name = Path.GetFileNameWithoutExtension(uninstallString);
            if (string.IsNullOrEmpty(Base)) throw new CriticalException($"Не удается получить имя Log-файла: QuietCustomUninstall.GetTempPath вернул null");
            if (string.IsNullOrEmpty(Name)) throw new CriticalException($"Не удается получить имя Log-файла: QuietCustomUninstall.GetFileNameWithoutExtension({uninstallString}) вернул null");

            // The log name is the temp folder plus the executable name, a timestamp suffix taken
            // from local time, and _uninstall.log. WriteAllText creates the file empty so that the
            // later appends start from a blank log.
            string LogFilePath = Path.Combine(Base, Name) + DateTime.Now.ToString("-yyyy-dd-MM-HH-mm-ss") + "_uninstall.log";
            File.WriteAllText(LogFilePath, "");
            _logger?.LogInfo("Выполняется удаление ПО, установленного кастомным инсталлятором. Лог-файл : " + LogFilePath);

            // A missing executable is written to the log and thrown as CriticalException before
            // any script runs.
            if (!File.Exists(uninstallString))
            {
                File.AppendAllLines(LogFilePath, new string[] { "Не найден файл:  " + uninstallString }, Encoding.Unicode);
                throw new CriticalException($"Невозможно выполнить удаление ПО, не найден файл {uninstallString}");
            }

            // A pending restart is only noted in the log; it does not stop the uninstall.
            PendingRestartSource pendingRestart = GetRestartPending();
            if (pendingRestart != PendingRestartSource.NoRestart)
            {
                File.AppendAllLines(LogFilePath, new string[] { "Внимание, обнаружена отложенная перезагрузка системы. Причина: " + GetRestartPendingMessage(pendingRestart), "".PadRight(30, '-') }, Encoding.Unicode);
            }

            // Windows Installer holds the global _MSIExecute mutex while an installation runs. If
            // OpenExisting succeeds, the mutex exists and the operation is refused. When the mutex
            // does not exist, OpenExisting throws and the empty catch leaves mutStatus false. The
            // handle is only opened and closed, never waited on.
            bool mutStatus = false;
            try
            {
                using (Mutex.OpenExisting("Global\\_MSIExecute"))
                {
                    mutStatus = true;
                }
            }
            catch { }
            if (mutStatus)
            {
                File.AppendAllLines(LogFilePath, new string[] { "В данный момент установка/удаление невозможны, запущен еще один процесс установки." }, Encoding.Unicode);
                throw new CriticalException("В данный момент установка/удаление невозможны, запущен еще один процесс установки.");
            }

            // The before-script output is appended between dashed rules. A failure writes the
            // message, closes the rule and aborts with CriticalException, so the uninstaller never
            // starts.
            if (!string.IsNullOrEmpty(ScriptInfoBefore.ScriptName))
            {
                //Пишем в лог-файл информацию о выполняемом скрипте
                File.AppendAllLines(LogFilePath, new string[] { "Выполнение скрипта " + ScriptInfoBefore.ScriptName, "".PadLeft(100, '-') }, Encoding.Unicode);

                try
                {
                    File.AppendAllText(LogFilePath, WindowsScriptExecuter.Execute(ScriptInfoBefore), Encoding.Unicode);
                }
                catch (Exception ex)
                {
                    File.AppendAllLines(LogFilePath, new string[] { "Ошибка при запуске скрипта, выполняемого до установки программы: " + ex.Message }, Encoding.Unicode);
                    File.AppendAllLines(LogFilePath, new string[] { "".PadLeft(100, '-') }, Encoding.Unicode);
                    throw new CriticalException("Ошибка при запуске скрипта, выполняемого до установки программы: " + ex.Message);
                }

                File.AppendAllLines(LogFilePath, new string[] { "".PadLeft(100, '-') }, Encoding.Unicode);
            }

            // Starts the uninstaller with the split parameters and the task id. The after-script
            // runs only once RunExe returns and the five-second pause has passed.
            new WinExeExecuter().RunExe(uninstallString, uninstallParameters, TaskId);

            Thread.Sleep(5000);

            // Handles the after-script the same way as the before-script. A failure here throws
            // even though the uninstall has already run.
            if (!string.IsNullOrEmpty(ScriptInfoAfter.ScriptName))
            {
                //Пишем в лог-файл информацию о выполняемом скрипте
                File.AppendAllLines(LogFilePath, new string[] { "Выполнение скрипта " + ScriptInfoAfter.ScriptName, "".PadLeft(100, '-') }, Encoding.Unicode);

                try
                {
                    File.AppendAllText(LogFilePath, WindowsScriptExecuter.Execute(ScriptInfoAfter), Encoding.Unicode);
                }
                catch (Exception ex)
                {
                    File.AppendAllLines(LogFilePath, new string[] { "Ошибка при запуске скрипта, выполняемого после установки программы: " + ex.Message }, Encoding.Unicode);
                    File.AppendAllLines(LogFilePath, new string[] { "".PadLeft(100, '-') }, Encoding.Unicode);
                    throw new CriticalException("Ошибка при запуске скрипта, выполняемого после установки программы: " + ex.Message);
                }

                File.AppendAllLines(LogFilePath, new string[] { "".PadLeft(100, '-') }, Encoding.Unicode);
            }

            // Returns the same §LF§ marker form that InstallThread returns and embeds in its
            // exceptions.
            return $"§LF§{LogFilePath}§LF§";
        }

        public string Install(WinReinstallProductParameter Command)
        {
            // Fixed reinstall arguments are used on the given package; its extension decides
            // whether InstallThread installs it or applies it as a patch.
            return InstallThread(Command.PackageFilePath
                        , Command.BeforeScriptParameter, Command.AfterScriptParameter
                        , "REBOOT=R REINSTALL=ALL REINSTALLMODE=vomus");
        }

        public string Install(WinInstallPatchParameter Command)
        {
            // The patch path takes the .msp branch of InstallThread. An .msi path here would
            // instead run InstallProduct with these same arguments.
            return InstallThread(Command.HotfixFilePath
                        , Command.BeforeScriptParameter, Command.AfterScriptParameter
                        , "REBOOT=R REINSTALLMODE=omus");
        }

        public string Install(WinReconfigureProductParameter Command)
        {
            // At least one feature list must be non-empty; with both empty the call ends in
            // CriticalException before any product check.
            if (Command.ADDLOCAL.Count > 0 || Command.REMOVE.Count > 0)
            {
                string reconfigParam = "REBOOT=R ";
                if (Command.ADDLOCAL.Count > 0)
                {
                    string ADDLOCAL = "";
                    // Each feature name is prefixed with a comma, and Substring(1) drops the first
                    // one. Example: ADDLOCAL [F1, F2] and REMOVE [F3] give REBOOT=R ADDLOCAL=F1,F2
                    // REMOVE=F3.
                    Command.ADDLOCAL.ForEach(s => ADDLOCAL = ADDLOCAL + "," + s);
                    reconfigParam += "ADDLOCAL=" + ADDLOCAL.Substring(1) + " ";
                }
                if (Command.REMOVE.Count > 0)
                {
                    string REMOVE = "";
                    Command.REMOVE.ForEach(s => REMOVE = REMOVE + "," + s);
                    reconfigParam += "REMOVE=" + REMOVE.Substring(1);
                }

                // The installed check runs only after the argument string is built. A product that
                // is not installed aborts with CriticalException; otherwise its cached local
                // package becomes the database.
                var pi = new ProductInstallation(Command.ProductCode.ToString("B"));
                if (!pi.IsInstalled)
                    throw new CriticalException("Попытка изменить неустановленный продукт.");

                return InstallThread(pi.LocalPackage, Command.BeforeScriptParameter, Command.AfterScriptParameter, reconfigParam);
            }
            else
            {
                throw new CriticalException("Не задан список добавляемых и/или удаляемых компонентов");
            }
        }

        /// <summary>
        /// Shared between InstallThread and the timer callback. Each InstallThread call overwrites
        /// both, so OnAfterInstallTimer checks only the waiter from the latest call.
        /// </summary>
        private int waitIndex { get; set; }
        private SimpleTimer AfterInstallTimer { get; set; }

        private string InstallThread(string Database, RunScriptParameter ScriptInfoBefore, RunScriptParameter ScriptInfoAfter, string Args = "")
        {
            if (string.IsNullOrEmpty(Database)) throw new CriticalException("Передан пустой параметр: Путь к файлу установки");
            string Base = Path.GetTempPath();
            string Name = Path.GetFileNameWithoutExtension(Database);
            if (string.IsNullOrEmpty(Base)) throw new CriticalException("Не удается получить имя Log-файла: Welletec.GARVANEX.DCTX.InstallThread.GetTempPath вернул null" + "\r\n" + Database + " " + Args);
            if (string.IsNullOrEmpty(Name)) throw new CriticalException($"Не удается получить имя Log-файла: Welletec.GARVANEX.DCTX.InstallExecuter.InstallThread.GetFileNameWithoutExtension({Database}) вернул null" + "\r\n" + Database + " " + Args);
            // The log name is the temp folder plus the package name without extension, a
            // -yyyy-dd-MM-HH-mm-ss suffix from local time, and _install.log.
            string LogFilePath = Path.Combine(Base, Name) + DateTime.Now.ToString("-yyyy-dd-MM-HH-mm-ss") + "_install.log";
            File.WriteAllText(LogFilePath, "");
            _logger?.LogInfo("Запущен процесс установки. Лог-файл : " + LogFilePath);

            // A missing package is logged and raises CriticalException before the restart, mutex
            // and script steps run.
            if (!File.Exists(Database))
            {
                File.AppendAllLines(LogFilePath, new string[] { "Не найден или недоступен файл:  " + Database }, Encoding.Unicode);
                throw new CriticalException($"Установка невозможна, не найден или недоступен файл {Database}");
            }

            // A pending restart found before the install is only logged. After the install it is
            // checked again and then does change the outcome.
            PendingRestartSource pendingRestart = GetRestartPending();
            if (pendingRestart != PendingRestartSource.NoRestart)
            {
                File.AppendAllLines(LogFilePath, new string[] { "Внимание, обнаружена отложенная перезагрузка системы. Причина: " + GetRestartPendingMessage(pendingRestart), "".PadRight(30, '-') }, Encoding.Unicode);
            }

            // Same mutex probe as in QuietCustomUninstall: if the Windows Installer execute mutex
            // can be opened, another installation is running and this one is refused.
            bool mutStatus = false;
            try
            {
                using (Mutex.OpenExisting("Global\\_MSIExecute"))
                {
                    mutStatus = true;
                }
            }
            catch { }
            if (mutStatus)
            {
                File.AppendAllLines(LogFilePath, new string[] { "В данный момент установка невозможна, запущен еще один процесс установки." }, Encoding.Unicode);
                throw new CriticalException("В данный момент установка невозможна, запущен еще один процесс установки.");
            }

            // Before-script output goes into the log between dashed rules. A failure aborts with
            // CriticalException before the installer is touched.
            if (!string.IsNullOrEmpty(ScriptInfoBefore.ScriptName))
            {
                //Пишем в лог-файл информацию о выполняемом скрипте
                File.AppendAllLines(LogFilePath, new string[] { "Выполнение скрипта " + ScriptInfoBefore.ScriptName, "".PadLeft(100, '-') }, Encoding.Unicode);

                try
                {
                    File.AppendAllText(LogFilePath, WindowsScriptExecuter.Execute(ScriptInfoBefore), Encoding.Unicode);
                }
                catch (Exception ex)
                {
                    File.AppendAllLines(LogFilePath, new string[] { "Ошибка при запуске скрипта, выполняемого до установки программы: " + ex.Message }, Encoding.Unicode);
                    File.AppendAllLines(LogFilePath, new string[] { "".PadLeft(100, '-') }, Encoding.Unicode);
                    throw new CriticalException("Ошибка при запуске скрипта, выполняемого до установки программы: " + ex.Message);
                }

                File.AppendAllLines(LogFilePath, new string[] { "".PadLeft(100, '-') }, Encoding.Unicode);
            }

            // err holds a non-restart installer failure so that CriticalException is raised only
            // after the finally blocks restore the installer settings. RebootRequired records exit
            // codes 3010 and 1641, which Windows Installer returns for success when a restart is
            // required or has been started.
            Exception err = null;
            bool RebootRequired = false;

            // Verbose logging with a property dump appends to the same file, so the header and the
            // before-script lines written above are kept. The internal UI is silenced, and
            // action-start messages are routed to MessageRecordHandler.
            Installer.EnableLog(InstallLogModes.Verbose | InstallLogModes.PropertyDump, LogFilePath, true, false);
            Installer.SetInternalUI(InstallUIOptions.Silent);
            Installer.SetExternalUI(MessageRecordHandler, InstallLogModes.ActionStart);

            // Only the ".msi" and ".msp" branches call the installer; the extension test ignores
            // case, and any other extension skips both and the method
            // still runs the after-script, waits and returns the log marker as if it had
            // succeeded.
            if (Path.GetExtension(Database).Equals(".msi", StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    #region whitelist
                    // Reads ProductCode from the package, opened read-only, and whitelists it
                    // before installing. An InstallerException while opening the package is
                    // handled the same way as an install failure.
                    using (var package = new InstallPackage(Database, DatabaseOpenMode.ReadOnly))
                    {
                        AddProductToWhiteList(package.Property["ProductCode"]);
                        package.Close();
                    }
                    #endregion whitelist

                    Installer.InstallProduct(Database, Args);
                }
                catch (InstallerException iex)
                {
                    // Only these two codes count as success with a restart; every other installer
                    // error is kept in err and reported after the finally block.
                    if (iex.ErrorCode == 3010 || iex.ErrorCode == 1641)
                        RebootRequired = true;
                    else
                        err = iex;
                }
                finally
                {
                    // Turns installer logging off and restores the default UI, so that later
                    // Windows Installer calls in the process do not write into this log.
                    Installer.EnableLog(InstallLogModes.None, null);
                    Installer.SetInternalUI(InstallUIOptions.Default);
                }
            }

            if (Path.GetExtension(Database).Equals(".msp", StringComparison.InvariantCultureIgnoreCase))
            {
                try
                {
                    // Applies the patch with the same argument string; its errors are sorted into
                    // restart or failure the same way as in the .msi branch.
                    Installer.ApplyPatch(Database, Args);
                }
                catch (InstallerException iex)
                {
                    if (iex.ErrorCode == 3010 || iex.ErrorCode == 1641)
                        RebootRequired = true;
                    else
                        err = iex;
                }
                finally
                {
                    Installer.EnableLog(InstallLogModes.None, null);
                    Installer.SetInternalUI(InstallUIOptions.Default);
                }
            }

            // The exception text carries the installer message, the package, the arguments and the
            // marked log path.
            if (err != null)
                throw new CriticalException($"{err.Message}\r\n{Database} {Args}\r\n\r\n{"§LF§"}{LogFilePath}{"§LF§"}");

            // Waits five seconds after a successful installer call before running the
            // after-script.
            Thread.Sleep(5000);

            // After-script handling mirrors the before-script. A failure here throws even though
            // the product is already installed.
            if (!string.IsNullOrEmpty(ScriptInfoAfter.ScriptName))
            {
                //Пишем в лог-файл информацию о выполняемом скрипте
                File.AppendAllLines(LogFilePath, new string[] { "Выполнение скрипта " + ScriptInfoAfter.ScriptName, "".PadLeft(100, '-') }, Encoding.Unicode);

                try
                {
                    File.AppendAllText(LogFilePath, WindowsScriptExecuter.Execute(ScriptInfoAfter), Encoding.Unicode);
                }
                catch (Exception ex)
                {
                    File.AppendAllLines(LogFilePath, new string[] { "Ошибка при запуске скрипта, выполняемого после установки программы: " + ex.Message }, Encoding.Unicode);
                    File.AppendAllLines(LogFilePath, new string[] { "".PadLeft(100, '-') }, Encoding.Unicode);
                    throw new CriticalException("Ошибка при запуске скрипта, выполняемого после установки программы: " + ex.Message);
                }

                File.AppendAllLines(LogFilePath, new string[] { "".PadLeft(100, '-') }, Encoding.Unicode);
            }

            // Registers the package path with the event-log waiters and stores the index before
            // creating the timer, so OnAfterInstallTimer finds it when it fires.
            waitIndex = EventLogWaitors.AddWaitor(Database);
            AfterInstallTimer = new SimpleTimer("AfterInstallTimer", 300, () => OnAfterInstallTimer(), false);

            // A restart need from any source, whether the fresh pending check, the installer's own
            // flag or the caught exit codes, is reported as a WarningException that carries the
            // marked log path. In that case a successful install never returns normally.
            if (GetRestartPending() != PendingRestartSource.NoRestart || Installer.RebootRequired || RebootRequired)
                throw new WarningException($"Операция выполнена успешно. Требуется перезагрузка компьютера.\r\n\r\n{Database} {Args}\r\n\r\n{"§LF§"}{LogFilePath}{"§LF§"}");

            return $"§LF§{LogFilePath}§LF§";
        }

        /// <summary>
        /// Called for each action start. It sends a progress event with TaskId once at least three
        /// minutes have passed since the last one, and it always answers OK so the silent install
        /// goes on. Example: actions at 1 and 3.5 minutes after MessageTime produce one event, at
        /// 3.5, and MessageTime moves there.
        /// </summary>
        private MessageResult MessageRecordHandler(InstallMessage MessageType, Record MessageRecord, MessageButtons Buttons, MessageIcon Icons, MessageDefaultButton DefaultButton)
        {
            if ((DateTime.Now - MessageTime).TotalMinutes >= 3)
            {
                MessageTime = DateTime.Now;
                ProgressEvent.Invoke(new ProgressEventArgs(TaskId));
            }
            return MessageResult.OK;
        }

        /// <summary>
        /// Runs from the after-install timer. Because it is async void, the catch below is what
        /// keeps exceptions from leaving it; they are only logged.
        /// </summary>
        private async void OnAfterInstallTimer()
        {
            string step = "";
            // A waitIndex of 0 or below counts as unset, and only an error line is logged.
            if (waitIndex > 0)
            {
                try
                {
                    var contains = EventLogWaitors.Contains(waitIndex);
                    // A waiter that is still registered means no event-log notification came for
                    // this install, so the cache is rebuilt here. A missing waiter means the event
                    // was already handled, and only an info line is written.
                    if (contains.result)
                    {
                        CommonData.LogError($"🤔 OnAfterInstallTimer {contains.who ?? ""} waitIndex {waitIndex} => не получено сообщение от EventLog");
                        await DCTXCommon.UpdateInstalledProductsCacheAsync("Не удалось дождаться уведомления от системного журнала Windows (" + contains.who + ")", "OnAfterInstallTimer", true, waitIndex);
                        
                        // The product list is sent only when the rebuilt cache has at least one
                        // item. An empty cache counts as a failed collection and is logged
                        // instead.
                        if (DCTXCommon.InstalledProductsCache.Items.Count() > 0)
                        {
                            // The monitor address is built from the configured host plus port
                            // 7180. The request carries a fresh upper-case GUID, the product count
                            // and a 32-bit hash of the cache, with Difference false.
                            var mon = PID.FromAddress(_agentSettings.MonitorHost + ":7180", AgentSettingsService.CurrentMonitorDispatcher);
                            DCTXCommon.SenderContext.Send(mon, new INSTALLED_PRODUCTS_REQUEST()
                            {
                                AgentId = _agentSettings.AgentId,
                                RequestId = Guid.NewGuid().ToString("D").ToUpper(),
                                RequestAt = Timestamp.FromDateTime(default(DateTime).ToUniversalTime()),
                                InstalledProductsCount = DCTXCommon.InstalledProductsCache.Items.Count(),
                                Difference = false,
                                Hash = DCTXCommon.GetHashCodeProducts32(DCTXCommon.InstalledProductsCache)
                            });
                        }
                        else
                        {
                            CommonData.LogInfo("Информация об установленном ПО (после события установки/удаления/обновления) НЕ отправлена (не удалось собрать)");
                        }
                    }
                    else
                        _logger?.LogInfo($"OnAfterInstallTimer: не найден ожидатель {waitIndex} => событие EvenLog уже получено и обработано");
                }
                catch (Exception ex)
                {
                    _logger?.LogError("OnAfterInstallTimer error(step " + step + ") : " + ex.Message);
                }
            }
            else
            {
                _logger?.LogError("OnAfterInstallTimer: Не определен waitIndex");
            }
        }
    }
}
