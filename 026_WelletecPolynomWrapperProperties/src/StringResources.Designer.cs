namespace Welletec.Polynom.Wrapper.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Properties.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AttemptingAssingToLinkProperty {
            get {
                return ResourceManager.GetString("AttemptingAssingToLinkProperty", resourceCulture);
            }
        }
        
        internal static string CannotAssignSetValueThereIsNotAnySuitableItemException {
            get {
                return ResourceManager.GetString("CannotAssignSetValueThereIsNotAnySuitableItemException", resourceCulture);
            }
        }
        
        internal static string CannotAssignValueToRowForAnyPropertyQualifier {
            get {
                return ResourceManager.GetString("CannotAssignValueToRowForAnyPropertyQualifier", resourceCulture);
            }
        }
        
        internal static string CannotChangeInheritedRightException {
            get {
                return ResourceManager.GetString("CannotChangeInheritedRightException", resourceCulture);
            }
        }
        
        internal static string CannotCreateLinkedPropertySource {
            get {
                return ResourceManager.GetString("CannotCreateLinkedPropertySource", resourceCulture);
            }
        }
        
        internal static string CannotCreateTablePropertySource {
            get {
                return ResourceManager.GetString("CannotCreateTablePropertySource", resourceCulture);
            }
        }
        
        internal static string CannotHaveNullValueException {
            get {
                return ResourceManager.GetString("CannotHaveNullValueException", resourceCulture);
            }
        }
        
        internal static string CannotLinkMultiCatalogedItemOfNotLinkableEntityExcetion {
            get {
                return ResourceManager.GetString("CannotLinkMultiCatalogedItemOfNotLinkableEntityExcetion", resourceCulture);
            }
        }
        
        internal static string CannotReduceSeverityException {
            get {
                return ResourceManager.GetString("CannotReduceSeverityException", resourceCulture);
            }
        }
        
        internal static string CannotSetMeasureUnitForNotDouble {
            get {
                return ResourceManager.GetString("CannotSetMeasureUnitForNotDouble", resourceCulture);
            }
        }
        
        internal static string CannotSetMeasureUnitForTablePropertyRow {
            get {
                return ResourceManager.GetString("CannotSetMeasureUnitForTablePropertyRow", resourceCulture);
            }
        }
        
        internal static string CannotSetMeasureUnitForTablePropertyValue {
            get {
                return ResourceManager.GetString("CannotSetMeasureUnitForTablePropertyValue", resourceCulture);
            }
        }
        
        internal static string CannotSetMeasureUnitInvalidMeasureEntityException {
            get {
                return ResourceManager.GetString("CannotSetMeasureUnitInvalidMeasureEntityException", resourceCulture);
            }
        }
        
        internal static string CannotSetNameManuallyException {
            get {
                return ResourceManager.GetString("CannotSetNameManuallyException", resourceCulture);
            }
        }
        
        internal static string CatalogizationGroupCannotBeAssignedParentGroupException {
            get {
                return ResourceManager.GetString("CatalogizationGroupCannotBeAssignedParentGroupException", resourceCulture);
            }
        }
        
        internal static string CatalogizationNotInitParentGroupException {
            get {
                return ResourceManager.GetString("CatalogizationNotInitParentGroupException", resourceCulture);
            }
        }
        
        internal static string CatalogizationObjectCannotDeletedFromParentGroupException {
            get {
                return ResourceManager.GetString("CatalogizationObjectCannotDeletedFromParentGroupException", resourceCulture);
            }
        }
        
        internal static string ClassIdentifierCannotContainColon {
            get {
                return ResourceManager.GetString("ClassIdentifierCannotContainColon", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionCodesMustBeUnique {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionCodesMustBeUnique", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionContainsFewPropertyTypesException {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionContainsFewPropertyTypesException", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionExceptionNoPropertyQualifiers {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionExceptionNoPropertyQualifiers", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionExceptionNoValues {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionExceptionNoValues", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionIncorrectAddingPropertyTypeException {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionIncorrectAddingPropertyTypeException", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionIncorrectOperation {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionIncorrectOperation", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataCaseSensitive {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataCaseSensitive", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataContains {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataContains", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataEqual {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataEqual", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataGreater {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataGreater", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataGreaterOrEqual {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataGreaterOrEqual", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataIsContained {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataIsContained", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataIsNotContained {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataIsNotContained", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataISO13399 {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataISO13399", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataLess {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataLess", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataLessOrEqual {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataLessOrEqual", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataNearestOption {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataNearestOption", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataNotContains {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataNotContains", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataNotEqual {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataNotEqual", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataPartialEntry {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataPartialEntry", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataRangeContains {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataRangeContains", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataRangeIsContained {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataRangeIsContained", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataRangeIsNotContained {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataRangeIsNotContained", resourceCulture);
            }
        }
        
        internal static string ComparingConditionDefinitionMetadataRangeNotContains {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionMetadataRangeNotContains", resourceCulture);
            }
        }
        
        internal static string ComplexConditionNotPossibleRemoveLinkDefinitionEnd {
            get {
                return ResourceManager.GetString("ComplexConditionNotPossibleRemoveLinkDefinitionEnd", resourceCulture);
            }
        }
        
        internal static string ConceptCodificationException {
            get {
                return ResourceManager.GetString("ConceptCodificationException", resourceCulture);
            }
        }
        
        internal static string ConceptContractLoopingException {
            get {
                return ResourceManager.GetString("ConceptContractLoopingException", resourceCulture);
            }
        }
        
        internal static string ConceptDeleteStatisticElementsWillLoseProperty {
            get {
                return ResourceManager.GetString("ConceptDeleteStatisticElementsWillLoseProperty", resourceCulture);
            }
        }
        
        internal static string ConceptDeleteStatisticPropertiesOfTheConcept {
            get {
                return ResourceManager.GetString("ConceptDeleteStatisticPropertiesOfTheConcept", resourceCulture);
            }
        }
        
        internal static string ConceptDeleteStatisticPropertiesThatChildConceptsWillLose {
            get {
                return ResourceManager.GetString("ConceptDeleteStatisticPropertiesThatChildConceptsWillLose", resourceCulture);
            }
        }
        
        internal static string ConceptIllegalConfigurationException {
            get {
                return ResourceManager.GetString("ConceptIllegalConfigurationException", resourceCulture);
            }
        }
        
        internal static string ConceptPropertySourceExistsAlreadyPresent {
            get {
                return ResourceManager.GetString("ConceptPropertySourceExistsAlreadyPresent", resourceCulture);
            }
        }
        
        internal static string ConceptPropertySourceExistsAlreadyPresentByLink {
            get {
                return ResourceManager.GetString("ConceptPropertySourceExistsAlreadyPresentByLink", resourceCulture);
            }
        }
        
        internal static string ConceptPropertySourceHasValuesException {
            get {
                return ResourceManager.GetString("ConceptPropertySourceHasValuesException", resourceCulture);
            }
        }
        
        internal static string ConceptPropertyValueSourceExists {
            get {
                return ResourceManager.GetString("ConceptPropertyValueSourceExists", resourceCulture);
            }
        }
        
        internal static string Concepts {
            get {
                return ResourceManager.GetString("Concepts", resourceCulture);
            }
        }
        
        internal static string ConceptsPropertyElementsWillLoseProperty {
            get {
                return ResourceManager.GetString("ConceptsPropertyElementsWillLoseProperty", resourceCulture);
            }
        }
        
        internal static string ConceptsPropertySourceDeleteContainsThis {
            get {
                return ResourceManager.GetString("ConceptsPropertySourceDeleteContainsThis", resourceCulture);
            }
        }
        
        internal static string ConceptualContractPropertySourceEmpty {
            get {
                return ResourceManager.GetString("ConceptualContractPropertySourceEmpty", resourceCulture);
            }
        }
        
        internal static string ContractLinkDefinitionEnd {
            get {
                return ResourceManager.GetString("ContractLinkDefinitionEnd", resourceCulture);
            }
        }
        
        internal static string ContractLinkedConceptPropertySource {
            get {
                return ResourceManager.GetString("ContractLinkedConceptPropertySource", resourceCulture);
            }
        }
        
        internal static string ContractPropertyDefinition {
            get {
                return ResourceManager.GetString("ContractPropertyDefinition", resourceCulture);
            }
        }
        
        internal static string ContractPropertySourceEmpty {
            get {
                return ResourceManager.GetString("ContractPropertySourceEmpty", resourceCulture);
            }
        }
        
        internal static string ContractPropertySourceNotMeasurableException {
            get {
                return ResourceManager.GetString("ContractPropertySourceNotMeasurableException", resourceCulture);
            }
        }
        
        internal static string ContractPropertySourceUnitMeasurementIncompatible {
            get {
                return ResourceManager.GetString("ContractPropertySourceUnitMeasurementIncompatible", resourceCulture);
            }
        }
        
        internal static string DefinitionExceptionPrefix {
            get {
                return ResourceManager.GetString("DefinitionExceptionPrefix", resourceCulture);
            }
        }
        
        internal static string DefinitionGroupCannotBeIncludedInCatalog {
            get {
                return ResourceManager.GetString("DefinitionGroupCannotBeIncludedInCatalog", resourceCulture);
            }
        }
        
        internal static string DefinitionParentGroupNotInitializedException {
            get {
                return ResourceManager.GetString("DefinitionParentGroupNotInitializedException", resourceCulture);
            }
        }
        
        internal static string DiscoveredCyclicLinkedPropertySourceStructureException {
            get {
                return ResourceManager.GetString("DiscoveredCyclicLinkedPropertySourceStructureException", resourceCulture);
            }
        }
        
        internal static string DocumentDocumentsWillBeDeleted {
            get {
                return ResourceManager.GetString("DocumentDocumentsWillBeDeleted", resourceCulture);
            }
        }
        
        internal static string DocumentFilesWillBeDeleted {
            get {
                return ResourceManager.GetString("DocumentFilesWillBeDeleted", resourceCulture);
            }
        }
        
        internal static string DocumentGroupsWillBeDeleted {
            get {
                return ResourceManager.GetString("DocumentGroupsWillBeDeleted", resourceCulture);
            }
        }
        
        internal static string Documents {
            get {
                return ResourceManager.GetString("Documents", resourceCulture);
            }
        }
        
        internal static string ElementFactoryTableIsNotAllowedDelimiterInPrefix {
            get {
                return ResourceManager.GetString("ElementFactoryTableIsNotAllowedDelimiterInPrefix", resourceCulture);
            }
        }
        
        internal static string ElementFactoryTableIsNotAllowedDuplicatePrefix {
            get {
                return ResourceManager.GetString("ElementFactoryTableIsNotAllowedDuplicatePrefix", resourceCulture);
            }
        }
        
        internal static string ElementsWillLoseLink {
            get {
                return ResourceManager.GetString("ElementsWillLoseLink", resourceCulture);
            }
        }
        
        internal static string Favorites {
            get {
                return ResourceManager.GetString("Favorites", resourceCulture);
            }
        }
        
        internal static string FormualCannotBeUndefinedException {
            get {
                return ResourceManager.GetString("FormualCannotBeUndefinedException", resourceCulture);
            }
        }
        
        internal static string FormulaCannotAssingLinkedPropertyException {
            get {
                return ResourceManager.GetString("FormulaCannotAssingLinkedPropertyException", resourceCulture);
            }
        }
        
        internal static string FormulaCannotAssingLinkedPropertyExceptionWithoutParameter {
            get {
                return ResourceManager.GetString("FormulaCannotAssingLinkedPropertyExceptionWithoutParameter", resourceCulture);
            }
        }
        
        internal static string FormulaCatalog {
            get {
                return ResourceManager.GetString("FormulaCatalog", resourceCulture);
            }
        }
        
        internal static string FormulaCodeNotFound {
            get {
                return ResourceManager.GetString("FormulaCodeNotFound", resourceCulture);
            }
        }
        
        internal static string FormulaDuplicatedParameterName {
            get {
                return ResourceManager.GetString("FormulaDuplicatedParameterName", resourceCulture);
            }
        }
        
        internal static string FormulaErrorCalculating {
            get {
                return ResourceManager.GetString("FormulaErrorCalculating", resourceCulture);
            }
        }
        
        internal static string FormulaException {
            get {
                return ResourceManager.GetString("FormulaException", resourceCulture);
            }
        }
        
        internal static string FormulaIncorrectNumberOfFunctionArgumentsExpected {
            get {
                return ResourceManager.GetString("FormulaIncorrectNumberOfFunctionArgumentsExpected", resourceCulture);
            }
        }
        
        internal static string FormulaIncorrectNumberOfFunctionArgumentsExpectedMax {
            get {
                return ResourceManager.GetString("FormulaIncorrectNumberOfFunctionArgumentsExpectedMax", resourceCulture);
            }
        }
        
        internal static string FormulaIncorrectNumberOfFunctionArgumentsExpectedMin {
            get {
                return ResourceManager.GetString("FormulaIncorrectNumberOfFunctionArgumentsExpectedMin", resourceCulture);
            }
        }
        
        internal static string FormulaIncorrectPropertyTypeForFunctionException {
            get {
                return ResourceManager.GetString("FormulaIncorrectPropertyTypeForFunctionException", resourceCulture);
            }
        }
        
        internal static string FormulaInvalidArgumentTypeBoolException {
            get {
                return ResourceManager.GetString("FormulaInvalidArgumentTypeBoolException", resourceCulture);
            }
        }
        
        internal static string FormulaInvalidArgumentTypeDateTimeException {
            get {
                return ResourceManager.GetString("FormulaInvalidArgumentTypeDateTimeException", resourceCulture);
            }
        }
        
        internal static string FormulaInvalidArgumentTypeDoubleException {
            get {
                return ResourceManager.GetString("FormulaInvalidArgumentTypeDoubleException", resourceCulture);
            }
        }
        
        internal static string FormulaInvalidArgumentTypeIntException {
            get {
                return ResourceManager.GetString("FormulaInvalidArgumentTypeIntException", resourceCulture);
            }
        }
        
        internal static string FormulaInvalidArgumentTypeStringException {
            get {
                return ResourceManager.GetString("FormulaInvalidArgumentTypeStringException", resourceCulture);
            }
        }
        
        internal static string FormulaMissingParameterWithName {
            get {
                return ResourceManager.GetString("FormulaMissingParameterWithName", resourceCulture);
            }
        }
        
        internal static string FormulaRecursiveCalculationDepthLimitExceeded {
            get {
                return ResourceManager.GetString("FormulaRecursiveCalculationDepthLimitExceeded", resourceCulture);
            }
        }
        
        internal static string FormulaSubformulaException {
            get {
                return ResourceManager.GetString("FormulaSubformulaException", resourceCulture);
            }
        }
        
        internal static string FormulaUnableConvertValueToDateTime {
            get {
                return ResourceManager.GetString("FormulaUnableConvertValueToDateTime", resourceCulture);
            }
        }
        
        internal static string FormulaUnableConvertValueToIntException {
            get {
                return ResourceManager.GetString("FormulaUnableConvertValueToIntException", resourceCulture);
            }
        }
        
        internal static string FormulaUnableGetValueExpectedDateTime {
            get {
                return ResourceManager.GetString("FormulaUnableGetValueExpectedDateTime", resourceCulture);
            }
        }
        
        internal static string FormulaUnknownResultType {
            get {
                return ResourceManager.GetString("FormulaUnknownResultType", resourceCulture);
            }
        }
        
        internal static string FormulaUnsupportedValueTypeException {
            get {
                return ResourceManager.GetString("FormulaUnsupportedValueTypeException", resourceCulture);
            }
        }
        
        internal static string LinkAssociatedWith {
            get {
                return ResourceManager.GetString("LinkAssociatedWith", resourceCulture);
            }
        }
        
        internal static string LinkCannotObjectWithItself {
            get {
                return ResourceManager.GetString("LinkCannotObjectWithItself", resourceCulture);
            }
        }
        
        internal static string LinkCatalog {
            get {
                return ResourceManager.GetString("LinkCatalog", resourceCulture);
            }
        }
        
        internal static string LinkConsistsOf {
            get {
                return ResourceManager.GetString("LinkConsistsOf", resourceCulture);
            }
        }
        
        internal static string LinkInstancesWillBeDeleted {
            get {
                return ResourceManager.GetString("LinkInstancesWillBeDeleted", resourceCulture);
            }
        }
        
        internal static string LinkMemberNotInScopesException {
            get {
                return ResourceManager.GetString("LinkMemberNotInScopesException", resourceCulture);
            }
        }
        
        internal static string LinkNumberConnectionNegativeException {
            get {
                return ResourceManager.GetString("LinkNumberConnectionNegativeException", resourceCulture);
            }
        }
        
        internal static string LinkOtherObjectEndOfConnectionIsNotAssigned {
            get {
                return ResourceManager.GetString("LinkOtherObjectEndOfConnectionIsNotAssigned", resourceCulture);
            }
        }
        
        internal static string LinkPartOf {
            get {
                return ResourceManager.GetString("LinkPartOf", resourceCulture);
            }
        }
        
        internal static string LinkPropertyCannotBeDeletedDirectly {
            get {
                return ResourceManager.GetString("LinkPropertyCannotBeDeletedDirectly", resourceCulture);
            }
        }
        
        internal static string LinkThisObjectEndOfConnectionIsNotAssigned {
            get {
                return ResourceManager.GetString("LinkThisObjectEndOfConnectionIsNotAssigned", resourceCulture);
            }
        }
        
        internal static string LinkThisObjectsEndOfConnectionIsNotAssigned {
            get {
                return ResourceManager.GetString("LinkThisObjectsEndOfConnectionIsNotAssigned", resourceCulture);
            }
        }
        
        internal static string ManagedScopes {
            get {
                return ResourceManager.GetString("ManagedScopes", resourceCulture);
            }
        }
        
        internal static string MeasureEntityDefineItems {
            get {
                return ResourceManager.GetString("MeasureEntityDefineItems", resourceCulture);
            }
        }
        
        internal static string MeasureUnitDefineItems {
            get {
                return ResourceManager.GetString("MeasureUnitDefineItems", resourceCulture);
            }
        }
        
        internal static string MeasureUnitDoesNotBelongToMeasureEntity {
            get {
                return ResourceManager.GetString("MeasureUnitDoesNotBelongToMeasureEntity", resourceCulture);
            }
        }
        
        internal static string MeasureUnitIsWrong {
            get {
                return ResourceManager.GetString("MeasureUnitIsWrong", resourceCulture);
            }
        }
        
        internal static string NamedScopes {
            get {
                return ResourceManager.GetString("NamedScopes", resourceCulture);
            }
        }
        
        internal static string NameOfCopiedEntityTemplate {
            get {
                return ResourceManager.GetString("NameOfCopiedEntityTemplate", resourceCulture);
            }
        }
        
        internal static string OwnerCannotChangeTableSettingsInheritanceForCatalogException {
            get {
                return ResourceManager.GetString("OwnerCannotChangeTableSettingsInheritanceForCatalogException", resourceCulture);
            }
        }
        
        internal static string OwnerCannotChangeTableSettingsIsOverriddenForCatalogException {
            get {
                return ResourceManager.GetString("OwnerCannotChangeTableSettingsIsOverriddenForCatalogException", resourceCulture);
            }
        }
        
        internal static string OwnerCannotCreateTableColumnDefinitionForNotOverriddenTableSettingsException {
            get {
                return ResourceManager.GetString("OwnerCannotCreateTableColumnDefinitionForNotOverriddenTableSettingsException", resourceCulture);
            }
        }
        
        internal static string OwnerCannotDeleteLastTableColumnDefinitionsFromUserSettingsException {
            get {
                return ResourceManager.GetString("OwnerCannotDeleteLastTableColumnDefinitionsFromUserSettingsException", resourceCulture);
            }
        }
        
        internal static string OwnerCannotDeleteTableColumnDefinitionsFromEmptySettingsException {
            get {
                return ResourceManager.GetString("OwnerCannotDeleteTableColumnDefinitionsFromEmptySettingsException", resourceCulture);
            }
        }
        
        internal static string OwnerCannotRemoveTableColumnDefinitionForNotOverriddenTableSettingsException {
            get {
                return ResourceManager.GetString("OwnerCannotRemoveTableColumnDefinitionForNotOverriddenTableSettingsException", resourceCulture);
            }
        }
        
        internal static string OwnerCannotRemoveTableColumnDefinitionFromAnotherTableSettingsException {
            get {
                return ResourceManager.GetString("OwnerCannotRemoveTableColumnDefinitionFromAnotherTableSettingsException", resourceCulture);
            }
        }
        
        internal static string OwnerCannotSetMeasureUnitForNotDoubleTableColumnDefinitionException {
            get {
                return ResourceManager.GetString("OwnerCannotSetMeasureUnitForNotDoubleTableColumnDefinitionException", resourceCulture);
            }
        }
        
        internal static string PropertyConditionScopePropertyDefinitionEmpty {
            get {
                return ResourceManager.GetString("PropertyConditionScopePropertyDefinitionEmpty", resourceCulture);
            }
        }
        
        internal static string PropertyDefinitionCatalog {
            get {
                return ResourceManager.GetString("PropertyDefinitionCatalog", resourceCulture);
            }
        }
        
        internal static string PropertyDefinitionEmpty {
            get {
                return ResourceManager.GetString("PropertyDefinitionEmpty", resourceCulture);
            }
        }
        
        internal static string PropertyDefinitionExceptionPrefix {
            get {
                return ResourceManager.GetString("PropertyDefinitionExceptionPrefix", resourceCulture);
            }
        }
        
        internal static string PropertyDefinitionLinkPropertyObjects {
            get {
                return ResourceManager.GetString("PropertyDefinitionLinkPropertyObjects", resourceCulture);
            }
        }
        
        internal static string PropertyDefinitionPropertyConcept {
            get {
                return ResourceManager.GetString("PropertyDefinitionPropertyConcept", resourceCulture);
            }
        }
        
        internal static string PropertyDefinitionPropertyObjects {
            get {
                return ResourceManager.GetString("PropertyDefinitionPropertyObjects", resourceCulture);
            }
        }
        
        internal static string PropertyDefinitionTypeNotEqual {
            get {
                return ResourceManager.GetString("PropertyDefinitionTypeNotEqual", resourceCulture);
            }
        }
        
        internal static string PropertyDefinitionTypesAndValuesDoNotMatch {
            get {
                return ResourceManager.GetString("PropertyDefinitionTypesAndValuesDoNotMatch", resourceCulture);
            }
        }
        
        internal static string PropertyImplementationLinkedPropertySyncError {
            get {
                return ResourceManager.GetString("PropertyImplementationLinkedPropertySyncError", resourceCulture);
            }
        }
        
        internal static string PropertySourceIsNotLinked {
            get {
                return ResourceManager.GetString("PropertySourceIsNotLinked", resourceCulture);
            }
        }
        
        internal static string PropertyValueOwnerEmpty {
            get {
                return ResourceManager.GetString("PropertyValueOwnerEmpty", resourceCulture);
            }
        }
        
        internal static string PropertyValueOwnerErrorSyncData {
            get {
                return ResourceManager.GetString("PropertyValueOwnerErrorSyncData", resourceCulture);
            }
        }
        
        internal static string References {
            get {
                return ResourceManager.GetString("References", resourceCulture);
            }
        }
        
        internal static string RestrictedListObjectsAndDocuments {
            get {
                return ResourceManager.GetString("RestrictedListObjectsAndDocuments", resourceCulture);
            }
        }
        
        internal static string RightAlreadyOverriddenException {
            get {
                return ResourceManager.GetString("RightAlreadyOverriddenException", resourceCulture);
            }
        }
        
        internal static string RightMustBeOverriddenException {
            get {
                return ResourceManager.GetString("RightMustBeOverriddenException", resourceCulture);
            }
        }
        
        internal static string SearchPrefix {
            get {
                return ResourceManager.GetString("SearchPrefix", resourceCulture);
            }
        }
        
        internal static string SerialNumberOwner {
            get {
                return ResourceManager.GetString("SerialNumberOwner", resourceCulture);
            }
        }
        
        internal static string SerialNumberOwnerMaxNumber {
            get {
                return ResourceManager.GetString("SerialNumberOwnerMaxNumber", resourceCulture);
            }
        }
        
        internal static string SerialNumberPackageRegisrtyCatalog {
            get {
                return ResourceManager.GetString("SerialNumberPackageRegisrtyCatalog", resourceCulture);
            }
        }
        
        internal static string SerialNumberPackageRegisrtyGroup {
            get {
                return ResourceManager.GetString("SerialNumberPackageRegisrtyGroup", resourceCulture);
            }
        }
        
        internal static string SerialNumberPackageRegisrtyReference {
            get {
                return ResourceManager.GetString("SerialNumberPackageRegisrtyReference", resourceCulture);
            }
        }
        
        internal static string SerialNumberPackageRegisrtyVault {
            get {
                return ResourceManager.GetString("SerialNumberPackageRegisrtyVault", resourceCulture);
            }
        }
        
        internal static string StandartReferenceAll {
            get {
                return ResourceManager.GetString("StandartReferenceAll", resourceCulture);
            }
        }
        
        internal static string StandartReferenceCannotOverrideTableSettingsException {
            get {
                return ResourceManager.GetString("StandartReferenceCannotOverrideTableSettingsException", resourceCulture);
            }
        }
        
        internal static string StandartReferenceElementsWillBeDeleted {
            get {
                return ResourceManager.GetString("StandartReferenceElementsWillBeDeleted", resourceCulture);
            }
        }
        
        internal static string StandartReferenceGroupsWillBeDeleted {
            get {
                return ResourceManager.GetString("StandartReferenceGroupsWillBeDeleted", resourceCulture);
            }
        }
        
        internal static string TablePropertyInvalidDataFormatException {
            get {
                return ResourceManager.GetString("TablePropertyInvalidDataFormatException", resourceCulture);
            }
        }
        
        internal static string TablePropertyRowException {
            get {
                return ResourceManager.GetString("TablePropertyRowException", resourceCulture);
            }
        }
        
        internal static string TablePropertySameIdException {
            get {
                return ResourceManager.GetString("TablePropertySameIdException", resourceCulture);
            }
        }
        
        internal static string TransactionManagerHaveNotActiveTransactionException {
            get {
                return ResourceManager.GetString("TransactionManagerHaveNotActiveTransactionException", resourceCulture);
            }
        }
        
        internal static string ValidateUniqueIdException {
            get {
                return ResourceManager.GetString("ValidateUniqueIdException", resourceCulture);
            }
        }
        
        internal static string ValueCannotBeEmptyException {
            get {
                return ResourceManager.GetString("ValueCannotBeEmptyException", resourceCulture);
            }
        }
        
        internal static string Views {
            get {
                return ResourceManager.GetString("Views", resourceCulture);
            }
        }
    }
}
