using System;
using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels
{
    /// <summary>
    /// Значение графический объект
    /// </summary>
    public record ImageValueDto : ComplexValueDto
    {
        /// <inheritdoc cref="ImageValueDto"/>
        public ImageValueDto()
        {
            // Empty by default, so JSON without "value" gives zero bytes, not null; bytes travel
            // as Base64 text.
            Value = Array.Empty<byte>();
        }

        /// <summary>
        /// Значение
        /// </summary>
        [JsonPropertyName("value")]
        public byte[]? Value { get; set; }
    }
}
