/*
 * Describes the color property type to the metadata layer. Besides Equal, NotEqual, NullValue and
 * AnyValue, it registers four options that let a comparison skip the alpha, red, green or blue
 * channel. It then binds operations and options and reports the Color type, the Color
 * mixed-comparison kind and comparable values.
 */
using System;

using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class ColorPropertyDefinitionMetadata : PropertyDefinitionMetadata
    {        
        public ColorPropertyDefinitionMetadata()
            : base(StringResources.MetaInformationColor)
        {
            // All options and operations are added by Define before BindOperationsAndOptions runs.
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Sealed, so this is always the list the constructor registers.
        /// </summary>
        internal override sealed void Define()
        {
            AddOption(new ComparisonOption((int)ColorComparisonOptions.IgnoreAlpha, StringResources.MetaInformationPropertyDefinitionIgnoreAlpha));
            AddOption(new ComparisonOption((int)ColorComparisonOptions.IgnoreRed, StringResources.MetaInformationPropertyDefinitionIgnoreRed));
            AddOption(new ComparisonOption((int)ColorComparisonOptions.IgnoreGreen, StringResources.MetaInformationPropertyDefinitionIgnoreGreen));
            AddOption(new ComparisonOption((int)ColorComparisonOptions.IgnoreBlue, StringResources.MetaInformationPropertyDefinitionIgnoreBlue));
            // Only Equal and NotEqual receive the extra argument 15; NullValue and AnyValue are
            // registered without it.
            AddOperation(new ComparisonOperation((int)ColorComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual, 15));
            AddOperation(new ComparisonOperation((int)ColorComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual, 15));
            AddOperation(new ComparisonOperation((int)ColorComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)ColorComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));            
        }

        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Color;

        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.Color;

        public override Guid Id => Guid.Empty;

        public override bool IsComparable => true;
    }

}
