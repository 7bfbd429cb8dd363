using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Models.Search
{
    /// <inheritdoc cref="IPropertyDefinitionWithItems"/>
    public class PropertyDefinitionWithItems : PropertyDefinition, IPropertyDefinitionWithItems
    {
        #region ================ Свойства

        /// <inheritdoc/>
        public List<IEnumPropertyDefinitionItem>? EnumItems { get; set; }

        /// <inheritdoc/>
        public List<IEnumStringItem>? EnumStringItems { get; set; }

        /// <inheritdoc/>
        public List<IEnumBoolItem>? EnumBoolItems { get; set; }

        /// <inheritdoc/>
        public List<IEnumIntItem>? EnumIntItems { get; set; }

        /// <inheritdoc/>
        public List<IEnumDoubleItem>? EnumDoubleItems { get; set; }

        /// <inheritdoc/>
        public List<ISetPropertyDefinitionItem>? SetItems { get; set; }

        /// <inheritdoc/>
        public List<IMeasureUnit>? MeasureUnits { get; set; }

        /// <inheritdoc/>
        public List<IPropertyDefinition>? TableColumns { get; set; }

        #endregion
    }
}
