using System.Text.Json.Serialization;

namespace Welletec.Reports.Environment
{
    /// <summary>
    /// Представляет объект, содержащий сведения об атрибуте и его значениях.
    /// </summary>
    public class TechReportTemplateAttributeDto
    {
        /// <summary>
        /// Получает или устанавливает значение, определяющее тип значения атрибута.
        /// </summary>
        [JsonPropertyName("valueType")]
        public int ValueType { get; set; }

        /// <summary>
        /// Получает или устанавливает имя атрибута.
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Получает или устанавливает видимое имя атрибута.
        /// </summary>
        [JsonPropertyName("displayName")]
        public string DisplayName { get; set; } = string.Empty;

        /// <summary>
        /// Получает или устанавливает значение атрибута по умолчанию.
        /// </summary>
        [JsonPropertyName("defaultValue")]
        public string DefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// Получает или устанавливает минимальное значение атрибута.
        /// </summary>
        [JsonPropertyName("minValue")]
        public string MinValue { get; set; } = string.Empty;

        /// <summary>
        /// Получает или устанавливает максимальное значение атрибута.
        /// </summary>
        [JsonPropertyName("maxValue")]
        public string MaxValue { get; set; } = string.Empty;

        /// <summary>
        /// Получает или устанавливает перечень допустимых значений атрибута.
        /// </summary>
        [JsonPropertyName("valueList")]
        public List<string> AllowableValues { get; set; } = [];

        /// <summary>
        /// Создает новый объект <see cref="TechReportTemplateAttributeDto"/> на основе указанного объекта <see cref="Attribute"/>.
        /// </summary>
        /// <param name="attribute">Объект <see cref="Attribute"/>, на основе которого необходимо создать <see cref="TechReportTemplateAttributeDto"/>.</param>
        /// <returns>Новый объект <see cref="TechReportTemplateAttributeDto"/>.</returns>
        public static TechReportTemplateAttributeDto Create(Attribute attribute)
        {
            // DefaultValue is the attribute's current value as text, or an empty string when that
            // value is null.
            TechReportTemplateAttributeDto dto = new TechReportTemplateAttributeDto()
            {
                Name = attribute.Name,
                DisplayName = attribute.DisplayName,
                DefaultValue = attribute.Value?.ToString() ?? string.Empty,
                ValueType = (int)attribute.ValueType,
            };
            switch (attribute)
            {
                case DoubleAttribute doubleAttribute:
                    // For doubles the limits are written only when they differ from the type's
                    // extremes, so an unbounded side stays an empty string.
                    if (doubleAttribute.MinValue != double.MinValue) dto.MinValue = doubleAttribute.MinValue.ToString();
                    if (doubleAttribute.MaxValue != double.MaxValue) dto.MaxValue = doubleAttribute.MaxValue.ToString();
                    dto.AllowableValues = doubleAttribute.AllowableValues.Select(item => item.ToString()).ToList();
                    break;
                case IntegerAttribute integerAttribute:
                    // Integer limits are always written, including int.MinValue or int.MaxValue
                    // when the attribute has no bound.
                    dto.MinValue = integerAttribute.MinValue.ToString();
                    dto.MaxValue = integerAttribute.MaxValue.ToString();
                    dto.AllowableValues = integerAttribute.AllowableValues.Select(item => item.ToString()).ToList();
                    break;
                // Any other attribute type keeps empty limits and an empty list of allowed values.
                case StringAttribute stringAttribute:
                    dto.AllowableValues = stringAttribute.AllowableValues.ToList();
                    break;
            }
            return dto;
        }
    }
}
