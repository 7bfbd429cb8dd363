/*
 * Declares the file paths a subclass must supply and the section and key names, which must stay
 * lowercase because lookups lowercase only the names read from the files.
 */
namespace Welletec
{
    internal abstract class ConfigurationFactorySettings
    {
        public abstract string LocalPath { get; protected set; }
        public abstract string CODPath { get; protected set; }
        public abstract string FileName { get ; protected set; }

        public readonly string ComplexSection = "complex";
        public readonly string CommonSection = "common";
        public readonly string HostParamName = "host";
        public readonly string ReserveHostsParamName = "reservehosts";
        public readonly string SystemParamName = "system";
        public readonly string UseCODParamName = "usecod";
    }
}
