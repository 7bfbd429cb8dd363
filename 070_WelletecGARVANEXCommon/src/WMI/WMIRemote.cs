/*
 * Runs programs on remote Windows machines through WMI and tracks them until they finish, and
 * checks whether an installer product is present there. GetScope connects a ManagementScope, first
 * with the given credentials and then, if that raises a ManagementException, without them. The
 * StartManagemetInvokeProcess variants call Win32_Process.Create and then wait, either by polling
 * Win32_Process until the process is gone or by subscribing to Win32_ProcessStopTrace, and derive
 * success from an exit code read from a file, from WMI or from the stop event. GetProductInstalled
 * first scans the Uninstall registry keys through StdRegProv and then falls back to polling
 * Win32_Product. Progress and results reach callers only through the five events.
 */
using System;
using System.Linq;
using System.IO;
using System.Resources;
using System.Diagnostics;
using System.Management;
using System.Security.Principal;
using System.DirectoryServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;


namespace Welletec.GARVANEX.Common.WMI
{
    /// <summary>
    /// Класс для удаленного управления по WMI
    /// </summary>
    public class WMIRemote
    {

        /// <summary>
        /// Every event passes its payload as the sender argument with EventArgs.Empty: message text
        /// for the message and product events, an int exit code for the exit-code event, and an
        /// empty string for completion and timeout.
        /// </summary>
        public event EventHandler WMIProcessMessageNotify;
        public event EventHandler WMIProcessCompleteNotify;
        public event EventHandler WMIProductFoundNotify;
        public event EventHandler WMIProcessExitCodeNotify;
        public event EventHandler WMIProcessTimeoutNotify;

        // Метод ожидания завершения процесса с проверкой каждые 3 секунды и таймаутом
        private async Task<bool> WaitForProcessComplete(ManagementScope scope, uint processId, int timeoutSec)
        {
            // The process is treated as finished as soon as this query returns no row for the PID.
            // The query runs about every 3 seconds, so completion is noticed up to about 3 seconds
            // late, and the method returns false after the timeoutSec limit.
            var query = $"SELECT * FROM Win32_Process WHERE ProcessId = {processId}";
            using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query)))
            {
                var stopwatch = Stopwatch.StartNew();
                while (stopwatch.ElapsedMilliseconds < timeoutSec * 1000)
                {
                    using (var collection = searcher.Get())
                    {
                        if (collection.Count == 0)
                        {
                            WMIProcessCompleteNotify?.Invoke("", EventArgs.Empty);
                            return true; // Процесс завершился
                        }
                    }
                    await Task.Delay(3000);    // Ждем 3 секунды
                }
            }
            WMIProcessTimeoutNotify?.Invoke("", EventArgs.Empty);
            return false; // Таймаут истек
        }


        public int? WaitForTerminationExitCode(ManagementScope scope, uint processId, int timeoutSec)
        {
            int? res = null;
            try
            {
                // Binds to the Win32_Process instance keyed by the PID and calls its
                // WaitForTermination method with timeoutSec. The returned object is unboxed as
                // uint and then cast to int. Any exception, including a failed unboxing, is
                // reported through WMIProcessMessageNotify and leaves the result null.
                var processPath = new ManagementPath($"Win32_Process.Handle='{processId}'");
                var processObject = new ManagementObject(scope, processPath, null);
                var result = processObject.InvokeMethod("WaitForTermination", new object[] { timeoutSec });
                res = (int)((uint)result);
                WMIProcessExitCodeNotify?.Invoke(res, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                WMIProcessMessageNotify?.Invoke(ex.Message, EventArgs.Empty);
            }
            return res;
        }

        public async Task<int?> WaitProcessExitCode(ManagementScope scope, uint processId, int timeoutSec)
        {
            int? exitCode = null;
            var completed = false;
            var stopwatch = Stopwatch.StartNew();
            // Returns one of three outcomes: the exit code when the process is gone and
            // GetExitCode succeeds, null when the process is gone but the call throws, and -1 when
            // the timeout expires first. Each pass waits 500 ms before querying, so even an
            // already finished process is detected only after that delay.
            while (stopwatch.ElapsedMilliseconds < timeoutSec * 1000)
            {
                await Task.Delay(500);
                // 1. Проверяем, существует ли процесс
                var processQuery = $"SELECT * FROM Win32_Process WHERE ProcessId = {processId}";
                var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(processQuery));
                bool processExists = false;
                // Only whether any row exists matters, so the loop stops at the first one.
                foreach (ManagementObject _ in searcher.Get())
                {
                    processExists = true;
                    break;
                }
                if (!processExists)
                {
                    // Процесс уже завершён
                    completed = true;
                    WMIProcessCompleteNotify?.Invoke("", EventArgs.Empty);
                    // 2. Получаем код завершения
                    try
                    {
                        var cimv2Path = new ManagementPath("Win32_Process");
                        var processClass = new ManagementClass(scope, cimv2Path, null);
                        var parameters = new object[] { processId };
                        var result = processClass.InvokeMethod("GetExitCode", parameters);
                        // Преобразуем результат
                        exitCode = (int)Convert.ToUInt32(result); // Преобразуем в uint, затем в int
                    }
                    catch (Exception) 
                    { 
                    }
                    break;
                }
            }
            // 3. Если процесс так и не завершился за таймаут
            if (!completed)
            {
                // A timeout is reported as -1. Callers that compare with 0 therefore read it as a
                // failed run, not as an unknown result.
                WMIProcessTimeoutNotify?.Invoke("", EventArgs.Empty);
                exitCode = -1;
            }
            return exitCode;
        }

        /// <summary>
        /// Polls for up to 2 seconds in 100 ms steps. The break leaves only the row loop, so
        /// polling continues until the 2 seconds pass and a later successful read overwrites
        /// exitCode. Exceptions are swallowed, and null is returned if no read succeeds.
        /// </summary>
        private async Task<int?> GetProcessExitCode(ManagementScope scope, uint processId)
        {
            int? exitCode = null;
            var stopwatch = Stopwatch.StartNew();
            while (stopwatch.ElapsedMilliseconds < 2000)
            {
                try
                {
                    using (var searcher = new ManagementObjectSearcher(scope,
                        new ObjectQuery($"SELECT ExitCode FROM Win32_Process WHERE ProcessId={processId}")))
                    {
                        foreach (ManagementObject process in searcher.Get())
                        {
                            if (process.Properties.Cast<PropertyData>().Any(p => p.Name == "ExitCode"))
                            {
                                // The cast unboxes the property value directly as int.
                                exitCode = (int)process["ExitCode"];
                                break;
                            }
                        }
                    }
                }
                catch (Exception) { }
                await Task.Delay(100);
            }
            return exitCode;
        }

        public async Task<bool?> StartManagemetInvokeProcess(ManagementScope scope, ManagementClass processClass, ManagementBaseObject inputArgs, int timeoutSec, string desc, string exitCodePath)
        {
            bool? success = null;
            // Returns true for exit code 0 and false for a nonzero code or a failed launch. It
            // returns null when the code could not be determined, or when the file path is used
            // and the wait timed out.
            ManagementBaseObject outParams = processClass.InvokeMethod("Create", inputArgs, null);
            uint returnValue = Convert.ToUInt32(outParams["ReturnValue"]);
            // Only return values 0 and 7 go on to read ProcessId and wait; any other value ends
            // the call with false.
            if (returnValue == 0 || returnValue == 7)
            {
                uint processId = Convert.ToUInt32(outParams["ProcessId"]);
                int exitCode = -1;
                WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" запущен. PID {processId}, ожидаем завершения...", EventArgs.Empty);
                // With a file path, the process is first awaited by polling, and the exit code is
                // then the text that file holds after the process has gone.
                if (!string.IsNullOrEmpty(exitCodePath))
                {
                    // Код завершения в файле
                    if (await WaitForProcessComplete(scope, processId, timeoutSec))
                    {
                        if (File.Exists(exitCodePath))
                        {
                            // The text after TrimUndue must parse as an Int32. "0" gives true and
                            // "3" gives false, while a missing file or text that does not parse
                            // leaves success null.
                            var strcode = File.ReadAllText(exitCodePath).TrimUndue();
                            if (!string.IsNullOrEmpty(strcode) && Int32.TryParse(strcode, out var code))
                            {
                                exitCode = code;
                                success = (exitCode == 0);
                                WMIProcessExitCodeNotify?.Invoke(exitCode, EventArgs.Empty);
                                WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" завершен. Код завершения: {exitCode}({(success == true ? "Успешно" : "Ошибка")})", EventArgs.Empty);
                            }
                        }
                        if (success == null)
                        {
                            WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" завершен. Код завершения определить не удалось", EventArgs.Empty);
                        }
                    }
                    else
                    {
                        WMIProcessMessageNotify?.Invoke($"Не удалось дождатьcя завешения процесса \"{desc}\" - таймаут", EventArgs.Empty);
                    }
                }
                else
                {
                    // Или код завершения определяем по wmi
                    int? exitc = await WaitProcessExitCode(scope, processId, timeoutSec);
                    // WaitProcessExitCode returns -1, not null, on timeout, so a timed-out wait
                    // reaches the else branch and yields false with code -1.
                    if (exitc == null)
                    {
                        WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" завершен. Код завершения определить не удалось", EventArgs.Empty);
                    }
                    else
                    {
                        success = (exitc == 0);
                        WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" завершен. Код завершения: {exitc}({(success == true ? "Успешно" : "Ошибка")})", EventArgs.Empty);
                    }
                }
            }
            else
            {
                success = false;
                WMIProcessMessageNotify?.Invoke($"Ошибка при запуске процесса \"{desc}\": Return code = {returnValue}", EventArgs.Empty);
            }
            return success;
        }

        // Функция для мониторинга жизненного цикла процесса (замена Process)
        public bool? StartManagemetInvokeProcessWithSubscribe(ManagementScope scope, ManagementClass processClass, ManagementBaseObject inputArgs, int timeoutSec, string desc)
        {
            bool? success = null;

            // Blocks the calling thread for up to timeoutSec. The lambda captures exitCode and
            // success and writes them on the watcher's event thread. The process existence check
            // runs only after watcher.Start, so a stop event cannot arrive unseen between the
            // check and the subscription.
            ManagementBaseObject outParams = processClass.InvokeMethod("Create", inputArgs, null);
            uint returnValue = Convert.ToUInt32(outParams["ReturnValue"]);
            if (returnValue == 0 || returnValue == 7)
            {
                uint processId = Convert.ToUInt32(outParams["ProcessId"]);
                WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" запущен. PID {processId}", EventArgs.Empty);
                int exitCode = -1;
                // 2. Подписка на termination события 
                var query = new WqlEventQuery($@"SELECT * FROM Win32_ProcessStopTrace
                                                 WHERE ProcessID = {processId}");
                var watcher = new ManagementEventWatcher(scope, query);
                // The handle is set from the event handler, or right after watcher.Start if the
                // process is already gone by then; the exit code then stays unknown.
                var waitHandle = new ManualResetEvent(false);

                watcher.EventArrived += (sender, eargs) =>
                {
                    // OnProcessTerminated always sets waitHandle, so WaitOne below is released
                    // once a stop event arrives, even if reading the event fails (exit code -1,
                    // success false).
                    exitCode = OnProcessTerminated(eargs, waitHandle);
                    success = (exitCode == 0);
                    if (success == true)
                        WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" успешно завершен", EventArgs.Empty);
                    else
                        WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" завершен с ошибкой", EventArgs.Empty);
                };
                try
                {
                    WMIProcessMessageNotify?.Invoke($"Ожидаем завершения процесса \"{desc}\"...", EventArgs.Empty);
                    watcher.Start();
                    using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery($"SELECT ProcessId FROM Win32_Process WHERE ProcessId = {processId}")))
                    using (var found = searcher.Get())
                    {
                        // If the process is already gone, the handle is released here without an
                        // event, so success stays null and exitCode stays -1 in the message below.
                        if (found.Count == 0)
                            waitHandle.Set();
                    }
                    // 3. Ждем завершения или таймаут
                    if (!waitHandle.WaitOne(TimeSpan.FromSeconds(timeoutSec)))
                    {
                        WMIProcessMessageNotify?.Invoke($"Время ожидания истекло - процесс \"{desc}\"не завершен", EventArgs.Empty);
                    }
                    else
                    {
                        WMIProcessMessageNotify?.Invoke($"Процесс \"{desc}\" завершен. ExitCode: {exitCode}", EventArgs.Empty);
                    }
                    watcher.Stop();

                }
                catch (Exception ex) {
                    WMIProcessMessageNotify?.Invoke($"Ошибка при попытке доступа к списку процессов: " + ex.Message, EventArgs.Empty);
                }
            }
            else
            {
                success = false;
                WMIProcessMessageNotify?.Invoke($"Ошибка при запуске процесса \"{desc}\": Return code = {returnValue}", EventArgs.Empty);
            }
            return success;
        }

        /// <summary>
        /// Reads ExitStatus from the stop-trace event and reports it through
        /// WMIProcessExitCodeNotify. When NewEvent is null or reading throws, it returns -1. The
        /// finally block sets the handle on every path so the waiting thread is always released.
        /// </summary>
        private int OnProcessTerminated(EventArrivedEventArgs e, ManualResetEvent waitHandle)
        {
            try
            {
                var terminatedProcess = e.NewEvent;

                if (terminatedProcess != null)
                {
                    var processId = Convert.ToUInt32(terminatedProcess["ProcessId"]);
                    var processName = terminatedProcess["ProcessName"]?.ToString();
                    // ExitStatus is read from the process stop trace event. A null value makes
                    // Convert return 0, which reads as success.
                    var exitCode = Convert.ToUInt32(terminatedProcess["ExitStatus"]);
                    WMIProcessExitCodeNotify?.Invoke((int)exitCode, EventArgs.Empty);
                    return (int)exitCode;
                }
            }
            catch (Exception ex)
            {
                WMIProcessMessageNotify?.Invoke($"Ошибка при обработке события завершения процесса: " + ex.Message, EventArgs.Empty);
            }
            finally
            {
                // Сигнализируем, что процесс завершен
                waitHandle.Set();
            }
            return -1;
        }

        public async Task<bool?> GetProductInstallState(ManagementScope scope, string productCode, int timeoutSec)
        {
            bool? productInstallState = null;
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // The do-while queries at least once, even with timeoutSec 0, and waits 1 second
                // before every query. The breaks leave only the product loop and continue resumes
                // the do-while, so polling lasts about timeoutSec seconds even after a state is
                // found. The value set on the last matching pass is returned.
                do
                {
                    // Определяем установлен ли продукт
                    await Task.Delay(1000);
                    using (var productQuery = new ManagementObjectSearcher(scope, new ObjectQuery($"SELECT * FROM Win32_Product")))
                    {
                        foreach (ManagementObject product in productQuery.Get())
                        {
                            // IdentifyingNumber is compared with productCode ignoring case.
                            if (((string)product["IdentifyingNumber"]).Equals(productCode, StringComparison.OrdinalIgnoreCase))
                            {
                                var state = product["InstallState"].ToString() ?? "";
                                // InstallState "5" sets true and "2" or "4" sets false. Any other
                                // value leaves the result from earlier passes unchanged, so the
                                // loop keeps polling for a decisive state.
                                if (state.Equals("5"))
                                {
                                    productInstallState = true;
                                    break;
                                }
                                if (state.Equals("2") || state.Equals("4"))
                                {
                                    productInstallState = false;
                                    break;
                                }
                            }
                        }
                        continue;
                    }

                } while (stopwatch.ElapsedMilliseconds < timeoutSec * 1000);
                }
            catch (Exception ex) {
                WMIProcessMessageNotify?.Invoke($"Ошибка при проверке списка установленного ПО: " + ex.Message, EventArgs.Empty);
            }
            return productInstallState;
        }
        /// <summary>
        /// Leading backslashes are stripped so the path always has exactly two in front of the
        /// host. Namespace "\root\cimv2" on host "srv" gives "\\srv\root\cimv2". wmiNamespace must
        /// not be null, since TrimStart runs outside the try.
        /// </summary>
        public ManagementScope GetScope(string wmiNamespace, string hostName, string username, string password)
        {
            wmiNamespace = wmiNamespace.TrimStart('\\');
            ManagementScope scopeCIMV2 = null;
            try
            {
                var conn = new ConnectionOptions
                {
                    Impersonation = ImpersonationLevel.Impersonate,
                    EnablePrivileges = true,
                    Authentication = AuthenticationLevel.PacketIntegrity,
                    Username = username,
                    Password = password
                };
                // The scope is assigned before Connect, so a failed connection can still return a
                // non-null, unconnected scope. Callers need to check IsConnected, as
                // GetProductInstalled does.
                scopeCIMV2 = new ManagementScope(@"\\" + hostName + @"\" + wmiNamespace, conn);
                scopeCIMV2.Connect();
            }
            catch (ManagementException ex)
            {
                WMIProcessMessageNotify?.Invoke($"WMI error: " + ex.Message, EventArgs.Empty);
                try
                {
                    // The retry omits Username and Password, so the connection is made with the
                    // identity of the current process.
                    var conn = new ConnectionOptions
                    {
                        Impersonation = ImpersonationLevel.Impersonate,
                        EnablePrivileges = true,
                        Authentication = AuthenticationLevel.PacketIntegrity,
                    };
                    scopeCIMV2 = new ManagementScope(@"\\" + hostName + @"\" + wmiNamespace, conn);
                    scopeCIMV2.Connect();
                }
                catch (Exception Ex)
                {
                    WMIProcessMessageNotify?.Invoke("Ошибка при попытке доступа через WMI: " + Ex.Message, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                WMIProcessMessageNotify?.Invoke("Ошибка при попытке доступа через WMI: " + ex.Message, EventArgs.Empty);
            }
            return scopeCIMV2;
        }

        /// <summary>
        /// The registry scan on scopeDef comes first and answers true as soon as the code is found.
        /// The slower Win32_Product polling on scopeCIMV2 runs only when that misses. An empty
        /// productCode, unconnected scopes or an undecided state all end in (null, "not found").
        /// </summary>
        public async Task<(bool? result, string mess)> GetProductInstalled(ManagementScope scopeDef, ManagementScope scopeCIMV2, string hostAddress, string productCode, int timeoutSec)
        {
            var isFound = false;
            if (!String.IsNullOrEmpty(productCode))
            {
                WMIProcessMessageNotify?.Invoke($"Поиск установленного продукта {productCode}", EventArgs.Empty);
                if (scopeDef != null && scopeDef.IsConnected && IsProductInstalled(scopeDef, hostAddress, productCode))
                {
                    isFound = true;
                    WMIProductFoundNotify?.Invoke("😄 Продукт найден в списке установленного ПО", EventArgs.Empty);
                    return (true, "😄 Продукт найден в списке установленного ПО ");
                }
                if (isFound == false && scopeCIMV2 != null && scopeCIMV2.IsConnected)
                {
                    var state = await GetProductInstallState(scopeCIMV2, productCode, timeoutSec);
                    if (state == true)
                    {
                        WMIProductFoundNotify?.Invoke("Продукт найден в списке установленного ПО", EventArgs.Empty);
                        return (true, "Продукт найден в списке установленного ПО");
                    }
                    if (state == false)
                    {
                        WMIProductFoundNotify?.Invoke($"Продукт уже установлен с ошибками", EventArgs.Empty);
                        return (false, $"Продукт уже установлен с ошибками");
                    }
                }
            }
            WMIProductFoundNotify?.Invoke("Продукт не найден в списке установленного ПО", EventArgs.Empty);
            return (null, "Продукт не найден в списке установленного ПО");
        }


        #region Поиск установленных продуктов

        /// <summary>
        /// Проверяет наличие установленного продукта по его ProductCode (GUID) на удаленной машине через WMI.
        /// </summary>
        /// <param name="scope">Область управления WMI (ManagementScope).</param>
        /// <param name="remoteMachineName">Имя удаленной машины.</param>
        /// <param name="productCode">ProductCode продукта (GUID).</param>
        /// <returns>True, если продукт установлен, False - если не установлен или произошла ошибка.</returns>
        public bool IsProductInstalled(ManagementScope scope, string remoteMachineName, string productCode)
        {
            // Путь к ключам реестра для проверки
            string uninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            // The 32-bit registry view is searched only when the 64-bit Uninstall key gave no
            // match.
            string uninstallKeyPath32 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

            bool isInstalled = false;

            // Проверка 64-битных ключей реестра
            if (CheckRegistryKey(scope, remoteMachineName, uninstallKeyPath, productCode))
            {
                isInstalled = true;
            }

            // Проверка 32-битных ключей реестра (WOW6432Node) - на всякий случай
            if (!isInstalled && CheckRegistryKey(scope, remoteMachineName, uninstallKeyPath32, productCode))
            {
                isInstalled = true;
            }

            return isInstalled;
        }

        /// <summary>
        /// Проверяет наличие ProductCode в указанном ключе реестра, на удаленной машине через WMI.
        /// </summary>
        /// <param name="scope">Область управления WMI (ManagementScope).</param>
        /// <param name="remoteMachineName">Имя удаленной машины.</param>
        /// <param name="parentKey">Путь к родительскому ключу реестра (например, SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall).</param>
        /// <param name="productCode">ProductCode продукта (GUID).</param>
        /// <returns>True, если ключ с ProductCode найден, False - если не найден или произошла ошибка.</returns>
        private bool CheckRegistryKey(ManagementScope scope, string remoteMachineName, string parentKey, string productCode)
        {
            // Lists every subkey under parentKey in HKEY_LOCAL_MACHINE and reads each one's
            // UninstallString, stopping at the first that contains productCode. If the key cannot
            // be enumerated and sNames comes back null, the foreach throws, and the general catch
            // reports the error and returns false.
            try
            {
                // 1. Получаем список подразделов (подключей) в parentKey
                var stdRegProv = new ManagementClass(scope, new ManagementPath("StdRegProv"), null);
                var inParams = stdRegProv.GetMethodParameters("EnumKey");
                inParams["hDefKey"] = 0x80000002;  // HKEY_LOCAL_MACHINE
                inParams["sSubKeyName"] = parentKey;

                ManagementBaseObject outParams = stdRegProv.InvokeMethod("EnumKey", inParams, null);

                string[] subKeys = (string[])outParams["sNames"];

                // 2. Для каждого подраздела (подключа), проверяем значение UninstallString
                foreach (string subKey in subKeys)
                {
                    // Проверяем значение UninstallString в подкатегории
                    var uninstallInParams = stdRegProv.GetMethodParameters("GetStringValue");
                    uninstallInParams["hDefKey"] = 0x80000002;  // HKEY_LOCAL_MACHINE
                    uninstallInParams["sSubKeyName"] = parentKey + @"\" + subKey;
                    uninstallInParams["sValueName"] = "UninstallString";
                    ManagementBaseObject uninstallOutParams = stdRegProv.InvokeMethod("GetStringValue", uninstallInParams, null);
                    if (uninstallOutParams["sValue"] != null)
                    {
                        string uninstallString = uninstallOutParams["sValue"]?.ToString() ?? "";
                        // Проверяем наличие ProductCode в строке UninstallString (обычно в {}, но не всегда)
                        Console.WriteLine("Подраздел: " + subKey + ", UninstallString: " + uninstallString);
                        // Contains is an ordinal, case-sensitive test, so a GUID written in
                        // different letter case in UninstallString does not match.
                        if (uninstallString != null && uninstallString.Contains(productCode))
                        {
                            return true; // Нашли!
                        }
                    }
                }
            }
            catch (ManagementException ex)
            {
                WMIProcessMessageNotify?.Invoke($"Ошибка : " + ex.Message, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                WMIProcessMessageNotify?.Invoke($"Ошибка : " + ex.Message, EventArgs.Empty);
            }

            return false; // Не нашли
        }

        #endregion


    }

}
