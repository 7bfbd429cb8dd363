/*
 * Registers a FluentValidation validator for each administrator API request model, grouped by
 * area: auth, event log, external authorization, session and storage.
 * AddWebAdministratorValidation is the only public method and calls each private group once. Each
 * entry maps IValidator<T> for a concrete model class to one validator class with scoped lifetime.
 * Code that resolves IValidator<T> for a request type not listed here gets no validator from these
 * registrations, so a new request model needs a new line in the matching group.
 */
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Auth;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Session;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage;
using Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Auth;
using Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Event;
using Welletec.Polynom.Web.Administrator.Api.Validation.Requests.ExternalAuthorization;
using Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Session;
using Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests
{
    /// <summary>
    /// Методы расширения для добавления классов-валидаторов запросов в коллекцию служб приложения.
    /// </summary>
    internal static class ValidationExtensions
    {
        /// <summary>
        /// Добавляет валидаторы для методов API веб-сервера. 
        /// </summary>
        /// <param name="services">Коллекция служб приложения.</param>
        public static void AddWebAdministratorValidation(this IServiceCollection services)
        {
            // The groups register disjoint request types, so their order does not change what is
            // resolved. Calling this method twice would add duplicate registrations.
            AddAuthRequestValidation(services);
            AddEventRequestValidation(services);
            AddExternalAuthorizationRequestValidation(services);
            AddSessionRequestValidation(services);
            AddStorageRequestValidation(services);
        }

        /// <summary>
        /// Validators are keyed by the model classes from the Models namespaces, not by the request
        /// interfaces that some validators target.
        /// </summary>
        private static void AddAuthRequestValidation(IServiceCollection services)
        {
            services.AddScoped<IValidator<AdministratorSignInRequest>, AdministratorSignInRequestValidator>();
            services.AddScoped<IValidator<AdministratorSignUpRequest>, AdministratorSignUpRequestValidator>();
            services.AddScoped<IValidator<AuthorizationInfoRequest>, AuthorizationInfoRequestValidator>();
            services.AddScoped<IValidator<StorageSignInRequest>, StorageSignInRequestValidator>();
            services.AddScoped<IValidator<StorageSignOutRequest>, StorageSignOutRequestValidator>();
        }

        /// <summary>
        /// Event-log requests are listed here. The last entry maps a request type to a validator
        /// whose name is not built from that type's name.
        /// </summary>
        private static void AddEventRequestValidation(IServiceCollection services)
        {
            services.AddScoped<IValidator<EventLogDeleteExportItemRequest>, EventLogDeleteExportItemRequestValidator>();
            services.AddScoped<IValidator<EventLogExportFileRequest>, EventLogExportFileRequestValidator>();
            services.AddScoped<IValidator<EventLogExportRequest>, EventLogExportRequestValidator>();
            services.AddScoped<IValidator<EventLogNodeBySessionIdRequest>, EventLogNodeBySessionIdRequestValidator>();
            services.AddScoped<IValidator<EventLogTreeBySessionIdRequest>, EventLogTreeBySessionIdRequestValidator>();
            services.AddScoped<IValidator<EventLogUpdateSettingsBySessionIdRequest>, EventLogUpdateSettingsBySessionIdRequestValidator>();
            services.AddScoped<IValidator<IdentifierBySessionRequest>, IdentifiableObjectBySessionRequestValidator>();
        }

        /// <summary>
        /// External-authorization group, which also registers validators for the RabbitMq update
        /// request and the consumer use and refresh requests.
        /// </summary>
        private static void AddExternalAuthorizationRequestValidation(IServiceCollection services)
        {
            services.AddScoped<IValidator<ExternalAuthorizationUpdateRequest>, ExternalAuthorizationUpdateRequestValidator>();
            services.AddScoped<IValidator<ExternalAuthorizationExportFileRequest>, ExternalAuthorizationExportFileRequestValidator>();
            services.AddScoped<IValidator<RabbitMqUpdateRequest>, RabbitMqUpdateRequestValidator>();
            services.AddScoped<IValidator<UseConsumerRequest>, UseConsumerRequestValidator>();
            services.AddScoped<IValidator<RefreshConsumerRequest>, RefreshConsumerRequestValidator>();
        }

        /// <summary>
        /// The session area registers a single request type.
        /// </summary>
        private static void AddSessionRequestValidation(IServiceCollection services)
        {
            // GetByIdSessionRequest is validated by a class whose name does not follow the request
            // name, so search by this mapping rather than by naming convention.
            services.AddScoped<IValidator<GetByIdSessionRequest>, SessionQueryParamsRequestValidator>();
        }

        /// <summary>
        /// Storage group, with eleven request types, each mapped one-to-one to a validator.
        /// </summary>
        private static void AddStorageRequestValidation(IServiceCollection services)
        {
            // ChangeAuthorizationInfoRequestValidator is an AbstractValidator of the request
            // interface. Because FluentValidation's IValidator<in T> is contravariant, it serves
            // the model class when that class implements the interface.
            services.AddScoped<IValidator<ChangeAuthorizationInfoRequest>, ChangeAuthorizationInfoRequestValidator>();
            // Same pattern: CreateBlankRequestValidator targets ICreateBlankRequest and is
            // registered for the CreateBlankRequest model.
            services.AddScoped<IValidator<CreateBlankRequest>, CreateBlankRequestValidator>();
            services.AddScoped<IValidator<CreateFromTemplateRequest>, CreateFromTemplateRequestValidator>();
            services.AddScoped<IValidator<CreatePolynomUserRequest>, CreatePolynomUserRequestValidator>();
            services.AddScoped<IValidator<CreateStorageRequest>, CreateStorageRequestValidator>();
            services.AddScoped<IValidator<GetDatabasesRequest>, GetDatabasesRequestValidator>();
            services.AddScoped<IValidator<MigrateStorageRequest>, MigrateStorageRequestValidator>();
            services.AddScoped<IValidator<RebuildAllIndexesRequest>, RebuildAllIndexesRequestValidator>();
            services.AddScoped<IValidator<RecreateBlankRequest>, RecreateBlankRequestValidator>();
            services.AddScoped<IValidator<SetExistsRequest>, SetExistsRequestValidator>();
            services.AddScoped<IValidator<UpdateStorageRequest>, UpdateStorageRequestValidator>();
        }
    }
}
