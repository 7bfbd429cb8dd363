/*
 * Gets the Linux user settings from UserSettings.GetForLinux, logs them and returns them.
 */
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.DCTX.Collectors.Linux;

class c_USER_SETTINGS
{
    public static UserSettings Get()
    {
        var result = UserSettings.GetForLinux();
        Collector.LogSettings(result);
        return result;
    }
}
