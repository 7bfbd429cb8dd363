using Welletec.Polynom.Web.Api.Data.Measurement;

using System.Collections.Generic;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// Определение множества свойств
    /// Типыданных.
    /// </summary>
    public class PropertyDefinitionWithItems: PropertyDefinition
    {
        /// <summary>
        /// Список элементо перечисления.
        /// </summary>
        public List<EnumPropertyDefinitionItem> EnumItems { get; set; }

        /// <summary>
        /// Список элементов перечисления для типа данных стринг.
        /// </summary>
        public List<EnumStringItem> EnumStringItems { get; set; }

        /// <summary>
        /// Список элементов перечисления для типа данных бул.
        /// </summary>
        public List<EnumBoolItem> EnumBoolItems { get; set; }

        /// <summary>
        /// Список элементов перечисления для типа данных интеджер.
        /// </summary>
        public List<EnumIntItem> EnumIntItems { get; set; }

        /// <summary>
        /// Список элементов перечисления для типа данных дабл.
        /// </summary>
        public List<EnumDoubleItem> EnumDoubleItems { get; set; }

        /// <summary>
        /// Список элементов множества.
        /// </summary>
        public List<SetPropertyDefinitionItem> SetItems { get; set; }

        /// <summary>
        /// Список единиц измерений свойства.
        /// </summary>
        public List<MeasureUnit> MeasureUnits { get; set; }
    }
}
