using WixToolset.Dtf.WindowsInstaller;
using System.Security.Principal;
using System.Security;
using NLog;
using Welletec.GARVANEX.Updater._4._8.Actors;

namespace Welletec.GARVANEX.Updater._4._8.Static
{
  public static class WinExecuter
  {
    /// <summary>Код установленного пакета установки агента ЦОК</summary>
    public const string AgentInstallationCode = "{AF1FBC52-FF9F-41A3-8111-269B0CC0D909}";

    /// <summary>Проверка наличия установленного агента ЦОК</summary>
    /// <returns>Успешный результат</returns> 
    public static bool CheckAgentServiceInstalled()
    {
      // Windows Installer is queried by this exact product code, so a package with a different
      // product code is not detected.
      var res = new ProductInstallation(AgentInstallationCode);  
      if (res.IsInstalled) return true;
      return false;
    }
  }
}
