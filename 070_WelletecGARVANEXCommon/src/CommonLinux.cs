/*
 * Detects the Linux distribution from /etc/os-release and maps it to a family (debian, fedora or
 * altlinux), a package manager and a package extension. It also runs bash commands to query and
 * control systemd services and to install, remove or find packages. Every shell action goes
 * through RunBashCommand, which returns stdout and stderr but no exit code, so most callers treat
 * any stderr text as failure. Detection results live in one static LinuxInfo shared by all
 * callers. The LinuxInfo property and the package methods rerun ReadLinuxInfo until IsInit is
 * true, which happens only once a package manager for a known family has been chosen.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Welletec.GARVANEX.Common
{
    public class CommonLinux
    {
        /// <summary>
        /// Keyed by the family names ReadLinuxInfo produces. The candidates in each list are probed
        /// in order with command -v, and the first one present becomes LinuxInfo.PackageManager, so
        /// for debian apt-get wins over apt when both exist.
        /// </summary>
        public static Dictionary<string, List<string>> PackageManagers = new Dictionary<string, List<string>>()
        {
            {"debian", new List<string>(){ "apt-get", "apt" } },
            {"fedora", new List<string>(){ "dnf", "yum" } },
            {"altlinux", new List<string>(){ "apt-get" } },
        };
        /// <summary>
        /// Listing command per family that CheckInstalled pipes into grep. It is indexed directly
        /// by OSFamily, so it needs a key for every family in PackageManagers.
        /// </summary>
        public static Dictionary<string, string> CheckInstallCommands = new Dictionary<string, string>()
        {
            {"debian", "dpkg -l"},
            {"fedora", "rpm -qa" },
            {"altlinux", "rpm -qa" },
        };
        public static Dictionary<string, string> InstallCommands = new Dictionary<string, string>()
        {
            {"debian", "dpkg -i"},
            {"fedora", "rpm -i" },
            {"altlinux", "rpm -i" },
        };
        public static Dictionary<string, List<string>> PackageExtensions = new Dictionary<string, List<string>>()
        {
            {"debian", new List<string>(){ "deb" } },
            {"fedora", new List<string>(){ "rpm" } },
            {"altlinux", new List<string>(){ "rpm", "" } },
        };
        public static Dictionary<string, string> PackageNameCommands = new Dictionary<string, string>()
        {
            {"debian", "dpkg -f path Package"},
            {"fedora", "rpm -qp path" },
            {"altlinux", "rpm -qp path" },
        };
        /// <summary>
        /// The single shared instance that ReadLinuxInfo fills in place. The setter swaps in
        /// another instance, and later detections write into that one.
        /// </summary>
        private static LinuxInfo _linuxInfo = new LinuxInfo();
        /// <summary>
        /// Until IsInit is true, each get reruns ReadLinuxInfo. On a system where no package
        /// manager is found, every access repeats the os-release parsing and the command -v probes.
        /// </summary>
        public static LinuxInfo LinuxInfo { get {
                if (!_linuxInfo.IsInit)
                {
                    ReadLinuxInfo();
                }
                return _linuxInfo;
            } set { _linuxInfo = value; } }
        /// <summary>
        /// Wraps a value in single quotes for bash and turns each embedded quote into close-quote,
        /// escaped quote, reopen: it's becomes 'it'\''s', and null becomes ''.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
        }
        /// <summary>
        /// Returns (stdout, stderr) of the command run through bash -c, each with leading and
        /// trailing line breaks trimmed. No exit code is returned, so callers can judge success
        /// only from these two texts.
        /// </summary>
        public static (string, string) RunBashCommand(string cmd)
        {
            using (Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo
                {
                    FileName = "bash",
                    Arguments = "-c \"" + cmd,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                // Выполняем команду
                process.Start();
                // stderr is read in the background while stdout is read to the end, so a command
                // that fills the stderr pipe cannot block this read.
                var errorTask = process.StandardError.ReadToEndAsync();
                // Trimming \n first and then \r cleans output that ends in \r\n: ok\r\n becomes
                // ok\r and then ok.
                var output = process.StandardOutput.ReadToEnd().Trim('\n').Trim('\r');
                var error = errorTask.Result.Trim('\n').Trim('\r');
                process.WaitForExit();
                return (output, error);
            }
        }
        /// <summary>
        /// Returns true only when systemctl is-active prints exactly active after trimming. A null
        /// or empty service name returns false without running anything. Stderr text is logged, but
        /// it does not change the result by itself.
        /// </summary>
        public static bool CheckServiceActiv(string service, ILogger? logger = null)
        {
            var result = false;
            if (string.IsNullOrEmpty(service))
                return result;
            var cmd = "systemctl is-active " + QuoteArgument(service);
            if (logger != null)
                logger.LogInformation("Проверяем состояние службы: " + cmd);
            var res = RunBashCommand(cmd);
            if (logger != null)
                logger.LogInformation("Результат: " + res.Item1);
            if (!string.IsNullOrEmpty(res.Item2))
            {
                if (logger != null)
                    CommonData.LogError(logger, "Comand: " + cmd + "\n\rError: " + res.Item2);
            }
            if (res.Item1.Trim(new char[] { '\n', '\r', ' ' }) == "active")
                result = true;
            if (result)
            {
                if (logger != null)
                    logger.LogInformation("Сервис активен");
            }
            else
            {
                if (logger != null)
                    logger.LogInformation("Сервис не активен");
            }
            return result;
        }
        /// <summary>
        /// Starts or stops the unit and judges success only by empty stderr. It does not check that
        /// the service reached the requested state. An empty service name is still passed on, as
        /// ''.
        /// </summary>
        public static bool SetServiceActive(string service, bool active, ILogger? logger = null)
        {
            string cmd = string.Empty;
            if (active)
            {
                cmd = "systemctl start " + QuoteArgument(service);
            }
            else
            {
                cmd = "systemctl stop " + QuoteArgument(service);
            }
            var res = RunBashCommand(cmd);
            if (!string.IsNullOrEmpty(res.Item2))
            {
                if (logger != null)
                    CommonData.LogError(logger, "Comand: " + cmd + "\n\rError: " + res.Item2);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the value of the first NAME= line, with spaces and double quotes trimmed, so
        /// NAME="Foo Linux" gives Foo Linux. Without a NAME line it returns a fixed fallback text.
        /// It reads the file on every call and leaves the shared LinuxInfo untouched.
        /// </summary>
        public static string GetOsName()
        {
            var res = File.ReadAllLines(Path.Combine("/", "etc", "os-release")).Select(c =>
            {
                return c.Split('=');
            }).FirstOrDefault(c => c[0] == "NAME");
            if (res != null)
            {
                return res[1].Trim(new char[] { ' ', '\"' });
            }
            else
            {
                return "Не определено";
            }
        }

        /// <summary>
        /// Treats the agent unit as installed when systemctl status writes nothing to stderr and
        /// its output splits on \n or \r into more than one piece. Empty or single-line output
        /// counts as not installed.
        /// </summary>
        public static bool CheckAgentServiceInstalledByService(ILogger? logger = null ) 
        {
            var cmd = "systemctl status welletec-garvanex-agent";
            var res = RunBashCommand(cmd);
            if (!string.IsNullOrEmpty(res.Item2))
            {
                if (logger != null)
                    CommonData.LogError(logger, "Comand: " + cmd + "\n\rError: " + res.Item2);
                return false;
            }
            else
            {
                var list = res.Item1.Split('\n', '\r').ToList();
                // В ответе получаем запись service, если есть, значит установлен
                if (list.Count > 1)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Looks only for the unit file under /etc/systemd/system and does not ask systemd, so a
        /// unit placed elsewhere is not seen.
        /// </summary>
        public static bool CheckAgentInstalledByServiceFile(ILogger? logger = null)
        {
            var filePath = Path.Combine("/", "etc", "systemd", "system", "welletec-garvanex-agent.service");
            FileInfo fileService = new FileInfo(filePath);
            if(fileService.Exists)
                return true;
            return false;
        }

        /// <summary>
        /// Parses os-release text, fills the shared LinuxInfo in place and returns that same
        /// instance. With the default content it reads the real /etc/os-release and probes for
        /// package managers. Any other content is parsed instead, and the first manager in the list
        /// is taken without probing.
        /// </summary>
        public static LinuxInfo ReadLinuxInfo(ILogger? logger = null, string content = "")
        {
            // Читаем файл /etc/os-release
            IEnumerable<string[]>? infos = null;
            // infos is a deferred query: the file is read once here, but each FirstOrDefault and
            // the foreach below split the lines again.
            if (content.Empty())
                infos = File.ReadAllLines(Path.Combine("/", "etc", "os-release")).Select(c =>
                {
                    return c.Split('=');
                });
            else
                infos = content.SplitIntoLines().Select(c =>
                {
                    return c.Split('=');
                });
            // Ищем группу дистрибутивов в строках ID_LIKE
            // ID определяет только саму ось а не ее группу
            // т.е. chrome OS есть и в группе debian и в группе fedora и использует debian package или fedora package
            var item = infos.FirstOrDefault(c => c[0] == "ID_LIKE");
            // ID_LIKE and ID are matched case-sensitively, while NAME and VERSION below are
            // matched after ToUpper.
            if (item == null) 
                item = infos.FirstOrDefault(c => c[0] == "ID");
            if(item != null)
            {
                // Worked cases: ID_LIKE="foo fedora" gives fedora, ID_LIKE="ubuntu debian" gives
                // debian, and ID=altlinux with no ID_LIKE stays altlinux. The debian test runs
                // second, so a value that names both fedora and debian ends as debian.
                var group = item[1].Trim(new char[] { ' ', '\"' }).ToLower();
                if (group.Contains("fedora"))
                    group = "fedora";
                if (group.Contains("ubuntu") || group.Contains("debian"))
                    group = "debian";
                _linuxInfo.OSFamily = group;
                switch (_linuxInfo.OSFamily)
                {
                    case "fedora":
                    case "altlinux":
                        _linuxInfo.PackageExtension = "rpm";
                        break;
                    // An unlisted family still gets deb here. It is not a key of PackageManagers,
                    // though, so detection ends with a warning and IsInit stays false.
                    default:
                        _linuxInfo.PackageExtension = "deb";
                        break;
                }
                if (logger != null)
                    logger.LogInformation("Семейство: " + _linuxInfo.OSFamily);
                if (logger != null)
                    logger.LogInformation("Расширение: " + _linuxInfo.PackageExtension);
            }
            // Ищем имя ОС в NAME и версию в VERSION
            foreach (var row in infos)
            {
                switch (row[0].ToUpper())
                {
                    case "NAME":
                        // Values are stored raw, so NAME="Foo" keeps its double quotes here,
                        // unlike in GetOsName.
                        _linuxInfo.OSName = row[1] ?? string.Empty;
                        if (logger != null)
                            logger.LogInformation("Имя ОС: " + _linuxInfo.OSName);
                        break;
                    case "VERSION":
                        _linuxInfo.OSVersion = row[1] ?? string.Empty;
                        if (logger != null)
                            logger.LogInformation("Версия ОС: " + _linuxInfo.OSVersion);
                        break;
                }
            }
            // Проверяем если у нас есть пакетный менеджер с нужным именем
            // если есть, то записываем его в информацию
            if (PackageManagers.ContainsKey(_linuxInfo.OSFamily))
            {
                var cmdLines = PackageManagers[_linuxInfo.OSFamily];
                if (content.Empty())
                {
                    foreach (var cmd in cmdLines)
                    {
                        // command -v prints the path of a found command and nothing otherwise, so
                        // non-empty stdout means the manager exists. If none is found,
                        // PackageManager and IsInit keep their previous values.
                        var res = RunBashCommand("command -v " + cmd);
                        if (!string.IsNullOrEmpty(res.Item1))
                        {
                            _linuxInfo.PackageManager = cmd;
                            _linuxInfo.IsInit = true;
                            break;
                        }
                    }
                }
                else
                {
                    // Для тестов записываем первый в списке
                    _linuxInfo.PackageManager = cmdLines[0];
                    _linuxInfo.IsInit = true;
                }
                if (logger != null)
                    logger.LogInformation("Пакетный менеджер: " + _linuxInfo.PackageManager);
            }
            else 
                if (logger != null)
                    CommonData.LogWarning(logger, "Неизвестное семейство Linux: '" + _linuxInfo.OSFamily + "'");

            return _linuxInfo;
        }
        /// <summary>
        /// Runs detection when needed, then runs the manager with install -y and the quoted package
        /// name. The command, stdout and stderr are copied into the result, and IsError is set
        /// whenever stderr is non-empty.
        /// </summary>
        public static UCResult Install(string package, ILogger? logger = null)
        {
            if (!LinuxInfo.IsInit)
                ReadLinuxInfo();
            UCResult res = new UCResult();
            // Reached when no package manager could be chosen. The result then carries only the
            // error text, and Command stays empty.
            if (!LinuxInfo.IsInit)
            {
                res.Error = "Не удалось определить ОС";
                res.IsError = true;
                return res;
            }
            var cmd = LinuxInfo.PackageManager + " install -y " + QuoteArgument(package);
            var resCmd = RunBashCommand(cmd);
            res.Command = cmd;
            res.Result = resCmd.Item1;
            res.Error = resCmd.Item2;
            if (!string.IsNullOrEmpty(resCmd.Item2))
                res.IsError = true;
            return res;
        }
        /// <summary>
        /// Follows the same flow as Install but uses remove -y. On an undetected OS no command is
        /// run.
        /// </summary>
        public static UCResult Remove(string package, ILogger? logger = null)
        {
            if (!LinuxInfo.IsInit)
                ReadLinuxInfo();
            UCResult res = new UCResult();
            if (!LinuxInfo.IsInit)
            {
                res.Error = "Не удалось определить ОС";
                res.IsError = true;
                return res;
            }
            var cmd = LinuxInfo.PackageManager + " remove -y " + QuoteArgument(package);
            var resCmd = RunBashCommand(cmd);
            res.Command = cmd;
            res.Result = resCmd.Item1;
            res.Error = resCmd.Item2;
            if (!string.IsNullOrEmpty(resCmd.Item2))
                res.IsError = true;
            return res;
        }
        /// <summary>
        /// Greps the family's package listing for the name. grep prints nothing when there is no
        /// match, so a missing package shows as empty Result with IsError false, not as an error.
        /// The match is a substring match, so foo also matches libfoo.
        /// </summary>
        public static UCResult CheckInstalled(string package, ILogger? logger = null)
        {            
            if (!LinuxInfo.IsInit)
                ReadLinuxInfo();
            UCResult res = new UCResult();
            if (!LinuxInfo.IsInit)
            {
                res.Error = "Не удалось определить ОС";
                res.IsError = true;
                return res;
            }
            // This index always finds its key when LinuxInfo came from ReadLinuxInfo: IsInit
            // implies OSFamily is a key of PackageManagers, and both dictionaries share the same
            // three keys.
            var cmd = CheckInstallCommands[LinuxInfo.OSFamily] + " | grep " + QuoteArgument(package);
            var resCmd = RunBashCommand(cmd);
            res.Command = cmd;
            res.Result = resCmd.Item1;
            res.Error = resCmd.Item2;
            if (!string.IsNullOrEmpty(resCmd.Item2))
                res.IsError = true;
            
            return res;
        }
    }
}
