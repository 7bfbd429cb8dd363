/*
 * Lists the known repository schema versions in increasing order. Current names the newest and is
 * the value RepositoriesManager compares stored versions against.
 */
namespace Welletec.Common.Web.Server.Repositories;

/// <summary>
/// Версии.
/// </summary>
internal static class Versions
{

	/// <summary>
	/// A major of 1 stays clear of the -1 and 0 markers that RepositoriesManager reads as not
	/// created and corrupted or empty.
	/// </summary>
	public static readonly VersionInfo Release2023 =
		new(1, 0, 0, 0);

	public static readonly VersionInfo Release24Initial =
		new(24, 0, 0, 0);

	public static readonly VersionInfo Release24Refresh =
		new(24, 0, 0, 1);

	public static readonly VersionInfo Release24QualityManagement =
		new(24, 0, 0, 2);

	public static readonly VersionInfo Release24CalcsRole =
		new(24, 0, 0, 3);

	public static readonly VersionInfo Release24AccessTokens =
		new(24, 0, 0, 4);

	public static readonly VersionInfo Release24RolesIds =
		new(24, 0, 0, 5);

	/// <summary>
	/// Moving Current to a new version makes every repository stored at an older one report
	/// UpdateRequired.
	/// </summary>
	public static readonly VersionInfo Current =
		Versions.Release24RolesIds;

} // class Versions
