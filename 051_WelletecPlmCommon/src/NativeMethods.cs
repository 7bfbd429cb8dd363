using System.Runtime.InteropServices;
using System.Text;

namespace Welletec.Plm.Common
{
	/// <summary>
	/// kernel32 profile (INI) functions used by <see cref="IniFileWindows"/>; Windows only.
	/// </summary>
	internal static class NativeMethods
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		internal static extern int GetPrivateProfileSection(string lpAppName, char[] lpReturnedString, int nSize, string lpFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		internal static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "WritePrivateProfileStringW")]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool WritePrivateString(string lpAppName, string lpKeyName, string lpString, string lpFileName);
	}
}
