/*
 * Translates between local folder paths and the UNC paths of Windows shares by listing WMI
 * Win32_Share instances, and opens the shell properties dialog for an object. Both lookups swallow
 * every exception, whether from one share or from the whole query. On no match or failure they
 * fall back to an empty string, or to the local path when asked.
 */
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;


namespace Welletec.GARVANEX.WinRepo.Common
{
    public class ShareFunction
    {
        /// <summary>
        /// Native shell call that shows the properties sheet of the object named by szObject,
        /// opened on the page named by szPage.
        /// </summary>
        [DllImport("Shell32.dll", EntryPoint = "SHObjectProperties", CharSet = CharSet.Auto)]
        public static extern bool ObjectProperties(IntPtr hwnd, int dwType, string szObject, string szPage);

        /// <summary>
        /// Collects the ids of all threads in the current process into a set.
        /// </summary>
        static HashSet<int> GetActiveThreads()
        {
            HashSet<int> l = [];
            ProcessThreadCollection w = Process.GetCurrentProcess().Threads;
            for (int i = 0; i < w.Count; i++)
            {
                l.Add(w[i].Id);
            }
            return l;
        }
        public void GetObjectProperties(IntPtr hwnd, string szObject)
        {
            HashSet<int> list = GetActiveThreads();
            _ = ObjectProperties(hwnd, 2, szObject, "Доступ");
            GetActiveThreads().ExceptWith(list);
        }
        public string GetShareByLocalPath(string localpath, bool returnlocalpath = false)
        {
            try
            {
                using (ManagementClass mcWin32 = new("Win32_Share"))
                {
                    foreach (ManagementObject share in mcWin32.GetInstances())
                    {
                        try
                        {
                            // Appending the same file name to both sides through Path.Combine
                            // makes "C:\Data" and "C:\Data\" compare equal. Case is ignored.
                            if (Path.Combine(localpath, "test.equ").Equals(Path.Combine(share["Path"].ToString(), "test.equ"), StringComparison.InvariantCultureIgnoreCase))
                            {
                                ManagementPath sp = share.Path;
                                // A share's WMI relative path has the form
                                // Win32_Share.Name="Docs". The text after '=' with the quotes
                                // removed gives the share name, so server SRV yields \\SRV\Docs.
                                return $"\\\\{sp.Server}\\{sp.RelativePath.Split('=')[1].Replace("\"", "")}";
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
            // Reached when no share matches or when the WMI query itself fails.
            return returnlocalpath ? localpath : string.Empty;
        }

        public string GetLocalPathByShare(string sharepath)
        {
            try
            {
                using (ManagementClass mcWin32 = new("Win32_Share"))
                {
                    foreach (ManagementObject share in mcWin32.GetInstances())
                    {
                        try
                        {
                            // Builds \\server\name from the share's Name property, so the result
                            // can be compared with the UNC path passed in.
                            string uncPath = $"\\\\{share.Path.Server}\\{share["Name"].ToString()}";
                            if (Path.Combine(sharepath, "test.equ").Equals(Path.Combine(uncPath, "test.equ"), StringComparison.InvariantCultureIgnoreCase))
                            {
                                return share["Path"].ToString();
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
            return "";
        }
    }
}
