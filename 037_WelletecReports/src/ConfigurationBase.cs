using System.Text.Json;

namespace Welletec.Reports
{
    /// <summary>
    /// A configuration: named attributes and global script functions, stored as JSON.
    /// </summary>
    public class ConfigurationBase : StatefulElement
    {
        private static readonly JsonSerializerOptions _JsonOptions = new() { WriteIndented = true, Converters = { new AttributeDataModelJsonConverter() } };

        public ConfigurationBase()
        {
            Attributes = new AttributeCollection(this);
            Scripts = new ScriptFunctionCollection(this);
            Version = new VersionInfo(0, 0, 0, 0);
        }

        public VersionInfo Version { get; set; }

        public AttributeCollection Attributes { get; }

        public ScriptFunctionCollection Scripts { get; }

        /// <summary>
        /// Reads attribute values and scripts from JSON: a known attribute takes the stored value, an
        /// unknown one is added; a script replaces the body of the one of its name or is added.
        /// </summary>
        protected void ConvertFromJson(string json)
        {
            var data = JsonSerializer.Deserialize<DataModels.ConfigurationBase>(json, _JsonOptions) ?? new DataModels.ConfigurationBase();

            if (!string.IsNullOrEmpty(data.Version))
                Version = VersionInfo.Parse(data.Version);

            foreach (var attribute in data.Attributes ?? new List<DataModels.Attribute>())
            {
                var existing = Attributes[attribute.Name];
                if (existing != null)
                    existing.Value = attribute.Value;
                else
                    Attributes.Add(AttributeFactory.Create(attribute, this));
            }

            foreach (var script in data.Scripts ?? new List<DataModels.ScriptFunction>())
            {
                if (Scripts.Contains(script.Name))
                    Scripts[script.Name].Body = script.Body;
                else
                    Scripts.Add(new ScriptFunction(script, this));
            }
        }

        protected string ConvertToJson()
        {
            var data = new DataModels.ConfigurationBase { Version = Version.ToString() };
            foreach (var attribute in Attributes)
                data.Attributes.Add(attribute.ToDataModel());
            foreach (var script in Scripts)
                data.Scripts.Add(script.ToDataModel());
            return JsonSerializer.Serialize(data, _JsonOptions);
        }
    }

    /// <summary>A four-part version number ("11.0.0.0").</summary>
    public class VersionInfo
    {
        public VersionInfo(int major, int minor, int build, int revision)
        {
            Version = new Version(major, minor, build, revision);
        }

        public Version Version { get; }

        public static VersionInfo Parse(string value)
        {
            var version = System.Version.Parse(value);
            return new VersionInfo(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }

        public override string ToString() => Version.ToString();
    }
}
