/*
 * Package file kinds; altrpm is matched against download extensions.
 */
namespace Welletec.GARVANEX.LinuxUpdater.Static
{
    public enum FileType
    {
        msi,deb,rpm,altrpm
    }
}
