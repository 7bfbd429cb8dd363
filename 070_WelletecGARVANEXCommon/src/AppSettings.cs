/*
 * Holds two version strings, both empty by default, and joins them into one line through ToString.
 */
namespace Welletec.GARVANEX.Common
{
    public class AppSettings
    {
        public string Version { get; set; } = string.Empty;
        public string VersionStart { get; set; } = string.Empty;
        public AppSettings()
        {

        }

        public override string ToString()
        {
            return "Version "+Version + " Start " + VersionStart;
        }
    }
}
