/*
 * Describes the member layout of one API object type. The constructor registers seven interface
 * metas, then attribute, collection and operation metas, and keeps each returned handle in a
 * get-only property. Callers can use these properties to refer to a member without repeating its
 * string name, because every registration passes nameof of the property that stores the result.
 * The properties have no setters, so the set of handles is fixed once construction ends.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class ContractPropertySourceMeta : ApiObjectMeta
    {
        /// <summary>
        /// Only the ObjectType goes to the base constructor. None of the interface metas is
        /// forwarded there, so each one the caller supplies is registered in this constructor's
        /// body.
        /// </summary>
        public ContractPropertySourceMeta(ObjectType objectType, IntfSinglePropertyValueOwnerMeta intfSinglePropertyValueOwnerMeta, IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta, IntfPropertyQualifierMeta intfPropertyQualifierMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, IntfFormulaTargetQualifierMeta intfFormulaTargetQualifierMeta, IntfSearchConditionTargetQualifierMeta intfSearchConditionTargetQualifierMeta) : base(objectType)
        {
            RegisterInterface(intfSinglePropertyValueOwnerMeta);
            RegisterInterface(intfPropertyValueOwnerMeta);
            RegisterInterface(intfPropertyQualifierMeta);
            RegisterInterface(intfAbleToHaveIdMeta);
            RegisterInterface(intfAbsoluteCodeableApiObjectMeta);
            RegisterInterface(intfFormulaTargetQualifierMeta);
            RegisterInterface(intfSearchConditionTargetQualifierMeta);
            // These flags come in pairs. The value is registered as DerivedDefaultAttribute and
            // its Enabled companion as DerivedAttribute. The pattern holds for IsMandatory through
            // IsDisplayedForSelection, and again for IsReadOnly and IsPublic further down.
            IsMandatory = RegisterAttributeMeta(nameof(IsMandatory), MemberTypes.DerivedDefaultAttribute);
            IsMandatoryEnabled = RegisterAttributeMeta(nameof(IsMandatoryEnabled), MemberTypes.DerivedAttribute);
            IsHidden = RegisterAttributeMeta(nameof(IsHidden), MemberTypes.DerivedDefaultAttribute);
            IsHiddenEnabled = RegisterAttributeMeta(nameof(IsHiddenEnabled), MemberTypes.DerivedAttribute);
            IsSpecial = RegisterAttributeMeta(nameof(IsSpecial), MemberTypes.DerivedDefaultAttribute);
            IsSpecialEnabled = RegisterAttributeMeta(nameof(IsSpecialEnabled), MemberTypes.DerivedAttribute);
            IsUnique = RegisterAttributeMeta(nameof(IsUnique), MemberTypes.DerivedDefaultAttribute);
            IsUniqueEnabled = RegisterAttributeMeta(nameof(IsUniqueEnabled), MemberTypes.DerivedAttribute);
            IsIndexable = RegisterAttributeMeta(nameof(IsIndexable), MemberTypes.DerivedDefaultAttribute);
            IsIndexableEnabled = RegisterAttributeMeta(nameof(IsIndexableEnabled), MemberTypes.DerivedAttribute);
            IsDynamic = RegisterAttributeMeta(nameof(IsDynamic), MemberTypes.DerivedDefaultAttribute);
            IsDynamicEnabled = RegisterAttributeMeta(nameof(IsDynamicEnabled), MemberTypes.DerivedAttribute);
            IsDisplayedForSelection = RegisterAttributeMeta(nameof(IsDisplayedForSelection), MemberTypes.DerivedDefaultAttribute);
            IsDisplayedForSelectionEnabled = RegisterAttributeMeta(nameof(IsDisplayedForSelectionEnabled), MemberTypes.DerivedAttribute);
            // Unlike the pairs above, IsSetBeforeApplying and IsUsedInModelFamiliesDefault
            // register both the value and its Enabled companion as plain DerivedAttribute. Keep
            // this in mind when copying the pattern for a new flag.
            IsSetBeforeApplying = RegisterAttributeMeta(nameof(IsSetBeforeApplying), MemberTypes.DerivedAttribute);
            IsSetBeforeApplyingEnabled = RegisterAttributeMeta(nameof(IsSetBeforeApplyingEnabled), MemberTypes.DerivedAttribute);
            IsUsedInModelFamiliesDefault = RegisterAttributeMeta(nameof(IsUsedInModelFamiliesDefault), MemberTypes.DerivedAttribute);
            IsUsedInModelFamiliesDefaultEnabled = RegisterAttributeMeta(nameof(IsUsedInModelFamiliesDefaultEnabled), MemberTypes.DerivedAttribute);
            IsReadOnly = RegisterAttributeMeta(nameof(IsReadOnly), MemberTypes.DerivedDefaultAttribute);
            IsReadOnlyEnabled = RegisterAttributeMeta(nameof(IsReadOnlyEnabled), MemberTypes.DerivedAttribute);
            IsPublic = RegisterAttributeMeta(nameof(IsPublic), MemberTypes.DerivedDefaultAttribute);
            IsPublicEnabled = RegisterAttributeMeta(nameof(IsPublicEnabled), MemberTypes.DerivedAttribute);
            // Position, the default-related members and IsDefaultEnabled are registered as
            // DerivedAttribute and have no DerivedDefaultAttribute counterpart.
            Position = RegisterAttributeMeta(nameof(Position), MemberTypes.DerivedAttribute);
            IsDefaultIfEmpty = RegisterAttributeMeta(nameof(IsDefaultIfEmpty), MemberTypes.DerivedAttribute);
            IsDefaultIfEmptyEnabled = RegisterAttributeMeta(nameof(IsDefaultIfEmptyEnabled), MemberTypes.DerivedAttribute);
            DefaultMeasureUnit = RegisterAttributeMeta(nameof(DefaultMeasureUnit), MemberTypes.DerivedAttribute);
            DefaultPropertyValue = RegisterAttributeMeta(nameof(DefaultPropertyValue), MemberTypes.DerivedAttribute);
            IsDefaultEnabled = RegisterAttributeMeta(nameof(IsDefaultEnabled), MemberTypes.DerivedAttribute);
            // PropertySource is the only member in this class registered as a Role, and
            // IsNameManuallySet is the only one with plain MemberTypes.Attribute. Every other
            // attribute meta here carries a Derived flag.
            PropertySource = RegisterAttributeMeta(nameof(PropertySource), MemberTypes.Role);
            IsNameManuallySet = RegisterAttributeMeta(nameof(IsNameManuallySet), MemberTypes.Attribute);
            // Collections are registered by name alone, with no member type argument.
            AllFormulas = RegisterCollectionMeta(nameof(AllFormulas));
            NestedContractPropertySourceWrappers = RegisterCollectionMeta(nameof(NestedContractPropertySourceWrappers));
            // Every operation in this class uses OperationOptions.None, including the Set and
            // Reset pair for IsUnique whose names end in Async.
            SetDefaultMeasureUnitForAllValues = RegisterOperationMeta(nameof(SetDefaultMeasureUnitForAllValues), OperationOptions.None);
            SetDisplayNameByNewDisplayName = RegisterOperationMeta(nameof(SetDisplayNameByNewDisplayName), OperationOptions.None);
            SetIsUniqueAsync = RegisterOperationMeta(nameof(SetIsUniqueAsync), OperationOptions.None);
            ResetIsUniqueAsync = RegisterOperationMeta(nameof(ResetIsUniqueAsync), OperationOptions.None);
            SetFormulaByPropertyOwnerAndFormula = RegisterOperationMeta(nameof(SetFormulaByPropertyOwnerAndFormula), OperationOptions.None);
            GetAutoGeneratedNamePreview = RegisterOperationMeta(nameof(GetAutoGeneratedNamePreview), OperationOptions.None);
            OnEventProcessingOverrideByPublisherAndEvent = RegisterOperationMeta(nameof(OnEventProcessingOverrideByPublisherAndEvent), OperationOptions.None);
        }

        /// <summary>
        /// These are get-only auto-properties, so C# lets them be assigned only in the constructor.
        /// Their names also serve as the registered member names through nameof, so renaming a
        /// property renames the registered attribute as well.
        /// </summary>
        public AttributeMeta IsMandatory { get; }
        public AttributeMeta IsMandatoryEnabled { get; }
        public AttributeMeta IsHidden { get; }
        public AttributeMeta IsHiddenEnabled { get; }
        public AttributeMeta IsSpecial { get; }
        public AttributeMeta IsSpecialEnabled { get; }
        public AttributeMeta IsUnique { get; }
        public AttributeMeta IsUniqueEnabled { get; }
        public AttributeMeta IsIndexable { get; }
        public AttributeMeta IsIndexableEnabled { get; }
        public AttributeMeta IsDynamic { get; }
        public AttributeMeta IsDynamicEnabled { get; }
        public AttributeMeta IsDisplayedForSelection { get; }
        public AttributeMeta IsDisplayedForSelectionEnabled { get; }
        public AttributeMeta IsSetBeforeApplying { get; }
        public AttributeMeta IsSetBeforeApplyingEnabled { get; }
        public AttributeMeta IsUsedInModelFamiliesDefault { get; }
        public AttributeMeta IsUsedInModelFamiliesDefaultEnabled { get; }
        public AttributeMeta IsReadOnly { get; }
        public AttributeMeta IsReadOnlyEnabled { get; }
        public AttributeMeta IsPublic { get; }
        public AttributeMeta IsPublicEnabled { get; }
        public AttributeMeta Position { get; }
        public AttributeMeta IsDefaultIfEmpty { get; }
        public AttributeMeta IsDefaultIfEmptyEnabled { get; }
        public AttributeMeta DefaultMeasureUnit { get; }
        public AttributeMeta DefaultPropertyValue { get; }
        public AttributeMeta IsDefaultEnabled { get; }
        public AttributeMeta PropertySource { get; }
        public AttributeMeta IsNameManuallySet { get; }

        /// <summary>
        /// The same nameof coupling applies to the collection and operation handles below: a rename
        /// here changes the name passed to RegisterCollectionMeta or RegisterOperationMeta.
        /// </summary>
        public CollectionMeta AllFormulas { get; }
        public CollectionMeta NestedContractPropertySourceWrappers { get; }
        public OperationMeta SetDefaultMeasureUnitForAllValues { get; }
        public OperationMeta SetDisplayNameByNewDisplayName { get; }
        public OperationMeta SetIsUniqueAsync { get; }
        public OperationMeta ResetIsUniqueAsync { get; }
        public OperationMeta SetFormulaByPropertyOwnerAndFormula { get; }
        public OperationMeta GetAutoGeneratedNamePreview { get; }
        public OperationMeta OnEventProcessingOverrideByPublisherAndEvent { get; }
    }
}
