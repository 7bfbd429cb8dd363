/*
 * Describes one Debian-style repository line (type, distribution, components, architectures,
 * source URI and a use flag) whose plain properties are serialized with System.Text.Json. The
 * linked distribution metadata, the Updated flag and the four architecture and component sets are
 * marked JsonIgnore and exist only at runtime.
 */
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.RepoSettings
{
    public class LinuxDebRepositorySource
    {
        /// <summary>
        /// Excluded from JSON; Enabled below reads its Distribution.Enabled and reports false while
        /// this is null.
        /// </summary>
        [JsonIgnore]
        public DebRepoDistribution? SourceDistribution { get; set; }

        /// <summary>
        /// Только в оперативной памяти.
        /// </summary>
        [JsonIgnore]
        public bool Updated { get; set; }

        /// <summary>
        /// Вычисляемое свойство доступности источника.
        /// </summary>
        [JsonIgnore]
        public bool Enabled => SourceDistribution?.Distribution.Enabled ?? false;

        /// <summary>
        /// Only the string value is stored, so any text is accepted here.
        /// </summary>
        public string DataType { get; set; } = "deb"; // возможные значения: deb, deb-src

        // например "ubuntu focal"
        public string Distribution { get; set; } = string.Empty;

        // например "main restricted universe multiverse"
        public string Components { get; set; } = string.Empty;

        // например "amd64 i386"
        public string Architecures { get; set; } = string.Empty;

        // например для прямого: "http://archive.ubuntu.ru/ubuntu/", для сетевого: "file:/abc/xyz/def"
        public string Source { get; set; } = string.Empty;

        public bool Use { get; set; } = true;

        [JsonIgnore]
        public HashSet<string> ArchitectureList { get; set; } = new HashSet<string>();

        [JsonIgnore]
        public HashSet<string> AllArchitectures { get; set; } = new HashSet<string>();

        [JsonIgnore]
        public HashSet<string> ComponentList { get; set; } = new HashSet<string>();

        [JsonIgnore]
        public HashSet<string> AllComponents { get; set; } = new HashSet<string>();

        /// <summary>
        /// Marks the parameterless constructor for System.Text.Json deserialization, which then
        /// fills the properties through their setters.
        /// </summary>
        [JsonConstructor]
        public LinuxDebRepositorySource()
        {
        }

        /// <summary>
        /// Copies only the persisted fields, so a copy starts with SourceDistribution null and
        /// Enabled false, Updated false and the four sets empty.
        /// </summary>
        public LinuxDebRepositorySource(LinuxDebRepositorySource source)
        {
            DataType = source.DataType;
            Architecures = source.Architecures;
            Components = source.Components;
            Distribution = source.Distribution;
            Source = source.Source;
            Use = source.Use;
        }
    }
}
