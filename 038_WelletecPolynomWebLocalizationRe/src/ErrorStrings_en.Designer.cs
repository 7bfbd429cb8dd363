namespace Welletec.Polynom.Web.Localization.Resources {
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и прочих типов и тому подобного.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class ErrorStrings_en {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal ErrorStrings_en() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Web.Localization.Resources.ErrorStrings.en", typeof(ErrorStrings_en).Assembly);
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
        
        public static string AccessDenied {
            get {
                return ResourceManager.GetString("AccessDenied", resourceCulture);
            }
        }
        
        public static string AccessTokenConnotBeEmpty {
            get {
                return ResourceManager.GetString("AccessTokenConnotBeEmpty", resourceCulture);
            }
        }
        
        public static string AdministratorFailedToConnectToStorage {
            get {
                return ResourceManager.GetString("AdministratorFailedToConnectToStorage", resourceCulture);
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
        
        public static string CreatedByAutomaticallySet {
            get {
                return ResourceManager.GetString("CreatedByAutomaticallySet", resourceCulture);
            }
        }
        
        public static string DateCreationAutomaticallySet {
            get {
                return ResourceManager.GetString("DateCreationAutomaticallySet", resourceCulture);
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
        
        public static string ElementCatalogNotFound {
            get {
                return ResourceManager.GetString("ElementCatalogNotFound", resourceCulture);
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
        
        public static string ExternalAuthorizationFailedToConnectToRabbitMQServer {
            get {
                return ResourceManager.GetString("ExternalAuthorizationFailedToConnectToRabbitMQServer", resourceCulture);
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
        
        public static string IncorrectDocumentOwnerType {
            get {
                return ResourceManager.GetString("IncorrectDocumentOwnerType", resourceCulture);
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
        
        public static string InvalidRegistrationToken {
            get {
                return ResourceManager.GetString("InvalidRegistrationToken", resourceCulture);
            }
        }
        
        public static string InvalidStorageId {
            get {
                return ResourceManager.GetString("InvalidStorageId", resourceCulture);
            }
        }
        
        public static string InvalidTypeNotFound {
            get {
                return ResourceManager.GetString("InvalidTypeNotFound", resourceCulture);
            }
        }
        
        public static string InvalidUrlSso {
            get {
                return ResourceManager.GetString("InvalidUrlSso", resourceCulture);
            }
        }
        
        public static string LastModifiedAutomaticallySet {
            get {
                return ResourceManager.GetString("LastModifiedAutomaticallySet", resourceCulture);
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
        
        public static string LinkInstanceNotFound {
            get {
                return ResourceManager.GetString("LinkInstanceNotFound", resourceCulture);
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
        
        public static string StorageIdCannotBeEmpty {
            get {
                return ResourceManager.GetString("StorageIdCannotBeEmpty", resourceCulture);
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
    }
}
