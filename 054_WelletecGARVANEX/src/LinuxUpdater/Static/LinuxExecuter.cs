using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.LinuxUpdater.Static
{
    /// <summary>Команды Linux для обновления агента: службы, пакеты и bash (из CommonLinux)</summary>
    public class LinuxExecuter : CommonLinux
    {
        public static new (string Result, string Error) RunBashCommand(string cmd) => CommonLinux.RunBashCommand(cmd);
    }
}
