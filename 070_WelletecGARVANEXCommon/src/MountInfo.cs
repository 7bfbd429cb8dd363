/*
 * Holds the mount list; each GetMounts call replaces it wholesale.
 */
namespace Welletec.GARVANEX.Common
{

    public static class MountInfo
    {
        public static List<MountResourceInfo> mounts { get; set; } = new();

        public static async Task GetMounts()
        {
            mounts = await BashUtils.GetMountInfo();
        }
    }


}
