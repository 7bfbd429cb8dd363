/*
 * Named version constants, each built from four numeric parts, with Current pointing at the latest
 * one.
 */
namespace Welletec.Common.Web.Server.Configuration
{
    static class Versions
    {
        public static readonly VersionInfo Release24Initial = new VersionInfo(24, 0, 0, 0);
        public static readonly VersionInfo Release24Version = new VersionInfo(24, 0, 0, 1);
        public static readonly VersionInfo Release241Passwords = new VersionInfo(24, 1, 0, 1);
        /// <summary>
        /// Static initializers run in textual order, so Current must stay below the field it reads.
        /// </summary>
        public static readonly VersionInfo Current = Release241Passwords;
    }
}
