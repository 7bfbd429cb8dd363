/*
 * Describes the enum-int property kind to the metadata layer: its display name, a single Nearest
 * option, the eight comparison operations it offers, and how an aggregated query picks one value.
 * The constructor registers the option and operations in Define and only then binds them. For an
 * aggregate query, a lower bound (Greater, GreaterOrEqual) takes the smallest of the given values
 * and an upper bound (Less, LessOrEqual) the largest; other operations fall back to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public class EnumIntPropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        public EnumIntPropertyDefinitionMetadata() : base(StringResources.MetaInformationEnumerableIntWithDescription)
        {
            Define();
            // Define runs first so the option and operations are registered before
            // BindOperationsAndOptions is called.
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Sealed so that this virtual call from the constructor cannot reach a further override
        /// running on a partly built subclass.
        /// </summary>
        internal override sealed void Define()
        {
            AddOption(new ComparisonOption((int)EnumIntComparisonOptions.Nearest,
                StringResources.MetaInformationPropertyDefinitionNearest));

            // The third argument is 0 for Equal, NotEqual, NullValue and AnyValue and 1 for the
            // ordering operations Greater, GreaterOrEqual, Less and LessOrEqual.
            AddOperation(new ComparisonOperation(
                (int) EnumIntComparisonOperation.Equal,
                StringResources.MetaInformationPropertyDefinitionEqual,
                0
            ));
            AddOperation(new ComparisonOperation(
                (int) EnumIntComparisonOperation.NotEqual,
                StringResources.MetaInformationPropertyDefinitionNotEqual,
                0
            ));
            AddOperation(new ComparisonOperation(
                (int) EnumIntComparisonOperation.Greater,
                StringResources.MetaInformationPropertyDefinitionGreater,
                1
            ));
            AddOperation(new ComparisonOperation(
                (int) EnumIntComparisonOperation.GreaterOrEqual,
                StringResources.MetaInformationPropertyDefinitionGreaterOrEqual,
                1
            ));
            AddOperation(new ComparisonOperation(
                (int) EnumIntComparisonOperation.Less,
                StringResources.MetaInformationPropertyDefinitionLess,
                1
            ));
            AddOperation(new ComparisonOperation(
                (int) EnumIntComparisonOperation.LessOrEqual,
                StringResources.MetaInformationPropertyDefinitionLessOrEqual,
                1
            ));
            AddOperation(new ComparisonOperation(
                (int) EnumIntComparisonOperation.NullValue,
                StringResources.MetaInformationPropertyDefinitionNullValue,
                0
            ));
            AddOperation(new ComparisonOperation(
                (int) EnumIntComparisonOperation.AnyValue,
                StringResources.MetaInformationPropertyDefinitionAnyValue,
                0
            ));
        }

        /// <summary>
        /// Nearest is tested as a flag, so options that combine Nearest with other bits still count
        /// as aggregate, while 0 does not.
        /// </summary>
        public override bool IsAggregateOperation(int options) =>
            ((EnumIntComparisonOptions) options).HasFlag(EnumIntComparisonOptions.Nearest);

        /// <summary>
        /// Example: for values 2, 5 and 7, Less and LessOrEqual return 7 while Greater and
        /// GreaterOrEqual return 2. Max and Min order the values through their comparison methods,
        /// and on an empty sequence of these reference values they return null.
        /// </summary>
        public override IPropertyValueCommon GetAggregateOperationResult(int operation,
            IEnumerable<IPropertyValueCommon> allValues)
        {
            var enumIntOperation = (EnumIntComparisonOperation) operation;
            switch (enumIntOperation)
            {
                case EnumIntComparisonOperation.Less:
                case EnumIntComparisonOperation.LessOrEqual:
                    return allValues.Max();
                case EnumIntComparisonOperation.GreaterOrEqual:
                case EnumIntComparisonOperation.Greater:
                    return allValues.Min();
            }

            return base.GetAggregateOperationResult(operation, allValues);
        }

        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.EnumInt;
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.Numeric;
        /// <summary>
        /// A constant Guid, so the definition carries the same identifier on every run.
        /// </summary>
        public override Guid Id { get; } = Guid.Parse("828337F8-17C0-42FA-8485-A9FCF5E873A2");

        public override bool IsComparable => true;
    }
}
