using System;

namespace Welletec.Reports
{
    /// <summary>
    /// Represents a description of a template.
    /// </summary>
    public class TemplateDescription
    {
        /// <summary>
        /// Initializes a new instance of <see cref="TemplateDescription"/>.
        /// </summary>
        public TemplateDescription()
        {
            // Content starts as an empty array rather than null, so readers can take its length
            // without a null check.
            Content = Array.Empty<byte>();
        }

        /// <summary>
        /// Gets or sets an array of bytes containing rawdata of a template.
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// Gets or sets a guid of a template.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets a name of a template.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a standard of verification document.
        /// </summary>
        public string Standard { get; set; }

        /// <summary>
        /// Gets or sets a form of verification document.
        /// </summary>
        public string Form { get; set; }

        /// <summary>
        /// Gets or sets a caption of a form of a template.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets a code of a form of a template.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets a value which represents does a report can be verified by this template or not.
        /// </summary>
        public bool IsApplicable { get; set; }

        /// <summary>
        /// Gets or sets a value which represents does a report content (measurements and variables) corresponds to measurements and variables of this template.
        /// </summary>
        public bool IsOperational { get; set; }
    }
}
