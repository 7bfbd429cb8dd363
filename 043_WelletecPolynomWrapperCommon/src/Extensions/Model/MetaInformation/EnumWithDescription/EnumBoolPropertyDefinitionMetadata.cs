/*
 * Describes the EnumBool property type to the metadata system by giving it a display name, a fixed
 * identifier, a mixed-comparison category and the comparison operations a filter may use on it.
 * The constructor fills the operation list through Define and then binds it. No comparison options
 * are registered for this type.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    /// <summary>Для хранения вариативной информации о типа свойства EnumWithDescription</summary>
    public class EnumBoolPropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        public EnumBoolPropertyDefinitionMetadata() : base(StringResources.MetaInformationEnumerableWithDescription, 0)
        {
            // Define must run before BindOperationsAndOptions so that the operations it adds exist
            // when binding happens.
            Define();
            BindOperationsAndOptions();
        }

        /// <inheritdoc />
        internal sealed override void Define()
        {
            // Only equality, inequality, null-value and any-value checks are offered, so no
            // ordering operation can be chosen for this type.
            AddOperation(new ComparisonOperation((int)EnumBoolComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual));
            AddOperation(new ComparisonOperation((int)EnumBoolComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual));

            AddOperation(new ComparisonOperation((int)EnumBoolComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)EnumBoolComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));
        }

        /// <inheritdoc />
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.EnumBool;

        /// <inheritdoc />
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.BooleanBased;
       
        /// <inheritdoc />
        public override Guid Id => Guid.Parse("88A44F03-2470-413E-9550-7CA4D19A9969");

        public override bool IsComparable => true;
    }
}
