/*
 * Loads registry hive files as private application keys, closes registry keys by their native
 * handle, and gives installed products, patches and features a 64-bit hash. Each CalculateHash
 * joins identifying fields, mostly lowercased, into one string, hashes it with GenerateHash and
 * stores the result in the object's Hash property.
 */
using System.Collections.Concurrent;
using System.Management;
using System.Runtime.InteropServices;
using WixToolset.Dtf.WindowsInstaller;

namespace Welletec.GARVANEX.DCTX.Collectors.Windows
{
    using Welletec.GARVANEX.Common;
    using Welletec.GARVANEX.Grpc;
    using Microsoft.Win32;
    using System;
    using System.Text;

    internal class UninstallRegistryData
    {
        public string QuietUninstallString { get; set; }
        public string ReqistryPath { get; set; }
    }
    internal static class RegistryNativeMethods
    {
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int RegLoadAppKey(string hiveFile, out IntPtr hKey, RegSAM samDesired, uint options, uint reserved);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern int RegCloseKey(IntPtr hKey);

        [Flags]
        public enum RegSAM
        {
            AllAccess = 0x000F003F
        }

        public static bool RegLoadAppKey(string hiveFile, out IntPtr hKey)
        {
            // RegLoadAppKey returns a Win32 error code, zero meaning success; on failure the error
            // is only logged and false is returned.
            if (RegLoadAppKey(hiveFile, out hKey, RegSAM.AllAccess, REG_PROCESS_APPKEY, 0) != 0)
            {
                CommonData.LogError("Failed during RegLoadAppKey of file " + hiveFile);
                return false;
            }
            return true;
        }

        private const int REG_PROCESS_APPKEY = 0x00000001;

        /// <summary>
        /// Closes the native handle behind a managed RegistryKey directly, and swallows any
        /// exception so cleanup never throws.
        /// </summary>
        public static void RegCloseKey(this RegistryKey key)
        {
            try { RegCloseKey(key.Handle.DangerousGetHandle()); }
            catch { }
        }
    }

    static class c_INSTALLED_PRODUCTS_HASHES
    {
        public static long GenerateHash(string str)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                string lowercaseStr = str.ToLowerInvariant();

                // Compute the MD5 hash of the input bytes
                byte[] inputBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(lowercaseStr));

                // Convert the first 8 bytes of the hash to a long
                byte[] longBytes = new byte[8];
                // MD5 always yields 16 bytes, so the first 8 are always available.
                Array.Copy(inputBytes, longBytes, 8);

                // Reversing on little-endian machines makes ToInt64 read the bytes big-endian, so
                // the value is the same on every platform: digest bytes 01 02 03 04 05 06 07 08
                // give 0x0102030405060708.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(longBytes);
                }

                return BitConverter.ToInt64(longBytes, 0);
            }
        }


        public static void CalculateHash(this INSTALLED_PRODUCT p, bool isUnix)
        {
            StringBuilder sb = new StringBuilder(1000);
            Version pVersion = CommonFunc.ParseMultiplatformVersion(p.ProductVersion ?? "");
            // Braces are stripped and letters lowercased, so a code written with or without
            // braces, in any case, adds the same text.
            sb.Append(p.ProductCode.ToString().Replace("{", "").Replace("}", "").ToLowerInvariant());
            sb.Append(p.UpgradeCode.ToString().Replace("{", "").Replace("}", "").ToLowerInvariant());
            sb.Append(p.PackageCode.ToString().Replace("{", "").Replace("}", "").ToLowerInvariant());
            sb.Append(p.ProductName.ToLowerInvariant());

            if (isUnix)
                sb.Append(p.ProductVersion.ToLowerInvariant());
            else
                sb.Append(Math.Max(pVersion.Major, 0) + "." + Math.Max(pVersion.Minor, 0) + "." + Math.Max(pVersion.Build, 0) + "." + Math.Max(pVersion.Revision, 0));

            sb.Append(p.IsX64 ? "true" : "false");
            // The platform flag is hashed too, so the same product seen on Windows and on Unix
            // gets different hashes.
            sb.Append(isUnix ? "true" : "false");
            sb.Append(p.Language.ToString());

            p.Hash = GenerateHash(sb.ToString());
        }

        public static void CalculateHash(this INSTALLED_PATCH p)
        {
            StringBuilder sb = new StringBuilder(300);
            sb.Append(p.PatchCode.ToString().Replace("{", "").Replace("}", "").ToLowerInvariant());
            sb.Append(p.DisplayName.ToLowerInvariant());
            // The obsoleted and superseded flags are included, so a patch's hash changes when its
            // state changes.
            sb.Append(p.IsObsoleted.ToString().ToLowerInvariant());
            sb.Append(p.IsSuperseded.ToString().ToLowerInvariant());

            p.Hash = GenerateHash(sb.ToString());
        }

        public static void CalculateHash(this INSTALLED_FEATURE f)
        {
            StringBuilder sb = new StringBuilder(500);
            sb.Append(f.Name.ToString().ToLowerInvariant());
            sb.Append(f.Display.ToString().ToLowerInvariant());
            sb.Append(f.ParentName.ToString().ToLowerInvariant());

            f.Hash = GenerateHash(sb.ToString());
        }
    }
}
