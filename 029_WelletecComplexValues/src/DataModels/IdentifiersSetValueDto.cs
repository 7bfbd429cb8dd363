/*
 * Holds a complex value made of Guid identifiers, serialized as "items"; because they sit in a
 * HashSet, duplicate identifiers collapse into one entry.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels
{
    /// <summary>
    /// Набор идентификаторов
    /// </summary>
    public record IdentifiersSetValueDto : ComplexValueDto
    {
        /// <inheritdoc cref="IdentifiersSetValueDto"/>
        public IdentifiersSetValueDto()
        {
            // A new instance starts with an empty set, so Items is non-null until something
            // assigns it.
            Items = new HashSet<Guid>();
        }

        /// <summary>
        /// Значение
        /// </summary>
        [JsonPropertyName("items")]
        public HashSet<Guid>? Items { get; set; }
    }
}
