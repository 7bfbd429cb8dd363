// Strongly-typed access to EventLogStrings.resx (embedded as Welletec.Polynom.Api.Service.Resources.EventLogStrings.resources).
namespace Welletec.Polynom.Api.Service.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    internal class EventLogStrings {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Welletec.Polynom.Api.Service.Resources.EventLogStrings", typeof(EventLogStrings).Assembly);

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string EventLog_CreateUserDirectly => ResourceManager.GetString("EventLog_CreateUserDirectly", Culture);
    }
}
