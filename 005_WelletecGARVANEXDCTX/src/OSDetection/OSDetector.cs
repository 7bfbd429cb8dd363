/*
 * Identifies the operating system family from the runtime platform and, on Unix, from the
 * KEY=value lines of /etc/os-release. OSDetect stores its findings in three static properties that
 * start as unknown. Detect rereads the file on every call and returns only the kind, and
 * GetExtension maps that kind to a package file extension. Each line is split on '=', so only the
 * text before any second '=' is used as the value, and read or parse errors are swallowed.
 */
using System;
using System.IO;
using System.Linq;

namespace Welletec.GARVANEX.DCTX.OSDetection
{
    public static class OSDetector
    {
        public static string Codename { get; private set; } = "unknown";
        public static OSKind OSKind { get; private set; } = OSKind.unknown;
        public static string OSID { get; private set; } = "unknown";
        public static void OSDetect()
        {
            // Platforms other than Win32NT and Unix leave all three properties unchanged.
            switch (Environment.OSVersion.Platform)
            {
                case (PlatformID.Win32NT):
                    OSKind = OSKind.windows;
                    OSID = "windows";
                    Codename = "windows";
                    break;
                case (PlatformID.Unix):
                    OSKind kind = OSKind.unknown;
                    try
                    {
                        var OS = File.ReadAllLines(
                            Path.Combine(Path.DirectorySeparatorChar.ToString(), "etc", "os-release"))
                            .Select(c => c.Split('='));
                        // ID_LIKE takes priority over ID. For example, ID_LIKE="rhel centos
                        // fedora" is trimmed and lowercased, contains fedora and becomes fedora,
                        // while ID_LIKE=debian on a system whose ID is ubuntu gives kind debian
                        // and OSID ubuntu.
                        var OS_kind = OS.FirstOrDefault(c => c[0] == "ID_LIKE") ?? OS.FirstOrDefault(c => c[0] == "ID");
                        if (OS_kind != null)
                        {
                            var tmpKind = OS_kind[1].Trim(' ', '"').ToLower();
                            if (tmpKind.Contains("fedora"))
                            {
                                tmpKind = "fedora";
                            }
                            if (tmpKind.Contains("debian") || tmpKind.Contains("ubuntu"))
                            {
                                tmpKind = "debian";
                            }
                            Enum.TryParse(tmpKind, out kind);
                        }
                        // Reached only if nothing above threw; after an exception all three
                        // properties keep their previous values.
                        OSKind = kind;
                        var OS_id = OS.FirstOrDefault(c => c[0] == "ID");
                        if (OS_id != null)
                            OSID = OS_id[1].Trim(' ', '"').ToLower();

                        // VERSION_ID is the fallback when no VERSION_CODENAME line exists.
                        var OS_codename = OS.FirstOrDefault(c => c[0] == "VERSION_CODENAME")
                            ?? OS.FirstOrDefault(c => c[0] == "VERSION_ID");
                        if (OS_codename != null)
                            Codename = OS_codename[1].Trim(' ', '"').ToLower();
                    }
                    catch
                    { }
                    break;
            }
        }
        /// <summary>
        /// Unlike OSDetect, this neither reads nor updates the static properties, and it normalizes
        /// only fedora, so a value such as "ubuntu debian" reaches Enum.TryParse unchanged.
        /// Platforms other than Windows and Unix give OSKind.other.
        /// </summary>
        public static OSKind Detect()
        {
            switch (Environment.OSVersion.Platform)
            {
                case (PlatformID.Win32NT):
                    return OSKind.windows;
                case (PlatformID.Unix):
                    var kind = OSKind.unknown;
                    try
                    {
                        var OS = File.ReadAllLines(
                            Path.Combine(Path.DirectorySeparatorChar.ToString(), "etc", "os-release"))
                            .Select(c => c.Split('='));
                        var OS_kind = OS.FirstOrDefault(c => c[0] == "ID_LIKE") ?? OS.FirstOrDefault(c => c[0] == "ID");
                        if (OS_kind != null)
                        {
                            var tmpKind = OS_kind[1].Trim(' ', '"').ToLower();
                            if (tmpKind.Contains("fedora"))
                            {
                                tmpKind = "fedora";
                            }
                            Enum.TryParse(tmpKind, out kind);
                        }
                        return kind;
                    }
                    catch
                    {
                        return kind;
                    }
                default:
                    return OSKind.other;
            }
        }
        /// <summary>
        /// The result comes from a fresh Detect call: unknown falls back to deb, while other and
        /// any unlisted kind fall back to msi.
        /// </summary>
        public static string GetExtension()
        {

            var x = Detect();
            switch (x)
            {
                case OSKind.debian:
                    return "deb";
                case OSKind.fedora:
                    return "rpm";
                case OSKind.altlinux:
                    return "alt.rpm";
                case OSKind.windows:
                    return "msi";
                case OSKind.unknown:
                    return "deb";
                default:
                    return "msi";
            }
        }
    }
}
