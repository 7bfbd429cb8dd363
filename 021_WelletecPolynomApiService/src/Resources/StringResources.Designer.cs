// Strongly-typed access to StringResources.resx (embedded as Welletec.Polynom.Api.Service.Resources.StringResources.resources).
namespace Welletec.Polynom.Api.Service.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal class StringResources {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Welletec.Polynom.Api.Service.Resources.StringResources", typeof(StringResources).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string Collection => ResourceManager.GetString("Collection", Culture);

        internal static string ModuleAdministrator => ResourceManager.GetString("ModuleAdministrator", Culture);

        internal static string ModuleDataImport => ResourceManager.GetString("ModuleDataImport", Culture);

        internal static string ModulePolynom => ResourceManager.GetString("ModulePolynom", Culture);

        internal static string ModuleReferencesEditor => ResourceManager.GetString("ModuleReferencesEditor", Culture);

        internal static string Object => ResourceManager.GetString("Object", Culture);

        internal static string OperationObject => ResourceManager.GetString("OperationObject", Culture);

        internal static string TargetObject => ResourceManager.GetString("TargetObject", Culture);
    }
}
