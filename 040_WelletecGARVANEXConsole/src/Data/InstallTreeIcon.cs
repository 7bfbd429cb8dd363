/*
 * Thirteen implicitly numbered icon kinds for an installation tree, from Nothing at 0 to
 * NotInstalledFeature at 12.
 */
namespace Welletec.GARVANEX.Console.Data
{
    public enum InstallTreeIcon
    {
        Nothing,
        MainGroupWelletec,
        MainGroupAnother,
        Patches,
        Features,
        Product,
        Patch,
        CheckedFeature,
        Empty,
        LoadedPatches,
        LoadedFeatures,
        InstalledFeature,
        NotInstalledFeature
    }
}
