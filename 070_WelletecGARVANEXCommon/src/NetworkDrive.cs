using System.Runtime.InteropServices;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Connects a network share with given credentials and drops the connection (Windows mpr.dll).
    /// The results are Windows error codes, 0 for success.
    /// </summary>
    public static class NetworkDrive
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NetResource
        {
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string? LocalName;
            public string? RemoteName;
            public string? Comment;
            public string? Provider;
        }

        private const int ResourceTypeDisk = 1;

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NetResource netResource, string? password, string? username, int flags);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

        /// <summary>Connects remotePath (\\server\share) without a drive letter; flags are CONNECT_* flags.</summary>
        public static int MapNetworkDrive(string remotePath, string? user, string? password, int flags)
        {
            var resource = new NetResource { Type = ResourceTypeDisk, RemoteName = remotePath.TrimEnd('\\') };
            return WNetAddConnection2(resource, password, string.IsNullOrEmpty(user) ? null : user, flags);
        }

        public static int CloseConnection(string remotePath) => WNetCancelConnection2(remotePath.TrimEnd('\\'), 0, true);
    }
}
