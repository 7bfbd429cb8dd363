/*
 * Holds one assembly-internal constant, the default user name for profiles.
 */
namespace Welletec.Profiles
{
    internal static class Globals
    {
        public const string DEFAULT_USER_NAME = "asconprofile";
    }
}
