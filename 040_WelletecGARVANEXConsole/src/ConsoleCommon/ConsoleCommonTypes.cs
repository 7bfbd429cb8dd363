// Types of the ConsoleCommon namespace: the OS types, the SSH tool check and the auxiliary icons the console pages use.
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.ConsoleCommon
{
    /// <summary>Platform a task is launched for (OpSystem holds the two the launcher offers).</summary>
    public class OSType
    {
        public OSType(string name, bool unix, string icon) { Name = name; Unix = unix; Icon = icon; }
        public string Name { get; }
        public bool Unix { get; }
        public string Icon { get; }
        public override string ToString() => Name;
    }

    public static class OpSystem
    {
        public static readonly OSType Windows = new("Windows", false, MudBlazor.Icons.Custom.Brands.Microsoft);
        public static readonly OSType Linux = new("Linux", true, MudBlazor.Icons.Custom.Brands.Linux);
    }

    /// <summary>SSH tools of this machine.</summary>
    public static class SshNet
    {
        /// <summary>The expect tool is installed (scp with a password through expect).</summary>
        public static bool Expect => File.Exists("/usr/bin/expect");
    }

    /// <summary>Auxiliary SVG icons.</summary>
    public static class AuxIcons
    {
        public static string Txtfile { get; private set; } = string.Empty;
        public static string Csvfile { get; private set; } = string.Empty;
        public static string AltLinux { get; private set; } = string.Empty;
        public static string Postgresql { get; private set; } = string.Empty;

        public static void Init()
        {
        }
    }
}
