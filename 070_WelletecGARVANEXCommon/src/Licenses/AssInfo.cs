/*
 * Writes diagnostics to the console. It prints the name and version of each loaded assembly whose
 * name contains a fixed marker string, then, when a type is given, its full name,
 * assembly-qualified name and assembly version.
 */
using System;
using System.Linq;

namespace Welletec.GARVANEX.Common.Licenses
{
    public class AssInfo
    {
        /// <summary>
        /// Lists loaded assemblies whose name contains "Welletec.Native", then describes the given
        /// type if it is not null.
        /// </summary>
        public static void WelletecNativeInfo(Type type)
        {
            if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name.Contains("Welletec.Native")))
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.Contains("Welletec.Native")))
                {
                    Console.WriteLine($"Загружена в домен приложения сборка {assembly.GetName().Name} {assembly.GetName()?.Version}");
                }
            }

            // A null type skips this part, so a caller can pass the result of a failed object
            // creation and still get the assembly list.
            if (type != null)
            {
                Console.WriteLine("Объект " + type.FullName + " создан ");
                Console.WriteLine($"Сборка {type.AssemblyQualifiedName} Version {type.Assembly.GetName().Version}");
            }
        }
    }
}
