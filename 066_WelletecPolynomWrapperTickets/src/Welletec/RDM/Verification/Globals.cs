/*
 * Stores the simple name of the assembly containing this class, set once when the type is first
 * used.
 */
namespace Welletec.RDM.Verification
{
    internal static class Globals
    {
        public static readonly string ModuleName;

        static Globals()
        {
            ModuleName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
        }
    }
}
