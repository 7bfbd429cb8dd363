using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Collectors;
using Welletec.GARVANEX.DCTX.Executers.Linux;
using Welletec.GARVANEX.DCTX.Executers.Windows;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Proto;

namespace Welletec.GARVANEX.DCTX
{
    /// <summary>Domain role of the machine, in the numbering of Win32_ComputerSystem.DomainRole.</summary>
    public enum DominRole : uint
    {
        StandaloneWorkstation = 0,
        MemberWorkstation = 1,
        DomenControllerAlone = 2,
        DomenMember = 3,
        BDC = 4,
        PDC = 5,
        DomenController = 5,
        Undefined = 6,
    }
}

namespace Welletec.GARVANEX.DCTX.Executers
{
    /// <summary>The command failed and must be reported as an error.</summary>
    public class CriticalException : Exception
    {
        public CriticalException(string message) : base(message) { }
    }

    /// <summary>The command succeeded, with something the operator must know (e.g. a pending reboot).</summary>
    public class WarningException : Exception
    {
        public WarningException(string message) : base(message) { }
    }

    /// <summary>
    /// Common part of the platform executers: runs one command, and puts its output or its error into the response
    /// as a CommandResult (1 - script output, 2 - exception).
    /// </summary>
    public abstract class PlatformExecuter : Executer
    {
        protected readonly Collector _collector;
        protected readonly ILoggerFactory _loggerFactory;
        protected PlatformExecuter(Collector collector, ILoggerFactory loggerFactory) { _collector = collector; _loggerFactory = loggerFactory; }

        protected static COMMANDRESPONSE Run(COMMANDRESPONSE cr, Func<string> command)
        {
            try
            {
                cr.Result = new CommandResult(command(), 1).Serialize();
                cr.State = CommandState.Succeeded;
            }
            catch (WarningException wex)
            {
                cr.Result = new CommandResult(wex.Message, 1).Serialize();
                cr.State = CommandState.Succeeded;
            }
            catch (Exception ex)
            {
                CommonData.LogError($"Ошибка выполнения задания {cr.TaskId}: {ex.Message}");
                cr.Result = new CommandResult(ex.Message, 2).Serialize();
                cr.State = CommandState.Failed;
            }
            cr.ResponseAt = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTime(DateTime.UtcNow);
            return cr;
        }

        public override COMMANDRESPONSE CommandGetSysinfo(COMMANDRESPONSE cr) => Run(cr, () => _collector.GetSYS_SETTINGS().ToString());
        public override COMMANDRESPONSE CommandGetNetinfo(COMMANDRESPONSE cr) => Run(cr, () => _collector.GetNET_SETTINGS().ToString());
        public override COMMANDRESPONSE CommandGetVideoinfo(COMMANDRESPONSE cr) => Run(cr, () => _collector.GetVIDEOS_SETTINGS().ToString());
        public override COMMANDRESPONSE CommandGetInstallationinfo(COMMANDRESPONSE cr) => Run(cr, () => _collector.GetINSTALLED_PRODUCTS().GetAwaiter().GetResult().ToString());
        public override COMMANDRESPONSE CommandSetMonitorAddress(COMMANDRESPONSE cr, string json) => Run(cr, () =>
        {
            var monitor = COMMAND_SET_MONITOR.Parser.ParseJson(json);
            AgentSettingsService.AgentSettings.MonitorHost = monitor.Monitor;
            return monitor.Monitor;
        });
        public override COMMANDRESPONSE CommandSetConfig(COMMANDRESPONSE cr, string json) => Run(cr, () =>
        {
            var config = CommandParameter.Deserialize<SetConfigParameter>(json);
            if (config.Empty()) throw new CriticalException("Не задан путь к файлу конфигурации");
            var fullPath = Path.GetFullPath(config.ConfigFilePath);
            if (OperatingSystem.IsLinux() && !AllowedDirectoties.Directories.Any(c => fullPath.StartsWith(c.TrimEnd('/') + "/")))
                throw new Exception("Файл не находится в одной из допустимых директорий: " + string.Join(", ", AllowedDirectoties.Directories));
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath)!);
            File.WriteAllText(fullPath, config.ConfigFileContent);
            if (!string.IsNullOrEmpty(config.ConfigSchemaFilePath))
                File.WriteAllText(config.ConfigSchemaFilePath, config.ConfigSchemaFileContent);
            return fullPath;
        });
    }

    /// <summary>Runs commands with the Linux executers (bash, apt/yum, rsync).</summary>
    public class Executer_Linux : PlatformExecuter
    {
        public Executer_Linux(Collector collector, ILoggerFactory loggerFactory) : base(collector, loggerFactory) { }

        public override COMMANDRESPONSE CommandInstallProduct(COMMANDRESPONSE cr, string json) => Run(cr, () => c_INSTALL_PRODUCT.Install(json));
        public override COMMANDRESPONSE CommandUninstallProduct(COMMANDRESPONSE cr, string json) => Run(cr, () => c_UNINSTALL_PRODUCT.Uninstall(json));
        public override COMMANDRESPONSE CommandReinstallProduct(COMMANDRESPONSE cr, string json) => Run(cr, () => c_REINSTALL_PRODUCT.Reinstall(json));
        // A Linux package is reconfigured and patched by installing it again with the given parameters.
        public override COMMANDRESPONSE CommandReconfigureProduct(COMMANDRESPONSE cr, string json) => Run(cr, () => c_INSTALL_PRODUCT.Install(json));
        public override COMMANDRESPONSE CommandInstallPatch(COMMANDRESPONSE cr, string json) => Run(cr, () => c_INSTALL_PRODUCT.Install(json));
        public override COMMANDRESPONSE CommandRunScript(COMMANDRESPONSE cr, string json) => Run(cr, () => c_RUN_SCRIPT.Run(json));
        public override COMMANDRESPONSE CommandRunExe(COMMANDRESPONSE cr, string json) => Run(cr, () => c_RUN_EXE.Run(json));
        public override COMMANDRESPONSE CommandCopyFiles(COMMANDRESPONSE cr, string json) => Run(cr, () => c_COPY_FILES.Copy(json));
        public override COMMANDRESPONSE CommandRemoveConfig(COMMANDRESPONSE cr, string json) => Run(cr, () =>
        {
            c_REMOVE_CONFIG.Set(json, AllowedDirectoties.Directories);
            return CommandParameter.Deserialize<RemoveConfigParameter>(json).ConfigFilePath;
        });
    }

    /// <summary>Runs commands with the Windows executers (Windows Installer, cmd/PowerShell/VBScript, xcopy).</summary>
    public class Executer_Windows : PlatformExecuter
    {
        public Executer_Windows(Collector collector, ILoggerFactory loggerFactory) : base(collector, loggerFactory) { }

        MsiExecuter Msi(COMMANDRESPONSE cr) => new(cr.TaskId, DCTXCommon.SenderContext!, DCTXCommon.GetInstallService,
            AgentSettingsService.MonitorPID(AgentSettingsService.CurrentMonitorDispatcher), _loggerFactory);

        public override COMMANDRESPONSE CommandInstallProduct(COMMANDRESPONSE cr, string json) => Run(cr, () => Msi(cr).Install(CommandParameter.Deserialize<WinInstallProductParameter>(json)));
        public override COMMANDRESPONSE CommandUninstallProduct(COMMANDRESPONSE cr, string json) => Run(cr, () => Msi(cr).Install(CommandParameter.Deserialize<WinUninstallProductParameter>(json), cr.TaskId, _loggerFactory));
        public override COMMANDRESPONSE CommandReinstallProduct(COMMANDRESPONSE cr, string json) => Run(cr, () => Msi(cr).Install(CommandParameter.Deserialize<WinReinstallProductParameter>(json)));
        public override COMMANDRESPONSE CommandReconfigureProduct(COMMANDRESPONSE cr, string json) => Run(cr, () => Msi(cr).Install(CommandParameter.Deserialize<WinReconfigureProductParameter>(json)));
        public override COMMANDRESPONSE CommandInstallPatch(COMMANDRESPONSE cr, string json) => Run(cr, () => Msi(cr).Install(CommandParameter.Deserialize<WinInstallPatchParameter>(json)));
        public override COMMANDRESPONSE CommandRunScript(COMMANDRESPONSE cr, string json) => Run(cr, () => WindowsScriptExecuter.Execute(CommandParameter.Deserialize<RunScriptParameter>(json)));
        public override COMMANDRESPONSE CommandRunExe(COMMANDRESPONSE cr, string json) => Run(cr, () => string.Join(Environment.NewLine, new WinExeExecuter().Execute(CommandParameter.Deserialize<WinRunExeParameter>(json), cr.TaskId)));
        public override COMMANDRESPONSE CommandCopyFiles(COMMANDRESPONSE cr, string json) => Run(cr, () => string.Join(Environment.NewLine, CopyFileExecuter.Execute(CommandParameter.Deserialize<WinCopyFilesParameter>(json))));
        public override COMMANDRESPONSE CommandRemoveConfig(COMMANDRESPONSE cr, string json) => Run(cr, () =>
        {
            var path = CommandParameter.Deserialize<RemoveConfigParameter>(json).ConfigFilePath;
            if (!File.Exists(path)) throw new FileNotFoundException("Файл не найден", path);
            File.Delete(path);
            return path;
        });
    }
}

namespace Welletec.GARVANEX.DCTX.Executers.Linux
{
    /// <summary>Runs a bash script: the given content (written to a temporary file) or the named script file.</summary>
    internal static class c_RUN_SCRIPT
    {
        public static string Run(string RunScriptParametersJson)
        {
            var script = CommandParameter.Deserialize<RunScriptParameter>(RunScriptParametersJson);
            string path = script.ScriptName;
            string? temp = null;
            if (!string.IsNullOrEmpty(script.ScriptContent))
            {
                temp = path = Path.Combine(Path.GetTempPath(), $"garvanex_{Guid.NewGuid():N}.sh");
                File.WriteAllText(path, script.ScriptContent.Replace("\r\n", "\n"));
            }
            else if (!File.Exists(path))
            {
                throw new FileNotFoundException("Не найден или недоступен файл скрипта \"" + path + "\"", path);
            }
            try
            {
                var res = CXE.Execute("bash", $"\"{path}\" {script.ScriptArguments}");
                if (res.exitCode != 0)
                    throw new Exception($"Скрипт {script.ScriptName} завершился с кодом {res.exitCode}: {res.stdout}");
                return res.stdout;
            }
            finally
            {
                if (temp != null) File.Delete(temp);
            }
        }
    }

    /// <summary>Removes a package with the package manager of the distribution.</summary>
    internal static class c_UNINSTALL_PRODUCT
    {
        public static string Uninstall(string UninstallParametersJson)
        {
            var package = CommandParameter.Deserialize<UninstallProductParameter>(UninstallParametersJson);
            if (package.Empty()) throw new ArgumentNullException("ProductName");
            var outputMessage = new System.Text.StringBuilder();
            if (!package.BeforeScriptParameter.Empty())
                outputMessage.AppendLine(c_RUN_SCRIPT.Run(package.BeforeScriptParameter.Serialize()));
            var os = OSDetection.OSDetector.Detect();
            var res = os == OSDetection.OSKind.fedora
                ? CXE.Execute("yum", "remove -y " + package.ProductName)
                : CXE.Execute("apt-get", "remove -y " + package.ProductName, 0, new() { ["DEBIAN_FRONTEND"] = "noninteractive" });
            outputMessage.AppendLine(res.stdout);
            if (res.exitCode != 0)
                throw new Exception(outputMessage.ToString());
            if (!package.AfterScriptParameter.Empty())
                outputMessage.AppendLine(c_RUN_SCRIPT.Run(package.AfterScriptParameter.Serialize()));
            return outputMessage.ToString();
        }
    }
}
