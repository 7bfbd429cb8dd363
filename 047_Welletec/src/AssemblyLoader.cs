/*
 * Loads assemblies into the current application domain from raw bytes or by name and returns the
 * loaded assembly's full name; as a MarshalByRefObject it can be called through a proxy from
 * another domain.
 */
using System;
using System.Linq;

namespace Welletec
{
    public class AssemblyLoader : MarshalByRefObject
    {
        /// <summary>
        /// Hooks AssemblyResolve before the first use of the class.
        /// </summary>
        static AssemblyLoader()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnCurrentDomainAssemblyResolve;
        }

        public string Load(byte[] data)
        {
            return AppDomain.CurrentDomain.Load(data).FullName;
        }

        public string Load(string name)
        {
            return AppDomain.CurrentDomain.Load(name).FullName;
        }

        private static System.Reflection.Assembly OnCurrentDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Returns an already loaded assembly whose full name matches exactly, or null.
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(item => item.FullName == args.Name);
        }
    }
}
