/*
 * Stores the executing assembly's simple name once, in the static constructor.
 */
using System.Reflection;

namespace Welletec.RDM.Properties;

internal static class Globals
{
    public static readonly string ModuleName;
    static Globals()
    {
        ModuleName = Assembly.GetExecutingAssembly().GetName().Name;
    }
}
