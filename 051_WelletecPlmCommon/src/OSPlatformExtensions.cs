/*
 * Returns a platform name from runtime checks, tried in the order Windows, Linux, macOS; any other
 * platform makes the call throw NotImplementedException.
 */
using System;
using System.Runtime.InteropServices;

namespace Welletec.Plm.Common
{
    public static class OSPlatformExtensions
    {
        public static string GetOSPlatformName()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return "Windows";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                return "Linux";
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                return "MacOS";
            throw new NotImplementedException("Текущую версию ОС определить невозможно!");
        }
    }
}
