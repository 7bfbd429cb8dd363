// Types the server's files use.
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Helpers;
using Welletec.Data;

namespace Welletec.Common.Web.Server
{
    /// <summary>State of the server as ServerManager sets it; the other names are those its callers use for the normal state.</summary>
    public enum ServerState
    {
        Initializing = 0,
        Normal = 1,
        Maintenance = 2,
        Idle = Normal,
        Operational = Normal,
        Working = Normal,
        WorkingAndRepoConnected = Normal,
    }

    internal interface IDataIntegrityValidator
    {
        Task<List<string>> ValidateAttributesValues(List<AttributeValueDto> attributes, byte applicability, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(UnitDto unit, Unit currentUnit, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(PostDto post, Post currentPost, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(RoleDto role, Role currentRole, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(UserDto user, User currentUser, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(AttributeDto attr, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(ProductDto product, Product currentProduct, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(ProductWebServerDto webServer, ProductWebServer? currentWebServer, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(ProductDatabaseDto database, ProductDatabase? currentDatabase, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(ProductAppServerDto appServer, ProductAppServer? currentAppServer, CancellationToken cancellationToken);
        Task<ModelStateDictionary> ValidateAsync(ProductsKitDto kit, ProductsKit? currentKit, CancellationToken cancellationToken);
    }

    internal interface IDataModelValidator
    {
        ModelStateDictionary Validate(UnitDto unit);
        ModelStateDictionary Validate(PostDto post);
        ModelStateDictionary Validate(RoleDto role);
        ModelStateDictionary Validate(UserDto user);
        ModelStateDictionary Validate(AttributeDto attr);
        ModelStateDictionary Validate(ProductDto product);
        ModelStateDictionary Validate(ProductWebServerDto webServer);
        ModelStateDictionary Validate(ProductDatabaseDto database);
        ModelStateDictionary Validate(ProductAppServerDto appServer);
        ModelStateDictionary Validate(ProductsKitDto kit);
        ModelStateDictionary Validate(ProfileParameterDto parameter);
    }

    internal interface IPasswordValidator
    {
        Task<ModelStateDictionary> ValidateAsync(Guid userId, string password, string? oldPassword = null, CancellationToken cancellationToken = default);
    }

    internal interface IMessageBroker
    {
        void PostSynchronizationMessage(Welletec.Common.Web.DataModels.Synchronization.MessageDto message);
        void PostSynchronizationMessage(Welletec.Common.Web.DataModels.Synchronization.MessageDto message, List<string> queuesNames);
        Task SendSynchronizationMessageAsync(Welletec.Common.Web.DataModels.Synchronization.MessageDto message, CancellationToken cancellationToken);
        Task SendSynchronizationMessageAsync(Welletec.Common.Web.DataModels.Synchronization.MessageDto message, List<string> queuesNames, CancellationToken cancellationToken);
        void CreateQueue(string name);
        Task<IReadOnlyList<IMessageBrokerQueue>> GetQueuesAsync(CancellationToken cancellationToken);
        Task<bool> GetIsActiveAsync(CancellationToken cancellationToken);
        Task ClearQueuesAsync(List<string> queuesNames, CancellationToken cancellationToken);
        Task ClearSynchronizationQueuesAsync(CancellationToken cancellationToken);
    }

    /// <summary>Validates the [FromBody] configuration argument with ConfigurationValidator; a failure answers 422.</summary>
    internal sealed class ValidateConfigurationModelAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var parameter = (context.ActionDescriptor as ControllerActionDescriptor)?.MethodInfo.GetParameters()
                .FirstOrDefault(item => item.IsDefined(typeof(FromBodyAttribute), false));
            if (parameter?.Name is null || !context.ActionArguments.TryGetValue(parameter.Name, out var model) || model is null)
                return;
            var validator = context.HttpContext.RequestServices.GetRequiredService<ConfigurationValidator>();
            // The DTOs carry the administrator's password only when it changes: ConfigurationController keeps the
            // stored hash when none is given and saves a given one, so that is the password validated.
            var storedPassword = context.HttpContext.RequestServices.GetRequiredService<ServerConfig>().Security.SuperUserPassword;
            SecurityConfig ToSecurityConfig(Administration.SecurityConfigDto config)
            {
                var security = Administration.DataModelsExtensions.ToConfig(config);
                security.SuperUserPassword = config.SuperUserPassword ?? storedPassword;
                return security;
            }
            var result = model switch
            {
                Administration.ServerConfigDto config => validator.Validate(Administration.DataModelsExtensions.ToConfig(config) with { Security = ToSecurityConfig(config.Security) }),
                Administration.RepositoryConfigDto config => validator.Validate(Administration.DataModelsExtensions.ToConfig(config)),
                AuthenticationConfigDto config => validator.Validate(Administration.DataModelsExtensions.ToConfig(config)),
                Administration.SecurityConfigDto config => validator.Validate(ToSecurityConfig(config)),
                Administration.SynchronizationConfigDto config => validator.Validate(Administration.DataModelsExtensions.ToConfig(config)),
                _ => new ModelStateDictionary(),
            };
            if (!result.IsValid)
            {
                context.ModelState.Merge(result);
                context.Result = new UnprocessableEntityObjectResult(new ValidationProblemDetails(context.ModelState) { Status = 422 });
            }
        }
    }
}

namespace Welletec.Common.Web.Server.Cryptography
{
    internal interface ICryptographer
    {
        string Encrypt(string plainText);
        string Decrypt(string cipherText);
    }
}

namespace Welletec.Common.Web.Server.Administration
{
    internal static class Role
    {
        public const string RoleSuperUser = Security.AuthorizationRoles.SuperUser;
    }
}

namespace Welletec.Common.Web.Server.Configuration
{
    [Flags]
    public enum PasswordCharsCategories
    {
        None = 0,
        LowerCase = 1,
        UpperCase = 2,
        Digits = 4,
        Special = 8,
    }

    public enum LdapAuthenticationType
    {
        Anonymous,
        Basic,
    }

    public enum LdapCertificateProcessingMethod
    {
        AlwaysTrust,
        CompareWithLocal,
    }

    /// <summary>Reads and writes a VersionInfo as its text ("24.1.0.2").</summary>
    public sealed class VersionInfoJsonConverter : JsonConverter<VersionInfo>
    {
        public override VersionInfo Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            => VersionInfo.Parse(reader.GetString() ?? string.Empty);

        public override void Write(Utf8JsonWriter writer, VersionInfo value, JsonSerializerOptions options)
            => writer.WriteStringValue(value.ToString("{Major}.{Minor}.{ServicePack}.{Build}"));
    }
}

namespace Welletec.Common.Web.Server.Synchronization
{
    public enum ImportEntityResult
    {
        Added,
        Updated,
        Skipped,
    }

    public sealed class ImportReportEntry
    {
        public string EntityName { get; set; } = string.Empty;
        public object? EntityData { get; set; }
        public ImportEntityResult Result { get; set; }
        public List<string> Messages { get; } = [];
    }

    public sealed class ImportReport
    {
        public List<ImportReportEntry> Attributes { get; } = [];
        public List<ImportReportEntry> Roles { get; } = [];
        public List<ImportReportEntry> Units { get; } = [];
        public List<ImportReportEntry> Posts { get; } = [];
        public List<ImportReportEntry> Users { get; } = [];
    }

    /// <summary>Report of an organization import as HTML: the validation findings, then what was added, updated or skipped.</summary>
    internal static class ImportReportBuilder
    {
        public static string Build(ImportReport validation, ImportReport import)
        {
            var builder = new StringBuilder("<html><body>");
            Append(builder, "Проверка", validation);
            Append(builder, "Импорт", import);
            return builder.Append("</body></html>").ToString();
        }

        private static void Append(StringBuilder builder, string title, ImportReport report)
        {
            builder.Append("<h2>").Append(title).Append("</h2>");
            foreach (var (name, entries) in new[] { ("Атрибуты", report.Attributes), ("Роли", report.Roles), ("Подразделения", report.Units), ("Должности", report.Posts), ("Пользователи", report.Users) })
            {
                if (entries.Count == 0)
                    continue;
                builder.Append("<h3>").Append(name).Append("</h3><ul>");
                foreach (var entry in entries)
                {
                    builder.Append("<li>").Append(System.Net.WebUtility.HtmlEncode(entry.EntityName)).Append(": ").Append(entry.Result);
                    foreach (var message in entry.Messages)
                        builder.Append("<br/>").Append(message);
                    builder.Append("</li>");
                }
                builder.Append("</ul>");
            }
        }
    }
}
