/*
 * Describes the String property type by giving it a display name, a fixed identifier and the
 * text-based mixed-comparison category. Its comparison operations and options come from
 * StringBasedPropertyDefinitionMetadata, which it extends.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>Для хранения вариативной информации о типа свойства String</summary>
    public class StringPropertyDefinitionMetadata : StringBasedPropertyDefinitionMetadata
    {
        public StringPropertyDefinitionMetadata() : base(StringResources.MetaInformationString, 0)
        {
        }

        /// <inheritdoc />
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.String;

        /// <inheritdoc />
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.TextBased;
       
        /// <inheritdoc />
        public override Guid Id => Guid.Parse("751A3E7F-86DC-4527-91C8-79919F3B3FA3");
    }
}
