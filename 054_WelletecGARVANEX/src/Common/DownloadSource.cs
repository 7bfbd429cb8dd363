/*
 * Enumerates where a downloaded file comes from: console, user file or repository.
 */
namespace Welletec.GARVANEX.Common
{
    public enum DownloadSource
    {
        console,
        userfile,
        repofile
    }
}
