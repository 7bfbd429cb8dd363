using System.Collections.Concurrent;
using AutoMapper;
using Welletec.Polynom.Api;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.User;
using Welletec.Polynom.Web.Api.Core;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Login;
using Welletec.Polynom.Web.Api.Data.Security;
using Welletec.Polynom.Web.Api.Models.Login;
using Welletec.Polynom.Web.Api.Plugins.Core;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Mapper;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.BackgroundTask;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Search;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees.EventLog;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.TableViewGroup;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ISession = Welletec.Polynom.Api.ISession;
using Welletec.Polynom.Common;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Assortment;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.PartSizes;
using IUser = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security.IUser;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource
{
    /// <summary>
    /// Класс, предоставляющий методы доступа к репозиториям.
    /// </summary>
    public class PolynomApi : IPolynomApi, IPolynomApiSessionProvider
    {
        /// <summary>
        /// Идентификатор подключения к хабу.
        /// </summary>
        public string HubConnectionId { get; set; } = string.Empty;

        /// <summary>
        /// Сессия Полинома.
        /// </summary>
        private ISession? PolynomSession { get; set; }

        /// <summary>
        /// Сессия Полинома.
        /// </summary>
        ISession? IPolynomApiSessionProvider.Session => PolynomSession;

        /// <summary>
        /// Serialises only the two session event handlers. The getters and Login do not take this
        /// lock.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// Логгер.
        /// </summary>
        private readonly ILogger<PolynomApi> _logger;

        /// <summary>
        /// Маппер объектов внутренней модели в объекты сервера и обратно.
        /// </summary>
        private readonly IPolynomApiMapper _mapper;

        /// <summary>
        /// Services and repositories are created lazily on first request and cached in these
        /// fields. Each one holds the session that was current when it was created.
        /// </summary>
        private SearchService? _searchService;
        private IBackgroundTaskService? _backgroundTaskService;

        private IClassificationObjectDataService? _classifiableObjectRepository;
        private ReferenceRepository? _referenceRepository;

        private IElementCatalogDataService? _elementCatalogRepository;
        private IElementGroupDataService? _elementGroupRepository;
        private IElementDataService? _elementRepository;

        private IDocumentCatalogDataService? _documentCatalogRepository;
        private IDocumentGroupDataService? _documentGroupRepository;
        private IDocumentDataService? _documentRepository;
        private IOwnedDocumentDataService? _ownedDocumentRepository;
        private IDocumentOwnerDataService? _documentOwnerRepository;

        private IViewpointCatalogDataService? _viewpointCatalogRepository;
        private IViewpointGroupDataService? _viewpointGroupRepository;
        private IViewpointDataService? _viewpointRepository;

        private IFileDataService? _fileRepository;
        private ContractRepository? _contractRepository;

        private IPropertyOwnerDataService? _propertyOwnerRepository;
        private ILinkDataService? _linkRepository;
        private ILinkInstanceDataService? _linkInstanceRepository;
        private ILinkDefinitionDataService? _linkDefinitionRepository;

        private IFavoritesDataService? _favoritesRepository;
        private IFavoritesGroupDataService? _favoritesGroupRepository;
        private IFavoritesCatalogDataService? _favoritesCatalogRepository;
        private IRecentItemDataService? _recentItemRepository;
        private IPropDefClassificationTreeDataService? _propDefClassificationTreeRepository;
        private IMeasureTreeDataService? _measureTreeRepository;
        private IClassificationTreeDataService? _classificationTreeRepository;
        private IEventLogTreeDataService? _eventLogTreeRepository;
        private IViewpointTreeDataService? _viewpointTreeRepository;
        private IFormulaTreeDataService? _formulaTreeRepository;
        private IConceptTreeDataService? _conceptTreeRepository;
        private IOwnConceptPropertySourceTreeDataService? _ownConceptPropertySourceTreeRepository;
        private IFavoritesTreeDataService? _favoritesTreeRepository;
        private ILinkScopesTreeDataService? _linkScopesTreeRepository;
        private IScopeClassificationTreeDataService? _scopeClassificationTreeRepository;
        private IElementLinksTreeDataService? _elementLinksTreeRepository;
        private ISearchTreeDataService? _searchTreeRepository;
        private ISecurityTreeDataService? _securityTreeRepository;

        private ITableDataService? _tableRepository;
        private ITicketDataService? _ticketRepository;
        private IPropertySearchDataService? _propertySearchRepository;
        private ICommonDataService? _commonRepository;

        private IRoleDataService? _roleRepository;
        private IUserDataService? _userRepository;
        private ISecurityDataService? _securityRepository;

        private IPropertyDataService? _propertyRepository;
        private IPropertyDefinitionCatalogDataService? _propertyDefinitionCatalogRepository;
        private IPropertyDefinitionGroupDataService? _propertyDefinitionGroupRepository;
        private IPropertyDefinitionDataService? _propertyDefinitionRepository;
        private IPermissionDataService? _permissionRepository;

        private IMeasureEntityDataService? _measureEntityRepository;
        private IMeasureUnitDataService? _measureUnitRepository;
        private IMeasureDataService? _measureRepository;

        private IDuplicateDataService? _duplicateRepository;

        private IConceptDataService? _conceptRepository;
        private IFormulaDataService? _formulaRepository;
        private IEventLogDataService? _eventLogRepository;
        private IConceptPropertySourceDataService? _conceptPropertySourceRepository;

        private IUserOptionsDataService? _userOptionsRepository;
        private ILicenseDataService? _licenseRepository;

        private IRestrictedListDataService? _restrictedListRepository;

        private IExternalAuthorizationDataService? _externalAuthorizationRepository;

        private IStorageDataService? _storageRepository;
        private PartLibraryRepository? _partLibraryRepository;
        private readonly IMaterialsLocalizationDataService _materialsLocalizationRepository = new MaterialsLocalizationRepository();

        public PolynomApi(Guid sessionId, IMapper mapper, IServiceProvider services,
            IPolynomApiEventsHub eventsHub)
        {
            // The session id is written in "N" format, 32 hex digits without hyphens, in lower
            // case. For example, a GUID such as 0a1b…-… becomes a single 32-character string.
            SessionId = sessionId.ToString("N").ToLower();
            Services = services;
            EventsHub = eventsHub;
            _mapper = new PolynomApiMapper(mapper);

            _logger = services.GetRequiredService<ILogger<PolynomApi>>();
        }

        /// <summary>
        /// The container is used to resolve loggers and shared services such as IFileManagerService
        /// and IWorkerService when repositories are built.
        /// </summary>
        private IServiceProvider Services { get; }

        private IPolynomApiEventsHub EventsHub { get; }

        /// <summary>
        /// Автотаппер.
        /// </summary>
        public IMapper Mapper => _mapper.Mapper;

        public bool HasSession => PolynomSession is not null;

        /// <summary>
        /// Описание текущего юзер'а.
        /// </summary>
        public IUser CurrentUser
        {
            get
            {
                // CurrentUser throws rather than returning null when there is no session. The
                // result is the security manager's user mapped through AutoMapper.
                if (PolynomSession == null)
                    throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

                var userDomain = PolynomSession.SecurityManager.CurrentUser;
                return Mapper.Map<Welletec.Polynom.Web.Api.Data.Models.Security.User>(userDomain);
            }
        }

        public Guid StorageId
        {
            get
            {
                if (PolynomSession == null)
                    throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

                // The storage id is returned in "D" format, 36 characters with hyphens. This is
                // not the same form as SessionId.
                return PolynomSession.SessionDefinition.StorageId;
            }
        }

        /// <summary>
        /// Идентификатор текущей сессии.
        /// </summary>
        public string SessionId { get; private set; }

        /// <summary>
        /// Информация о выбранной базе данных.
        /// </summary>
        public IStorageInfo StorageInfo
        {
            get
            {
                if (PolynomSession == null)
                    throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

                var storage = PolynomSession.Storage;
                return new Welletec.Polynom.Web.Api.Data.Models.Sessions.StorageInfo
                {
                    StorageId = PolynomSession.SessionDefinition.StorageId,
                    Name = PolynomSession.SessionDefinition.DisplayName,
                    DateOfCreation = storage.DateOfCreation,
                    Version = storage.Version
                };
            }
        }


        /// <summary>
        /// Возвращает список описаний хранилищ.
        /// </summary>
        /// <returns>Список описаний хранилищ.</returns>
        private static List<StorageDefinition> GetStorageDefinitions()
        {
            // A new mapper configuration is built on every call. AssertConfigurationIsValid throws
            // if any StorageDefinition member has no source on ISessionDefinition.
            MapperConfiguration configuration = new MapperConfiguration(cfg =>
            {
                cfg.CreateMap<ISessionDefinition, StorageDefinition>();
            });
            configuration.AssertConfigurationIsValid();
            IMapper configurationMapper = configuration.CreateMapper();
            // Each call queries the server for storage definitions over a new service connection.
            return SessionFactory.GetSessionDefinitions(ServiceConnection)
                .Select(i => configurationMapper.Map<ISessionDefinition, StorageDefinition>(i)).ToList();
        }

        /// <summary>
        /// Возвращает список описаний хранилищ.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <returns>Описание хранилища.</returns>
        public static async Task<List<StorageDefinition>> GetStorageDefinitionsAsync(
            CancellationToken cancellationToken)
        {
            // The blocking server query runs on the thread pool. The token can stop it only before
            // it starts.
            return await Task.Run(GetStorageDefinitions, cancellationToken);
        }

        /// <summary>
        /// Возвращает описание хранилища по системному имени.
        /// </summary>
        /// <param name="storageId">Системное имя хранилища.</param>
        /// <returns>Описание хранилища.</returns>
        public static StorageDefinition? GetStorageDefinition(string storageId)
        {
            // A malformed id throws FormatException from Guid.Parse. An id with no matching
            // storage throws from First, so null is not returned in either case.
            var storageIdGuid = Guid.Parse(storageId);
            return GetStorageDefinitions().First(i => i.StorageId == storageIdGuid);
        }


        /// <summary>
        /// Сервис-коннекшн.
        /// </summary>
        /// <returns>Сервис-коннекшн.</returns>
        private static Welletec.Polynom.Tools.Config.IServiceConnection ServiceConnection
        {
            get
            {
                // Each access creates a new connection, configured from ApiServerConfiguration's
                // current address and port.
                var connection = ServiceConnectionFactory.Create();
                connection.Address = ApiServerConfiguration.Address;
                connection.Port = ApiServerConfiguration.Port;
                return connection;
            }
        }

        /// <summary>
        /// Возвращает логгер.
        /// </summary>
        /// <typeparam name="T">Тип репозитория.</typeparam>
        /// <returns>Логгер.</returns>
        private ILogger<T> GetLogger<T>()
        {
            // Each repository gets a logger categorised by its own type, resolved from the
            // container.
            return Services.GetRequiredService<ILogger<T>>();
        }

        /// <summary>
        /// Авторизует клиента в системе.
        /// </summary>
        /// <param name="storageId">Идентификатор хранилища.</param>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="password">Пароль.</param>
        /// <param name="rememberMe">True, если сессию требуется запомнить для повторных подключений.</param>
        /// <param name="clientType">Тип клиента для соединения.</param>
        /// <param name="moduleName">Имя сервиса</param>
        /// <param name="isWindowsAuthorization">Признак Windows авторизации.</param>
        /// <exception cref="ArgumentNullException">Аргументы пусты.</exception>
        /// <exception cref="UnauthorizedException">Ошибка авторизации.</exception>
        public void Login(string storageId, string userName, string password, bool rememberMe = true,
            ClientTypes? clientType = null, string? moduleName = null, bool isWindowsAuthorization = false)
        {
            // An unparsable storage id is rejected before any existing session is touched. The
            // current session survives this failure.
            if (!Guid.TryParse(storageId, out var storageUid))
                throw new UnauthorizedException(ErrorStrings.StorageNotFound);

            // Both argument checks run outside the try block. They surface as
            // ArgumentNullException, not UnauthorizedException, and the current session is kept.
            if (string.IsNullOrEmpty(userName))
                throw new ArgumentNullException(ErrorStrings.UserNameIsEmpty);

            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException(ErrorStrings.PasswordIsEmpty);

            try
            {
                // Any open session is closed first, and its handlers are removed. Its later Closed
                // or Faulted events then cannot notify the hub or log out the session created
                // below. If the login below fails, the instance is left with no session at all.
                Logout();

                var user = new UserAccount
                {
                    UserName = userName,
                    Password = password,
                    IntegratedSecurity = isWindowsAuthorization
                };

                // The server's storage list is fetched again on each login, so storages added or
                // removed on the server are seen without a restart. A storage id that is a valid
                // GUID but unknown to the server ends here.
                var sessionDefinition =
                    SessionFactory.GetSessionDefinitions(ServiceConnection).FirstOrDefault(i => i.StorageId == storageUid);

                if (sessionDefinition == null)
                    throw new UnauthorizedException(ErrorStrings.SessionDefinitionNotFound);

                // Both null and CentralServerNoReplication map to the central server type. Any
                // other value is cast by its numeric value, which relies on ClientTypes and
                // Api.ClientType sharing underlying values.
                var clientTypeInner = clientType switch
                {
                    null => Welletec.Polynom.Api.ClientType.CentralServerNoReplication,
                    _ => (Welletec.Polynom.Api.ClientType)clientType.Value
                };

                // A null or empty module name falls back to the default name. This name becomes
                // the process name reported with the connection.
                moduleName = string.IsNullOrEmpty(moduleName)
                    ? UiStrings.DefaultModuleName
                    : moduleName;

                var connectionInfo = SessionFactory.GetClientConnectionInfo();
                connectionInfo.ProcessName = moduleName;

                // The session is stored before the handlers are attached. If Create throws,
                // PolynomSession keeps its null from Logout and no handlers are attached.
                PolynomSession = SessionFactory.Create(user, sessionDefinition, SessionOptions.NotUseLastConcurrent,
                    clientTypeInner, rememberMe, connectionInfo);
                // These subscriptions are what turn a server-side session loss into a hub
                // notification and a local logout.
                PolynomSession.Faulted += PolynomSessionFaultedHandler;
                PolynomSession.Closed += PolynomSessionClosedHandler;
            }
            catch (Exception e)
            {
                // Every failure after validation, including the missing storage case above, is
                // rethrown as UnauthorizedException carrying only the original message. The
                // original exception is not attached. At this point Logout has already run, so the
                // previous session is gone.
                throw new UnauthorizedException(e.Message);
            }
        }

        /// <summary>
        /// Авторизует клиента в системе.
        /// </summary>
        /// <param name="storageId">Идентификатор хранилища.</param>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="password">Пароль.</param>
        /// <param name="rememberMe">True, если сессию требуется запомнить для повторных подключений.</param>
        /// <param name="clientType">Тип клиента для соединения.</param>
        /// <param name="moduleName">Имя сервиса</param>
        /// <param name="isWindowsAuthorization">Признак Windows авторизации.</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <exception cref="ArgumentNullException">Аргументы пусты.</exception>
        /// <exception cref="UnauthorizedException">Ошибка авторизации.</exception>
        public async Task LoginAsync(Guid storageId, string userName, string password, bool rememberMe = true,
            ClientTypes? clientType = null, string? moduleName = null, bool isWindowsAuthorization = false,
            CancellationToken cancellationToken = default)
        {
            // Login runs on a thread-pool thread. The token only prevents the work from starting;
            // a login that has begun is not interrupted.
            await Task.Run(
                () => { Login(storageId.ToString(), userName, password, rememberMe, clientType, moduleName, isWindowsAuthorization); },
                cancellationToken);
        }

        /// <summary>
        /// Авторизует клиента в системе; вход разрешён только администратору хранилища.
        /// </summary>
        /// <exception cref="UnauthorizedException">Ошибка авторизации или пользователь не администратор.</exception>
        public async Task LoginWithAdminCheckAsync(Guid storageId, string userName, string password,
            bool rememberMe = true, ClientTypes? clientType = null, string? moduleName = null,
            bool isWindowsAuthorization = false, CancellationToken cancellationToken = default)
        {
            await LoginAsync(storageId, userName, password, rememberMe, clientType, moduleName, isWindowsAuthorization,
                cancellationToken);
            if (!PolynomSession!.SecurityManager.CurrentUser.IsAdministrator)
            {
                Logout();
                throw new UnauthorizedException(string.Format(ErrorStrings.UserIsNotAdministrator, userName));
            }
        }

        /// <summary>
        /// Авторизует клиента в системе.
        /// </summary>
        /// <param name="storageId">Идентификатор хранилища.</param>
        /// <param name="accessToken">Токен доступа.</param>
        /// <param name="clientType">Тип клиента для соединения.</param>
        /// <param name="moduleName">Имя сервиса</param>
        /// <exception cref="ArgumentNullException">Аргументы пусты.</exception>
        /// <exception cref="UnauthorizedException">Ошибка авторизации.</exception>
        public void Login(string storageId, string accessToken, ClientTypes? clientType = null,
            string? moduleName = null)
        {
            // Token login performs no emptiness check on the token. Only the storage id is
            // validated up front, and an invalid one leaves the current session in place.
            if (!Guid.TryParse(storageId, out var storageUid))
                throw new UnauthorizedException(ErrorStrings.StorageNotFound);

            try
            {
                // The previous session is closed and unsubscribed before the new one is created,
                // as in the password login.
                Logout();

                var sessionDefinition =
                    SessionFactory.GetSessionDefinitions(ServiceConnection).FirstOrDefault(i => i.StorageId == storageUid);

                if (sessionDefinition == null)
                    throw new UnauthorizedException(ErrorStrings.SessionDefinitionNotFound);

                // Same client type mapping as the password login: null means the central server
                // type, and other values are cast numerically.
                var clientTypeInner = clientType switch
                {
                    null => Welletec.Polynom.Api.ClientType.CentralServerNoReplication,
                    _ => (Welletec.Polynom.Api.ClientType)clientType.Value
                };

                moduleName = string.IsNullOrEmpty(moduleName)
                    ? UiStrings.DefaultModuleName
                    : moduleName;

                var connectionInfo = SessionFactory.GetClientConnectionInfo();
                connectionInfo.ProcessName = moduleName;

                // Unlike the password overload, no rememberMe flag is passed with a token.
                PolynomSession = SessionFactory.Create(accessToken, sessionDefinition,
                    SessionOptions.NotUseLastConcurrent,
                    clientTypeInner, connectionInfo);
                PolynomSession.Faulted += PolynomSessionFaultedHandler;
                PolynomSession.Closed += PolynomSessionClosedHandler;
            }
            catch (Exception e)
            {
                // Failures are wrapped the same way as in the password login: the message is kept,
                // and the previous session is already closed.
                throw new UnauthorizedException(e.Message);
            }
        }

        /// <summary>
        /// Авторизует клиента в системе.
        /// </summary>
        /// <param name="storageId">Идентификатор хранилища.</param>
        /// <param name="accessToken">Токен доступа.</param>
        /// <param name="clientType">Тип клиента для соединения.</param>
        /// <param name="moduleName">Имя сервиса</param>
        /// <param name="cancellationToken">Токен отмены запроса.</param>
        /// <exception cref="ArgumentNullException">Аргументы пусты.</exception>
        /// <exception cref="UnauthorizedException">Ошибка авторизации.</exception>
        public async Task LoginAsync(Guid storageId, string accessToken, ClientTypes? clientType = null,
            string? moduleName = null,
            CancellationToken cancellationToken = default)
        {
            // As with the password overload, cancellation only takes effect before the work is
            // scheduled.
            await Task.Run(() => { Login(storageId.ToString(), accessToken, clientType, moduleName); }, cancellationToken);
        }

        /// <summary>
        /// Событие закрытия сесии.
        /// </summary>
        private void PolynomSessionClosedHandler(object? sender, EventArgs eventArgs)
        {
            // Closed and Faulted can both arrive for one session, possibly on different threads.
            // The lock and the HasSession test together ensure that only the first event logs,
            // notifies the hub and logs out. The later event finds no session and returns.
            lock (_locker)
            {
                // A null session means Logout has already run, either from the other handler or
                // from an explicit Logout or Login. The hub must not be notified a second time.
                if (!HasSession) return;
                else
                {
                    _logger.LogWarning(ErrorStrings.SessionTerminated);
                    // The hub is notified before Logout, so the client hears of the loss using the
                    // current HubConnectionId.
                    EventsHub.SessionClosed(HubConnectionId);
                    Logout();
                }
            }
        }

        /// <summary>
        /// Событие аварийного закрытия сесии.
        /// </summary>
        private void PolynomSessionFaultedHandler(object? sender, EventArgs eventArgs)
        {
            // The same lock as the Closed handler, so a fault and a close of one session are
            // handled once in total.
            lock (_locker)
            {
                if (!HasSession) return;
                else
                {
                    // This default text is sent only when the event args carry no exception.
                    var message = ErrorStrings.SessionTerminatedError;
                    if (eventArgs is FaultedEventArgs faultedEventArgs)
                    {
                        // For FaultedEventArgs, the exception message replaces the default text.
                        // That message is then both logged and forwarded to the hub.
                        message = faultedEventArgs.Exception.Message;
                        _logger.LogWarning(message);
                    }
                    else
                        _logger.LogWarning(message);

                    // Notification comes before Logout, as in the Closed handler.
                    EventsHub.SessionFaulted(HubConnectionId, message);
                    Logout();
                }
            }
        }

        /// <summary>
        ///     Сервис для поиска документов полинома.
        /// </summary>
        public ISearchService SearchService
        {
            get
            {
                if (PolynomSession == null)
                    throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

                // The search service is created once, bound to the session current at first
                // access, and reused afterwards.
                if (_searchService == null)
                    _searchService = new SearchService(PolynomSession, _mapper);

                return _searchService;
            }
        }

        /// <summary>
        ///     Сервис для фоновых задач полинома.
        /// </summary>
        public IBackgroundTaskService BackgroundTaskService
        {
            get
            {
                if (PolynomSession == null)
                    throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

                // Created once and reused, like the search service.
                if (_backgroundTaskService == null)
                    _backgroundTaskService = new BackgroundTaskService(PolynomSession);

                return _backgroundTaskService;
            }
        }

        /// <summary>
        ///     Поиск заявок полинома (тот же сервис полнотекстового поиска сессии).
        /// </summary>
        public ITicketSearchService TicketSearchService => (ITicketSearchService)SearchService;

        /// <summary>
        /// Закрывает сессию.
        /// </summary>
        public void Logout()
        {
            // Does nothing when there is no session, so repeated calls and calls before any login
            // have no effect.
            if (PolynomSession != null)
            {
                // The handlers are removed before Close is called. Events raised while the session
                // closes from here therefore do not reach the hub as a session loss or re-enter
                // Logout.
                PolynomSession.Faulted -= PolynomSessionFaultedHandler;
                PolynomSession.Closed -= PolynomSessionClosedHandler;

                PolynomSession.Close();
                // Clearing the reference makes HasSession false. Every repository getter and both
                // event handlers test for exactly this.
                PolynomSession = null;
            }
        }

        /// <summary>
        /// Преобразовать из объектов БД в объекты прикладного сервера.
        /// </summary>
        /// <param name="source">Объект БД.</param>
        public TDestination Map<TDestination>(object source) => _mapper.Map<TDestination>(source);

        /// <summary>
        /// Преобразовать из объектов БД в объекты прикладного сервера.
        /// </summary>
        /// <param name="source">Объект БД.</param>
        public TDestination Map<TSource, TDestination>(TSource source) => _mapper.Map<TSource, TDestination>(source);

        /// <summary>
        /// Преобразовать из объектов БД в объекты прикладного сервера.
        /// </summary>
        /// <param name="source">Объект БД.</param>
        /// <param name="destination">Приемник.</param>
        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination) =>
            _mapper.Map(source, destination);

        #region Data repositories

        /// <summary>
        /// Возвращает репозиторий для работы с классифицированными объектами.
        /// </summary>
        /// <returns>Репозиторий для работы с классифицированными объектами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IClassificationObjectDataService GetClassificationObjectDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // The classification object repository is built with the cached classification tree
            // repository. If the tree repository does not exist yet, it is created here, and both
            // share the same instance.
            if (_classifiableObjectRepository == null)
                _classifiableObjectRepository = new ClassificationObjectRepository(
                    GetLogger<ClassificationObjectRepository>(), _mapper, GetClassificationTreeDataService(),
                    PolynomSession);

            return _classifiableObjectRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IReferenceDataService GetReferenceDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_referenceRepository == null)
                _referenceRepository = new ReferenceRepository(GetLogger<ReferenceRepository>(), _mapper, PolynomSession);

            return _referenceRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с каталогами объектов.
        /// </summary>
        /// <returns>Репозиторий для работы с каталогами объектов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IElementCatalogDataService GetElementCatalogDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_elementCatalogRepository == null)
                _elementCatalogRepository = new ElementCatalogRepository(GetLogger<ElementCatalogRepository>(), _mapper,
                    PolynomSession);

            return _elementCatalogRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с группами объектов.
        /// </summary>
        /// <returns>Репозиторий для работы с группами объектов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IElementGroupDataService GetElementGroupDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // The first call returns the new instance directly from the assignment. Later calls
            // return the cached field.
            if (_elementGroupRepository == null)
                return _elementGroupRepository = new ElementGroupRepository(GetLogger<ElementGroupRepository>(),
                    _mapper, PolynomSession);

            return _elementGroupRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с объектами.
        /// </summary>
        /// <returns>Репозиторий для работы с объектами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IElementDataService GetElementDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_elementRepository == null)
                _elementRepository =
                    new ElementRepository(GetLogger<ElementRepository>(), _mapper, PolynomSession, GetPropertyOwnerDataService());

            return _elementRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с каталогами документов.
        /// </summary>
        /// <returns>Репозиторий для работы с каталогами документов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IDocumentCatalogDataService GetDocumentCatalogDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_documentCatalogRepository == null)
                return _documentCatalogRepository = new DocumentCatalogRepository(
                    GetLogger<DocumentCatalogRepository>(),
                    _mapper, PolynomSession);

            return _documentCatalogRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с группами документов.
        /// </summary>
        /// <returns>Репозиторий для работы с группами документов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IDocumentGroupDataService GetDocumentGroupDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_documentGroupRepository == null)
                return _documentGroupRepository =
                    new DocumentGroupRepository(GetLogger<DocumentGroupRepository>(), _mapper, PolynomSession);

            return _documentGroupRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с документами.
        /// </summary>
        /// <returns>Репозиторий для работы с документами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IDocumentDataService GetDocumentDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_documentRepository == null)
                _documentRepository =
                    new DocumentRepository(GetLogger<DocumentRepository>(), _mapper, PolynomSession, GetPropertyOwnerDataService());

            return _documentRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с документами, имеющими типизированные владельцы.
        /// </summary>
        /// <returns>Репозиторий для работы с документами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IOwnedDocumentDataService GetOwnedDocumentDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_ownedDocumentRepository == null)
                _ownedDocumentRepository = new OwnedDocumentRepository(GetLogger<OwnedDocumentRepository>(), _mapper,
                    PolynomSession);

            return _ownedDocumentRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с типизированными владельцами документов.
        /// </summary>
        /// <returns>Репозиторий для работы с типизированными владельцами документов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IDocumentOwnerDataService GetDocumentOwnerDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_documentOwnerRepository == null)
                _documentOwnerRepository = new DocumentOwnerRepository(GetLogger<DocumentOwnerRepository>(),
                    _mapper, PolynomSession);

            return _documentOwnerRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с каталогами точек зрения.
        /// </summary>
        /// <returns>Репозиторий для работы с каталогами точек зрения.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IViewpointCatalogDataService GetViewpointCatalogDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_viewpointCatalogRepository == null)
                return _viewpointCatalogRepository =
                    new ViewpointCatalogRepository(GetLogger<ViewpointCatalogRepository>(), _mapper, PolynomSession);

            return _viewpointCatalogRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с группами точек зрения.
        /// </summary>
        /// <returns>Репозиторий для работы с группами точек зрения.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IViewpointGroupDataService GetViewpointGroupDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_viewpointGroupRepository == null)
                return _viewpointGroupRepository =
                    new ViewpointGroupRepository(GetLogger<ViewpointGroupRepository>(), _mapper, PolynomSession);

            return _viewpointGroupRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с точками зрения.
        /// </summary>
        /// <returns>Репозиторий для работы с точками зрения.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IViewpointDataService GetViewpointDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_viewpointRepository == null)
                _viewpointRepository =
                    new ViewpointRepository(GetLogger<ViewpointRepository>(), _mapper, PolynomSession, GetPropertyOwnerDataService());

            return _viewpointRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с файлами.
        /// </summary>
        /// <returns>Репозиторий для работы с файлами.</returns>
        /// <exception cref="UnauthorizedException">Not authorized.</exception>
        public IFileDataService GetFileDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // The file repository additionally needs IFileManagerService from the container. This
            // throws if that service is not registered.
            if (_fileRepository == null)
                _fileRepository = new FileRepository(GetLogger<FileRepository>(), _mapper, PolynomSession,
                    Services.GetRequiredService<IFileManagerService>());
            return _fileRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с контрактами.
        /// </summary>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        private ContractRepository EnsureContractRepositoryImpl()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_contractRepository == null)
                _contractRepository = new ContractRepository(GetLogger<ContractRepository>(), _mapper, PolynomSession);

            return _contractRepository;
        }

        /// <summary>
        /// The public getter delegates to the private method, which performs the session check and
        /// the caching.
        /// </summary>
        public ContractRepository GetContractRepository()
        {
            return EnsureContractRepositoryImpl();
        }

        /// <summary>
        /// Возвращает репозиторий для работы с владельцами свойств.
        /// </summary>
        /// <returns>Репозиторий для работы с владельцами свойств.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IPropertyOwnerDataService GetPropertyOwnerDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // The property owner repository reuses the cached property and recent item
            // repositories, creating them if needed. Each of these performs its own session check.
            if (_propertyOwnerRepository == null)
                _propertyOwnerRepository = new PropertyOwnerRepository(GetLogger<PropertyOwnerRepository>(), _mapper,
                    PolynomSession, GetPropertyDataService(), GetRecentItemDataService(),
                    Services.GetRequiredService<IFileManagerService>());

            return _propertyOwnerRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы со связями.
        /// </summary>
        /// <returns>Репозиторий для работы со связями.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public ILinkDataService GetLinkDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_linkRepository == null)
                _linkRepository = new LinkRepository(GetLogger<LinkRepository>(), _mapper, PolynomSession);

            return _linkRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с экземплярами связей.
        /// </summary>
        /// <returns>Репозиторий для работы с экземплярами связей.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public ILinkInstanceDataService GetLinkInstanceDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_linkInstanceRepository == null)
                _linkInstanceRepository = new LinkInstanceRepository(GetLogger<LinkInstanceRepository>(), _mapper,
                    PolynomSession);

            return _linkInstanceRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с описаниями связей.
        /// </summary>
        /// <returns>Репозиторий для работы с описаниями связей.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public ILinkDefinitionDataService GetLinkDefinitionDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_linkDefinitionRepository == null)
                _linkDefinitionRepository =
                    new LinkDefinitionRepository(GetLogger<LinkDefinitionRepository>(), _mapper, PolynomSession);

            return _linkDefinitionRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с избранным.
        /// </summary>
        /// <returns>Репозиторий для работы с избранным.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IFavoritesDataService GetFavoritesDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_favoritesRepository == null)
                _favoritesRepository = new FavoritesRepository(GetLogger<FavoritesRepository>(), _mapper, PolynomSession);

            return _favoritesRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с избранными группами.
        /// </summary>
        /// <returns>Репозиторий для работы с избранными группами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IFavoritesGroupDataService GetFavoritesGroupDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_favoritesGroupRepository == null)
                _favoritesGroupRepository = new FavoritesGroupRepository(GetLogger<FavoritesGroupRepository>(),
                    _mapper, PolynomSession);

            return _favoritesGroupRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с избранными каталогами.
        /// </summary>
        /// <returns>Репозиторий для работы с избранными каталогами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IFavoritesCatalogDataService GetFavoritesCatalogDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_favoritesCatalogRepository == null)
                _favoritesCatalogRepository = new FavoritesCatalogRepository(
                    GetLogger<FavoritesCatalogRepository>(),
                    _mapper, PolynomSession);

            return _favoritesCatalogRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с недавно использованными объектами.
        /// </summary>
        /// <returns>Репозиторий для работы с недавно использованными объектами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IRecentItemDataService GetRecentItemDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_recentItemRepository == null)
                _recentItemRepository = new RecentItemRepository(GetLogger<RecentItemRepository>(), _mapper,
                    PolynomSession);

            return _recentItemRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами свойств.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами свойств.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IPropDefClassificationTreeDataService GetPropDefClassificationTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_propDefClassificationTreeRepository == null)
                _propDefClassificationTreeRepository =
                    new PropDefClassificationTreeRepository(GetLogger<PropDefClassificationTreeRepository>(), _mapper,
                        PolynomSession);

            return _propDefClassificationTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами единиц измерений.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами единиц измерений.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IMeasureTreeDataService GetMeasureTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_measureTreeRepository == null)
                _measureTreeRepository =
                    new MeasureTreeRepository(GetLogger<MeasureTreeRepository>(), _mapper, PolynomSession);

            return _measureTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами объектов.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами объектов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IClassificationTreeDataService GetClassificationTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // Only this tree repository receives the events hub, so it can push notifications to
            // clients.
            if (_classificationTreeRepository == null)
                _classificationTreeRepository = new ClassificationTreeRepository(
                    GetLogger<ClassificationTreeRepository>(),
                    _mapper, PolynomSession, EventsHub);

            return _classificationTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами журналов.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами журналов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IEventLogTreeDataService GetEventTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // The event log tree repository requires IWorkerService to be registered in the
            // container.
            if (_eventLogTreeRepository == null)
                _eventLogTreeRepository = new EventLogTreeRepository(GetLogger<EventLogTreeRepository>(), _mapper,
                    Services.GetRequiredService<IWorkerService>(), PolynomSession);

            return _eventLogTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами точек зрения.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами точек зрения.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IViewpointTreeDataService GetViewpointTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_viewpointTreeRepository == null)
                _viewpointTreeRepository = new ViewpointTreeRepository(GetLogger<ViewpointTreeRepository>(),
                    _mapper, PolynomSession);

            return _viewpointTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами формул.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами формул.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IFormulaTreeDataService GetFormulaTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_formulaTreeRepository == null)
                _formulaTreeRepository = new FormulaTreeRepository(GetLogger<FormulaTreeRepository>(), _mapper,
                    PolynomSession);

            return _formulaTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами концептов.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами концептов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IConceptTreeDataService GetConceptTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_conceptTreeRepository == null)
                _conceptTreeRepository =
                    new ConceptTreeRepository(GetLogger<ConceptTreeRepository>(), _mapper, PolynomSession);

            return _conceptTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами собственных источников
        /// определений концептов.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами собственных источников
        /// определений концептов.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IOwnConceptPropertySourceTreeDataService GetOwnConceptPropertySourceTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_ownConceptPropertySourceTreeRepository == null)
                _ownConceptPropertySourceTreeRepository = new OwnConceptPropertySourceTreeRepository(
                    GetLogger<OwnConceptPropertySourceTreeRepository>(),
                    _mapper, PolynomSession);

            return _ownConceptPropertySourceTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами избранного.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами избранного.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IFavoritesTreeDataService GetFavoritesTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_favoritesTreeRepository == null)
                _favoritesTreeRepository = new FavoritesTreeRepository(GetLogger<FavoritesTreeRepository>(), _mapper,
                    PolynomSession);

            return _favoritesTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами областей действия связей.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами областей действия связей.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public ILinkScopesTreeDataService GetLinkScopesTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_linkScopesTreeRepository == null)
                _linkScopesTreeRepository = new LinkScopesTreeRepository(GetLogger<LinkScopesTreeRepository>(),
                    _mapper, PolynomSession);

            return _linkScopesTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами областей поиска.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами областей поиска.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IScopeClassificationTreeDataService GetScopeClassificationTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_scopeClassificationTreeRepository == null)
                _scopeClassificationTreeRepository = new ScopeClassificationTreeRepository(
                    GetLogger<ScopeClassificationTreeRepository>(),
                    _mapper, PolynomSession);

            return _scopeClassificationTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с древовидными представлениями связей.
        /// </summary>
        /// <returns>Репозиторий для работы с древовидными представлениями.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IElementLinksTreeDataService GetElementLinksTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_elementLinksTreeRepository == null)
                _elementLinksTreeRepository =
                    new ElementLinksTreeRepository(GetLogger<ElementLinksTreeRepository>(), _mapper, PolynomSession);

            return _elementLinksTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами поиска.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами поиска.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public ISearchTreeDataService GetSearchTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_searchTreeRepository == null)
                _searchTreeRepository = new SearchTreeRepository(GetLogger<SearchTreeRepository>(), _mapper,
                    PolynomSession);

            return _searchTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с классификаторами безопасности.
        /// </summary>
        /// <returns>Репозиторий для работы с классификаторами безопасности.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public ISecurityTreeDataService GetSecurityTreeDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_securityTreeRepository == null)
                _securityTreeRepository = new SecurityTreeRepository(GetLogger<SecurityTreeRepository>(),
                    _mapper, PolynomSession);

            return _securityTreeRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с таблицами.
        /// </summary>
        /// <returns>Репозиторий для работы с таблицами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public ITableDataService GetTableSource()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_tableRepository == null)
                _tableRepository = new TableRepository(GetLogger<TableRepository>(), _mapper, PolynomSession);

            return _tableRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с талонами.
        /// </summary>
        /// <returns>Репозиторий для работы с талонами.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public ITicketDataService GetTicketDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // The ticket repository shares the cached property repository instance.
            if (_ticketRepository == null)
                _ticketRepository = new TicketRepository(GetLogger<TicketRepository>(), _mapper, PolynomSession,
                    GetPropertyDataService(), Services.GetRequiredService<IFileManagerService>());

            return _ticketRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для поиска объектов по свойствам.
        /// </summary>
        /// <returns>Репозиторий для поиска объектов по свойствам.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IPropertySearchDataService GetPropertySearchDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_propertySearchRepository == null)
                _propertySearchRepository = new PropertySearchRepository(GetLogger<PropertySearchRepository>(), _mapper,
                    PolynomSession, Services.GetRequiredService<IFileManagerService>());

            return _propertySearchRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для методов общего назначения.
        /// </summary>
        /// <returns>Репозиторий для методов общего назначения.</returns>
        public ICommonDataService GetCommonDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_commonRepository == null)
                _commonRepository = new CommonRepository(GetLogger<CommonRepository>(), _mapper, PolynomSession);

            return _commonRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с ролями.
        /// </summary>
        /// <returns>Репозиторий для работы с ролями.</returns>
        public IRoleDataService GetRoleDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_roleRepository == null)
                _roleRepository = new RoleRepository(GetLogger<RoleRepository>(), _mapper, PolynomSession);

            return _roleRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с пользователями.
        /// </summary>
        /// <returns>Репозиторий для работы с пользователями.</returns>
        public IUserDataService GetUserDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_userRepository == null)
                _userRepository = new UserRepository(GetLogger<UserRepository>(), _mapper, PolynomSession);

            return _userRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с безопасностью для объекта. 
        /// </summary>
        /// <returns>Репозиторий для работы с безопасностью для объекта. </returns>
        public ISecurityDataService GetSecurityDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // The ??= operator builds the repository only when the field is null and returns the
            // cached instance otherwise.
            return _securityRepository ??=
                new SecurityRepository(GetLogger<SecurityRepository>(), _mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы со свойствами.
        /// </summary>
        /// <returns>Репозиторий для работы со свойствами.</returns>
        public IPropertyDataService GetPropertyDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_propertyRepository == null)
                _propertyRepository = new PropertyRepository(GetLogger<PropertyRepository>(), _mapper, PolynomSession,
                    Services.GetRequiredService<IFileManagerService>());

            return _propertyRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с каталогами определений свойств.
        /// </summary>
        /// <returns>Репозиторий для работы с каталогами определений свойств.</returns>
        public IPropertyDefinitionCatalogDataService GetPropertyDefinitionCatalogDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_propertyDefinitionCatalogRepository == null)
                _propertyDefinitionCatalogRepository = new PropertyDefinitionCatalogRepository(
                    GetLogger<PropertyDefinitionCatalogRepository>(),
                    _mapper, PolynomSession);

            return _propertyDefinitionCatalogRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с группами определений свойств.
        /// </summary>
        /// <returns>Репозиторий для работы с группами определений свойств.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IPropertyDefinitionGroupDataService GetPropertyDefinitionGroupDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_propertyDefinitionGroupRepository == null)
                _propertyDefinitionGroupRepository = new PropertyDefinitionGroupRepository(
                    GetLogger<PropertyDefinitionGroupRepository>(),
                    _mapper, PolynomSession);

            return _propertyDefinitionGroupRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с определениями свойств.
        /// </summary>
        /// <returns>Репозиторий для работы с определениями свойств.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IPropertyDefinitionDataService GetPropertyDefinitionDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_propertyDefinitionRepository == null)
                _propertyDefinitionRepository = new PropertyDefinitionRepository(
                    GetLogger<PropertyDefinitionRepository>(),
                    _mapper, PolynomSession, Services.GetRequiredService<IFileManagerService>());

            return _propertyDefinitionRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с разрешениями.
        /// </summary>
        /// <returns>Репозиторий для работы с разрешениями.</returns>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IPermissionDataService GetPermissionDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            if (_permissionRepository == null)
                _permissionRepository = new PermissionRepository(GetLogger<PermissionRepository>(), _mapper,
                    PolynomSession);

            return _permissionRepository;
        }

        /// <summary>
        /// Возвращает репозиторий для работы с хранилищами размерностей.
        /// </summary>
        /// <returns>Репозиторий для работы с хранилищами размерностей.</returns>
        public IMeasureEntityDataService GetMeasureEntityDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _measureEntityRepository ??=
                new MeasureEntityRepository(GetLogger<MeasureEntityRepository>(), _mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с единицами измерения.
        /// </summary>
        /// <returns>Репозиторий для работы с единицами измерения.</returns>
        public IMeasureUnitDataService GetMeasureUnitDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _measureUnitRepository ??= new MeasureUnitRepository(GetLogger<MeasureUnitRepository>(), _mapper,
                PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с измерениями.
        /// </summary>
        /// <returns>Репозиторий для работы с измерениями.</returns>
        public IMeasureDataService GetMeasureDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _measureRepository ??=
                new MeasureRepository(GetLogger<MeasureRepository>(), _mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с идентичными объектами.
        /// </summary>
        /// <returns>Репозиторий для работы с идентичными объектами.</returns>
        public IDuplicateDataService GetDuplicateDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            // The duplicate repository shares the cached property repository, creating it if
            // needed.
            return _duplicateRepository ??= new DuplicateRepository(GetLogger<DuplicateRepository>(), _mapper,
                PolynomSession, GetPropertyDataService());
        }

        /// <summary>
        /// Возвращает репозиторий для работы с концептами.
        /// </summary>
        /// <returns>Репозиторий для работы с концептами.</returns>
        public IConceptDataService GetConceptDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _conceptRepository ??= new ConceptRepository(GetLogger<ConceptRepository>(), _mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с формулами.
        /// </summary>
        /// <returns>Репозиторий для работы с формулами.</returns>
        public IFormulaDataService GetFormulaDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _formulaRepository ??= new FormulaRepository(GetLogger<FormulaRepository>(), _mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с журналом событий системы.
        /// </summary>
        /// <returns>Репозиторий для работы с журналом событий системы.</returns>
        public IEventLogDataService GetEventLogDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _eventLogRepository ??= new EventLogRepository(GetLogger<EventLogRepository>(), _mapper,
                PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с собственными источниками определений концептов.
        /// </summary>
        /// <returns>Репозиторий для работы с собственными источниками определений концептов.</returns>
        public IConceptPropertySourceDataService GetConceptPropertySourceDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _conceptPropertySourceRepository ??= new ConceptPropertySourceRepository(
                GetLogger<ConceptPropertySourceRepository>(),
                _mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с опциями пользователя в репозитории.
        /// </summary>
        /// <returns>Репозиторий для работы с опциями пользователя в репозитории.</returns>
        public IUserOptionsDataService GetUserOptionsDataService()
        {
            // This getter, and the three after it, throw UnauthorizedAccessException rather than
            // UnauthorizedException. Callers must catch that type for these repositories.
            if (PolynomSession == null)
                throw new UnauthorizedAccessException(ErrorStrings.UserNotUnauthorized);

            // No logger is passed to this repository.
            return _userOptionsRepository ??= new UserOptionsRepository(_mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с данными о лицензии сервера.
        /// </summary>
        /// <returns>Репозиторий для работы с данными о лицензии сервера.</returns>
        public ILicenseDataService GetLicenseDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedAccessException(ErrorStrings.UserNotUnauthorized);

            return _licenseRepository ??=
                new LicenseRepository(GetLogger<LicenseRepository>(), _mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с ограниченными списками.
        /// </summary>
        /// <returns>Репозиторий для работы с ограниченными списками.</returns>
        public IRestrictedListDataService GetRestrictedListDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedAccessException(ErrorStrings.UserNotUnauthorized);

            // The restricted list repository is built from the mapper and session only.
            return _restrictedListRepository ??= new RestrictedListRepository(_mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает репозиторий для работы с данными для внешней авторизации.
        /// </summary>
        /// <returns>Репозиторий для работы с данными для внешней авторизации.</returns>
        public IExternalAuthorizationDataService GetExternalAuthorizationDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedAccessException(ErrorStrings.UserNotUnauthorized);

            return _externalAuthorizationRepository ??=
                new ExternalAuthorizationRepository(_mapper, PolynomSession);
        }

        /// <summary>
        /// Возвращает сервис настроек хранилища.
        /// </summary>
        /// <exception cref="UnauthorizedException">When not authorized.</exception>
        public IStorageDataService GetStorageDataService()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _storageRepository ??= new StorageRepository(GetLogger<StorageRepository>(), _mapper, PolynomSession);
        }

        /// <summary>
        /// Библиотека деталей: типоразмеры, сортаменты, их экземпляры и материалы (read through the
        /// session's element repository).
        /// </summary>
        private PartLibraryRepository GetPartLibraryRepository()
        {
            if (PolynomSession == null)
                throw new UnauthorizedException(ErrorStrings.UserNotUnauthorized);

            return _partLibraryRepository ??= new PartLibraryRepository((ElementRepository)GetElementDataService(), _mapper);
        }

        public IAllPartSizesDataService GetAllPartSizesDataService() => GetPartLibraryRepository();

        public IStandardSizesDataService GetStandardSizesDataService() => GetPartLibraryRepository();

        public IAssortmentDataService GetAssortmentDataService() => GetPartLibraryRepository();

        public IAssortmentInstancesDataService GetAssortmentInstancesDataService() => GetPartLibraryRepository();

        public IMaterialDataService GetMaterialDataService() => GetPartLibraryRepository();

        public IMaterialsLocalizationDataService GetMaterialsLocalizationDataService() => _materialsLocalizationRepository;

        #endregion
    }
}
