using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Graphic element.
    /// </summary>
    internal abstract class PageElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PageElement"/> class.
        /// </summary>
        protected PageElement()
        {
            // Both points start at their defaults, and the attribute list is read-only.
            Name = string.Empty;
            BeginPoint = new Point();
            EndPoint = new Point();
            Attributes = new List<Attribute>();
        }

        /// <summary>
        /// Type.
        /// </summary>
        public PageElementType Type { get; set; } = default!;

        /// <summary>
        /// Id.
        /// </summary>
        public Guid Id { get; set; } = default!;

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; } = default!;

        /// <summary>
        /// Start point.
        /// </summary>
        public Point BeginPoint { get; set; } = default!;

        /// <summary>
        /// End point.
        /// </summary>
        public Point EndPoint { get; set; } = default!;

        /// <summary>
        /// Z-order.
        /// </summary>
        public long ZOrder { get; set; } = default!;

        /// <summary>
        /// True if the element is fixed and could not be aligned (link on object).
        /// </summary>
        public bool IsFixed { get; set; } = default!;

        /// <summary>
        /// Attributes.
        /// </summary>
        public List<Attribute> Attributes { get; }
    }
}
