// Strongly-typed access to ErrorStrings.resx (embedded as Welletec.Polynom.Api.Service.Resources.ErrorStrings.resources).
namespace Welletec.Polynom.Api.Service.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal class ErrorStrings {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Welletec.Polynom.Api.Service.Resources.ErrorStrings", typeof(ErrorStrings).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AttributeUniquenessViolation => ResourceManager.GetString("AttributeUniquenessViolation", Culture);

        internal static string ColumnValueUniquenessViolation => ResourceManager.GetString("ColumnValueUniquenessViolation", Culture);

        internal static string CommitTransactionError => ResourceManager.GetString("CommitTransactionError", Culture);

        internal static string ConflictTransactionMessage => ResourceManager.GetString("ConflictTransactionMessage", Culture);

        internal static string DuplicateRequestNumberNotAllowed => ResourceManager.GetString("DuplicateRequestNumberNotAllowed", Culture);

        internal static string EnumDescriptionUniquenessViolation => ResourceManager.GetString("EnumDescriptionUniquenessViolation", Culture);

        internal static string ExternalAuthorizationSyncProcessWriteError => ResourceManager.GetString("ExternalAuthorizationSyncProcessWriteError", Culture);

        internal static string FormulaParameterAlreadyExists => ResourceManager.GetString("FormulaParameterAlreadyExists", Culture);

        internal static string LinqExecutionError => ResourceManager.GetString("LinqExecutionError", Culture);

        internal static string MessageBrokerHandlerError => ResourceManager.GetString("MessageBrokerHandlerError", Culture);

        internal static string ObjectCantBeNull => ResourceManager.GetString("ObjectCantBeNull", Culture);

        internal static string ObjectInvalidState => ResourceManager.GetString("ObjectInvalidState", Culture);

        internal static string OperationError => ResourceManager.GetString("OperationError", Culture);

        internal static string OperationResultCannotBeNull => ResourceManager.GetString("OperationResultCannotBeNull", Culture);

        internal static string OperationResultMissing => ResourceManager.GetString("OperationResultMissing", Culture);

        internal static string PropertyValueUniquenessViolation => ResourceManager.GetString("PropertyValueUniquenessViolation", Culture);

        internal static string RabbitConfigurationError => ResourceManager.GetString("RabbitConfigurationError", Culture);

        internal static string RabbitConnectionClosed => ResourceManager.GetString("RabbitConnectionClosed", Culture);

        internal static string RabbitErrorList => ResourceManager.GetString("RabbitErrorList", Culture);

        internal static string RabbitMessageNotProcessed => ResourceManager.GetString("RabbitMessageNotProcessed", Culture);

        internal static string RabbitProcessingError => ResourceManager.GetString("RabbitProcessingError", Culture);

        internal static string RabbitSendNeckError => ResourceManager.GetString("RabbitSendNeckError", Culture);

        internal static string RabbitSslPathNotFound => ResourceManager.GetString("RabbitSslPathNotFound", Culture);

        internal static string SessionEnded => ResourceManager.GetString("SessionEnded", Culture);

        internal static string StorageConfigurationNotFound => ResourceManager.GetString("StorageConfigurationNotFound", Culture);

        internal static string UniqueNumberViolationInContext => ResourceManager.GetString("UniqueNumberViolationInContext", Culture);

        internal static string UniquenessViolation => ResourceManager.GetString("UniquenessViolation", Culture);

        internal static string UsernameUniquenessViolation => ResourceManager.GetString("UsernameUniquenessViolation", Culture);
    }
}
