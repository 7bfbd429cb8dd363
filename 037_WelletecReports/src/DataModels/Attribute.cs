using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.Reports.DataModels
{
    /// <summary>
    /// Represents an <see cref="DataModels.Attribute"/>.
    /// </summary>
    [JsonConverter(typeof(AttributeDataModelJsonConverter))]
    internal class Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataModels.Attribute"/> class.
        /// </summary>
        public Attribute()
        {
            // The defaults describe an unbounded integer attribute with value 0.
            Name = string.Empty;
            ValueType = AttributeValueType.Integer;
            DisplayName = string.Empty;
            Value = 0;
            IsReadOnly = false;
            IsSystem = false;
            // MinValue and MaxValue are boxed objects, so comparing them needs unboxing by
            // ValueType.
            MinValue = int.MinValue;
            MaxValue = int.MaxValue;
            // An empty list means no allowable values were given.
            AllowableValues = new List<object>();
        }

        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; } = default!;

        /// <summary>
        /// Value type.
        /// </summary>
        public AttributeValueType ValueType { get; set; } = default!;

        /// <summary>
        /// Display name.
        /// </summary>
        public string DisplayName { get; set; } = default!;

        /// <summary>
        /// Value.
        /// </summary>
        public object Value { get; set; } = default!;

        /// <summary>
        /// True if the attribute can not be modified.
        /// </summary>
        public bool IsReadOnly { get; set; } = default!;

        /// <summary>
        /// True for system attributes, which value is derived from models.
        /// </summary>
        public bool IsSystem { get; set; } = default!;

        /// <summary>
        /// Minimum allowable value.
        /// </summary>
        public object MinValue { get; set; } = default!;

        /// <summary>
        /// Maximum allowable value.
        /// </summary>
        public object MaxValue { get; set; } = default!;

        /// <summary>
        /// Gets the list of allowable values.
        /// </summary>
        public List<object> AllowableValues { get; }
    }
}
