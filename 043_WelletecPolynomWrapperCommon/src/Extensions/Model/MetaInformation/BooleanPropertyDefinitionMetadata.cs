/*
 * Describes the boolean property type to the metadata layer. It registers Equal, NotEqual,
 * NullValue and AnyValue and binds them. It reports the Boolean type with the BooleanBased
 * mixed-comparison kind, a fixed identifier and comparable values.
 */
using System;

using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class BooleanPropertyDefinitionMetadata : PropertyDefinitionMetadata
    {        
        public BooleanPropertyDefinitionMetadata()
            : base(StringResources.MetaInformationBoolean)
        {
            // Registration comes before binding, so BindOperationsAndOptions sees the operations
            // Define has just added.
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Sealed, so the constructor's call into Define cannot be redirected to a derived
        /// override.
        /// </summary>
        internal override sealed void Define()
        {
            AddOperation(new ComparisonOperation((int)BooleanComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual));
            AddOperation(new ComparisonOperation((int)BooleanComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual));
            AddOperation(new ComparisonOperation((int)BooleanComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)BooleanComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));            
        }

        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Boolean;

        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.BooleanBased;

        public override Guid Id => Guid.Parse("1739DAD4-D175-4b0a-B2C7-55759916F7EF");

        public override bool IsComparable => true;
    }
}
