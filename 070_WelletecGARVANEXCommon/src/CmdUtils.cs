/*
 * Runs shell commands through OrdinaryProcess.ExecuteAsync and reports success when the exit code
 * is 0, returning the output with line-ending characters trimmed from both ends.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Welletec.GARVANEX.Common;

public static class CmdUtils
{

    public static async Task<(bool success, string output)> CmdCommand(string args)
    {
        (int res, string result) = await OrdinaryProcess.ExecuteAsync("CmdCommand", "cmd", "/c " + args, (true, true), "", 5000);
        // The three trims strip CR, then LF, then CR from each end: "text\r\n" becomes "text\r"
        // after the LF trim and "text" after the last one, while a second trailing CRLF is left
        // partly in place.
        return (res == 0, result.Trim('\r').Trim('\n').Trim('\r'));
    }

    public static async Task<(bool, string)> RunCommand(string command, string args)
    {
        (int res, string result) = await OrdinaryProcess.ExecuteAsync("RunCommand", command, args, (true, true), "", 5000);
        return (res == 0, result.Trim('\r').Trim('\n').Trim('\r'));
    }

    public static async Task<string> GetCurrentUser()
    {
        // Returned unchanged when the command exits non-zero, prints nothing or throws; exceptions
        // are logged rather than propagated.
        string currentUser = "???";

        try
        {
            string args = "/c echo %username%";
            (int res, string result) s = await OrdinaryProcess.ExecuteAsync("GetCurrentUser", "cmd", args);
            string user = s.result?.Trim('\r').Trim('\n').Trim('\r');
            if (s.res == 0 && !string.IsNullOrEmpty(user))
            {
                currentUser = user;
            }
        }
        catch (Exception ex)
        {
            CommonData.LogErrorPlus("GetCurrentUser.Error : " + ex.Message);
        }

        return currentUser;
    }

    [DllImport("Kernel32", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
    internal static extern bool CreateProcess(
        [MarshalAs(UnmanagedType.LPTStr)] string applicationName,
        StringBuilder commandLine,
        SecurityAttributes processAttributes,
        SecurityAttributes threadAttributes,
        bool inheritHandles,
        int creationFlags,
        IntPtr environment,
        [MarshalAs(UnmanagedType.LPTStr)] string currentDirectory,
        StartupInfo startupInfo,
        ProcessInformation processInformation);

    private const Int32 normalPriorityClass = 0x00000020;
}
