using WixToolset.Dtf.WindowsInstaller;

namespace Welletec.GARVANEX.LinuxUpdater.Static
{
    public static class WinExecuter
    {
        /// <summary>Проверка наличия установленного агента (по коду пакета установки)</summary>
        public static bool CheckAgentServiceInstalled() => new ProductInstallation("{AF1FBC52-FF9F-41A3-8111-269B0CC0D909}").IsInstalled;
    }
}
