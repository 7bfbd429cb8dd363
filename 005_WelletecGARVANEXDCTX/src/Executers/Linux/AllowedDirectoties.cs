using System.Collections.Generic;

namespace Welletec.GARVANEX.DCTX.Executers.Linux
{
    internal static class AllowedDirectoties
    {
        public static readonly List<string> Directories = new List<string>
        {
            "/etc",
            "/home",
            "/root"
        };
    }
}
