/*
 * Describes the EnumDouble property type by registering the Nearest option and eight comparison
 * operations, four of them ordering comparisons, and then binding them in the constructor. When
 * the caller's options include Nearest, the type reports an aggregate operation.
 * GetAggregateOperationResult then reduces a set of candidate values to one, chosen by the
 * direction of the ordering comparison.
 */
using System;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    /// <summary>Для хранения вариативной информации о типа свойства EnumWithDescription</summary>
    public class EnumDoublePropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        public EnumDoublePropertyDefinitionMetadata() : base(StringResources.MetaInformationEnumerableDoubleWithDescription, 0)
        {
            // Define runs first so that BindOperationsAndOptions sees the option and operations
            // just added.
            Define();
            BindOperationsAndOptions();
        }

        /// <inheritdoc />
        internal sealed override void Define()
        {
            // Nearest is the only option for this type, and IsAggregateOperation tests for it.
            AddOption(new ComparisonOption((int)EnumDoubleComparisonOptions.Nearest, StringResources.MetaInformationPropertyDefinitionNearest));

            AddOperation(new ComparisonOperation((int)EnumDoubleComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual));
            AddOperation(new ComparisonOperation((int)EnumDoubleComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual));
            
            // The four ordering operations pass an extra argument of 1, which the equality,
            // null-value and any-value operations leave out.
            AddOperation(new ComparisonOperation((int)EnumDoubleComparisonOperation.Greater, StringResources.MetaInformationPropertyDefinitionGreater, 1));
            AddOperation(new ComparisonOperation((int)EnumDoubleComparisonOperation.GreaterOrEqual, StringResources.MetaInformationPropertyDefinitionGreaterOrEqual, 1));
            AddOperation(new ComparisonOperation((int)EnumDoubleComparisonOperation.Less, StringResources.MetaInformationPropertyDefinitionLess, 1));
            AddOperation(new ComparisonOperation((int)EnumDoubleComparisonOperation.LessOrEqual, StringResources.MetaInformationPropertyDefinitionLessOrEqual, 1));
            
            AddOperation(new ComparisonOperation((int)EnumDoubleComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)EnumDoubleComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));
        }

        /// <inheritdoc />
        public override bool IsAggregateOperation(int options)
        {
            var op = (EnumDoubleComparisonOptions)options;
            // The options are read as flags, so Nearest combined with other bits still counts as
            // an aggregate operation.
            return op.HasFlag(EnumDoubleComparisonOptions.Nearest);

        }

        /// <inheritdoc />
        public override Common.IPropertyValueCommon GetAggregateOperationResult(int operation, System.Collections.Generic.IEnumerable<Common.IPropertyValueCommon> allValues)
        {
            var o = (EnumDoubleComparisonOperation)operation;
            switch (o)
            {
                // Less and LessOrEqual keep the largest value, so values 3, 5 and 7 give 7, while
                // Greater and GreaterOrEqual keep the smallest and give 3. An empty sequence
                // yields null for these reference-type values.
                case EnumDoubleComparisonOperation.Less:
                case EnumDoubleComparisonOperation.LessOrEqual:
                    return allValues.Max();
                case EnumDoubleComparisonOperation.Greater:
                case EnumDoubleComparisonOperation.GreaterOrEqual:
                    return allValues.Min();
                // Every other operation falls back to the base class result.
                default:
                    return base.GetAggregateOperationResult(operation, allValues);
            }
        }

        /// <inheritdoc />
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.EnumDouble;

        /// <inheritdoc />
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.Numeric;
       
        /// <inheritdoc />
        public override Guid Id => Guid.Parse("45D4C93A-FC06-4D7C-9CEA-A04E55712194");

        public override bool IsComparable => true;
    }
}
