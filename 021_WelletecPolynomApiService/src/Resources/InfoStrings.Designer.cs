// Strongly-typed access to InfoStrings.resx (embedded as Welletec.Polynom.Api.Service.Resources.InfoStrings.resources).
namespace Welletec.Polynom.Api.Service.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal class InfoStrings {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Welletec.Polynom.Api.Service.Resources.InfoStrings", typeof(InfoStrings).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string ExternalAuthorizationEditPermanentUserWarning => ResourceManager.GetString("ExternalAuthorizationEditPermanentUserWarning", Culture);

        internal static string ExternalAuthorizationExportAllDepartmentsComplited => ResourceManager.GetString("ExternalAuthorizationExportAllDepartmentsComplited", Culture);

        internal static string ExternalAuthorizationExportAllEnd => ResourceManager.GetString("ExternalAuthorizationExportAllEnd", Culture);

        internal static string ExternalAuthorizationExportAllPositionsComplited => ResourceManager.GetString("ExternalAuthorizationExportAllPositionsComplited", Culture);

        internal static string ExternalAuthorizationExportAllRolesComplited => ResourceManager.GetString("ExternalAuthorizationExportAllRolesComplited", Culture);

        internal static string ExternalAuthorizationExportAllStart => ResourceManager.GetString("ExternalAuthorizationExportAllStart", Culture);

        internal static string ExternalAuthorizationExportAllUsersComplited => ResourceManager.GetString("ExternalAuthorizationExportAllUsersComplited", Culture);

        internal static string ExternalAuthorizationTimestampValidationError => ResourceManager.GetString("ExternalAuthorizationTimestampValidationError", Culture);

        internal static string ExternalAuthorizationTransactionCommitedError => ResourceManager.GetString("ExternalAuthorizationTransactionCommitedError", Culture);

        internal static string MessageBrokerHandlerSucessfull => ResourceManager.GetString("MessageBrokerHandlerSucessfull", Culture);
    }
}
