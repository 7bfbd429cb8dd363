/*
 * Describes enum-string properties: they belong to the TextBased mixed comparison group, carry a
 * fixed Id, are comparable, and offer seven enum-string operations plus the common NullValue and
 * AnyValue checks, each built with FullOptions 0.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public class EnumStringPropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.EnumString;
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.TextBased;

        /// <summary>
        /// Define must run before BindOperationsAndOptions; since this class adds no options,
        /// binding attaches none to any operation.
        /// </summary>
        public EnumStringPropertyDefinitionMetadata()
            : base(StringResources.MetaInformationEnumerableStringWithDescription, 0)
        {
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Sealed so no further subclass can change the list the constructor builds; operations
        /// appear in ComparisonOperations in the order added here.
        /// </summary>
        internal sealed override void Define()
        {
            AddOperation(new ComparisonOperation((int)EnumStringComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual, 0));
            AddOperation(new ComparisonOperation((int)EnumStringComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual, 0));
            AddOperation(new ComparisonOperation((int)EnumStringComparisonOperation.Contains, StringResources.MetaInformationPropertyDefinitionContains, 0));
            AddOperation(new ComparisonOperation((int)EnumStringComparisonOperation.NotContains, StringResources.MetaInformationPropertyDefinitionNotContains, 0));
            AddOperation(new ComparisonOperation((int)EnumStringComparisonOperation.IsContained, StringResources.MetaInformationPropertyDefinitionIsContained, 0));
            AddOperation(new ComparisonOperation((int)EnumStringComparisonOperation.IsNotContained, StringResources.MetaInformationPropertyDefinitionIsNotContained, 0));
            AddOperation(new ComparisonOperation((int)EnumStringComparisonOperation.Iso13399, StringResources.MetaInformationPropertyDefinitionIso13399, 0));
            // NullValue and AnyValue come from the common enum but are stored as plain ints in the
            // same list as the enum-string values.
            AddOperation(new ComparisonOperation((int)CommonComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue, 0));
            AddOperation(new ComparisonOperation((int)CommonComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue, 0));
        }
        
        /// <summary>
        /// A new Guid is parsed on each access, but always from the same constant, so the Id stays
        /// stable.
        /// </summary>
        public override Guid Id => new Guid("310914A0-5A05-4965-B246-6892D78359FB");
        public override bool IsComparable => true;
    }
}
