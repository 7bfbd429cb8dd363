/*
 * Lists the repository kinds with explicit, non-sequential values; WINDOWS is an alias that shares
 * WIN_REPO_FOLDER's value 3.
 */
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System.Security.Principal;

namespace Welletec.GARVANEX.RepoSettings
{
    public enum REPO_TYPE
    {
        NOTHING = 0,
        SHARE_FOLDER = 1,
        LINUX_DEB_REPOSITORY = 6,
        WIN_REPO_FOLDER = 3,
        WINDOWS = WIN_REPO_FOLDER,
        WIN_REPO_SERVICE = 4,
        CONSOLE_API = 5,
        LINUX_RPM_REPOSITORY = 7
    }
}
