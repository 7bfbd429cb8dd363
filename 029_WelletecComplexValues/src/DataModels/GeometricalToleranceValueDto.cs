using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels
{
    /// <summary>
    /// Значение геометрический допуск
    /// </summary>
    public record GeometricalToleranceValueDto : ComplexValueDto
    {
        /// <summary>
        /// Значение
        /// </summary>
        [JsonPropertyName("value")]
        public double Value { get; set; }

        /// <summary>
        /// Состав основных составленных знаков допуска, выбранных из служебного справочника
        /// </summary>
        [JsonPropertyName("baseCharacteristics")]
        public int BaseCharacteristics { get; set; }

        /// <summary>
        /// Состав дополнительных составленных знаков допуска, выбранных из служебного справочника
        /// </summary>
        [JsonPropertyName("additionalCharacteristics")]
        public int AdditionalCharacteristics { get; set; }

        /// <summary>
        /// Значение ограниченной длины
        /// </summary>
        [JsonPropertyName("restrictedLength")]
        public string? RestrictedLength { get; set; }

        /// <summary>
        /// Состав знака неуказанного допуска выбранного из служебного справочника
        /// </summary>
        [JsonPropertyName("symbol")]
        public int Symbol { get; set; }

        /// <summary>
        /// Состав дополнительных параметров, выбранных из служебного справочника
        /// </summary>
        [JsonPropertyName("parameters")]
        public int Parameters { get; set; }

        /// <summary>
        /// Название первой базы
        /// </summary>
        [JsonPropertyName("datum1")]
        public string? Datum1 { get; set; }

        /// <summary>
        /// Название второй базы
        /// </summary>
        [JsonPropertyName("datum2")]
        public string? Datum2 { get; set; }

        /// <summary>
        /// Состав дополнительных параметров первой базы, выбранных из служебного справочника
        /// </summary>
        [JsonPropertyName("datum1Parameters")]
        public int Datum1Parameters { get; set; }

        /// <summary>
        /// Состав дополнительных параметров второй базы, выбранных из служебного справочника
        /// </summary>
        [JsonPropertyName("datum2Parameters")]
        public int Datum2Parameters { get; set; }
    }
}
