using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Describes the document.
    /// </summary>
    internal class DocumentDescription
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentDescription"/> class.
        /// </summary>
        public DocumentDescription()
        {
            // The defaults give an unnamed report with no attributes.
            ExternalId = string.Empty;
            Creator = string.Empty;
            Name = string.Empty;
            Attributes = new List<Attribute>();
            Type = DocumentType.Report;
        }

        /// <summary>
        /// External id.
        /// </summary>
        public string ExternalId { get; set; } = default!;

        /// <summary>
        /// Id.
        /// </summary>
        public Guid DocumentId { get; set; } = default!;

        /// <summary>
        /// Creator.
        /// </summary>
        public string Creator { get; set; } = default!;

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; } = default!;

        /// <summary>
        /// Document attributes.
        /// </summary>
        public List<Attribute> Attributes { get; }

        /// <summary>
        /// Document type.
        /// </summary>
        public DocumentType Type { get; set; } = default!;
    }
}
