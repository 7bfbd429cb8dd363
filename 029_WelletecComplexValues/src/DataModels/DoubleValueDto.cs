using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels
{
    /// <summary>
    /// Вещественное значение
    /// </summary>
    public record DoubleValueDto : ComplexValueDto
    {
        /// <summary>
        /// Значение
        /// </summary>
        [JsonPropertyName("value")]
        public double Value { get; set; }

        /// <summary>
        /// Точность
        /// </summary>
        [JsonPropertyName("precision")]
        public int Precision { get; set; }

        /// <summary>
        /// Идентификатор позиции в классификаторе единиц физической величины
        /// </summary>
        [JsonPropertyName("measurementUnitId")]
        public string? MeasurementUnitId { get; set; }
    }
}
