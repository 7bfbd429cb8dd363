using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Represents a <see cref="Document"/>.
    /// </summary>
    internal class Document
    {
        /// <summary>
        /// Each new document gets a fresh Id, and its description is given the same Id.
        /// </summary>
        internal Document()
        {
            Id = Guid.NewGuid();
            // If Id is changed later, the description keeps the old value.
            Description = new DocumentDescription() { DocumentId = Id };
            Pages = new List<Page>();
            FilesManager = new FilesManager();
        }

        /// <summary>
        /// ID.
        /// </summary>
        public Guid Id { get; set; } = default!;

        /// <summary>
        /// Document parameters.
        /// </summary>
        public DocumentDescription Description { get; set; } = default!;

        /// <summary>
        /// Template data.
        /// </summary>
        public DocumentTemplateData? TemplateData { get; set; } = default!;

        /// <summary>
        /// Pages.
        /// </summary>
        public List<Page> Pages { get; }

        /// <summary>
        /// Files manager.
        /// </summary>
        public FilesManager FilesManager { get; set; } = default!;
    }
}
