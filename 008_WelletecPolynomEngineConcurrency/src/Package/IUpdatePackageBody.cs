/*
 * Body of an update package, carrying a settable version string.
 */
namespace Welletec.Polynom.Engine.Concurrency.Package
{
	public interface IUpdatePackageBody
	{
		string Version { get; set; }
	}
}
