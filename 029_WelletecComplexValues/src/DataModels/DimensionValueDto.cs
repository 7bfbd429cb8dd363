using System.Text.Json.Serialization;

namespace Welletec.ComplexValues.DataModels
{
    /// <summary>
    /// Размер
    /// </summary>
    public record DimensionValueDto : ComplexValueDto
    {
        /// <summary>
        /// Размер
        /// </summary>
        [JsonPropertyName("value")]
        public double Value { get; set; }

        /// <summary>
        /// Верхнее отклонение
        /// </summary>
        [JsonPropertyName("upperDeviation")]
        public double UpperDeviation { get; set; }

        /// <summary>
        /// Нижнее отклонение
        /// </summary>
        [JsonPropertyName("lowerDeviation")]
        public double LowerDeviation { get; set; }

        /// <summary>
        /// Граница поля допуска
        /// </summary>
        [JsonPropertyName("toleranceExtent")]
        public string? ToleranceExtent { get; set; }

        /// <summary>
        /// Тип нанесения размера
        /// </summary>
        [JsonPropertyName("formType")]
        public DimensionFormType FormType { get; set; }

        /// <summary>
        /// Признак отображения отклонений
        /// </summary>
        [JsonPropertyName("showDeviations")]
        public bool ShowDeviations { get; set; }

        /// <summary>
        /// Признак отображения границы поля допуска
        /// </summary>
        [JsonPropertyName("showToleranceExtent")]
        public bool ShowToleranceExtent { get; set; }

        /// <summary>
        /// Признак отображения рамки
        /// </summary>
        [JsonPropertyName("showFrame")]
        public bool ShowFrame { get; set; }

        /// <summary>
        /// Признак отображения подчеркивания
        /// </summary>
        [JsonPropertyName("showUnderline")]
        public bool ShowUnderline { get; set; }

        /// <summary>
        /// Тип скобок
        /// </summary>
        [JsonPropertyName("brackets")]
        public Brackets Brackets { get; set; }

        /// <summary>
        /// Текст перед
        /// </summary>
        [JsonPropertyName("textBefore")]
        public string? TextBefore { get; set; }

        /// <summary>
        /// Текст после
        /// </summary>
        [JsonPropertyName("textAfter")]
        public string? TextAfter { get; set; }

        /// <summary>
        /// Тип обозначения
        /// </summary>
        [JsonPropertyName("symbol")]
        public DimensionSymbol Symbol { get; set; }

        /// <summary>
        /// Идентификатор позиции в классификаторе единиц физической величины
        /// </summary>
        [JsonPropertyName("measurementUnitId")]
        public string? MeasurementUnitId { get; set; }

        /// <summary>
        /// Признак отображения дуги
        /// </summary>
        [JsonPropertyName("showArc")]
        public bool ShowArc { get; set; }

        /// <summary>
        /// Признак отображения единицы измерения
        /// </summary>
        [JsonPropertyName("showMeasurementUnit")]
        public bool ShowMeasurementUnit { get; set; }
    }
}
