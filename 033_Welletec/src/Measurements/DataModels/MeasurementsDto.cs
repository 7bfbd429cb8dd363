using System.Collections.Generic;

namespace Welletec.Measurements.DataModels
{
    /// <summary>
    /// Справочник единиц измерений в форме для передачи и хранения.
    /// </summary>
    public class MeasurementsDto
    {
        public List<NatureDto> Natures { get; set; } = new();
    }

    /// <summary>
    /// Природа величины.
    /// </summary>
    public class NatureDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public List<UnitDto> Units { get; set; } = new();

        /// <summary>
        /// Вложенные природы; <c>null</c>, если их нет.
        /// </summary>
        public List<NatureDto> Natures { get; set; }

        public List<AttributeDto> Attributes { get; set; } = new();
    }

    /// <summary>
    /// Единица измерения.
    /// </summary>
    public class UnitDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Designation { get; set; }

        public bool IsBasic { get; set; }

        public double FromBasicFactor { get; set; }

        /// <summary>
        /// Empty unless given: a basic unit (factor 0, no formula) then converts to itself.
        /// </summary>
        public string FromBasicFormula { get; set; } = string.Empty;

        public string ToBasicFormula { get; set; } = string.Empty;

        public List<AttributeDto> Attributes { get; set; } = new();
    }

    /// <summary>
    /// Атрибут природы величины или единицы измерения.
    /// </summary>
    public record AttributeDto
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Объявленные в данных атрибуты природ и единиц.
    /// </summary>
    public class OptionsDto
    {
        public List<AttributeDto> NatureAttributes { get; set; } = new();

        public List<AttributeDto> UnitAttributes { get; set; } = new();
    }
}
