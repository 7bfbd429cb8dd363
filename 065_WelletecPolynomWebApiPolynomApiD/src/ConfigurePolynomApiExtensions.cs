/*
 * Registers this API data-source layer with a Microsoft.Extensions.DependencyInjection container.
 * It adds the AutoMapper profiles from this assembly, four singleton services, and a long set of
 * FluentValidation validators, each bound as IValidator<T> to one request type.
 * ConfigurePolynomApi is the public entry point and calls the private ConfigureValidation as its
 * last step, so one call at startup wires everything. Nothing is built here: the calls only record
 * service descriptors, and instances are created later when the built provider resolves them.
 * Services live as long as the root provider, while validators are created once per scope, so
 * validators have to be resolved from a scope rather than from the root provider when scope
 * validation is on.
 */
using System.Reflection;

using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Concept;
using Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource;
using Welletec.Polynom.Web.Api.Data.Requests.Data;
using Welletec.Polynom.Web.Api.Data.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Requests.DocumentOwner;
using Welletec.Polynom.Web.Api.Data.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Requests.EventLog;
using Welletec.Polynom.Web.Api.Data.Requests.Formula;
using Welletec.Polynom.Web.Api.Data.Requests.Search;
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository;
using Welletec.Polynom.Web.Api.Models.Common;
using Welletec.Polynom.Web.Api.Models.Favorites;
using Welletec.Polynom.Web.Api.Models.File;
using Welletec.Polynom.Web.Api.Models.LinkInstance;
using Welletec.Polynom.Web.Api.Models.Login;
using Welletec.Polynom.Web.Api.Models.Measurement;
using Welletec.Polynom.Web.Api.Models.PropertyDefinition;
using Welletec.Polynom.Web.Api.Models.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.Models.PropertyOwner;
using Welletec.Polynom.Web.Api.Models.RestrictedLists;
using Welletec.Polynom.Web.Api.Models.Search;
using Welletec.Polynom.Web.Api.Models.Security;
using Welletec.Polynom.Web.Api.Models.Table;
using Welletec.Polynom.Web.Api.Models.Tickets;
using Welletec.Polynom.Web.Api.Models.Tree;
using Welletec.Polynom.Web.Api.Data.Requests.User;
using Welletec.Polynom.Web.Api.Models.UserOptions;
using Welletec.Polynom.Web.Api.Models.Viewpoint;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Services;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Concept;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.ConceptPropertySource;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Document;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.DocumentOwner;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Element;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.EventLog;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Favorites;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.File;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.LinkInstance;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Login;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Measurement;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinition;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyOwner;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.RestrictedLists;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Search;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Security;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Table;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tickets;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Tree;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.User;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.UserOptions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Viewpoint;

using PaginatedRequest = Welletec.Polynom.Web.Api.Models.Common.PaginatedRequest;
using DeleteDuplicatesRequest = Welletec.Polynom.Web.Api.Models.Search.DeleteDuplicatesRequest;
using ReplaceDuplicatesRequest = Welletec.Polynom.Web.Api.Models.Search.ReplaceDuplicatesRequest;
using SearchRequest = Welletec.Polynom.Web.Api.Models.Tickets.SearchRequest;
using PropertySearchNodeChildrenRequest = Welletec.Polynom.Web.Api.Models.Tree.PropertySearchNodeChildrenRequest;
using FluentValidation;

using Microsoft.Extensions.DependencyInjection;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource;

/// <summary>
/// Расширения для конфигурации Api
/// </summary>
public static class ConfigurePolynomApiExtensions
{
    /// <summary>
    /// Добавляет сервисы для конфигурации Api запросов
    /// </summary>
    /// <param name="services">Контракт для контейнера служб</param>
    public static void ConfigurePolynomApi(this IServiceCollection services)
    {
        // AutoMapper scans the assembly that contains this class for Profile types and registers a
        // mapper built from them. A mapping profile added to this project is picked up without
        // changing this method, but a profile placed in another assembly is not, because only this
        // one assembly is passed in.
        services.AddAutoMapper(typeof(ConfigurePolynomApiExtensions).Assembly);

        // A singleton is created once and then shared by every request and thread, so these
        // services must not hold per-request state. Anything they take in their constructors must
        // be singleton or transient. A scoped dependency would be held for the life of the
        // application, and the container rejects it at resolution when scope validation is on.
        services.AddSingleton<IPolynomApiService, PolynomApiService>();
        services.AddSingleton<IAnonymousPolynomApiService, AnonymousPolynomApiService>();
        services.AddSingleton<IFileManagerService, FileManagerService>();
        // What the API tells without a session (about, application server, plugins).
        services.AddSingleton<ICommonDataService, CommonDataService>();

        // Validator setup runs inside the public method, so a host only calls ConfigurePolynomApi
        // and never has to register the validators itself. The relative order of the two blocks
        // does not matter to the container, because the services and the validators use different
        // service types.
        ConfigureValidation(services);
    }

    /// <summary>
    /// Конфигурация валидации
    /// </summary>
    /// <param name="services">Контракт для контейнера служб</param>
    private static void ConfigureValidation(IServiceCollection services)
    {
        // Each line binds the closed generic IValidator<T> for one request type. The container
        // matches that type argument exactly and applies no variance. A validator registered for a
        // base request is not returned when IValidator of a derived request is asked for. A
        // request type with no line here gets no validator: GetService returns null and
        // GetRequiredService throws. The scoped lifetime gives one validator instance per DI
        // scope, which in ASP.NET Core is one per HTTP request.
        services.AddScoped<IValidator<IdentifiableObjectRequest>, IdentifiableObjectRequestValidator>();
        // PaginatedRequest here is the alias declared at the top of the file, so this line binds
        // the validator to the type in Models.Common. Removing or changing that alias changes
        // which request type this registration covers.
        services.AddScoped<IValidator<PaginatedRequest>, PaginatedRequestValidator>();

        services.AddScoped<IValidator<GetAllConceptsRequest>, GetAllConceptsRequestValidator>();

        services.AddScoped<IValidator<CreateConceptPropertySourceRequest>, CreateConceptPropertySourceRequestValidator>();
        // A validator's class name does not have to match its request's name. Only the generic
        // argument decides which request the container hands this validator for. Here an Update
        // request is checked by an Edit validator, and the same applies to the duplicates, token
        // and rights registrations further down.
        services.AddScoped<IValidator<UpdateConceptPropertySourceRequest>, EditConceptPropertySourceRequestValidator>();
        services.AddScoped<IValidator<SetDefaultMeasureUnitForAllValuesConceptPropertySourceRequest>, SetDefaultMeasureUnitForAllValuesConceptPropertySourceRequestValidator>();
        services.AddScoped<IValidator<SetDisplayNameConceptPropertySourceRequest>, SetDisplayNameConceptPropertySourceRequestValidator>();
        services.AddScoped<IValidator<SetFormulaConceptPropertySourceRequest>, SetFormulaConceptPropertySourceRequestValidator>();
        services.AddScoped<IValidator<SetIsUniqueConceptPropertySourceRequest>, SetIsUniqueConceptPropertySourceRequestValidator>();
        services.AddScoped<IValidator<SetDisplayNameConceptPropertySourceRequest>, SetDisplayNameConceptPropertySourceRequestValidator>();

        services.AddScoped<IValidator<AddAppointedFormulaRequest>, AddAppointedFormulaRequestValidator>();
        services.AddScoped<IValidator<AppointedConceptsOrderRequest>, AppointedConceptsOrderRequestValidator>();
        services.AddScoped<IValidator<CreateTableColumnDefinitionRequest>, CreateTableColumnDefinitionRequestValidator>();
        // JoinDuplicatesRequest and GetDuplicatesRequest are not aliased, so they bind through the
        // using directives. Their validators are named in the reverse word order, Duplicates
        // first.
        services.AddScoped<IValidator<JoinDuplicatesRequest>, DuplicatesJoinRequestValidator>();
        services.AddScoped<IValidator<GetDuplicatesRequest>, DuplicatesSearchRequestValidator>();
        services.AddScoped<IValidator<PropertySearchRequest>, PropertySearchRequestValidator>();

        services.AddScoped<IValidator<CreateDocumentRequest>, CreateDocumentRequestValidator>();

        services.AddScoped<IValidator<LinkDocumentsRequest>, LinkDocumentRequestValidator>();
        services.AddScoped<IValidator<UnlinkDocumentsRequest>, UnlinkDocumentRequestValidator>();

        services.AddScoped<IValidator<CreateElementRequest>, CreateElementRequestValidator>();
        services.AddScoped<IValidator<DeleteManyRequest>, DeleteManyRequestValidator>();
        services.AddScoped<IValidator<LinkElementsToViewpointRequest>, LinkElementsToViewpointRequestValidator>();
        services.AddScoped<IValidator<UnlinkElementsFromViewpointRequest>, UnlinkElementRequestValidator>();

        services.AddScoped<IValidator<EventLogUpdateSettingsRequest>, EventLogUpdateSettingsRequestValidator>();

        services.AddScoped<IValidator<AddManyToFavoritesRequest>, AddManyToFavoritesRequestValidator>();
        services.AddScoped<IValidator<AddToFavoritesRequest>, AddToFavoritesRequestValidator>();
        services.AddScoped<IValidator<CreateFavoritesGroupRequest>, CreateFavoritesGroupRequestValidator>();
        services.AddScoped<IValidator<DeleteManyFavoritesGroupsRequest>, DeleteManyFavoritesGroupsRequestValidator>();
        services.AddScoped<IValidator<FavoritesGroupRequest>, FavoritesGroupRequestValidator>();
        services.AddScoped<IValidator<ImportFavoritesRequest>, ImportFavoritesRequestValidator>();
        services.AddScoped<IValidator<MoveToFavoritesGroupRequest>, MoveToFavoritesGroupRequestValidator>();
        services.AddScoped<IValidator<RemoveManyFavoritesRequest>, RemoveManyFavoritesRequestValidator>();

        services.AddScoped<IValidator<AddToDocumentRequest>, AddToDocumentRequestValidator>();
        services.AddScoped<IValidator<AddToTicketRequest>, AddToTicketRequestValidator>();
        services.AddScoped<IValidator<PutRequest>, PutRequestValidator>();
        services.AddScoped<IValidator<ReplaceRequest>, ReplaceRequestValidator>();

        services.AddScoped<IValidator<AddConceptsRequest>, AddConceptsRequestValidator>();
        services.AddScoped<IValidator<AddPropertiesRequest>, AddPropertiesRequestValidator>();
        services.AddScoped<IValidator<DeleteConceptRequest>, DeleteConceptRequestValidator>();
        services.AddScoped<IValidator<DeleteLinksRequest>, DeleteLinksRequestValidator>();
        services.AddScoped<IValidator<DeletePropertiesRequest>, DeletePropertiesRequestValidator>();
        services.AddScoped<IValidator<LinkElementsRequest>, LinkElementsRequestValidator>();

        // Code that resolves IValidator<UpdateTokenRequest>, for example before refreshing a
        // session token, receives RefreshTokenRequestValidator. Sign-in and sign-out requests each
        // have their own separate registration.
        services.AddScoped<IValidator<UpdateTokenRequest>, RefreshTokenRequestValidator>();
        services.AddScoped<IValidator<SignInRequest>, SignInRequestValidator>();
        services.AddScoped<IValidator<SignOutRequest>, SignOutRequestValidator>();

        services.AddScoped<IValidator<MeasureEntityUpdateRequest>, MeasureEntityUpdateRequestValidator>();
        services.AddScoped<IValidator<MeasureUnitUpdateRequest>, MeasureUnitUpdateRequestValidator>();

        services.AddScoped<IValidator<AddColumnRequest>, AddColumnRequestValidator>();
        services.AddScoped<IValidator<AddItemRequest>, AddItemRequestValidator>();
        services.AddScoped<IValidator<CreatePropertyDefinitionRequest>, CreatePropertyDefinitionRequestValidator>();
        services.AddScoped<IValidator<MoveToPropertyDefinitionGroupRequest>, MoveToPropertyDefinitionGroupRequestValidator>();
        services.AddScoped<IValidator<RemoveColumnRequest>, RemoveColumnRequestValidator>();
        services.AddScoped<IValidator<RemoveItemRequest>, RemoveItemRequestValidator>();
        services.AddScoped<IValidator<UpdateColumnRequest>, UpdateColumnRequestValidator>();

        services.AddScoped<IValidator<CreatePropertyDefinitionGroupRequest>, CreatePropertyDefinitionGroupRequestValidator>();
        services.AddScoped<IValidator<DeleteManyPropertyDefinitionGroupsRequest>, DeleteManyPropertyDefinitionGroupsRequestValidator>();

        services.AddScoped<IValidator<LinkedPropertyValueRequest>, LinkedPropertyValueRequestValidator>();
        services.AddScoped<IValidator<SetExternalFormulaRequest>, SetExternalFormulaRequestValidator>();
        services.AddScoped<IValidator<SetFormulaPropertyValueRequest>, SetFormulaPropertyValueRequestValidator>();
        services.AddScoped<IValidator<SetLinkedPropertyValuesRequest>, SetLinkedPropertyValuesRequestValidator>();
        services.AddScoped<IValidator<SetPropertyValuesRequest>, SetPropertyValuesRequestValidator>();

        services.AddScoped<IValidator<RestrictedListAddOwnerRequest>, RestrictedListAddOwnerRequestValidator>();
        services.AddScoped<IValidator<RestrictedListGetAllRequest>, RestrictedListGetAllRequestValidator>();
        services.AddScoped<IValidator<RestrictedListRemoveOwnerRequest>, RestrictedListRemoveOwnerRequestValidator>();
        services.AddScoped<IValidator<RestrictedListOwnerSwitchItemRequest>, RestrictedListOwnerSwitchItemRequestValidator>();
        services.AddScoped<IValidator<RestrictedListUpdateRequest>, RestrictedListUpdateRequestValidator>();
        services.AddScoped<IValidator<RestrictedListUpdateRoleRequest>, RestrictedListUpdateRoleRequestValidator>();

        // DeleteDuplicatesRequest and ReplaceDuplicatesRequest (two lines down) resolve through
        // the aliases to the types in Models.Search. Changing those aliases moves both
        // registrations to different request types.
        services.AddScoped<IValidator<DeleteDuplicatesRequest>, DeleteDuplicatesRequestValidator>();
        services.AddScoped<IValidator<QueryRequest>, QueryRequestValidator>();
        services.AddScoped<IValidator<ReplaceDuplicatesRequest>, ReplaceDuplicatesRequestValidator>();

        // The security request types are written with full names because this file has no using
        // directive for Data.Requests.Security; it imports Models.Security and the security
        // validation namespace instead. Spelling the names out ensures these lines bind to the
        // Data.Requests types.
        services.AddScoped<IValidator<Welletec.Polynom.Web.Api.Data.Requests.Security.CatalogRightSettingsRequest>, CatalogRightSettingsRequestValidator>();
        services.AddScoped<IValidator<Welletec.Polynom.Web.Api.Data.Requests.Security.ConceptRightSettingsRequest>, ConceptRightSettingsRequestValidator>();
        services.AddScoped<IValidator<Welletec.Polynom.Web.Api.Data.Requests.Security.GroupConceptsEditRequest>, GroupConceptsEditRequestValidator>();
        services.AddScoped<IValidator<Welletec.Polynom.Web.Api.Data.Requests.Security.GroupRightSettingsRequest>, GroupRightSettingsRequestValidator>();
        services.AddScoped<IValidator<Welletec.Polynom.Web.Api.Data.Requests.Security.UpdatePermissionRequest>, PermissionUpdateRequestValidator>();
        // AddRightRequest is validated by SecurityEditRequestValidator. As everywhere in this
        // method, the generic argument, not the validator's name, decides the pairing.
        services.AddScoped<IValidator<Welletec.Polynom.Web.Api.Data.Requests.Security.AddRightRequest>, SecurityEditRequestValidator>();
        services.AddScoped<IValidator<Welletec.Polynom.Web.Api.Data.Requests.Security.RemoveRightRequest>, RemoveRightRequestValidator>();

        services.AddScoped<IValidator<TableColumnDefinitionsOrderRequest>, TableColumnDefinitionsOrderRequestValidator>();
        services.AddScoped<IValidator<TableRequest>, TableRequestValidator>();
        services.AddScoped<IValidator<TableSettingsRequest>, TableSettingsRequestValidator>();

        services.AddScoped<IValidator<CreateTicketMessageRequest>, CreateTicketMessageRequestValidator>();
        services.AddScoped<IValidator<CreateTicketRequest>, CreateTicketRequestValidator>();
        services.AddScoped<IValidator<ExecuteBusinessProcessCommandRequest>, ExecuteBusinessProcessCommandRequestValidator>();
        services.AddScoped<IValidator<RemoveApprovementStageRequest>, RemoveApprovementStageRequestValidator>();
        services.AddScoped<IValidator<ReportToAdministratorRequest>, ReportToAdministratorRequestValidator>();
        services.AddScoped<IValidator<RevokeRequest>, RevokeRequestValidator>();
        // SearchRequest is the alias for the type in Models.Tickets, so this registration covers
        // ticket search. PropertySearchRequest, registered earlier, is a separate type with its
        // own validator and is not affected by this line.
        services.AddScoped<IValidator<SearchRequest>, SearchRequestValidator>();
        services.AddScoped<IValidator<SetApprovementStageUserRequest>, SetApprovementStageUserRequestValidator>();
        services.AddScoped<IValidator<TicketRequest>, TicketRequestValidator>();
        services.AddScoped<IValidator<TicketTableRequest>, TicketTableRequestValidator>();
        services.AddScoped<IValidator<UpdateTicketRequest>, UpdateTicketRequestValidator>();

        // Several trees have one request type for the whole tree and another for a single node or
        // its children. These are distinct types, so each one an endpoint resolves needs its own
        // line here; registering only the tree request leaves the node request without a
        // validator.
        services.AddScoped<IValidator<ClassificationNodeChildrenRequest>, ClassificationNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<ClassificationTreeRequest>, ClassificationTreeRequestValidator>();
        services.AddScoped<IValidator<ConceptClassificationTreeNodeRequest>, ConceptClassificationTreeNodeRequestValidator>();
        services.AddScoped<IValidator<ConceptClassificationTreeRequest>, ConceptClassificationTreeRequestValidator>();
        services.AddScoped<IValidator<ConceptPropertySourceTreeNodeChildrenRequest>, ConceptPropertySourceTreeNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<ConceptPropertySourceTreeRequest>, ConceptPropertySourceTreeRequestValidator>();
        services.AddScoped<IValidator<ElementLinksNodeChildrenRequest>, ElementLinksNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<ElementLinksRequest>, ElementLinksRequestValidator>();
        services.AddScoped<IValidator<EventLogNodeRequest>, EventLogNodeRequestValidator>();
        services.AddScoped<IValidator<EventLogTreeRequest>, EventLogTreeRequestValidator>();
        services.AddScoped<IValidator<FavoritesTreeNodeChildrenRequest>, FavoritesTreeNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<FavoritesTreeRequest>, FavoritesTreeRequestValidator>();
        services.AddScoped<IValidator<FindChildNodeRequest>, FindChildNodeRequestValidator>();
        services.AddScoped<IValidator<FormulaTreeNodeChildrenRequest>, FormulaTreeNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<FormulaTreeRequest>, FormulaTreeRequestValidator>();
        services.AddScoped<IValidator<LinkedElementByLinkRequest>, LinkedElementByLinkRequestValidator>();
        services.AddScoped<IValidator<LinkedElementsByLinkRequest>, LinkedElementsByLinkRequestValidator>();
        services.AddScoped<IValidator<LinkedElementsListViewRequest>, LinkedElementsListViewRequestValidator>();
        services.AddScoped<IValidator<LinkScopeElementsNodeRequest>, LinkScopeElementsNodeRequestValidator>();
        services.AddScoped<IValidator<LinkScopeElementsTreeNodeRequest>, LinkScopeElementsTreeNodeRequestValidator>();
        services.AddScoped<IValidator<LinkScopeElementsTreeRequest>, LinkScopeElementsTreeRequestValidator>();
        services.AddScoped<IValidator<LinkScopesNodeRequest>, LinkScopesNodeRequestValidator>();
        services.AddScoped<IValidator<LinkScopesTreeNodeChildrenRequest>, LinkScopesTreeNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<LinkScopesTreeRequest>, LinkScopesTreeRequestValidator>();
        services.AddScoped<IValidator<LinkTreeNodeRequest>, LinkTreeNodeRequestValidator>();
        services.AddScoped<IValidator<MeasureTreeNodeChildrenRequest>, MeasureTreeNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<MeasureTreeRequest>, MeasureTreeRequestValidator>();
        services.AddScoped<IValidator<OwnConceptPropertySourceRequest>, OwnConceptPropertySourceRequestValidator>();
        services.AddScoped<IValidator<PropDefClassificationTreeNodeChildrenRequest>, PropDefClassificationTreeNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<PropDefClassificationTreeRequest>, PropDefClassificationTreeRequestValidator>();
        // PropertySearchNodeChildrenRequest also comes through an alias, pinned to the type in
        // Models.Tree. It is registered among the tree requests, apart from PropertySearchRequest.
        services.AddScoped<IValidator<PropertySearchNodeChildrenRequest>, PropertySearchNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<SecurityTreeNodeChildrenRequest>, SecurityTreeNodeChildrenRequestValidator>();
        services.AddScoped<IValidator<SecurityTreeRequest>, SecurityTreeRequestValidator>();
        services.AddScoped<IValidator<ViewpointTreeNodeRequest>, ViewpointTreeNodeRequestValidator>();

        // The user request types come from the Data.Requests.User using directive and their
        // validators from Validation.User. Adding and removing positions or roles use separate
        // request types, so each direction has its own validator.
        services.AddScoped<IValidator<AddPositionRequest>, AddPositionRequestValidator>();
        services.AddScoped<IValidator<AddRoleRequest>, AddRoleRequestValidator>();
        services.AddScoped<IValidator<AllUsersRequest>, AllUsersRequestValidator>();
        services.AddScoped<IValidator<ChangePasswordRequest>, ChangePasswordRequestValidator>();
        services.AddScoped<IValidator<CreateUserRequest>, CreateUserRequestValidator>();
        services.AddScoped<IValidator<RemovePositionRequest>, RemovePositionRequestValidator>();
        services.AddScoped<IValidator<RemoveRoleRequest>, RemoveRoleRequestValidator>();
        services.AddScoped<IValidator<UpdateUserRequest>, UpdateUserRequestValidator>();

        // Three user-option edit requests are registered separately. The general, restricted-list
        // and additional variants are distinct types, and none of them falls back to another's
        // validator.
        services.AddScoped<IValidator<UserOptionsEditRequest>, UserOptionsEditRequestValidator>();
        services.AddScoped<IValidator<UserOptionsForRestrictedListEditRequest>, UserOptionsForRestrictedListEditRequestValidator>();
        services.AddScoped<IValidator<AdditionalUserOptionsEditRequest>, AdditionalUserOptionsEditRequestValidator>();

        services.AddScoped<IValidator<CreateViewpointRequest>, CreateViewpointRequestValidator>();
        // DeleteManyViewpointsRequest is a separate type from the DeleteManyRequest registered
        // with the element validators. The element rules therefore do not apply to it, and it
        // needs its own validator, as registered here.
        services.AddScoped<IValidator<DeleteManyViewpointsRequest>, DeleteManyViewpointsRequestValidator>();
        services.AddScoped<IValidator<LinkViewpointsRequest>, LinkViewpointsRequestValidator>();
        services.AddScoped<IValidator<UnlinkViewpointRequest>, UnlinkViewpointRequestValidator>();
    }
}
