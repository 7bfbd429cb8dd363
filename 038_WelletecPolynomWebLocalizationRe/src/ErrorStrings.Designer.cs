namespace Welletec.Polynom.Web.Localization.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ErrorStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Web.Localization.Resources.ErrorStrings", typeof(ErrorStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AbleToBeFavoriteNotFound {
            get {
                return ResourceManager.GetString("AbleToBeFavoriteNotFound", resourceCulture);
            }
        }
        
        public static string AssortmentInstancesNotFound {
            get {
                return ResourceManager.GetString("AssortmentInstancesNotFound", resourceCulture);
            }
        }
        
        public static string AccessDenied {
            get {
                return ResourceManager.GetString("AccessDenied", resourceCulture);
            }
        }
        
        public static string AccessDeniedComplexCodDirectory {
            get {
                return ResourceManager.GetString("AccessDeniedComplexCodDirectory", resourceCulture);
            }
        }
        
        public static string AccessTokenConnotBeEmpty {
            get {
                return ResourceManager.GetString("AccessTokenConnotBeEmpty", resourceCulture);
            }
        }
        
        public static string AddFileToCompleteTicket {
            get {
                return ResourceManager.GetString("AddFileToCompleteTicket", resourceCulture);
            }
        }
        
        public static string AddressSsoNotSpecified {
            get {
                return ResourceManager.GetString("AddressSsoNotSpecified", resourceCulture);
            }
        }
        
        public static string AdministratorFailedToConnectToStorage {
            get {
                return ResourceManager.GetString("AdministratorFailedToConnectToStorage", resourceCulture);
            }
        }
        
        public static string AllPartSizesGroupNotFound {
            get {
                return ResourceManager.GetString("AllPartSizesGroupNotFound", resourceCulture);
            }
        }
        
        public static string AllPartSizesNotGroup {
            get {
                return ResourceManager.GetString("AllPartSizesNotGroup", resourceCulture);
            }
        }
        
        public static string ApiObjectNotFound {
            get {
                return ResourceManager.GetString("ApiObjectNotFound", resourceCulture);
            }
        }
        
        public static string ApplicabilityChangeRestricted {
            get {
                return ResourceManager.GetString("ApplicabilityChangeRestricted", resourceCulture);
            }
        }
        
        public static string AppointedConceptNotFound {
            get {
                return ResourceManager.GetString("AppointedConceptNotFound", resourceCulture);
            }
        }
        
        public static string AppointedConceptsList {
            get {
                return ResourceManager.GetString("AppointedConceptsList", resourceCulture);
            }
        }
        
        public static string AppointedFormulaNotFound {
            get {
                return ResourceManager.GetString("AppointedFormulaNotFound", resourceCulture);
            }
        }
        
        public static string BaseGroupNotFound {
            get {
                return ResourceManager.GetString("BaseGroupNotFound", resourceCulture);
            }
        }
        
        public static string BusinessProcessCommandNotFound {
            get {
                return ResourceManager.GetString("BusinessProcessCommandNotFound", resourceCulture);
            }
        }
        
        public static string BusinessProcessDisplayItemNotFound {
            get {
                return ResourceManager.GetString("BusinessProcessDisplayItemNotFound", resourceCulture);
            }
        }
        
        public static string CatalogPermissionForRoleNotFound {
            get {
                return ResourceManager.GetString("CatalogPermissionForRoleNotFound", resourceCulture);
            }
        }
        
        public static string CatalogWithSecurityNotFound {
            get {
                return ResourceManager.GetString("CatalogWithSecurityNotFound", resourceCulture);
            }
        }
        
        public static string ComparingConditionDefinitionEndNotFound {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionEndNotFound", resourceCulture);
            }
        }
        
        public static string ComparingConditionDefinitionNotFound {
            get {
                return ResourceManager.GetString("ComparingConditionDefinitionNotFound", resourceCulture);
            }
        }
        
        public static string ComparingConditionNotFound {
            get {
                return ResourceManager.GetString("ComparingConditionNotFound", resourceCulture);
            }
        }
        
        public static string ComparingConditionPropertyQualifierNotFound {
            get {
                return ResourceManager.GetString("ComparingConditionPropertyQualifierNotFound", resourceCulture);
            }
        }
        
        public static string ComponentLibraryNotFound {
            get {
                return ResourceManager.GetString("ComponentLibraryNotFound", resourceCulture);
            }
        }
        
        public static string ConceptAppointerNotFound {
            get {
                return ResourceManager.GetString("ConceptAppointerNotFound", resourceCulture);
            }
        }
        
        public static string ConceptIsAlreadyAppointed {
            get {
                return ResourceManager.GetString("ConceptIsAlreadyAppointed", resourceCulture);
            }
        }
        
        public static string ConceptIsNotAppointed {
            get {
                return ResourceManager.GetString("ConceptIsNotAppointed", resourceCulture);
            }
        }
        
        public static string ConceptNotFound {
            get {
                return ResourceManager.GetString("ConceptNotFound", resourceCulture);
            }
        }
        
        public static string ConceptPropertySourceNotFound {
            get {
                return ResourceManager.GetString("ConceptPropertySourceNotFound", resourceCulture);
            }
        }
        
        public static string ConceptsTreeScopeNotFound {
            get {
                return ResourceManager.GetString("ConceptsTreeScopeNotFound", resourceCulture);
            }
        }
        
        public static string ConfigurationLoadingError {
            get {
                return ResourceManager.GetString("ConfigurationLoadingError", resourceCulture);
            }
        }
        
        public static string CreateAllPartSizesElementError {
            get {
                return ResourceManager.GetString("CreateAllPartSizesElementError", resourceCulture);
            }
        }
        
        public static string CreatedByAutomaticallySet {
            get {
                return ResourceManager.GetString("CreatedByAutomaticallySet", resourceCulture);
            }
        }
        
        public static string CreatingDuplicatesIsNotAllowed {
            get {
                return ResourceManager.GetString("CreatingDuplicatesIsNotAllowed", resourceCulture);
            }
        }
        
        public static string DataSourceCannotBeEmpty {
            get {
                return ResourceManager.GetString("DataSourceCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string DateCreationAutomaticallySet {
            get {
                return ResourceManager.GetString("DateCreationAutomaticallySet", resourceCulture);
            }
        }
        
        public static string DefinitionSizesGroupNotFound {
            get {
                return ResourceManager.GetString("DefinitionSizesGroupNotFound", resourceCulture);
            }
        }
        
        public static string DefinitionSizesNotFound {
            get {
                return ResourceManager.GetString("DefinitionSizesNotFound", resourceCulture);
            }
        }
        
        public static string DeleteAccessDenied {
            get {
                return ResourceManager.GetString("DeleteAccessDenied", resourceCulture);
            }
        }
        
        public static string DirectoryObjectNotFound {
            get {
                return ResourceManager.GetString("DirectoryObjectNotFound", resourceCulture);
            }
        }
        
        public static string DocumentCatalogNotFound {
            get {
                return ResourceManager.GetString("DocumentCatalogNotFound", resourceCulture);
            }
        }
        
        public static string DocumentGroupNotFound {
            get {
                return ResourceManager.GetString("DocumentGroupNotFound", resourceCulture);
            }
        }
        
        public static string DocumentNotFound {
            get {
                return ResourceManager.GetString("DocumentNotFound", resourceCulture);
            }
        }
        
        public static string DocumentOwnerNotFound {
            get {
                return ResourceManager.GetString("DocumentOwnerNotFound", resourceCulture);
            }
        }
        
        public static string DoubleValueIsNull {
            get {
                return ResourceManager.GetString("DoubleValueIsNull", resourceCulture);
            }
        }
        
        public static string ElementCatalogNotFound {
            get {
                return ResourceManager.GetString("ElementCatalogNotFound", resourceCulture);
            }
        }
        
        public static string ElementFactoryNotFound {
            get {
                return ResourceManager.GetString("ElementFactoryNotFound", resourceCulture);
            }
        }
        
        public static string ElementFactoryTableRowsNotFound {
            get {
                return ResourceManager.GetString("ElementFactoryTableRowsNotFound", resourceCulture);
            }
        }
        
        public static string ElementFactoryTablesNotFound {
            get {
                return ResourceManager.GetString("ElementFactoryTablesNotFound", resourceCulture);
            }
        }
        
        public static string ElementGroupNotFound {
            get {
                return ResourceManager.GetString("ElementGroupNotFound", resourceCulture);
            }
        }
        
        public static string ElementNotFound {
            get {
                return ResourceManager.GetString("ElementNotFound", resourceCulture);
            }
        }
        
        public static string EnumItemCannotBeDeleted {
            get {
                return ResourceManager.GetString("EnumItemCannotBeDeleted", resourceCulture);
            }
        }
        
        public static string ErrorConnectingUsingSso {
            get {
                return ResourceManager.GetString("ErrorConnectingUsingSso", resourceCulture);
            }
        }
        
        public static string ExternalAuthorizationFailedToConnectToRabbitMQServer {
            get {
                return ResourceManager.GetString("ExternalAuthorizationFailedToConnectToRabbitMQServer", resourceCulture);
            }
        }
        
        public static string ExternalAuthorizationIsOnEditingIsForbidden {
            get {
                return ResourceManager.GetString("ExternalAuthorizationIsOnEditingIsForbidden", resourceCulture);
            }
        }
        
        public static string FailedToGetPublicKey {
            get {
                return ResourceManager.GetString("FailedToGetPublicKey", resourceCulture);
            }
        }
        
        public static string FailedToReadPrivateEncryptionKey {
            get {
                return ResourceManager.GetString("FailedToReadPrivateEncryptionKey", resourceCulture);
            }
        }
        
        public static string FailedToReadPublicEncryptionKey {
            get {
                return ResourceManager.GetString("FailedToReadPublicEncryptionKey", resourceCulture);
            }
        }
        
        public static string FailedToSaveObject {
            get {
                return ResourceManager.GetString("FailedToSaveObject", resourceCulture);
            }
        }
        
        public static string FavoritesGroupNotFound {
            get {
                return ResourceManager.GetString("FavoritesGroupNotFound", resourceCulture);
            }
        }
        
        public static string FavoritesItemNotFound {
            get {
                return ResourceManager.GetString("FavoritesItemNotFound", resourceCulture);
            }
        }
        
        public static string FileAlreadyExists {
            get {
                return ResourceManager.GetString("FileAlreadyExists", resourceCulture);
            }
        }
        
        public static string FileNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("FileNameCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string FileNameIsTooLong {
            get {
                return ResourceManager.GetString("FileNameIsTooLong", resourceCulture);
            }
        }
        
        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        public static string FileSizeLimitExceeded {
            get {
                return ResourceManager.GetString("FileSizeLimitExceeded", resourceCulture);
            }
        }
        
        public static string FormulaAppointerNotFound {
            get {
                return ResourceManager.GetString("FormulaAppointerNotFound", resourceCulture);
            }
        }
        
        public static string FormulaNotFound {
            get {
                return ResourceManager.GetString("FormulaNotFound", resourceCulture);
            }
        }
        
        public static string FormulaTargetQualifierNotFound {
            get {
                return ResourceManager.GetString("FormulaTargetQualifierNotFound", resourceCulture);
            }
        }
        
        public static string GroupPropertyOwnerNotFound {
            get {
                return ResourceManager.GetString("GroupPropertyOwnerNotFound", resourceCulture);
            }
        }
        
        public static string IdentifierDoesNotClassificationBelongToTheObject {
            get {
                return ResourceManager.GetString("IdentifierDoesNotClassificationBelongToTheObject", resourceCulture);
            }
        }
        
        public static string IncorrectDocumentOwnerType {
            get {
                return ResourceManager.GetString("IncorrectDocumentOwnerType", resourceCulture);
            }
        }
        
        public static string IncorrectDoubleValueMode {
            get {
                return ResourceManager.GetString("IncorrectDoubleValueMode", resourceCulture);
            }
        }
        
        public static string IncorrectFileName {
            get {
                return ResourceManager.GetString("IncorrectFileName", resourceCulture);
            }
        }
        
        public static string IncorrectPropDefGroupOwner {
            get {
                return ResourceManager.GetString("IncorrectPropDefGroupOwner", resourceCulture);
            }
        }
        
        public static string IncorrectPropertyDefinitionType {
            get {
                return ResourceManager.GetString("IncorrectPropertyDefinitionType", resourceCulture);
            }
        }
        
        public static string IncorrectTicketMessageType {
            get {
                return ResourceManager.GetString("IncorrectTicketMessageType", resourceCulture);
            }
        }
        
        public static string IncorrectTicketType {
            get {
                return ResourceManager.GetString("IncorrectTicketType", resourceCulture);
            }
        }
        
        public static string IncorrectType {
            get {
                return ResourceManager.GetString("IncorrectType", resourceCulture);
            }
        }
        
        public static string InitialCatalogConnotBeEmpty {
            get {
                return ResourceManager.GetString("InitialCatalogConnotBeEmpty", resourceCulture);
            }
        }
        
        public static string InternalServerError {
            get {
                return ResourceManager.GetString("InternalServerError", resourceCulture);
            }
        }
        
        public static string InvalidAccessToken {
            get {
                return ResourceManager.GetString("InvalidAccessToken", resourceCulture);
            }
        }
        
        public static string InvalidComparingOperation {
            get {
                return ResourceManager.GetString("InvalidComparingOperation", resourceCulture);
            }
        }
        
        public static string InvalidDirectory {
            get {
                return ResourceManager.GetString("InvalidDirectory", resourceCulture);
            }
        }
        
        public static string InvalidGuidString {
            get {
                return ResourceManager.GetString("InvalidGuidString", resourceCulture);
            }
        }
        
        public static string InvalidIdentifier {
            get {
                return ResourceManager.GetString("InvalidIdentifier", resourceCulture);
            }
        }
        
        public static string InvalidObjectType {
            get {
                return ResourceManager.GetString("InvalidObjectType", resourceCulture);
            }
        }
        
        public static string InvalidObjectTypeOfValue {
            get {
                return ResourceManager.GetString("InvalidObjectTypeOfValue", resourceCulture);
            }
        }
        
        public static string InvalidRefreshToken {
            get {
                return ResourceManager.GetString("InvalidRefreshToken", resourceCulture);
            }
        }
        
        public static string InvalidRegistrationPassword {
            get {
                return ResourceManager.GetString("InvalidRegistrationPassword", resourceCulture);
            }
        }
        
        public static string InvalidSessioId {
            get {
                return ResourceManager.GetString("InvalidSessioId", resourceCulture);
            }
        }
        
        public static string InvalidStorageId {
            get {
                return ResourceManager.GetString("InvalidStorageId", resourceCulture);
            }
        }
        
        public static string InvalidStorageName {
            get {
                return ResourceManager.GetString("InvalidStorageName", resourceCulture);
            }
        }
        
        public static string InvalidTypeNotFound {
            get {
                return ResourceManager.GetString("InvalidTypeNotFound", resourceCulture);
            }
        }
        
        public static string InvalidValueReference {
            get {
                return ResourceManager.GetString("InvalidValueReference", resourceCulture);
            }
        }
        
        public static string LastModifiedAutomaticallySet {
            get {
                return ResourceManager.GetString("LastModifiedAutomaticallySet", resourceCulture);
            }
        }
        
        public static string LinkableNotFound {
            get {
                return ResourceManager.GetString("LinkableNotFound", resourceCulture);
            }
        }
        
        public static string LinkDefGroupNotFound {
            get {
                return ResourceManager.GetString("LinkDefGroupNotFound", resourceCulture);
            }
        }
        
        public static string LinkDefinitionEndNotFound {
            get {
                return ResourceManager.GetString("LinkDefinitionEndNotFound", resourceCulture);
            }
        }
        
        public static string LinkDefinitionNotFound {
            get {
                return ResourceManager.GetString("LinkDefinitionNotFound", resourceCulture);
            }
        }
        
        public static string LinkInstanceAssortmentNotFound {
            get {
                return ResourceManager.GetString("LinkInstanceAssortmentNotFound", resourceCulture);
            }
        }
        
        public static string LinkInstanceMaterialNotFound {
            get {
                return ResourceManager.GetString("LinkInstanceMaterialNotFound", resourceCulture);
            }
        }
        
        public static string LinkInstanceNotFound {
            get {
                return ResourceManager.GetString("LinkInstanceNotFound", resourceCulture);
            }
        }
        
        public static string LinkInstanceStandardSizeNotFound {
            get {
                return ResourceManager.GetString("LinkInstanceStandardSizeNotFound", resourceCulture);
            }
        }
        
        public static string LoginCannotBeEmpty {
            get {
                return ResourceManager.GetString("LoginCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string LoginOrPasswordIsIncorrect {
            get {
                return ResourceManager.GetString("LoginOrPasswordIsIncorrect", resourceCulture);
            }
        }
        
        public static string LowRights {
            get {
                return ResourceManager.GetString("LowRights", resourceCulture);
            }
        }
        
        public static string MeasureEntityNotFound {
            get {
                return ResourceManager.GetString("MeasureEntityNotFound", resourceCulture);
            }
        }
        
        public static string MeasureUnitNotFound {
            get {
                return ResourceManager.GetString("MeasureUnitNotFound", resourceCulture);
            }
        }
        
        public static string MinLengthPassword {
            get {
                return ResourceManager.GetString("MinLengthPassword", resourceCulture);
            }
        }
        
        public static string NotFound {
            get {
                return ResourceManager.GetString("NotFound", resourceCulture);
            }
        }
        
        public static string NotLocateableObject {
            get {
                return ResourceManager.GetString("NotLocateableObject", resourceCulture);
            }
        }
        
        public static string ObtainingPublicKey {
            get {
                return ResourceManager.GetString("ObtainingPublicKey", resourceCulture);
            }
        }
        
        public static string OneOrMoreObjectsMissingConcept {
            get {
                return ResourceManager.GetString("OneOrMoreObjectsMissingConcept", resourceCulture);
            }
        }
        
        public static string OperationCancelledByUser {
            get {
                return ResourceManager.GetString("OperationCancelledByUser", resourceCulture);
            }
        }
        
        public static string PasswordCannotBeEmpty {
            get {
                return ResourceManager.GetString("PasswordCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string PasswordCannotBeEqual {
            get {
                return ResourceManager.GetString("PasswordCannotBeEqual", resourceCulture);
            }
        }
        
        public static string PasswordIsEmpty {
            get {
                return ResourceManager.GetString("PasswordIsEmpty", resourceCulture);
            }
        }
        
        public static string PasswordIsIncorrect {
            get {
                return ResourceManager.GetString("PasswordIsIncorrect", resourceCulture);
            }
        }
        
        public static string PasswordIsInvalid {
            get {
                return ResourceManager.GetString("PasswordIsInvalid", resourceCulture);
            }
        }
        
        public static string PermissionNotFound {
            get {
                return ResourceManager.GetString("PermissionNotFound", resourceCulture);
            }
        }
        
        public static string PolynomAppsDirectoryNotExist {
            get {
                return ResourceManager.GetString("PolynomAppsDirectoryNotExist", resourceCulture);
            }
        }
        
        public static string PortConnotBeEmpty {
            get {
                return ResourceManager.GetString("PortConnotBeEmpty", resourceCulture);
            }
        }
        
        public static string PositionNotFound {
            get {
                return ResourceManager.GetString("PositionNotFound", resourceCulture);
            }
        }
        
        public static string PrivateEncryptionKeyNotFound {
            get {
                return ResourceManager.GetString("PrivateEncryptionKeyNotFound", resourceCulture);
            }
        }
        
        public static string ProductsKitDoesNotContainServerDescription {
            get {
                return ResourceManager.GetString("ProductsKitDoesNotContainServerDescription", resourceCulture);
            }
        }
        
        public static string ProductsKitIdHasInvalidFormat {
            get {
                return ResourceManager.GetString("ProductsKitIdHasInvalidFormat", resourceCulture);
            }
        }
        
        public static string ProductsKitIdNotSpecified {
            get {
                return ResourceManager.GetString("ProductsKitIdNotSpecified", resourceCulture);
            }
        }
        
        public static string ProductsKitNotFound {
            get {
                return ResourceManager.GetString("ProductsKitNotFound", resourceCulture);
            }
        }
        
        public static string PropDefGroupOwnerNotFound {
            get {
                return ResourceManager.GetString("PropDefGroupOwnerNotFound", resourceCulture);
            }
        }
        
        public static string PropertyDefinitionGroupNotFound {
            get {
                return ResourceManager.GetString("PropertyDefinitionGroupNotFound", resourceCulture);
            }
        }
        
        public static string PropertyDefinitionIdentifierEmpty {
            get {
                return ResourceManager.GetString("PropertyDefinitionIdentifierEmpty", resourceCulture);
            }
        }
        
        public static string PropertyDefinitionLengthExceed {
            get {
                return ResourceManager.GetString("PropertyDefinitionLengthExceed", resourceCulture);
            }
        }
        
        public static string PropertyDefinitionNotFound {
            get {
                return ResourceManager.GetString("PropertyDefinitionNotFound", resourceCulture);
            }
        }
        
        public static string PropertyDefinitionTypeChangeError {
            get {
                return ResourceManager.GetString("PropertyDefinitionTypeChangeError", resourceCulture);
            }
        }
        
        public static string PropertyNotFound {
            get {
                return ResourceManager.GetString("PropertyNotFound", resourceCulture);
            }
        }
        
        public static string PropertyOwnerNotFound {
            get {
                return ResourceManager.GetString("PropertyOwnerNotFound", resourceCulture);
            }
        }
        
        public static string PropertyOwnerScopeNotFound {
            get {
                return ResourceManager.GetString("PropertyOwnerScopeNotFound", resourceCulture);
            }
        }
        
        public static string PropertyOwnerScopeObjectNotFound {
            get {
                return ResourceManager.GetString("PropertyOwnerScopeObjectNotFound", resourceCulture);
            }
        }
        
        public static string PropertyQualifierCannotBeAdded {
            get {
                return ResourceManager.GetString("PropertyQualifierCannotBeAdded", resourceCulture);
            }
        }
        
        public static string PropertyQualifierCannotBeDeleted {
            get {
                return ResourceManager.GetString("PropertyQualifierCannotBeDeleted", resourceCulture);
            }
        }
        
        public static string PropertyQualifierNotFound {
            get {
                return ResourceManager.GetString("PropertyQualifierNotFound", resourceCulture);
            }
        }
        
        public static string PropertyReadonly {
            get {
                return ResourceManager.GetString("PropertyReadonly", resourceCulture);
            }
        }
        
        public static string PropertySourceNotFound {
            get {
                return ResourceManager.GetString("PropertySourceNotFound", resourceCulture);
            }
        }
        
        public static string PropertyValueIsEmpty {
            get {
                return ResourceManager.GetString("PropertyValueIsEmpty", resourceCulture);
            }
        }
        
        public static string PropertyValuesInherited {
            get {
                return ResourceManager.GetString("PropertyValuesInherited", resourceCulture);
            }
        }
        
        public static string PublicEncryptionKeyNotFound {
            get {
                return ResourceManager.GetString("PublicEncryptionKeyNotFound", resourceCulture);
            }
        }
        
        public static string PublicKeyHasBeenSuccessfullyReceived {
            get {
                return ResourceManager.GetString("PublicKeyHasBeenSuccessfullyReceived", resourceCulture);
            }
        }
        
        public static string ReferenceNotFound {
            get {
                return ResourceManager.GetString("ReferenceNotFound", resourceCulture);
            }
        }
        
        public static string RequestCannotBeNull {
            get {
                return ResourceManager.GetString("RequestCannotBeNull", resourceCulture);
            }
        }
        
        public static string RequestCannotBeProcessed {
            get {
                return ResourceManager.GetString("RequestCannotBeProcessed", resourceCulture);
            }
        }
        
        public static string Required {
            get {
                return ResourceManager.GetString("Required", resourceCulture);
            }
        }
        
        public static string RestrictedListNotFound {
            get {
                return ResourceManager.GetString("RestrictedListNotFound", resourceCulture);
            }
        }
        
        public static string RestrictedListRoleNotFound {
            get {
                return ResourceManager.GetString("RestrictedListRoleNotFound", resourceCulture);
            }
        }
        
        public static string RoleNotFound {
            get {
                return ResourceManager.GetString("RoleNotFound", resourceCulture);
            }
        }
        
        public static string ServerDetectedStateConflict {
            get {
                return ResourceManager.GetString("ServerDetectedStateConflict", resourceCulture);
            }
        }
        
        public static string ServerIdentifierDoesNotMatchTheIdentifierFromCurrentProductsKit {
            get {
                return ResourceManager.GetString("ServerIdentifierDoesNotMatchTheIdentifierFromCurrentProductsKit", resourceCulture);
            }
        }
        
        public static string SessionDefinitionNotFound {
            get {
                return ResourceManager.GetString("SessionDefinitionNotFound", resourceCulture);
            }
        }
        
        public static string SessionNotFound {
            get {
                return ResourceManager.GetString("SessionNotFound", resourceCulture);
            }
        }
        
        public static string SessionTerminated {
            get {
                return ResourceManager.GetString("SessionTerminated", resourceCulture);
            }
        }
        
        public static string SessionTerminatedError {
            get {
                return ResourceManager.GetString("SessionTerminatedError", resourceCulture);
            }
        }
        
        public static string StorageDuplicateName {
            get {
                return ResourceManager.GetString("StorageDuplicateName", resourceCulture);
            }
        }
        
        public static string StorageIdCannotBeEmpty {
            get {
                return ResourceManager.GetString("StorageIdCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string StorageIdCannotBeNull {
            get {
                return ResourceManager.GetString("StorageIdCannotBeNull", resourceCulture);
            }
        }
        
        public static string StorageNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("StorageNameCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string StorageNotFound {
            get {
                return ResourceManager.GetString("StorageNotFound", resourceCulture);
            }
        }
        
        public static string StructureItemNotFound {
            get {
                return ResourceManager.GetString("StructureItemNotFound", resourceCulture);
            }
        }
        
        public static string StructureItemWithTableSettingsNotFound {
            get {
                return ResourceManager.GetString("StructureItemWithTableSettingsNotFound", resourceCulture);
            }
        }
        
        public static string SuperUserNotFound {
            get {
                return ResourceManager.GetString("SuperUserNotFound", resourceCulture);
            }
        }
        
        public static string TableColumnDefinitionList {
            get {
                return ResourceManager.GetString("TableColumnDefinitionList", resourceCulture);
            }
        }
        
        public static string TableColumnDefinitionNotFound {
            get {
                return ResourceManager.GetString("TableColumnDefinitionNotFound", resourceCulture);
            }
        }
        
        public static string TableColumnNotFound {
            get {
                return ResourceManager.GetString("TableColumnNotFound", resourceCulture);
            }
        }
        
        public static string TablePropertyEvaluation {
            get {
                return ResourceManager.GetString("TablePropertyEvaluation", resourceCulture);
            }
        }
        
        public static string TicketMessageNotFound {
            get {
                return ResourceManager.GetString("TicketMessageNotFound", resourceCulture);
            }
        }
        
        public static string TicketNotFound {
            get {
                return ResourceManager.GetString("TicketNotFound", resourceCulture);
            }
        }
        
        public static string TokenIsRequired {
            get {
                return ResourceManager.GetString("TokenIsRequired", resourceCulture);
            }
        }
        
        public static string TreeItemNotFound {
            get {
                return ResourceManager.GetString("TreeItemNotFound", resourceCulture);
            }
        }
        
        public static string UnableToGetRemoteIpAddress {
            get {
                return ResourceManager.GetString("UnableToGetRemoteIpAddress", resourceCulture);
            }
        }
        
        public static string Unauthorized {
            get {
                return ResourceManager.GetString("Unauthorized", resourceCulture);
            }
        }
        
        public static string UpdatedByAutomaticallySet {
            get {
                return ResourceManager.GetString("UpdatedByAutomaticallySet", resourceCulture);
            }
        }
        
        public static string UpdateIsRestricted {
            get {
                return ResourceManager.GetString("UpdateIsRestricted", resourceCulture);
            }
        }
        
        public static string UserAlreadyExists {
            get {
                return ResourceManager.GetString("UserAlreadyExists", resourceCulture);
            }
        }
        
        public static string UserIdCannotBeNull {
            get {
                return ResourceManager.GetString("UserIdCannotBeNull", resourceCulture);
            }
        }
        
        public static string UserIsNotAdministrator {
            get {
                return ResourceManager.GetString("UserIsNotAdministrator", resourceCulture);
            }
        }
        
        public static string UserNameIsEmpty {
            get {
                return ResourceManager.GetString("UserNameIsEmpty", resourceCulture);
            }
        }
        
        public static string UserNotFound {
            get {
                return ResourceManager.GetString("UserNotFound", resourceCulture);
            }
        }
        
        public static string UserNotRegistered {
            get {
                return ResourceManager.GetString("UserNotRegistered", resourceCulture);
            }
        }
        
        public static string UserNotUnauthorized {
            get {
                return ResourceManager.GetString("UserNotUnauthorized", resourceCulture);
            }
        }
        
        public static string UserOptionsNotFound {
            get {
                return ResourceManager.GetString("UserOptionsNotFound", resourceCulture);
            }
        }
        
        public static string ValidationErrorOccurred {
            get {
                return ResourceManager.GetString("ValidationErrorOccurred", resourceCulture);
            }
        }
        
        public static string ViewpointCatalogNotFound {
            get {
                return ResourceManager.GetString("ViewpointCatalogNotFound", resourceCulture);
            }
        }
        
        public static string ViewpointGroupNotFound {
            get {
                return ResourceManager.GetString("ViewpointGroupNotFound", resourceCulture);
            }
        }
        
        public static string ViewpointNotFound {
            get {
                return ResourceManager.GetString("ViewpointNotFound", resourceCulture);
            }
        }
        
        public static string WriteDocumentAccesDenied {
            get {
                return ResourceManager.GetString("WriteDocumentAccesDenied", resourceCulture);
            }
        }
        
        public static string WriteStandardSpecificationsAccesDenied {
            get {
                return ResourceManager.GetString("WriteStandardSpecificationsAccesDenied", resourceCulture);
            }
        }
        
        public static string WrongFormula {
            get {
                return ResourceManager.GetString("WrongFormula", resourceCulture);
            }
        }
        
        public static string WrongValue {
            get {
                return ResourceManager.GetString("WrongValue", resourceCulture);
            }
        }
        
        public static string СomponentLibraryAlreadyExists {
            get {
                return ResourceManager.GetString("СomponentLibraryAlreadyExists", resourceCulture);
            }
        }
    }
}
