/*
 * Holds the chosen license system and the server hosts; a new instance defaults to Guardant with
 * an empty host.
 */
namespace Welletec
{
    internal class Configuration
    {
        public Configuration()
        {
            System = LicenseSystemType.Guardant;
            Host = string.Empty;
        }

        public LicenseSystemType System { get; set; }
        public string Host { get; set; }
        public string ReserveHosts { get; set; }
    }
}
