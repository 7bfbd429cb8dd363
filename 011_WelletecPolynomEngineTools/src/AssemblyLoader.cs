/*
 * Whenever an assembly loads into the current AppDomain, looks for a same-named .dll next to this
 * assembly and loads it with Assembly.LoadFrom. The static constructor adds the handler on first
 * access to the class.
 */
using System;
using System.IO;
using System.Reflection;

namespace Welletec.Polynom.Engine.Tools
{
    internal static class AssemblyLoader
    {
        /// <summary>
        /// Directory of this assembly, cached after the first lookup; an empty value triggers a new
        /// lookup.
        /// </summary>
        private static string? _executingPath;

        static AssemblyLoader() {
            DoSubscribe();
        }

        //для использования в тестовом сценарии, когда блокируется статический конструктор
        internal static void DoSubscribe() {
            AppDomain.CurrentDomain.AssemblyLoad += AssemblyLoadEventHandler;
        }

        private static string ExecutingPath {
            get
            {
	            if (!String.IsNullOrEmpty(_executingPath)) {
		            return _executingPath;
	            }
	            var location      = Assembly.GetExecutingAssembly().Location;
	            return _executingPath = Path.GetDirectoryName(location)!;
            }
        }

        private static string GetFullPath(string path, string name) {
	        var file = Path.Combine(path, name);
	        // The check is case-sensitive, so "Foo" becomes "dir/Foo.dll" but "Foo.DLL" becomes
	        // "Foo.DLL.dll".
	        if (!file.EndsWith(".dll")) {
		        file += ".dll";
	        }

	        return file;
        }
        private static void AssemblyLoadEventHandler(object? sender, AssemblyLoadEventArgs args) {
	        var name     = new AssemblyName(args.LoadedAssembly.FullName!);
	        // Only the simple name picks the file; version, culture and key token are ignored.
	        var fullPath = GetFullPath(ExecutingPath, name.Name!);
	        if (File.Exists(fullPath)) {
		        Assembly.LoadFrom(fullPath);
	        }
        }
    }
}
