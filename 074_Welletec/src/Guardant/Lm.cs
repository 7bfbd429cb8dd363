/*
 * Describes a host by name, IP and port, with the version given both as a number and a string,
 * uptime in two text forms, and the current time as both a number and a string; nothing keeps each
 * pair in step.
 */
namespace Welletec.Guardant
{
    public class Lm
    {
        public string HostName { get; set; }

        public string HostIp { get; set; }

        public long HostPort { get; set; }

        public string LmsId { get; set; }

        public long VersionValue { get; set; }

        public string Version { get; set; }

        public string UptimeEng { get; set; }

        public string UptimeRus { get; set; }

        public long StartTime { get; set; }

        public long CurrentTime { get; set; }

        public string CurrentTimeString { get; set; }

        public string OsArchitecture { get; set; }

        public long ProcessorCount { get; set; }

        public string OsName { get; set; }

        public string Protocols { get; set; }

        public bool Remote { get; set; }
    }
}
