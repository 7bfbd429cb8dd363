using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Represents a data model of <see cref="FilesManager"/>.
    /// </summary>
    internal class FilesManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FilesManager"/> class.
        /// </summary>
        public FilesManager()
        {
            StoragePath = string.Empty;
            // Maps file ids to strings. The whole dictionary can be replaced through its setter.
            Files = new Dictionary<Guid, string>();
        }

        /// <summary>
        /// Gets or sets storage path.
        /// </summary>
        public string StoragePath { get; set; } = default!;

        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        public Dictionary<Guid, string> Files { get; set; }
    }
}
