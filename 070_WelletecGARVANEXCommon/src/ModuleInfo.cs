/*
 * Lists the versions of loaded assemblies whose names start with Welletec. and reports any whose
 * version differs from the application version. As side effects it stores the application version,
 * the execution root and the Proto.Actor version in CommonData.
 */
using System.Reflection;

namespace Welletec.GARVANEX.Common
{

    public class ModuleInfo
    {
        /// <summary>
        /// Название и версия сборки
        /// </summary>
        /// <returns></returns>
        public static (string, string) GetComponentModuleVersions()
        {
            var fileInfoSource = "";
            var error = "";

            var appVersion = "";

            // The executing assembly's version is used only when none was set before, so a value
            // set earlier wins.
            if (CommonData.AppVersion == null)
                CommonData.AppVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // Without an application version appVersion stays empty, and then only missing
            // versions are reported, never mismatches.
            if (CommonData.AppVersion != null) appVersion = CommonData.AppVersion.ToString();

            CommonData.RootPath = NamingOptions.GetExecutionPath();

            var assemblyList = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly asmbl in assemblyList)
            {
                var name = asmbl.GetName().Name ?? "";
                // The prefix check ignores case, so "welletec.X" assemblies are compared too; the
                // Proto.Actor check below is case-sensitive.
                if (name.StartsWith("Welletec.", StringComparison.InvariantCultureIgnoreCase))
                {
                    var version = asmbl.GetName().Version;
                    var fileVersion = version?.ToString() ?? "";

                    fileInfoSource += $"{name}: v.{(version == null ? "EMPTY" : version.ToString())}; ";

                    if (version != null)
                    {
                        if (!appVersion.Empty() && (fileVersion != appVersion))
                        {
                            error += $"{name}: Version ОТЛИЧАЕТСЯ ({fileVersion}); ";
                            CommonData.LogError($"😱 {name}: FileVersion ОТЛИЧАЕТСЯ ({fileVersion}) ");
                        }
                    }
                    else
                    {
                        error += name + ": Version EMPTY; ";
                        CommonData.LogError("😱 " + name + ": FileVersion EMPTY");
                    }
                }
                else if (name.StartsWith("Proto.Actor")) CommonData.ProtoActorVersion = asmbl.GetName().Version?.ToString() ?? "";
            }
            CommonData.LogWarning(">>>>  Информация о загруженных сборках: \n" + fileInfoSource);
            // Returns the "name: v.version; " list together with the error text, which is empty
            // when every version matches.
            return (fileInfoSource, error);
        }


    }
}
