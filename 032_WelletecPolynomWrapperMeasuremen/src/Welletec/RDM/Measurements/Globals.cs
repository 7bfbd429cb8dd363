/*
 * Caches the simple name of the assembly containing this code, once.
 */
namespace Welletec.RDM.Measurements
{
    using System.Reflection;

    internal static class Globals
    {
        public static readonly string ModuleName = Assembly.GetExecutingAssembly().GetName().Name;
    }
}
