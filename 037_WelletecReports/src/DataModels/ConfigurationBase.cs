using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Configuration base.
    /// It contains attributes, that have been extracted from documents during conversion process.
    /// </summary>
    internal class ConfigurationBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationBase"/> class.
        /// </summary>
        public ConfigurationBase()
        {
            // Attributes and Scripts have public setters, so they can be set to null after
            // construction.
            Version = string.Empty;
            Scripts = new List<ScriptFunction>();
            Attributes = new List<Attribute>();
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version { get; set; } = default!;

        /// <summary>
        /// Gets the list of attributes.
        /// </summary>
        public List<Attribute> Attributes { get; set; } = default!;

        /// <summary>
        /// Gets the list of scripts.
        /// </summary>
        public List<ScriptFunction> Scripts { get; set; } = default!;
    }
}
