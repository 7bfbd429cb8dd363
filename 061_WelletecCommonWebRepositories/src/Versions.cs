/*
 * Lists the repository schema versions in release order and names the newest one as Current.
 * GetRepositoryStatus compares a repository's reported version against Current to decide whether
 * an update is required.
 */
namespace Welletec.Common.Web.Repositories
{
    public static class Versions
    {
        public static readonly VersionInfo Release2023 = new VersionInfo(1, 0, 0, 0);        
        public static readonly VersionInfo Release24Initial = new VersionInfo(24, 0, 0, 0);
        public static readonly VersionInfo Release24Refresh = new VersionInfo(24, 0, 0, 1);
        public static readonly VersionInfo Release24QualityManagement = new VersionInfo(24, 0, 0, 2);
        public static readonly VersionInfo Release24CalcsRole = new VersionInfo(24, 0, 0, 3);
        public static readonly VersionInfo Release24AccessTokens = new VersionInfo(24, 0, 0, 4);
        public static readonly VersionInfo Release24RolesIds = new VersionInfo(24, 0, 0, 5);

        public static readonly VersionInfo Release241QualityManagementRole = new VersionInfo(24, 1, 0, 1);
        public static readonly VersionInfo Release241PasswordPolicy = new VersionInfo(24, 1, 0, 2);

        /// <summary>
        /// Pointing Current at a newer entry makes every repository below it report RequireUpdate
        /// until it is updated.
        /// </summary>
        public static readonly VersionInfo Current = Release241PasswordPolicy;
    }
}
