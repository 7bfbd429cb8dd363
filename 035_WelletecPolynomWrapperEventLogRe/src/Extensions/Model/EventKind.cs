namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model
{
	/// <summary>
	/// Each member takes the previous value plus one, starting from None at zero, so the position
	/// of a member fixes its number. Only MeasureEntityCreating has an explicit value. Each summary
	/// comment documents only the member that follows it, not the members after that.
	/// </summary>
	public enum EventKind
	{
		/// <summary>
		/// None is zero, so it is the default of an uninitialized EventKind field.
		/// </summary>
		None,
		/// <summary>
		/// События, начинающиеся с токена "exclusivemode"
		/// </summary>
		ExclusiveModeStart,
		/// <summary>
		/// Most operations come as a success member followed by an Error member. Long-running ones
		/// come as a Start, Finish, Error triple instead.
		/// </summary>
		ExclusiveModeStartError,
		ExclusiveModeEnd,
		ExclusiveModeEndError,
		/// <summary>
		/// События, начинающиеся с токена "transaction"
		/// </summary>
		TransactionCommitingError,
		/// <summary>
		/// События, начинающиеся с токена "concept, catalog"
		/// </summary>
		CatalogCreation,
		CatalogCreationError,
		CatalogPropertyEditing,
		/// <summary>
		/// The WithoutValues variants describe the same operation as their neighbours. They differ
		/// only in whether property values are recorded with the event.
		/// </summary>
		CatalogPropertyEditingWithoutValues,
		CatalogPropertyEditingError,
		CatalogPropertyEditingErrorWithoutValues,
		CatalogDeleting,
		CatalogDeletingError,
		CatalogCopying,
		CatalogCopyingError,
		CatalogAddingAppointedConcept,
		CatalogAddingAppointedConceptError,
		CatalogRemovingAppointedConcept,
		CatalogRemovingAppointedConceptError,
		CatalogConceptPropertyEditing,
		CatalogConceptPropertyEditingError,
		CatalogAddingAppointedFormula,
		CatalogAddingAppointedFormulaError,
		CatalogRemovingAppointedFormula,
		CatalogRemovingAppointedFormulaError,
		CatalogChangingAppointedFormula,
		CatalogChangingAppointedFormulaError,
		/// <summary>
		/// События, начинающиеся с токена "concept, documentcatalog"
		/// </summary>
		DocumentCatalogPropertyEditing,
		DocumentCatalogPropertyEditingWithoutValues,
		DocumentCatalogPropertyEditingError,
		DocumentCatalogPropertyEditingErrorWithoutValues,
		DocumentCatalogAddingAppointedConcept,
		DocumentCatalogAddingAppointedConceptError,
		DocumentCatalogRemovingAppointedConcept,
		DocumentCatalogRemovingAppointedConceptError,
		DocumentCatalogConceptPropertyEditing,
		DocumentCatalogConceptPropertyEditingError,
		DocumentCatalogAddingAppointedFormula,
		DocumentCatalogAddingAppointedFormulaError,
		DocumentCatalogRemovingAppointedFormula,
		DocumentCatalogRemovingAppointedFormulaError,
		DocumentCatalogChangingAppointedFormula,
		DocumentCatalogChangingAppointedFormulaError,
		/// <summary>
		/// События, начинающиеся с токена "concept, viewpointcatalog"
		/// </summary>
		ViewpointCatalogPropertyEditing,
		ViewpointCatalogPropertyEditingWithoutValues,
		ViewpointCatalogPropertyEditingError,
		ViewpointCatalogPropertyEditingErrorWithoutValues,
		ViewpointCatalogAddingAppointedConcept,
		ViewpointCatalogAddingAppointedConceptError,
		ViewpointCatalogRemovingAppointedConcept,
		ViewpointCatalogRemovingAppointedConceptError,
		ViewpointCatalogConceptPropertyEditing,
		ViewpointCatalogConceptPropertyEditingError,
		ViewpointCatalogAddingAppointedFormula,
		ViewpointCatalogAddingAppointedFormulaError,
		ViewpointCatalogRemovingAppointedFormula,
		ViewpointCatalogRemovingAppointedFormulaError,
		ViewpointCatalogChangingAppointedFormula,
		ViewpointCatalogChangingAppointedFormulaError,
		/// <summary>
		/// События, начинающиеся с токена "catalog"
		/// </summary>
		CatalogSecurityAddingRightStart,
		/// <summary>
		/// The Start, Finish and Error members sit together so each pair of bounds and its failure
		/// keep consecutive numbers.
		/// </summary>
		CatalogSecurityAddingRightFinish,
		CatalogSecurityAddingRightError,
		CatalogSecurityRemovingRightStart,
		CatalogSecurityRemovingRightFinish,
		CatalogSecurityRemovingRightError,
		CatalogSecurityRightSetting,
		CatalogSecurityRightSettingError,
		CatalogSecurityAddingConceptRight,
		CatalogSecurityAddingConceptRightError,
		CatalogSecurityRemovingConceptRight,
		CatalogSecurityRemovingConceptRightError,
		/// <summary>
		/// The OverridingTrue and OverridingFalse members are listed as two successes followed by
		/// their two errors. This differs from the usual success-then-error pairing.
		/// </summary>
		CatalogSecurityConceptRightOverridingTrue,
		CatalogSecurityConceptRightOverridingFalse,
		CatalogSecurityConceptRightOverridingTrueError,
		CatalogSecurityConceptRightOverridingFalseError,
		CatalogSecurityConceptRightSetting,
		CatalogSecurityConceptRightSettingError,
		ConceptCreating,
		ConceptCreatingError,
		ConceptPropertyEditing,
		ConceptPropertyEditingWithoutValues,
		ConceptPropertyEditingError,
		ConceptPropertyEditingErrorWithoutValues,
		ConceptDeleting,
		ConceptDeletingError,
		ConceptDeletingWithSubconcepts,
		ConceptDeletingWithSubconceptsError,
		ConceptAddingPropertySource,
		ConceptAddingPropertySourceError,
		ConceptAddingTablePropertySource,
		ConceptAddingTablePropertySourceError,
		ConceptRemovingPropertySource,
		ConceptRemovingPropertySourceError,
		ConceptPropertySourcePropertyEditing,
		ConceptPropertySourcePropertyEditingError,
		ConceptPropertySourceChangingDefaultPropertyValue,
		/// <summary>
		/// Both the success and the error kinds have a WithoutValues form here, giving four members
		/// per operation.
		/// </summary>
		ConceptPropertySourceChangingDefaultPropertyValueWithoutValues,
		ConceptPropertySourceChangingDefaultPropertyValueError,
		ConceptPropertySourceChangingDefaultPropertyValueErrorWithoutValues,
		ConceptPropertySourceIsUniqueSettingStart,
		ConceptPropertySourceIsUniqueSettingFinish,
		ConceptPropertySourceIsUniqueSettingError,
		ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesStart,
		ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesFinish,
		ConceptPropertySourceSettingDefaultMeasureUnitForAllValuesError,
		/// <summary>
		/// События, начинающиеся с токена "department"
		/// </summary>
		DepartmentCreating,
		DepartmentCreatingError,
		DepartmentPropertyEditing,
		DepartmentPropertyEditingError,
		DepartmentDeleting,
		DepartmentDeletingError,
		DepartmentMoving,
		DepartmentMovingError,
		/// <summary>
		/// События, начинающиеся с токена "documentcatalog"
		/// </summary>
		DocumentCatalogSecurityAddingRightStart,
		DocumentCatalogSecurityAddingRightFinish,
		DocumentCatalogSecurityAddingRightError,
		DocumentCatalogSecurityRemovingRightStart,
		DocumentCatalogSecurityRemovingRightFinish,
		DocumentCatalogSecurityRemovingRightError,
		DocumentCatalogSecurityRightSetting,
		DocumentCatalogSecurityRightSettingError,
		DocumentCatalogSecurityAddingConceptRight,
		DocumentCatalogSecurityAddingConceptRightError,
		DocumentCatalogSecurityRemovingConceptRight,
		DocumentCatalogSecurityRemovingConceptRightError,
		DocumentCatalogSecurityConceptRightOverridingTrue,
		DocumentCatalogSecurityConceptRightOverridingFalse,
		DocumentCatalogSecurityConceptRightOverridingTrueError,
		DocumentCatalogSecurityConceptRightOverridingFalseError,
		DocumentCatalogSecurityConceptRightSetting,
		DocumentCatalogSecurityConceptRightSettingError,
		/// <summary>
		/// События, начинающиеся с токена "documentgroup"
		/// </summary>
		DocumentGroupPropertyEditing,
		DocumentGroupPropertyEditingWithoutValues,
		DocumentGroupPropertyEditingError,
		DocumentGroupPropertyEditingErrorWithoutValues,
		DocumentGroupDeleting,
		DocumentGroupDeletingError,
		DocumentGroupMoving,
		DocumentGroupMovingError,
		DocumentGroupCreating,
		DocumentGroupCreatingError,
		DocumentGroupCopying,
		DocumentGroupCopyingError,
		DocumentGroupMulticlassificationElementAdding,
		DocumentGroupMulticlassificationElementAddingError,
		DocumentGroupMulticlassificationElementRemoving,
		DocumentGroupMulticlassificationElementRemovingError,
		DocumentGroupAppointedConceptAdding,
		DocumentGroupAppointedConceptAddingError,
		DocumentGroupAppointedConceptRemoving,
		DocumentGroupAppointedConceptRemovingError,
		DocumentGroupAppointedConceptPropertyChanging,
		DocumentGroupAppointedConceptPropertyChangingError,
		/// <summary>
		/// The recursive evaluation kinds use the Start, Finish, Error triple rather than a success
		/// and error pair.
		/// </summary>
		DocumentGroupRecursiveEvaluatingStart,
		DocumentGroupRecursiveEvaluatingFinish,
		DocumentGroupRecursiveEvaluatingError,
		DocumentGroupAddingAppointedFormula,
		DocumentGroupAddingAppointedFormulaError,
		DocumentGroupRemovingAppointedFormula,
		DocumentGroupRemovingAppointedFormulaError,
		DocumentGroupChangingAppointedFormula,
		DocumentGroupChangingAppointedFormulaError,
		/// <summary>
		/// События, начинающиеся с токена "group"
		/// </summary>
		GroupPropertyEditing,
		GroupPropertyEditingWithoutValues,
		GroupPropertyEditingError,
		GroupPropertyEditingErrorWithoutValues,
		GroupDeleting,
		GroupDeletingError,
		GroupMoving,
		GroupMovingError,
		GroupCreating,
		GroupCreatingError,
		GroupCopying,
		GroupCopyingError,
		GroupPropertyValueChanging,
		GroupPropertyValueChangingWithoutValues,
		GroupPropertyValueChangingError,
		GroupPropertyValueChangingErrorWithoutValues,
		GroupPropertyValueEvaluating,
		/// <summary>
		/// The Evaluating kinds end in the singular WithoutValue, unlike the plural WithoutValues
		/// used by the Editing and Changing kinds.
		/// </summary>
		GroupPropertyValueEvaluatingWithoutValue,
		GroupPropertyValueEvaluatingError,
		GroupMulticlassificationElementAdding,
		GroupMulticlassificationElementAddingError,
		GroupMulticlassificationElementRemoving,
		GroupMulticlassificationElementRemovingError,
		GroupAppointedConceptAdding,
		GroupAppointedConceptAddingError,
		GroupAppointedConceptRemoving,
		GroupAppointedConceptRemovingError,
		GroupAppointedConceptPropertyChanging,
		GroupAppointedConceptPropertyChangingError,
		GroupDocumentLinking,
		GroupDocumentLinkingError,
		GroupDocumentUnlinking,
		GroupDocumentUnlinkingError,
		GroupRecursiveEvaluatingStart,
		GroupRecursiveEvaluatingFinish,
		GroupRecursiveEvaluatingError,
		GroupAddingAppointedFormula,
		GroupAddingAppointedFormulaError,
		GroupRemovingAppointedFormula,
		GroupRemovingAppointedFormulaError,
		GroupChangingAppointedFormula,
		GroupChangingAppointedFormulaError,
		GroupChangingPropertyFormula,
		GroupChangingPropertyFormulaError,
		GroupChangingPropertyFormulaUsePropertyValue,
		GroupChangingPropertyFormulaUsePropertyValueError,
		GroupRealizingContract,
		GroupRealizingContractError,
		GroupDerealizingContract,
		GroupDerealizingContractError,
		GroupAddingDynamicProperty,
		GroupAddingDynamicPropertyError,
		/// <summary>
		/// События, начинающиеся с токена "linkdefinitiongroup"
		/// </summary>
		LinkDefGroupPropertyEditing,
		LinkDefGroupPropertyEditingWithoutValues,
		LinkDefGroupPropertyEditingError,
		LinkDefGroupPropertyEditingErrorWithoutValues,
		LinkDefGroupDeleting,
		LinkDefGroupDeletingError,
		LinkDefGroupMoving,
		LinkDefGroupMovingError,
		LinkDefGroupCreating,
		LinkDefGroupCreatingError,
		LinkDefGroupCopying,
		LinkDefGroupCopyingError,
		/// <summary>
		/// События, начинающиеся с токена "propertydefinitiongroup"
		/// </summary>
		PropDefGroupPropertyEditing,
		PropDefGroupPropertyEditingWithoutValues,
		PropDefGroupPropertyEditingError,
		PropDefGroupPropertyEditingErrorWithoutValues,
		PropDefGroupDeleting,
		PropDefGroupDeletingError,
		PropDefGroupMoving,
		PropDefGroupMovingError,
		PropDefGroupCreating,
		PropDefGroupCreatingError,
		PropDefGroupCopying,
		PropDefGroupCopyingError,
		/// <summary>
		/// События, начинающиеся с токена "viewpointgroup"
		/// </summary>
		ViewpointGroupPropertyEditing,
		/// <summary>
		/// In this block the Error member comes before WithoutValues, unlike the Catalog and Group
		/// blocks. Any code that maps by numeric value must follow this actual order.
		/// </summary>
		ViewpointGroupPropertyEditingError,
		ViewpointGroupPropertyEditingWithoutValues,
		ViewpointGroupPropertyEditingErrorWithoutValues,
		ViewpointGroupDeleting,
		ViewpointGroupDeletingError,
		ViewpointGroupMoving,
		ViewpointGroupMovingError,
		ViewpointGroupCreating,
		ViewpointGroupCreatingError,
		ViewpointGroupCopying,
		ViewpointGroupCopyingError,
		ViewpointGroupAppointedConceptAdding,
		ViewpointGroupAppointedConceptAddingError,
		ViewpointGroupAppointedConceptRemoving,
		ViewpointGroupAppointedConceptRemovingError,
		ViewpointGroupAppointedConceptPropertyChanging,
		ViewpointGroupAppointedConceptPropertyChangingError,
		ViewpointGroupRecursiveEvaluatingStart,
		ViewpointGroupRecursiveEvaluatingFinish,
		ViewpointGroupRecursiveEvaluatingError,
		ViewpointGroupAddingAppointedFormula,
		ViewpointGroupAddingAppointedFormulaError,
		ViewpointGroupRemovingAppointedFormula,
		ViewpointGroupRemovingAppointedFormulaError,
		ViewpointGroupChangingAppointedFormula,
		ViewpointGroupChangingAppointedFormulaError,
		/// <summary>
		/// События, начинающиеся с токена "documentgroup"
		/// </summary>
		DocumentGroupSecurityRightSetting,
		DocumentGroupSecurityRightSettingError,
		DocumentGroupSecurityRightOverridingTrue,
		DocumentGroupSecurityRightOverridingFalse,
		DocumentGroupSecurityRightOverridingTrueError,
		DocumentGroupSecurityRightOverridingFalseError,
		DocumentGroupSecurityAddingConceptRight,
		DocumentGroupSecurityAddingConceptRightError,
		DocumentGroupSecurityRemovingConceptRight,
		DocumentGroupSecurityRemovingConceptRightError,
		DocumentGroupSecurityConceptRightOverridingTrue,
		DocumentGroupSecurityConceptRightOverridingFalse,
		DocumentGroupSecurityConceptRightOverridingTrueError,
		DocumentGroupSecurityConceptRightOverridingFalseError,
		DocumentGroupSecurityConceptRightSetting,
		DocumentGroupSecurityConceptRightSettingError,
		/// <summary>
		/// Документ
		/// </summary>
		DocumentCreating,
		DocumentCreatingError,
		DocumentPropertyEditing,
		DocumentPropertyEditingWithoutValues,
		DocumentPropertyEditingError,
		DocumentPropertyEditingErrorWithoutValues,
		DocumentDeleting,
		DocumentDeletingError,
		DocumentMoving,
		DocumentMovingError,
		DocumentCopying,
		DocumentCopyingError,
		DocumentPropertyValueChanging,
		DocumentPropertyValueChangingWithoutValues,
		DocumentPropertyValueChangingError,
		DocumentPropertyValueChangingErrorWithoutValues,
		DocumentPropertyValueEvaluating,
		DocumentPropertyValueEvaluatingWithoutValue,
		DocumentPropertyValueEvaluatingError,
		DocumentChangingPropertyFormula,
		DocumentChangingPropertyFormulaError,
		DocumentChangingPropertyFormulaUsePropertyValue,
		DocumentChangingPropertyFormulaUsePropertyValueError,
		DocumentRealizingContract,
		DocumentRealizingContractError,
		DocumentDerealizingContract,
		DocumentDerealizingContractError,
		DocumentAddingDynamicProperty,
		DocumentAddingDynamicPropertyError,
		/// <summary>
		/// События, начинающиеся с токена "element"
		/// </summary>
		ElementCreating,
		ElementCreatingError,
		ElementPropertyEditing,
		ElementPropertyEditingWithoutValues,
		ElementPropertyEditingError,
		ElementPropertyEditingErrorWithoutValues,
		ElementDeleting,
		ElementDeletingError,
		ElementMoving,
		ElementMovingError,
		ElementCopying,
		ElementCopyingError,
		ElementPropertyValueChanging,
		ElementPropertyValueChangingWithoutValues,
		ElementPropertyValueChangingError,
		ElementPropertyValueChangingErrorWithoutValues,
		ElementPropertyValueEvaluating,
		ElementPropertyValueEvaluatingWithoutValue,
		ElementPropertyValueEvaluatingError,
		ElementDocumentLinking,
		ElementDocumentLinkingError,
		ElementDocumentUnlinking,
		ElementDocumentUnlinkingError,
		ElementViewpointLinking,
		ElementViewpointLinkingError,
		ElementViewpointUnlinking,
		ElementViewpointUnlinkingError,
		ElementAddingExtraLocation,
		ElementAddingExtraLocationError,
		ElementRemovingExtraLocation,
		ElementRemovingExtraLocationError,
		ElementChangingPropertyFormula,
		ElementChangingPropertyFormulaError,
		ElementChangingPropertyFormulaUsePropertyValue,
		ElementChangingPropertyFormulaUsePropertyValueError,
		ElementRealizingContract,
		ElementRealizingContractError,
		ElementDerealizingContract,
		ElementDerealizingContractError,
		ElementAddingDynamicProperty,
		ElementAddingDynamicPropertyError,
		/// <summary>
		/// События, начинающиеся с токена "file"
		/// </summary>
		FileCreating,
		FileCreatingError,
		FilePropertyEditing,
		FilePropertyEditingWithoutValues,
		FilePropertyEditingError,
		FilePropertyEditingErrorWithoutValues,
		FileDeleting,
		FileDeletingError,
		FilePropertyValueChanging,
		FilePropertyValueChangingWithoutValues,
		FilePropertyValueChangingError,
		FilePropertyValueChangingErrorWithoutValues,
		FilePropertyValueEvaluating,
		FilePropertyValueEvaluatingWithoutValue,
		FilePropertyValueEvaluatingError,
		FileChangingPropertyFormula,
		FileChangingPropertyFormulaError,
		FileChangingPropertyFormulaUsePropertyValue,
		FileChangingPropertyFormulaUsePropertyValueError,
		FileRealizingContract,
		FileRealizingContractError,
		FileDerealizingContract,
		FileDerealizingContractError,
		FileAddingDynamicProperty,
		FileAddingDynamicPropertyError,
		/// <summary>
		/// События, начинающиеся с токена "group"
		/// </summary>
		GroupSecurityRightSetting,
		GroupSecurityRightSettingError,
		GroupSecurityRightOverridingTrue,
		GroupSecurityRightOverridingFalse,
		GroupSecurityRightOverridingTrueError,
		GroupSecurityRightOverridingFalseError,
		GroupSecurityAddingConceptRight,
		GroupSecurityAddingConceptRightError,
		GroupSecurityRemovingConceptRight,
		GroupSecurityRemovingConceptRightError,
		GroupSecurityConceptRightOverridingTrue,
		GroupSecurityConceptRightOverridingFalse,
		GroupSecurityConceptRightOverridingTrueError,
		GroupSecurityConceptRightOverridingFalseError,
		GroupSecurityConceptRightSetting,
		GroupSecurityConceptRightSettingError,
		/// <summary>
		/// События, начинающиеся с токена "linkdefinition"
		/// </summary>
		LinkDefinitionCreating,
		LinkDefinitionCreatingError,
		LinkDefinitionPropertyEditing,
		LinkDefinitionPropertyEditingWithoutValues,
		LinkDefinitionPropertyEditingError,
		LinkDefinitionPropertyEditingErrorWithoutValues,
		LinkDefinitionEndPropertyEditing,
		LinkDefinitionEndPropertyEditingWithoutValues,
		LinkDefinitionEndPropertyEditingError,
		LinkDefinitionEndPropertyEditingErrorWithoutValues,
		LinkDefinitionEndAddingScope,
		LinkDefinitionEndAddingScopeError,
		LinkDefinitionEndRemovingScope,
		LinkDefinitionEndRemovingScopeError,
		LinkDefinitionEndScopeAddingProperty,
		LinkDefinitionEndScopeAddingPropertyError,
		LinkDefinitionEndScopeRemovingProperty,
		LinkDefinitionEndScopeRemovingPropertyError,
		LinkDefinitionEndScopeChangingProperty,
		LinkDefinitionEndScopeChangingPropertyError,
		LinkDefinitionEndScopeChangingPropertyWithoutValues,
		/// <summary>
		/// The suffixes are in the reverse order of the other blocks here: WithoutValues comes
		/// before Error.
		/// </summary>
		LinkDefinitionEndScopeChangingPropertyWithoutValuesError,
		LinkDefinitionEndScopePropertiesIntersectionChanging,
		LinkDefinitionEndScopePropertiesIntersectionChangingError,
		LinkDefinitionDeleting,
		LinkDefinitionDeletingError,
		LinkDefinitionMoving,
		LinkDefinitionMovingError,
		LinkDefinitionCreatingOneToManyLinks,
		LinkDefinitionCreatingOneToManyLinksError,
		LinkDefinitionCreatingOneToOneLink,
		LinkDefinitionCreatingOneToOneLinkError,
		LinkDefinitionDeletingOneToOneLink,
		LinkDefinitionDeletingOneToOneLinkError,
		LinkDefinitionDeletingOneToManyLink,
		LinkDefinitionDeletingOneToManyLinkError,
		LinkDefinitionAddingAppointedConcept,
		LinkDefinitionAddingAppointedConceptError,
		LinkDefinitionRemovingAppointedConcept,
		LinkDefinitionRemovingAppointedConceptError,
		/// <summary>
		/// Должность
		/// </summary>
		PositionCreating,
		PositionCreatingError,
		PositionPropertyEditing,
		PositionPropertyEditingError,
		PositionDeleting,
		PositionDeletingError,
		PositionMoving,
		PositionMovingError,
		PositionUserAdding,
		PositionUserAddingError,
		PositionUserRemoving,
		PositionUserRemovingError,
		PositionRoleAdding,
		PositionRoleAddingError,
		PositionRoleRemoving,
		PositionRoleRemovingError,
		/// <summary>
		/// Определение свойства
		/// </summary>
		PropertyDefinitionCreating,
		PropertyDefinitionCreatingError,
		PropertyDefinitionPropertyEditing,
		PropertyDefinitionPropertyEditingWithoutValues,
		PropertyDefinitionPropertyEditingError,
		PropertyDefinitionPropertyEditingErrorWithoutValues,
		PropertyDefinitionDeleting,
		PropertyDefinitionDeletingError,
		PropertyDefinitionTypeChanging,
		PropertyDefinitionTypeChangingError,
		PropertyDefinitionMoving,
		PropertyDefinitionMovingError,
		PropertyDefinitionAddingRowItem,
		PropertyDefinitionAddingRowItemError,
		PropertyDefinitionRemovingRowItem,
		PropertyDefinitionRemovingRowItemError,
		PropertyDefinitionRenamingRowItem,
		PropertyDefinitionRenamingRowItemError,
		PropertyDefinitionAddingEnumWithDescriptionItem,
		PropertyDefinitionAddingEnumWithDescriptionItemError,
		PropertyDefinitionRemovingEnumWithDescriptionItem,
		PropertyDefinitionRemovingEnumWithDescriptionItemError,
		PropertyDefinitionValueChangingEnumWithDescriptionItem,
		PropertyDefinitionValueChangingEnumWithDescriptionItemError,
		PropertyDefinitionDescriptionChangingEnumWithDescriptionItem,
		PropertyDefinitionDescriptionChangingEnumWithDescriptionItemError,
		PropertyDefinitionChangingMeasureEntityStart,
		/// <summary>
		/// The implicit values in this block run from 548 to 574. That ends directly before the
		/// explicit 575 given to MeasureEntityCreating.
		/// </summary>
		PropertyDefinitionChangingMeasureEntityFinish,
		PropertyDefinitionChangingMeasureEntityError,
		/// <summary>
		/// События, начинающиеся с токена "reference"
		/// </summary>
		ReferenceCreating,
		ReferenceCreatingError,
		ReferencePropertyEditing,
		ReferencePropertyEditingWithoutValues,
		ReferencePropertyEditingError,
		ReferencePropertyEditingErrorWithoutValues,
		ReferenceDeleting,
		ReferenceDeletingError,
		ReferenceCopying,
		ReferenceCopyingError,
		ReferenceSecurityAdminAddingStart,
		/// <summary>
		/// Reference administrator changes use the Start, Finish, Error triple.
		/// </summary>
		ReferenceSecurityAdminAddingFinish,
		ReferenceSecurityAdminAddingError,
		ReferenceSecurityAdminRemovingStart,
		ReferenceSecurityAdminRemovingFinish,
		ReferenceSecurityAdminRemovingError,
		/// <summary>
		/// События, начинающиеся с токена "role"
		/// </summary>
		RoleCreating,
		RoleCreatingError,
		RolePropertyEditing,
		RolePropertyEditingError,
		RoleDeleting,
		RoleDeletingError,
		/// <summary>
		/// События, начинающиеся с токена "user"
		/// </summary>
		UserCreating,
		UserCreatingError,
		UserPropertyEditing,
		UserPropertyEditingWithoutValues,
		UserPropertyEditingError,
		UserPropertyEditingErrorWithoutValues,
		UserDeleting,
		UserDeletingError,
		UserRoleAdding,
		UserRoleAddingError,
		UserRoleRemoving,
		UserRoleRemovingError,
		UserPasswordChanging,
		UserPasswordChangingError,
		/// <summary>
		/// События, начинающиеся с токена "viewpointcatalog"
		/// </summary>
		ViewpointCatalogSecurityAddingRightStart,
		ViewpointCatalogSecurityAddingRightFinish,
		ViewpointCatalogSecurityAddingRightError,
		ViewpointCatalogSecurityRemovingRightStart,
		ViewpointCatalogSecurityRemovingRightFinish,
		ViewpointCatalogSecurityRemovingRightError,
		ViewpointCatalogSecurityRightSetting,
		ViewpointCatalogSecurityRightSettingError,
		ViewpointCatalogSecurityAddingConceptRight,
		ViewpointCatalogSecurityAddingConceptRightError,
		ViewpointCatalogSecurityRemovingConceptRight,
		ViewpointCatalogSecurityRemovingConceptRightError,
		ViewpointCatalogSecurityConceptRightOverridingTrue,
		ViewpointCatalogSecurityConceptRightOverridingFalse,
		ViewpointCatalogSecurityConceptRightOverridingTrueError,
		ViewpointCatalogSecurityConceptRightOverridingFalseError,
		ViewpointCatalogSecurityConceptRightSetting,
		ViewpointCatalogSecurityConceptRightSettingError,
		/// <summary>
		/// События, начинающиеся с токена "viewpointgroup"
		/// </summary>
		ViewpointGroupSecurityRightSetting,
		ViewpointGroupSecurityRightSettingError,
		ViewpointGroupSecurityRightOverridingTrue,
		ViewpointGroupSecurityRightOverridingFalse,
		ViewpointGroupSecurityRightOverridingTrueError,
		ViewpointGroupSecurityRightOverridingFalseError,
		ViewpointGroupSecurityAddingConceptRight,
		ViewpointGroupSecurityAddingConceptRightError,
		ViewpointGroupSecurityRemovingConceptRight,
		ViewpointGroupSecurityRemovingConceptRightError,
		ViewpointGroupSecurityConceptRightOverridingTrue,
		ViewpointGroupSecurityConceptRightOverridingFalse,
		ViewpointGroupSecurityConceptRightOverridingTrueError,
		ViewpointGroupSecurityConceptRightOverridingFalseError,
		ViewpointGroupSecurityConceptRightSetting,
		ViewpointGroupSecurityConceptRightSettingError,
		/// <summary>
		/// События, начинающиеся с токена "viewpoint"
		/// </summary>
		ViewpointCreating,
		ViewpointCreatingError,
		ViewpointPropertyEditing,
		ViewpointPropertyEditingError,
		ViewpointDeleting,
		ViewpointDeletingError,
		ViewpointMoving,
		ViewpointMovingError,
		ViewpointCopying,
		ViewpointCopyingError,
		ViewpointPropertyValueChanging,
		ViewpointPropertyValueChangingWithoutValues,
		ViewpointPropertyValueChangingError,
		ViewpointPropertyValueChangingErrorWithoutValues,
		ViewpointPropertyValueEvaluating,
		ViewpointPropertyValueEvaluatingWithoutValue,
		ViewpointPropertyValueEvaluatingError,
		ViewpointChangingPropertyFormula,
		ViewpointChangingPropertyFormulaError,
		ViewpointChangingPropertyFormulaUsePropertyValue,
		ViewpointChangingPropertyFormulaUsePropertyValueError,
		ViewpointRealizingContract,
		ViewpointRealizingContractError,
		ViewpointDerealizingContract,
		ViewpointDerealizingContractError,
		ViewpointAddingDynamicProperty,
		/// <summary>
		/// This member has the implicit value 574. Adding a member anywhere above it pushes it to
		/// 575, where it would collide with MeasureEntityCreating.
		/// </summary>
		ViewpointAddingDynamicPropertyError,
		/// <summary>
		/// События, начинающиеся с токена "measure"
		/// </summary>
		MeasureEntityCreating = 575,
		/// <summary>
		/// From here on, values again count up by one from 575. In this group,
		/// MeasureEntityCreatingError is 576 and MeasureUnitDeletingError is 590.
		/// </summary>
		MeasureEntityCreatingError,
		MeasureEntityPropertyEditing,
		MeasureEntityPropertyEditingWithoutValues,
		MeasureEntityPropertyEditingError,
		MeasureEntityPropertyEditingErrorWithoutValues,
		MeasureEntityDeleting,
		MeasureEntityDeletingError,
		MeasureUnitCreating,
		MeasureUnitCreatingError,
		MeasureUnitPropertyEditing,
		MeasureUnitPropertyEditingWithoutValues,
		MeasureUnitPropertyEditingError,
		MeasureUnitPropertyEditingErrorWithoutValues,
		MeasureUnitDeleting,
		MeasureUnitDeletingError,
		/// <summary>
		/// События, начинающиеся с токена "linkinstance"
		/// </summary>
		LinkInstancePropertyValueChanging,
		/// <summary>
		/// The LinkInstance members have no Creating or Deleting kinds. They cover only property
		/// values, formulas, contracts and dynamic properties.
		/// </summary>
		LinkInstancePropertyValueChangingWithoutValues,
		LinkInstancePropertyValueChangingError,
		LinkInstancePropertyValueChangingErrorWithoutValues,
		LinkInstancePropertyValueEvaluating,
		LinkInstancePropertyValueEvaluatingWithoutValue,
		LinkInstancePropertyValueEvaluatingError,
		LinkInstanceChangingPropertyFormula,
		LinkInstanceChangingPropertyFormulaError,
		LinkInstanceChangingPropertyFormulaUsePropertyValue,
		LinkInstanceChangingPropertyFormulaUsePropertyValueError,
		LinkInstanceRealizingContract,
		LinkInstanceRealizingContractError,
		LinkInstanceDerealizingContract,
		LinkInstanceDerealizingContractError,
		LinkInstanceAddingDynamicProperty,
		LinkInstanceAddingDynamicPropertyError,
		/// <summary>
		/// События, начинающиеся с токена "storage"
		/// </summary>
		StorageBkChanging,
		StorageBkChangingError,
		/// <summary>
		/// События, начинающиеся с токена "formulagroup"
		/// </summary>
		FormulaGroupPropertyEditing,
		FormulaGroupPropertyEditingError,
		/// <summary>
		/// As in the ViewpointGroup block, Error is listed before WithoutValues here.
		/// </summary>
		FormulaGroupPropertyEditingWithoutValues,
		FormulaGroupPropertyEditingErrorWithoutValues,
		FormulaGroupDeleting,
		FormulaGroupDeletingError,
		FormulaGroupMoving,
		FormulaGroupMovingError,
		FormulaGroupCreating,
		FormulaGroupCreatingError,
		FormulaGroupCopying,
		FormulaGroupCopyingError,
		/// <summary>
		/// События, начинающиеся с токена "formula"
		/// </summary>
		FormulaPropertyEditing,
		FormulaPropertyEditingError,
		FormulaPropertyEditingWithoutValues,
		FormulaPropertyEditingErrorWithoutValues,
		FormulaDeleting,
		FormulaDeletingError,
		FormulaMoving,
		FormulaMovingError,
		FormulaCreating,
		FormulaCreatingError,
		/// <summary>
		/// The evaluation for all formulas uses the Start, Finish, Error triple.
		/// </summary>
		FormulaEvaluationForAllStart,
		FormulaEvaluationForAllFinish,
		FormulaEvaluationForAllError,
		/// <summary>
		/// События, начинающиеся с токена "permission"
		/// </summary>
		PermissionCreating,
		PermissionCreatingError,
		PermissionPropertyEditing,
		PermissionPropertyEditingError,
		/// <summary>
		/// Error comes before WithoutValues here as well.
		/// </summary>
		PermissionPropertyEditingWithoutValues,
		PermissionPropertyEditingErrorWithoutValues,
		PermissionForRoleChanging,
		PermissionForRoleChangingError,
		PermissionDeleting,
		PermissionDeletingError,
		/// <summary>
		/// События, начинающиеся с токена "elementfactory"
		/// </summary>
		ElementFactoryCreating,
		ElementFactoryCreatingError,
		ElementFactoryDeleting,
		ElementFactoryDeletingError,
		ElementFactoryTableCreating,
		ElementFactoryTableCreatingError,
		ElementFactoryTableDeleting,
		ElementFactoryTableDeletingError,
		ElementFactoryTableRowCreating,
		ElementFactoryTableRowCreatingError,
		ElementFactoryTableRowDeleting,
		ElementFactoryTableRowDeletingError,
		/// <summary>
		/// События, начинающиеся с токена "viewpointfactory"
		/// </summary>
		ViewpointFactoryTableCreating,
		ViewpointFactoryTableCreatingError,
		ViewpointFactoryTableDeleting,
		ViewpointFactoryTableDeletingError,
		ViewpointFactoryTableRowCreating,
		ViewpointFactoryTableRowCreatingError,
		ViewpointFactoryTableRowDeleting,
		ViewpointFactoryTableRowDeletingError,
		ViewpointTableDefinitionCreating,
		ViewpointTableDefinitionCreatingError,
		ViewpointTableDefinitionDeleting,
		ViewpointTableDefinitionDeletingError,
		/// <summary>
		/// События, начинающиеся с токена "comparingcondition"
		/// </summary>
		ComparingConditionDefinitionCreating,
		ComparingConditionDefinitionCreatingError,
		ComparingConditionDefinitionPropertyEditing,
		ComparingConditionDefinitionPropertyEditingError,
		ComparingConditionDefinitionPropertyAdding,
		ComparingConditionDefinitionPropertyAddingError,
		ComparingConditionDefinitionPropertyRemoving,
		ComparingConditionDefinitionPropertyRemovingError,
		ComparingConditionDefinitionDeleting,
		ComparingConditionDefinitionDeletingError,
		/// <summary>
		/// События, начинающиеся с токена "restrictedlist"
		/// </summary>
		RestrictedListCreating,
		RestrictedListCreatingError,
		RestrictedListDeleting,
		RestrictedListDeletingError,
		RestrictedListPropertyEditing,
		RestrictedListPropertyEditingError,
		/// <summary>
		/// Error comes before WithoutValues here as well.
		/// </summary>
		RestrictedListPropertyEditingWithoutValues,
		RestrictedListPropertyEditingErrorWithoutValues,
		RestrictedListForRoleChanging,
		RestrictedListForRoleChangingError,
		RestrictedListForGroupPropertyOwnerElementChanging,
		RestrictedListForGroupPropertyOwnerElementChangingError,
		RestrictedListForGroupPropertyOwnerDocumentChanging,
		RestrictedListForGroupPropertyOwnerDocumentChangingError,
		/// <summary>
		/// События, начинающиеся с токена "similarcharacters"
		/// </summary>
		SimilarCharactersTableCreating,
		SimilarCharactersTableCreatingError,
		SimilarCharactersDeleting,
		SimilarCharactersDeletingError,
		SimilarCharactersPropertyEditing,
		SimilarCharactersPropertyEditingError,
		SimilarCharactersTablePropertyEditing,
		SimilarCharactersTablePropertyEditingError,
	}
}
