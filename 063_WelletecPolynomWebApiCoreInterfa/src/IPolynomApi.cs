using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Assortment;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Login;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;

namespace Welletec.Polynom.Web.Api.Core.Interfaces;

/// <summary>
/// Интерфейс работы с API
/// </summary>
public interface IPolynomApi
{
    /// <summary>
    /// Признак открытия соединения
    /// </summary>
    bool HasSession { get; }

    /// <summary>
    /// Текущий пользователь
    /// </summary>
    IUser CurrentUser { get; }

    /// <summary>
    /// Информация о выбранной базе данных
    /// </summary>
    IStorageInfo StorageInfo { get; }

    /// <summary>
    /// Id выбранной базы данных
    /// </summary>
    Guid StorageId { get; }

    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; }

    /// <summary>
    /// Settable id of the client's hub connection. Hub methods such as SessionClosed and
    /// SessionFaulted take a connection id, so this is the value that routes messages back to the
    /// client that owns this session.
    /// </summary>
    string HubConnectionId { get; set; }

    /// <summary>
    /// Сервис поиска
    /// </summary>
    ISearchService SearchService { get; }

    /// <summary>
    /// Searches entry points (tickets) as distinct from the general SearchService. It pages by
    /// explicit page number and size and reports its own status separately.
    /// </summary>
    ITicketSearchService TicketSearchService { get; }

    /// <summary>
    /// Сервис фоновых задач
    /// </summary>
    public IBackgroundTaskService BackgroundTaskService { get; }

    /// <summary>
    /// Авторизация на сервере
    /// </summary>
    /// <param name="storageId">Id базы данных</param>
    /// <param name="userName">Логин</param>
    /// <param name="password">Пароль</param>
    /// <param name="rememberMe">Флаг - запомнить меня</param>
    /// <param name="clientType">Тип клиента</param>
    /// <param name="moduleName">Имя модуля открывающего сессию</param>
    /// <param name="isWindowsAuthorization">Флаг авторизации с помощью запущенного пользователя</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    Task LoginAsync(Guid storageId,
                    string userName,
                    string password,
                    bool rememberMe = true,
                    ClientTypes? clientType = null,
                    string moduleName = null,
                    bool isWindowsAuthorization = false,
                    CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Same parameters and defaults as the password LoginAsync overload, so callers can swap one
    /// for the other without changing arguments. The name marks it as the login that also checks
    /// for an administrator, but what it does when the user is not one is decided by the
    /// implementation, not by this contract.
    /// </summary>
    Task LoginWithAdminCheckAsync(Guid storageId,
        string userName,
        string password,
        bool rememberMe = true,
        ClientTypes? clientType = null,
        string moduleName = null,
        bool isWindowsAuthorization = false,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Авторизация на сервере по токену доступа
    /// </summary>
    /// <param name="storageId">Id базы данных</param>
    /// <param name="accessToken">Токен сессии</param>
    /// <param name="clientType">Тип клиента</param>
    /// <param name="moduleName">Имя модуля открывающего сессию</param>
    /// <param name="cancellationToken">Токен отмены операции</param>
    Task LoginAsync(Guid storageId,
                    string accessToken,
                    ClientTypes? clientType = null,
                    string moduleName = null,
                    CancellationToken cancellationToken = default);

    /// <summary>
    /// Метод выхода из безопасности
    /// </summary>
    void Logout();

    /// <summary>
    /// Репозиторий edItemType.ICLASSIFICATION
    /// </summary>
    IClassificationObjectDataService GetClassificationObjectDataService();

    /// <summary>
    /// Репозиторий edItemType.REFERENCE_STRUCT_ITEM
    /// </summary>
    IReferenceDataService GetReferenceDataService();

    /// <summary>
    /// Репозиторий edItemType.ElementCatalog
    /// </summary>
    IElementCatalogDataService GetElementCatalogDataService();

    /// <summary>
    /// Репозиторий edItemType.ElementGroup
    /// </summary>
    IElementGroupDataService GetElementGroupDataService();

    /// <summary>
    /// Репозиторий edItemType.Element
    /// </summary>
    IElementDataService GetElementDataService();

    /// <summary>
    /// Репозиторий edItemType.DocumentCatalog
    /// </summary>
    IDocumentCatalogDataService GetDocumentCatalogDataService();

    /// <summary>
    /// Репозиторий edItemType.DocumentGroup
    /// </summary>
    IDocumentGroupDataService GetDocumentGroupDataService();

    /// <summary>
    /// Репозиторий edItemType.Document
    /// </summary>
    IDocumentDataService GetDocumentDataService();

    /// <summary>
    /// Репозиторий edItemType.ViewpointCatalog
    /// </summary>
    IViewpointCatalogDataService GetViewpointCatalogDataService();

    /// <summary>
    /// Репозиторий edItemType.ViewpointGroup
    /// </summary>
    IViewpointGroupDataService GetViewpointGroupDataService();

    /// <summary>
    /// Репозиторий edItemType.Viewpoint
    /// </summary>
    IViewpointDataService GetViewpointDataService();

    /// <summary>
    /// Репозиторий edItemType.Assortment
    /// </summary>
    IAssortmentDataService GetAssortmentDataService();

    /// <summary>
    /// Репозиторий edItemType.PART_SIZE
    /// </summary>
    IAllPartSizesDataService GetAllPartSizesDataService();

    /// <summary>
    /// Репозиторий edItemType.Material
    /// </summary>
    IMaterialDataService GetMaterialDataService();

    /// <summary>
    /// Репозиторий edItemType.StandardSize
    /// </summary>
    IStandardSizesDataService GetStandardSizesDataService();

    /// <summary>
    /// Репозиторий edItemType.Assortment
    /// </summary>
    IAssortmentInstancesDataService GetAssortmentInstancesDataService();

    /// <summary>
    /// Репозиторий edItemType.DocumentOwner
    /// </summary>
    IDocumentOwnerDataService GetDocumentOwnerDataService();

    /// <summary>
    /// Репозиторий edItemType.DocumentInst
    /// </summary>
    IOwnedDocumentDataService GetOwnedDocumentDataService();

    /// <summary>
    /// Репозиторий edItemType.PropertyOwner
    /// </summary>
    IPropertyOwnerDataService GetPropertyOwnerDataService();

    /// <summary>
    /// Репозиторий edItemType.FILE
    /// </summary>
    IFileDataService GetFileDataService();

    /// <summary>
    /// Репозиторий edItemType.RecentItem
    /// </summary>
    IRecentItemDataService GetRecentItemDataService();

    /// <summary>
    /// Репозиторий edItemType.Link
    /// </summary>
    ILinkDataService GetLinkDataService();

    /// <summary>
    /// Репозиторий edItemType.LinkInstance
    /// </summary>
    ILinkInstanceDataService GetLinkInstanceDataService();

    /// <summary>
    /// Репозиторий edItemType.LinkDefinition
    /// </summary>
    ILinkDefinitionDataService GetLinkDefinitionDataService();

    /// <summary>
    /// Репозиторий edItemType.Favorite
    /// </summary>
    IFavoritesDataService GetFavoritesDataService();

    /// <summary>
    /// Репозиторий edItemType.FavoriteGroup
    /// </summary>
    IFavoritesGroupDataService GetFavoritesGroupDataService();

    /// <summary>
    /// Репозиторий edItemType.FavoriteCatalog
    /// </summary>
    IFavoritesCatalogDataService GetFavoritesCatalogDataService();

    /// <summary>
    /// Репозиторий edItemType.PERMISSION
    /// </summary>
    IPermissionDataService GetPermissionDataService();

    /// <summary>
    /// Репозиторий edItemType.Property
    /// </summary>
    IPropertyDataService GetPropertyDataService();

    /// <summary>
    /// Репозиторий edItemType.PropertyDefinitionCatalog
    /// </summary>
    IPropertyDefinitionCatalogDataService GetPropertyDefinitionCatalogDataService();

    /// <summary>
    /// Репозиторий edItemType.PropertyDefinitionGroup
    /// </summary>
    IPropertyDefinitionGroupDataService GetPropertyDefinitionGroupDataService();

    /// <summary>
    /// Репозиторий edItemType.PropertyDefinition
    /// </summary>
    IPropertyDefinitionDataService GetPropertyDefinitionDataService();

    /// <summary>
    /// Репозиторий edItemType.EI_ENTY_SHORT_NAME
    /// </summary>
    IMeasureEntityDataService GetMeasureEntityDataService();

    /// <summary>
    /// Репозиторий edItemType.EI_MEAS_VALUE_NAME
    /// </summary>
    IMeasureUnitDataService GetMeasureUnitDataService();

    /// <summary>
    /// Репозиторий edItemType.EI_MEAS_SHORT_NAME
    /// </summary>
    IMeasureDataService GetMeasureDataService();

    /// <summary>
    /// Репозиторий edItemType.ClassificationTree
    /// </summary>
    IClassificationTreeDataService GetClassificationTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.PropDefClassificationTree
    /// </summary>
    IPropDefClassificationTreeDataService GetPropDefClassificationTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.MeasureTree
    /// </summary>
    IMeasureTreeDataService GetMeasureTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.EventTree
    /// </summary>
    IEventLogTreeDataService GetEventTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.ViewpointTree
    /// </summary>
    IViewpointTreeDataService GetViewpointTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.FormulaTree
    /// </summary>
    IFormulaTreeDataService GetFormulaTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.ConceptTree
    /// </summary>
    IConceptTreeDataService GetConceptTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.ConceptPropertySourceTree
    /// </summary>
    IOwnConceptPropertySourceTreeDataService GetOwnConceptPropertySourceTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.FavoritesTree
    /// </summary>
    IFavoritesTreeDataService GetFavoritesTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.LinkScopesTree
    /// </summary>
    ILinkScopesTreeDataService GetLinkScopesTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.ScopeClassificationTree
    /// </summary>
    IScopeClassificationTreeDataService GetScopeClassificationTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.ElementLinksTree
    /// </summary>
    IElementLinksTreeDataService GetElementLinksTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.SearchTree
    /// </summary>
    ISearchTreeDataService GetSearchTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.SecurityTree
    /// </summary>
    ISecurityTreeDataService GetSecurityTreeDataService();

    /// <summary>
    /// Репозиторий edItemType.TableEditor
    /// </summary>
    ITableDataService GetTableSource();
    
    /// <summary>
    /// Репозиторий точек входа
    /// </summary>
    ITicketDataService GetTicketDataService();
        
    /// <summary>
    /// Репозиторий edItemType.NumericSearch
    /// </summary>
    IPropertySearchDataService GetPropertySearchDataService();

    /// <summary>
    /// Репозиторий edItemType.STORAGE
    /// </summary>
    IStorageDataService GetStorageDataService();

    /// <summary>
    /// Репозиторий edItemType.ROLE_BASE
    /// </summary>
    IRoleDataService GetRoleDataService();

    /// <summary>
    /// Репозиторий edItemType.USER
    /// </summary>
    IUserDataService GetUserDataService();

    /// <summary>
    /// Репозиторий edItemType.SECURITY_UNIT
    /// </summary>
    ISecurityDataService GetSecurityDataService();

    /// <summary>
    /// Репозиторий edItemType.DUPLICATE
    /// </summary>
    IDuplicateDataService GetDuplicateDataService();

    /// <summary>
    /// Репозиторий edItemType.ConceptInstance
    /// </summary>
    IConceptDataService GetConceptDataService();

    /// <summary>
    /// Репозиторий edItemType.FormulaInstance
    /// </summary>
    IFormulaDataService GetFormulaDataService();

    /// <summary>
    /// Репозиторий edItemType.EventLog
    /// </summary>
    IEventLogDataService GetEventLogDataService();

    /// <summary>
    /// Репозиторий edItemType.ConceptPropertySource
    /// </summary>
    IConceptPropertySourceDataService GetConceptPropertySourceDataService();

    /// <summary>
    /// Репозиторий edItemType.USER_OPTIONS
    /// </summary>
    IUserOptionsDataService GetUserOptionsDataService();

    /// <summary>
    /// Репозиторий edItemType.LICENSE
    /// </summary>
    ILicenseDataService GetLicenseDataService();

    /// <summary>
    /// Репозиторий edItemType.RESTRICTED_LIST
    /// </summary>
    IRestrictedListDataService GetRestrictedListDataService();

    /// <summary>
    /// Репозиторий edItemType.EXTERN_AUTH
    /// </summary>
    IExternalAuthorizationDataService GetExternalAuthorizationDataService();

    /// <summary>
    /// Репозиторий edItemType.MatLocale
    /// </summary>
    IMaterialsLocalizationDataService GetMaterialsLocalizationDataService();

}
