using System.Runtime.InteropServices;

namespace Welletec.GARVANEX.Common
{
    // Win32 structures of CreateProcess (SECURITY_ATTRIBUTES, STARTUPINFO, PROCESS_INFORMATION),
    // passed by reference as classes.

    [StructLayout(LayoutKind.Sequential)]
    internal class SecurityAttributes
    {
        public int nLength = Marshal.SizeOf<SecurityAttributes>();
        public IntPtr lpSecurityDescriptor = IntPtr.Zero;
        public bool bInheritHandle;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    internal class StartupInfo
    {
        public int cb = Marshal.SizeOf<StartupInfo>();
        public IntPtr lpReserved = IntPtr.Zero;
        public IntPtr lpDesktop = IntPtr.Zero;
        public IntPtr lpTitle = IntPtr.Zero;
        public int dwX;
        public int dwY;
        public int dwXSize;
        public int dwYSize;
        public int dwXCountChars;
        public int dwYCountChars;
        public int dwFillAttribute;
        public int dwFlags;
        public short wShowWindow;
        public short cbReserved2;
        public IntPtr lpReserved2 = IntPtr.Zero;
        public IntPtr hStdInput = IntPtr.Zero;
        public IntPtr hStdOutput = IntPtr.Zero;
        public IntPtr hStdError = IntPtr.Zero;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal class ProcessInformation
    {
        public IntPtr hProcess = IntPtr.Zero;
        public IntPtr hThread = IntPtr.Zero;
        public int dwProcessId;
        public int dwThreadId;
    }
}
