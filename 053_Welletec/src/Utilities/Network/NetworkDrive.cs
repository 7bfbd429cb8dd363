/*
 * Connects the current Windows session to a UNC share and disconnects it again, by calling the
 * WNet functions of mpr.dll through P/Invoke. MapNetworkDrive fills a NETRESOURCE with only the
 * remote path and passes it, with the given credentials, to WNetAddConnection2. CloseConnection
 * cancels the same path with WNetCancelConnection2. Both return the raw Win32 result, where 0
 * means success, so callers must check it themselves.
 */
using System.Runtime.InteropServices;

namespace Utilities.Network;

//http://pinvoke.net/default.aspx/mpr/WNetAddConnection2.html
public class NetworkDrive
{
    /// <summary>
    /// The native argument order puts the password before the user name, the reverse of
    /// MapNetworkDrive's parameters.
    /// </summary>
    [DllImport("mpr.dll")]
    private static extern int WNetAddConnection2(NETRESOURCE lpNetResource, string lpPassword, string lpUsername, int dwFlags);

    /// <summary>
    /// With force set to true, the connection is dropped even when files are still open on it.
    /// </summary>
    [DllImport("mpr.dll")]
    private static extern int WNetCancelConnection2(string name, int flags, bool force);

    public enum ResourceScope : int
    {
        RESOURCE_CONNECTED = 0x00000001,
        RESOURCE_GLOBALNET = 0x00000002,
        RESOURCE_REMEMBERED = 0x00000003,
        RESOURCE_RECENT = 0x00000004,
        RESOURCE_CONTEXT = 0x00000005
    }
    public enum ResourceType : int
    {
        RESOURCETYPE_ANY = 0x00000000,
        RESOURCETYPE_DISK = 0x00000001,
        RESOURCETYPE_PRINT = 0x00000002,
        RESOURCETYPE_RESERVED = 0x00000003
    }
    public enum ResourceDisplayType : int
    {
        RESOURCEDISPLAYTYPE_GENERIC = 0x00000000,
        RESOURCEDISPLAYTYPE_DOMAIN = 0x00000001,
        RESOURCEDISPLAYTYPE_SERVER = 0x00000002,
        RESOURCEDISPLAYTYPE_SHARE = 0x00000003,
        RESOURCEDISPLAYTYPE_FILE = 0x00000004,
        RESOURCEDISPLAYTYPE_GROUP = 0x00000005,
        RESOURCEDISPLAYTYPE_NETWORK = 0x00000006,
        RESOURCEDISPLAYTYPE_ROOT = 0x00000007,
        RESOURCEDISPLAYTYPE_SHAREADMIN = 0x00000008,
        RESOURCEDISPLAYTYPE_DIRECTORY = 0x00000009,
        RESOURCEDISPLAYTYPE_TREE = 0x0000000A,
        RESOURCEDISPLAYTYPE_NDSCONTAINER = 0x0000000B
    }
    public enum ResourceUsage : int
    {
        RESOURCEUSAGE_CONNECTABLE = 0x00000001,
        RESOURCEUSAGE_CONTAINER = 0x00000002,
        RESOURCEUSAGE_NOLOCALDEVICE = 0x00000004,
        RESOURCEUSAGE_SIBLING = 0x00000008,
        RESOURCEUSAGE_ATTACHED = 0x00000010,
        /// <summary>
        /// Combines 0x1, 0x2 and 0x10 into 0x13.
        /// </summary>
        RESOURCEUSAGE_ALL = (RESOURCEUSAGE_CONNECTABLE | RESOURCEUSAGE_CONTAINER | RESOURCEUSAGE_ATTACHED),
    }

    /// <summary>
    /// It is a class so the marshaler passes it by pointer, as the native call expects. Sequential
    /// layout means the field order must match the Win32 structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private class NETRESOURCE
    {
        public ResourceScope dwScope = 0;
        public ResourceType dwType = 0;
        public ResourceDisplayType dwDisplayType = 0;
        public ResourceUsage dwUsage = 0;
        public string? lpLocalName;
        public string? lpRemoteName;
        public string? lpComment;
        public string? lpProvider;
    }

    //uncName eq \\server\directory1\directory2
    //return 0 - successfull, else error code
    public static int MapNetworkDrive(string unc, string user, string password)
    {
        var resource = new NETRESOURCE();
        // A null local name connects to the share without assigning a drive letter. The dwType
        // left at 0 is RESOURCETYPE_ANY.
        resource.lpLocalName = null;
        resource.lpRemoteName = unc;
        resource.lpProvider = null;

        // Makes the connection non-persistent, so Windows does not restore it at the next logon.
        int CONNECT_TEMPORARY = 0x00000004;

        int result = WNetAddConnection2(resource, password, user, CONNECT_TEMPORARY);

        return result;
    }

    public static int CloseConnection(string unc)
    {
        return WNetCancelConnection2(unc, 0, true);
    }
}
