/*
 * Builds a SYS_SETTINGS record for a Linux host by running shell commands through three reused
 * parsers and by reading runtime properties. Each field is filled inside its own try block that
 * records the current phase, so a failing command leaves only that field at its earlier value and
 * the later steps still run. The shared processName, arguments and divide variables carry over
 * between blocks, so each block relies on the values set above it. AgentId and HostName are set
 * after the outer handler, so they are present even when collection fails.
 */
using System;
using System.Globalization;
using System.Linq;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.DCTX.OSDetection;
using Welletec.GARVANEX.DCTX.Collectors.Linux.ProcessParcers;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux;

static class c_SYS_SETTINGS
{
    /// <summary>
    /// Expression-bodied, so each access reads the current agent settings.
    /// </summary>
    static AgentSettingsStorage agentSettings => AgentSettingsService.AgentSettings;

    // Получение информации об операционной системе и окружении.
    internal static SYS_SETTINGS Get(ILoggerFactory loggerFactory)
    {
        ILogger log = loggerFactory.CreateLogger(typeof(c_SYS_SETTINGS).FullName!);
        SYS_SETTINGS result = new SYS_SETTINGS();
        // Fields whose steps fail later keep whatever value they hold after this call.
        Collector.SetDefault(result, agentSettings.AgentId);
        // Detected once here to choose the locale file; LinuxPacket detects again later.
        OSKind Kind = OSDetector.Detect();
        // Updated before each step so the error log names the step that threw.
        string phase = "start";
        try
        {
            log.LogInformation("Запущен сбор системной информации.");
            result.AgentId = agentSettings.AgentId;

            var singularParser = new Collectors.Linux.ProcessParcers.SingularParser();
            // One instance of each parser is reconfigured for every command in this method,
            // including the one in GetDomainRole.
            var tableParser = new Collectors.Linux.ProcessParcers.TableParser();
            var dictionatyParser = new Collectors.Linux.ProcessParcers.DictionaryParser();
            string processName = "lsb_release";
            string arguments = "";
            string divide = " ";
            #region environment
            // Переменные окружения
            try
            {
                phase = "Получение списка переменных среды";
                // Each variable becomes "KEY=VALUE", and the entries are joined with CRLF, e.g.
                // "A=1\r\nB=2".
                result.Environment = string.Join("\r\n", Environment.GetEnvironmentVariables().Cast<System.Collections.DictionaryEntry>().Select(c => $"{c.Key}={c.Value}"));
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            #endregion
            #region OS
            arguments = "-ds";
            try
            {
                phase = "Get OS Name";
                // With -s, lsb_release prints only the value without its label; -d asks for the
                // description and -r, below, for the release number.
                result.OSName = ((SingularParser)singularParser.WithProcessToParse(processName, arguments)).Parse();
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }

            arguments = "-rs";
            try
            {
                phase = "Get OS Version";
                result.OSVersion = ((SingularParser)singularParser.WithProcessToParse(processName, arguments)).Parse();
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }

            try
            {
                phase = "Get OS Is64bit";
                result.Is64BitOS = Environment.Is64BitOperatingSystem;
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }

            try
            {
                phase = "Get OS Configuration";
                result.OSConfiguration = (int)GetDomainRole(tableParser);// Роль машины (домен).
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }

            processName = "cat";
            // Fedora reads /etc/locale.conf; every other detected kind, including unknown, reads
            // /etc/default/locale.
            if (Kind == OSKind.fedora)
                arguments = "/etc/locale.conf";
            else
                arguments = "/etc/default/locale";
            divide = "=";
            try
            {
                phase = "Get System Locale";
                var dict = ((DictionaryParser)dictionatyParser.WithProcessToParse(processName, arguments, divide)).Parse();
                // Takes the first entry rather than a key by name: LANG="en_US.UTF-8" gives
                // en_US.UTF-8 once the quotes are trimmed; an empty file makes First throw, and
                // the locale is left as it was.
                result.SystemLocale = dict.First().Value.Trim('"');
            }
            catch (Exception e)
            { CommonData.LogError(phase, e); log.LogException(e); }
            try
            {
                phase = "Get DepPolicy";
                // A fixed value, not read from the system.
                result.DepPolicy = 1;
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            #endregion OS

            #region UserSettings
            processName = "sudo";
            arguments = "passwd -S root";
            divide = " ";
            try
            {
                phase = "Get IsUacEnabled";
                // Output such as "root L ..." splits on spaces into fields; an empty output makes
                // table[0] throw, and IsUacEnabled keeps its earlier value.
                var table = ((TableParser)tableParser
                        .WithProcessToParse(processName, arguments, divide))
                        .Parse();
                // Takes the first line's fields, and sets true when one of them starts with an L
                // status flag.
                result.IsUacEnabled = table[0].Any(c => c.StartsWith("L"));
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }

            processName = "bash";
            // bash -c is used because the pipe to grep needs a shell; each matching /proc/cpuinfo
            // line stands for one logical processor.
            arguments = "-c \"cat /proc/cpuinfo | grep \"processor\"";
            // Lines from ReadLine never contain CRLF, so with this separator each row holds one
            // whole line.
            divide = "\r\n";
            try
            {
                phase = "Get Processor Count";
                var table = ((TableParser)tableParser
                        .WithProcessToParse(processName, arguments, divide))
                        .Parse();
                // Counts rows: eight matching lines give 8, and an empty output gives 0.
                result.ProcessorCount = (uint)table.Count;
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }

            // Reuses bash and the CRLF separator set for the processor count.
            arguments = "-c \"cat /proc/cpuinfo | grep \"cores\"";
            try
            {
                phase = "Get ProcessorsCoreCount";
                var table = ((TableParser)tableParser
                        .WithProcessToParse(processName, arguments, divide))
                        .Parse();
                foreach (var item in table)
                {
                    // Every matching line repeats the same count, e.g. "cpu cores : 4" repeated on
                    // 8 lines gives 4; a line without a colon throws and keeps the last value
                    // read.
                    result.ProcessorsCoreCount = uint.Parse(item[0].Split(":")[1].Trim(' ', '\r', '\n', '\t'));
                }
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }

            arguments = "-c \"cat /proc/cpuinfo | grep \"MHz\"";
            try
            {
                phase = "Get ProcessorFrequency";
                var table = ((TableParser)tableParser
                        .WithProcessToParse(processName, arguments, divide))
                        .Parse();
                // The first matching line, e.g. "cpu MHz : 2399.998", yields 2399.998 after the
                // colon; it is parsed with the invariant culture so the dot reads as a decimal
                // point, then rounded to 2400.
                result.ProcessorFrequency = (uint)Math.Round(float.Parse(table[0][0].Split(":")[1].Trim(' ', '\r', '\n', '\t'), CultureInfo.InvariantCulture));
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            #endregion UserSettings
            #region HARDWARE
            processName = "cat";
            arguments = "/proc/meminfo";
            divide = ":";
            try
            {
                phase = "Get TotalPhysicalMemory";
                var table = ((DictionaryParser)dictionatyParser
                        .WithProcessToParse(processName, arguments, divide))
                        .Parse();
                // /proc/meminfo reports kibibytes: "MemTotal:  16318412 kB" leaves "16318412 kB",
                // and the number before the space times 1024 gives 16710053888 bytes; a missing
                // MemTotal key throws and is logged.
                result.TotalPhysicalMemory = (ulong.Parse(table["MemTotal"].Split(" ")[0]) * 1024);
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }

            // Reuses cat; the kernel writes 1 for a rotating disk and 0 otherwise, and only an
            // exact "0" sets true.
            arguments = "/sys/block/sda/queue/rotational";
            try
            {
                phase = "Get IsSystemDriveSSD";
                result.IsSystemDriveSSD = ((SingularParser)singularParser.WithProcessToParse(processName, arguments)).Parse() == "0" ? true : false;
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            #endregion HARDWARE
            #region DISK
            try
            {
                phase = "Get SystemDriveLetter";
                // This and the following DISK fields get fixed empty or zero values;
                // SystemDriveFreeSpace is overwritten after the logon step.
                result.SystemDriveLetter = "";
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            try
            {
                phase = "Get SystemDriveFreeSpace";
                result.SystemDriveFreeSpace = 0;
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            try
            {
                phase = "Get PlannedDriveForInstallLetter";
                result.PlannedDriveForInstallLetter = "";
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            try
            {
                phase = "";
                result.PlannedDriveForInstallFreeSpace = 0L;
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            try
            {
                phase = "Get DotNetVersion";
                result.DotNetVersion = "";
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            #endregion DISK
            #region VERSIONS
            processName = "dotnet";
            arguments = "--list-runtimes";
            divide = " ";
            try
            {
                phase = "Get NetCoreVersions, AspNetCoreVersions, WindowsDesktopVersions";
                // Each runtime line splits on spaces into name, version and bracketed path. Rows
                // are grouped by a substring of the name, and their versions are joined with
                // commas, e.g. two NETCore rows give "v1,v2".
                var table = ((TableParser)tableParser
                        .WithProcessToParse(processName, arguments, divide))
                        .Parse();
                result.NetCoreVersions = string.Join(",", table.Where(c => c[0].Contains("NETCore")).Select(c => c[1]));
                result.AspNetCoreVersions = string.Join(",", table.Where(c => c[0].Contains("AspNetCore")).Select(c => c[1]));
                result.WindowsDesktopVersions = string.Join(",", table.Where(c => c[0].Contains("WindowsDesktop")).Select(c => c[1]));
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            #endregion VERSIONS
            #region Logon
            processName = "bash";
            // last -1 lists the most recent login; awk keeps its first column, the user name, and
            // head keeps a single line.
            arguments = "-c \"last -1 | awk '{print $1}' | head -n1\"";
            try
            {
                phase = "Get LastLogonUser";
                string str = ((SingularParser)singularParser.WithProcessToParse(processName, arguments)).Parse();
                result.LastLogonUser = str;
            }
            catch (Exception e) { CommonData.LogError(phase, e); log.LogException(e); }
            #endregion Logon
            // Outside any inner try, so an exception here skips LinuxPacket and the Aux and
            // Problems steps and goes straight to the outer handler.
            result.SystemDriveFreeSpace = SysInfo.GetFreeSpaceL();
            try
            {
                phase = "Get LinuxPacket";
                // The OSKind position becomes the number, e.g. debian gives 1 and fedora 2.
                result.LinuxPacket = (uint)OSDetector.Detect();
            }
            catch (Exception ex)
            {
                CommonData.LogError(phase, ex); log.LogException(ex);
                // 0 matches OSKind.unknown.
                result.LinuxPacket = 0;
            }

            var auxproblems = ModuleInfo.GetComponentModuleVersions();
            result.Aux = auxproblems.Item1;
            result.Problems = auxproblems.Item2;
        }
        catch (Exception ex)
        {
            log.LogException(ex);
        }
        finally
        {
            log.LogInformation("Завершен сбор системной информации");
            // Runs whether or not collection threw, so the record is logged in whatever state it
            // reached.
            Collector.LogSettings(result);
        }
        // Set again after the handlers, so these two fields are filled even when the outer try
        // failed early.
        result.AgentId = agentSettings.AgentId;
        result.HostName = CommonData.Hostname;
        return result;
    }

    // Роль машины (домен).
    private static uint GetDomainRole(Collectors.Linux.ProcessParcers.TableParser parser)
    {
        // Reads the active "server role" line of smb.conf, skipping lines that begin with # or ;,
        // and splits it on "=": "server role = member server" gives " member server", which is
        // matched case-insensitively to DomenMember.
        uint DomainRole = (uint)DominRole.Undefined;
        var result = ((TableParser)parser.WithProcessToParse("bash", "-c \"cat /etc/samba/smb.conf | grep '^[^#;]' | grep 'server role'\"", "=")).Parse();
        // With no matching line, or a role matching none of the five phrases, the result is
        // Undefined; a line without "=" makes result[0][1] throw to the caller.
        if (result.Count > 0)
        {
            var str = result[0][1];
            if (str.IndexOf("standalone server", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                DomainRole = (uint)DominRole.DomenControllerAlone;
            }
            else if (str.IndexOf("member server", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                DomainRole = (uint)DominRole.DomenMember;
            }
            else if (str.IndexOf("primary domain controller", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                DomainRole = (uint)DominRole.PDC;
            }
            else if (str.IndexOf("backup domain controller", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                DomainRole = (uint)DominRole.BDC;
            }
            else if (str.IndexOf("active directory domain controller", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                DomainRole = (uint)DominRole.DomenController;
            }
        }
        return DomainRole;
    }
}
