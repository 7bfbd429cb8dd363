/*
 * Describes the binary property type to the metadata layer. The constructor registers four
 * comparison operations (Equal, NotEqual, NullValue and AnyValue) and binds them. The overrides
 * report the Binary type, the Binary mixed-comparison kind, a fixed identifier and comparable
 * values.
 */
using System;

using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class BinaryPropertyDefinitionMetadata : PropertyDefinitionMetadata
    {        
        public BinaryPropertyDefinitionMetadata()
            : base(StringResources.MetaInformationBinary)
        {
            // Define runs before BindOperationsAndOptions, so the binding works on the operations
            // just registered.
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Sealed, so a derived class cannot replace this list while the base constructor still
        /// calls it.
        /// </summary>
        internal override sealed void Define()
        {
            AddOperation(new ComparisonOperation((int)BinaryComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual));
            AddOperation(new ComparisonOperation((int)BinaryComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual));
            AddOperation(new ComparisonOperation((int)BinaryComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)BinaryComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));            
        }

        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Binary;

        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.Binary;

        public override Guid Id => Guid.Parse("F0CA433A-74E7-47b0-958C-CC1EBAC73DA8");

        public override bool IsComparable => true;
    }
}
