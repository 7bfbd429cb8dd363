using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels
{
    /// <summary>
    /// Целое значение
    /// </summary>
    public record IntegerValueDto : ComplexValueDto
    {
        /// <summary>
        /// Значение
        /// </summary>
        [JsonPropertyName("value")]
        public int Value { get; set; }

        /// <summary>
        /// Идентификатор позиции в классификаторе единиц физической величины
        /// </summary>
        [JsonPropertyName("measurementUnitId")]
        public string? MeasurementUnitId { get; set; }
    }
}
