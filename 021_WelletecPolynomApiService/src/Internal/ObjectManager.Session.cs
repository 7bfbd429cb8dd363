/*
 * Opens storage sessions, builds the registries and factory layered on them, and then brokers
 * between API-facing implementation objects and the engine. Open must run before most members are
 * used: it creates the main and event-log object spaces, the tickets, event-log and
 * external-authorization registries, the FullMdm registry and factory, and three static
 * implementations, and it opens the transaction manager last. Events are queued per operation
 * identifier under a lock, with two reserved identifiers for broadcast and callback events, and
 * are drained by the Dequeue methods. Implementation objects are found or built through the
 * implementation manager, with constructors located by reflection and cached per type by parameter
 * count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Clients;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Service.Implementations;
using Welletec.Polynom.Api.Service.Implementations.Callbacks;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Query;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Service.Internal.EventLog;
using Welletec.Polynom.Wrapper.FullMdm.EventLog;
using Welletec.Polynom.Wrapper.FullMdm.Helpers;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.FullMdm.Registries;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using EventLogRecordsRegistry = Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.EventLogRecordsModelRegistry;
using ExternalAuthorizationRegistry = Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizationModelRegistry;
using TicketsRegistry = Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsModelRegistry;
using FullMdmApiObjectIdentifier = Welletec.Polynom.Api.ApiObjectIdentifier;

namespace Welletec.Polynom.Api.Service.Internal
{
  internal partial class ObjectManager : ICheckProtectionCallback, IDisposable, IOperationManager, IClientModeControl
  {
    /// <summary>
    /// Guards reads and writes of _activeOperationId, so EnqueueEvent on one thread sees a whole
    /// value set by another.
    /// </summary>
    private readonly object _activeOperationLock = new object();
    /// <summary>
    /// Event queues keyed by operation identifier. InnerEnqueueEvent creates them lazily and
    /// ClearEvents drops them; the dictionary itself serves as the lock object for every access.
    /// </summary>
    private readonly Dictionary<ApiObjectIdentifier, ApiEventsQueue> _apiEventsQueue = new Dictionary<ApiObjectIdentifier, ApiEventsQueue>();
    private readonly CalculateManager _calculateManager = new CalculateManager();
    /// <summary>
    /// Per implementation type, its non-public instance constructors keyed by parameter count.
    /// ToDictionary throws if a type has two such constructors with the same count, so each type
    /// built here needs distinct counts.
    /// </summary>
    private readonly Dictionary<Type, Dictionary<int, ConstructorInfo>> _constructorInfos = new Dictionary<Type, Dictionary<int, ConstructorInfo>>();
    private readonly TimeSpan _defaultWaitTimeSpan = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Short-lived access results keyed by protection byte; every read and write locks this
    /// instance.
    /// </summary>
    private readonly DeltaCache _deltaCache = new DeltaCache();
    private readonly ImplementationManager _implementationManager = new ImplementationManager();
    /// <summary>
    /// Operation whose queue receives events from EnqueueEvent; it holds the default value until
    /// SetActiveOperationId is called.
    /// </summary>
    private ApiObjectIdentifier _activeOperationId;

    private ClientType _clientType;
    private OperationDispatcher _dispatcher;
    private bool _disposed;

    private ExpressionDeserializer _expressionDeserializer;

    public IObjectSpace EventLogRecordsObjectSpace;

    public IObjectSpace ExternalAuthorizationObjectSpace;

    /// <summary>
    /// SessionData is set only by this constructor, and LogError and LogWarn read its Id;
    /// CurrentCultureInfo is not assigned here.
    /// </summary>
    public ObjectManager(SessionData sessionData)
    {
      SessionData = sessionData;
    }

    /// <summary>
    /// Captures the calling thread's culture; SessionData stays null with this constructor.
    /// </summary>
    public ObjectManager()
    {
      CurrentCultureInfo = CultureInfo.CurrentCulture;
    }

    public IObjectIdMapper ObjectIdMapper { get; private set; }

    /// <summary>
    /// Reads through TicketsModelRegistry, so it works only after Open or OpenExternalAuthorization
    /// has assigned that registry.
    /// </summary>
    internal IPropertiesModelRegistry PropertiesModelRegistry => TicketsModelRegistry.PropertiesModelRegistry;

    internal IFullMdmFactory FullMdmFactory { get; private set; }

    internal IEventLogRecordsModelRegistry EventLogRecordsModelRegistry { get; private set; }

    internal IEventLogRecordsModelRegistry EventLogRecordsModelRegistryLogWriter { get; private set; }

    internal IExternalAuthorizationModelRegistry ExternalAuthorizationModelRegistry { get; private set; }

    internal ITicketsModelRegistry TicketsModelRegistry { get; private set; }

    public  IApiObjectIdentifierConverter ApiObjectIdentifierConverter { get; private set; }

    public IOperationRegistry OperationRegistry { get; private set; }

    public CultureInfo CurrentCultureInfo { get; set; }
    /// <summary>
    /// Built on first access with this manager as its argument; the check and the assignment are
    /// not under a lock.
    /// </summary>
    public ExpressionDeserializer ExpressionDeserializer => _expressionDeserializer ?? (_expressionDeserializer = new ExpressionDeserializer(this));

    public ClientType ClientType
    {
      get => _clientType;
      // Returns early when the value is unchanged; otherwise it informs the implementation manager
      // and updates the wrappers data, which needs CoreObjectManager and TicketsModelRegistry, so
      // it runs only after Open.
      set
      {
        if (_clientType == value)
          return;

        _clientType = value;
        _implementationManager.SetClientType(value);

        IWrappersData wrappersData = WrappersDataEx.EnsureWrappersData(CoreObjectManager, TicketsModelRegistry.PropertiesModelRegistry);
        // DataExchange and RevisionImportUI both ignore filters, but only DataExchange marks the
        // transaction manager as importer; for example, RevisionImportUI gives IgnoreFilters true
        // and IsImporter false.
        wrappersData.IgnoreFilters = _clientType == ClientType.DataExchange || _clientType == ClientType.RevisionImportUI;
        wrappersData.TransactionManager.IsImporter = _clientType == ClientType.DataExchange;
      }
    }

    public bool IsAdminAndImportAllowed
    {
      get
      {
        // The current user is read before the client type is checked, so this getter needs the
        // security registry even for other client types.
        var isAdmin = PropertiesModelRegistry.SecurityModelRegistry.SecurityManager.CurrentUser.IsAdministrator;
        return ClientType == ClientType.DataExchange && isAdmin;
      }
    }

    /// <summary>
    /// Link scope checks are off only for DataExchange. Open passes this as a lambda, so the
    /// registries and factory read the client type at each check, not the value it had at Open.
    /// </summary>
    public bool CheckLinkScopes => _clientType != ClientType.DataExchange;

    public IObjectSpace ObjectSpace { get; private set; }

    /// <summary>
    /// Null until Open assigns ObjectSpace; Dispose uses this to tell whether a main session was
    /// opened.
    /// </summary>
    public ICoreObjectManager CoreObjectManager => ObjectSpace?.CoreObjectManager;

    public IFullMdmRegistry FullMdmRegistry { get; private set; }

    /// <summary>
    /// Valid only once Open has assigned FullMdmRegistry.
    /// </summary>
    public EventLoggersSource EventLoggersSource => FullMdmRegistry.EventLoggersSource;

    public SessionData SessionData { get; }

    public FullTextSearchEngineImpl SearchEngineImpl { get; set; }

    public SessionObjectsImpl SessionObjectsImpl { get; private set; }

    public FullTextIndexImpl FullTextIndexImpl { get; private set; }

    public SecurityManagerImpl SecurityManagerImpl { get; private set; }

    public TransactionManager TransactionManager { get; private set; }

    public bool UseSubscriptions { get; private set; } 

    public bool CheckAccess(IModelObject owner)
    {
      // A fresh callback is made on every call; the result is whatever its CheckAccess returns for
      // the owner.
      var checkProtectionCallback = new CheckProtectionCallback(this);
      return checkProtectionCallback.CheckAccess(owner);
    }

    public void Dispose()
    {
      // A second call does nothing. The flag is set before teardown, so refresh and state-change
      // handlers that fire during disposal return early.
      if (_disposed)
        return;

      _disposed = true;

      _dispatcher?.Dispose();

      ClearEvents();
      _implementationManager.Clear();

      TransactionManager?.Dispose();

      // Если соединение не установлено, то объекта объектного пространства нет
      if (CoreObjectManager != null)
      {
        // Handlers are detached before the object space is disposed, so it keeps no references
        // back to this manager.
        ObjectSpace.RefreshEvent -= ObjectSpaceRefreshHandler;
        ObjectSpace.SessionInfo.StateChange -= ObjectSpaceStateChangedHandler;
        ObjectSpace.Dispose();
      }

      EventLogRecordsObjectSpace?.Dispose();
      EventLogRecordsModelRegistry?.Dispose();
      ExternalAuthorizationModelRegistry?.Dispose();
      EventLogRecordsModelRegistryLogWriter?.Dispose();
      TicketsModelRegistry?.Dispose();
      ExternalAuthorizationObjectSpace?.Dispose();

      FullMdmFactory?.Dispose();

      GC.SuppressFinalize(this);
    }

    public void AddOperation(IAsyncOperation asyncOperation)
    {
      // The client operation is wrapped by the registry and queued on the dispatcher, which exists
      // only after Open.
      var operationImpl = OperationRegistry.CreateRealAsyncOperation(asyncOperation);
      _dispatcher.AddAsyncOperation(operationImpl);
    }

    public void SetAccess(byte protection, bool access)
    {
      lock (_deltaCache)
      {
        // Stores the result under the protection key for the cache's default short lifetime.
        _deltaCache.SetData(protection, null, access, DeltaCache.DefaultShortTimeSpan);
      }
    }

    public bool TryCheckAccess(byte protection, out bool access)
    {
      lock (_deltaCache)
      {
        // Returns false with access false when no live entry exists; otherwise returns the cached
        // value.
        access = false;
        if (!_deltaCache.TryGetData(protection, out var deltaData))
          return false;

        access = deltaData.Access;
        return true;
      }
    }

    public void RemoveAccess(byte protection)
    {
      lock (_deltaCache)
      {
        _deltaCache.RemoveData(protection);
      }
    }

    /// <summary>
    /// Sets up only external authorization: one administration object space, a tickets registry and
    /// the external-authorization registry. The dispatcher, FullMdm registry, event log and
    /// transaction manager stay unset, so members that use them cannot run in this mode.
    /// </summary>
    public void OpenExternalAuthorization(IDriver driver, ClientConnectionInfo clientConnectionInfo)
    {
      var objectIdGenerator = new ObjectIdGenerator();
      ApiObjectIdentifierConverter = new ApiObjectIdentifierConverter();
      OperationRegistry = new OperationRegistry(this);
      ExternalAuthorizationObjectSpace = CreateObjectSpace(driver, clientConnectionInfo, SessionOptions.None, objectIdGenerator, true);

      TicketsModelRegistry = TicketsRegistry.Create(ExternalAuthorizationObjectSpace, objectIdGenerator);
      ExternalAuthorizationModelRegistry = ExternalAuthorizationRegistry.Create(ExternalAuthorizationObjectSpace,
        TicketsModelRegistry.PropertiesModelRegistry.SecurityModelRegistry.ModelObjectsFactory);
    }

    public void Open(IDriver driver, ClientConnectionInfo clientConnectionInfo, SessionOptions sessionOptions)
    {
      var objectIdGenerator = new ObjectIdGenerator();
      var objectSpace = CreateObjectSpace(driver, clientConnectionInfo, sessionOptions, objectIdGenerator, false);
      // The event-log space uses snapshot isolation in an administration session, while the main
      // space uses pessimistic concurrency; both draw ids from the same generator.
      var eventLogRecordsObjectSpace = CreateObjectSpaceEventLog(driver, clientConnectionInfo, sessionOptions, objectIdGenerator, true);

      ApiObjectIdentifierConverter = new ApiObjectIdentifierConverter();
      OperationRegistry = new OperationRegistry(this);
      _dispatcher = new OperationDispatcher(objectSpace.CoreObjectManager);
      ObjectSpace = objectSpace;
      EventLogRecordsObjectSpace = eventLogRecordsObjectSpace;

      // The lambda lets the registry follow later ClientType changes.
      TicketsModelRegistry = TicketsRegistry.Create(objectSpace, objectIdGenerator, () => CheckLinkScopes);
      ObjectSpace.RefreshEvent += ObjectSpaceRefreshHandler;
      ObjectSpace.SessionInfo.StateChange += ObjectSpaceStateChangedHandler;

      var wrappersData = WrappersDataEx.EnsureWrappersData(ObjectSpace, TicketsModelRegistry.PropertiesModelRegistry);
      // Registers this manager as the protection callback in the wrappers data of the main object
      // space.
      wrappersData.CheckProtectionCallback = this;

      ExternalAuthorizationModelRegistry = ExternalAuthorizationRegistry.Create(ObjectSpace, TicketsModelRegistry.PropertiesModelRegistry.SecurityModelRegistry.ModelObjectsFactory);
      ObjectIdMapper = new ObjectIdMapper(PropertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator);
      EventLogRecordsModelRegistry = EventLogRecordsRegistry.Create(ObjectSpace, TicketsModelRegistry);
      // A separate tickets registry over the event-log space backs the log-writer registry,
      // keeping its objects in that session rather than the main one.
      var ticketsModelRegistry = TicketsRegistry.Create(EventLogRecordsObjectSpace, objectIdGenerator);
      EventLogRecordsModelRegistryLogWriter = EventLogRecordsRegistry.Create(EventLogRecordsObjectSpace, ticketsModelRegistry);

      // The session-objects identifier takes the next id for the FullMdmRegistry object type from
      // the common generator and is converted into the FullMdm form.
      var apiObjectIdentifier = ApiObjectIdentifierConverter.CreateFullMdmApiObjectIdentifier(new ApiObjectIdentifier(ObjectType.FullMdmRegistry, PropertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator.GetNextObjectId((int)ObjectType.FullMdmRegistry)));
      var fullMdmRegistry = new FullMdmRegistry(ObjectSpace, EventLogRecordsObjectSpace, TicketsModelRegistry, EventLogRecordsModelRegistry, EventLogRecordsModelRegistryLogWriter, 
        ObjectIdMapper, this, this);

      // The transaction manager has to exist before it is handed to the registry; it is opened
      // only at the end of Open, once everything is wired.
      TransactionManager = new TransactionManager(this);
      fullMdmRegistry.SetTransactionManager(TransactionManager);

      // API objects built by the factory are cached for one minute.
      var cache = new ObjectCache<FullMdmApiObjectIdentifier, IApiObject>(TimeSpan.FromMinutes(1));
      FullMdmFactory = new FullMdmFactory(ObjectSpace.SubscriptionsManager, fullMdmRegistry, ObjectIdMapper, cache);
      FullMdmFactory.GetCheckLinkScopesFunc = () => CheckLinkScopes;
      FullMdmFactory.CheckProtectionCallbackFunc = () => this;

      var sessionObjects = FullMdmFactory.CreateSessionObjects(apiObjectIdentifier);
      fullMdmRegistry.Register(FullMdmFactory, sessionObjects);

      // Each static implementation gets its registry object as the constructor argument after this
      // manager, and IsStatic is set once it is made.
      SecurityManagerImpl = EnsureObjectImpl<SecurityManagerImpl>(ApiObjectIdentifier.Empty, fullMdmRegistry.SecurityManager);
      SecurityManagerImpl.IsStatic = true;
      SessionObjectsImpl = EnsureObjectImpl<SessionObjectsImpl>(ApiObjectIdentifier.Empty, fullMdmRegistry.SessionObjects);
      SessionObjectsImpl.IsStatic = true;
      FullTextIndexImpl = EnsureObjectImpl<FullTextIndexImpl>(ApiObjectIdentifier.Empty, fullMdmRegistry.FullTextIndex);
      FullTextIndexImpl.IsStatic = true;

      // Assigned after registration; the next line reads EventLoggersSource through this property,
      // so the assignment must come first.
      FullMdmRegistry = fullMdmRegistry;

      objectSpace.SessionInfo.ObjectSpaceLogger = EventLoggersSource.SessionLogger;

      TransactionManager.Open();
    }

    private static IObjectSpace CreateObjectSpace(IDriver driver, SessionInfo sessionInfo,
      IRunTimeModelManager modelManager, SessionOptions sessionOptions, IObjectIdGenerator objectIdGenerator, bool isAdministrationSession)
    {
      // Administration sessions begin administration mode; the Exclusive flag also begins
      // exclusive mode, and both can apply to one space.
      var objectSpace = ObjectSpaceFactory.Create(driver, sessionInfo, modelManager, objectIdGenerator, isAdministrationSession);
      if (isAdministrationSession)
        objectSpace.BeginAdministrationSession();

      if (sessionOptions.HasFlag(SessionOptions.Exclusive))
        objectSpace.BeginExclusiveMode();

      return objectSpace;
    }

    private static IObjectSpace CreateObjectSpaceEventLog(IDriver driver, ClientConnectionInfo clientConnectionInfo,
      SessionOptions sessionOptions, IObjectIdGenerator objectIdGenerator, bool isAdministrationSession)
    {
      // Differs from the main overload only in its concurrency mode.
      var sessionInfo = CreateSessionInfo(clientConnectionInfo, ConcurrencyMode.SnapshotIsolation);
      var modelManager = DatabaseServiceFactory.CreateFullModelManager();
      return CreateObjectSpace(driver, sessionInfo, modelManager, sessionOptions, objectIdGenerator, isAdministrationSession);
    }

    private static IObjectSpace CreateObjectSpace(IDriver driver, ClientConnectionInfo clientConnectionInfo, SessionOptions sessionOptions, IObjectIdGenerator objectIdGenerator, bool isAdministrationSession)
    {
      var sessionInfo = CreateSessionInfo(clientConnectionInfo, ConcurrencyMode.Pessimistic);
      var modelManager = DatabaseServiceFactory.CreateFullModelManager();
      return CreateObjectSpace(driver, sessionInfo, modelManager, sessionOptions, objectIdGenerator, isAdministrationSession);
    }

    private static SessionInfo CreateSessionInfo(ClientConnectionInfo clientConnectionInfo, ConcurrencyMode concurrencyMode)
    {
      var sessionInfo = SessionInfoFactory.Create(concurrencyMode);
      // With null connection info the user, machine and process names stay null.
      sessionInfo.UserName = clientConnectionInfo?.UserName;
      sessionInfo.MachineName = clientConnectionInfo?.MachineName;
      sessionInfo.ProcessName = clientConnectionInfo?.ProcessName;
      return sessionInfo;
    }

    private void ObjectSpaceRefreshHandler(object sender, RefreshEventArgs args)
    {
      if (_disposed)
        return;

      // Wait-expired refreshes trigger no recalculation; other refreshes run Calculate.
      if (args.Type == RefreshEventType.WaitExpired)
        return;

      try
      {
        Calculate();
      }
      catch (Exception ex)
      {
        // Errors are logged rather than rethrown, so the code raising the refresh is not
        // interrupted.
        LogError(ex);
      }
    }

    public void LogError(Exception e)
    {
      // A null exception is ignored.
      if (e == null)
        return;
      GlobalServiceData.LogError(e, SessionData.Id);
    }

    public void LogWarn(string msg)
    {
      GlobalServiceData.LogWarn(msg, SessionData.Id);
    }

    private void ObjectSpaceStateChangedHandler(object sender, SessionStateChangeEventArgs args)
    {
      if (_disposed)
        return;

      // Only Locked and WaitForSynchronization produce a warning; other states are ignored.
      switch (args.NewState)
      {
        case SessionState.Locked:
        case SessionState.WaitForSynchronization:
          LogWarn($"ObjectManager.State changed to {args.NewState}.");
          break;
      }
    }

    public void StartAsyncOperation(ApiObjectIdentifier operationId)
    {
      _dispatcher.StartAsyncOperation(operationId);
    }

    public void StartSyncOverAsyncOperation(SyncOverAsyncOperationImpl asyncOperationImpl, TimeSpan timeout)
    {
      // Hands the operation to the dispatcher and then blocks the caller until it finishes or the
      // timeout passes.
      _dispatcher.StartSyncOperation(asyncOperationImpl);
      asyncOperationImpl.Wait(timeout);
    }

    public void SwitchOperation(RealAsyncOperationImpl operationImpl)
    {
      _dispatcher.SwitchOperation(operationImpl);
    }

    public IReadOnlyList<ApiEvent> DequeueEvents(ApiObjectIdentifier operationId)
    {
      lock (_apiEventsQueue)
      {
        // Returns null when no queue exists for the operation; draining leaves the queue in the
        // dictionary.
        _apiEventsQueue.TryGetValue(operationId, out var apiEventsQueue);

        return apiEventsQueue?.DequeueEvents();
      }
    }

    public void ClearEvents(ApiObjectIdentifier operationId)
    {
      lock (_apiEventsQueue)
      {
        // Removes the whole queue along with any undrained events.
        _apiEventsQueue.Remove(operationId);
      }
    }

    public IReadOnlyList<ApiEvent> DequeueBroadcastEvents()
    {
      // Reads the queue kept under the reserved broadcast identifier.
      return DequeueEvents(ApiEvent.BroadcastEvent);
    }

    public IReadOnlyList<ApiEvent> DequeueCallbackEvents()
    {
      return DequeueEvents(ApiEvent.CallbackEvent);
    }

    public void SetActiveOperationId(ApiObjectIdentifier operationId)
    {
      lock (_activeOperationLock)
      {
        _activeOperationId = operationId;
      }
    }

    public ApiObjectIdentifier GetActiveOperationId()
    {
      lock (_activeOperationLock)
      {
        return _activeOperationId;
      }
    }

    public void EnqueueEvent(ApiEvent apiEvent)
    {
      // Events go to the operation active at the moment of the call; with none set, they land in
      // the queue of the default identifier.
      var operationId = GetActiveOperationId();

      InnerEnqueueEvent(apiEvent, operationId);
    }

    private void InnerEnqueueEvent(ApiEvent apiEvent, ApiObjectIdentifier operationId)
    {
      ApiEventsQueue apiEventsQueue;

      // Creation and enqueueing share one lock so two threads cannot both add a queue for the same
      // operation; postprocessing runs after the lock is released.
      lock (_apiEventsQueue)
      {
        if (!_apiEventsQueue.TryGetValue(operationId, out apiEventsQueue))
        {
          apiEventsQueue = new ApiEventsQueue();
          _apiEventsQueue.Add(operationId, apiEventsQueue);
        }

        apiEventsQueue.EnqueueEvent(apiEvent);
      }

      // For collection events both the added and removed items are postprocessed.
      if (apiEvent is CollectionApiEvent casted)
      {
        PostprocessReturnValue(casted.NewItems);
        PostprocessReturnValue(casted.OldItems);
      }
    }

    private void ClearEvents()
    {
      lock (_apiEventsQueue)
      {
        _apiEventsQueue.Clear();
      }
    }

    public void EnqueueBroadcastEvent(ApiEvent apiEvent)
    {
      InnerEnqueueEvent(apiEvent, ApiEvent.BroadcastEvent);
    }

    public void EnqueueCallbackEvent(ApiEvent apiEvent)
    {
      InnerEnqueueEvent(apiEvent, ApiEvent.CallbackEvent);
    }

    public CollectionImpl EnsureCollectionImpl(ApiObjectData objectData, bool forceCreate = true)
    {
      // An existing implementation is returned as is. Otherwise, with forceCreate false, the
      // factory yields null; with true, Parameters[0] must be the ApiObjectData of an operation
      // that builds the collection, which runs synchronously and is then looked up by identifier.
      return _implementationManager.GetOrMakeObjectImpl(objectData.Identifier, () =>
      {
        if (!forceCreate)
          return null;

        var asyncOperationImpl = CreateSyncOverAsyncOperation((ApiObjectData)objectData.Parameters[0]);
        StartSyncOverAsyncOperationSync(asyncOperationImpl);

        return _implementationManager.GetObjectImpl<CollectionImpl>(objectData.Identifier);
      });
    }

    public T GetObjectImpl<T>(ApiObjectIdentifier objectId) where T : class, IEntityImpl
    {
      return _implementationManager.GetObjectImpl<T>(objectId);
    }

    public T GetObjectImpl<T>(ApiObjectData objectData, bool forceCreate = true, bool strongType = false) where T : class, IEntityImpl
    {
      if (objectData == null)
        return null;

      // With strongType an object of another type is an error instead of a null.
      if (strongType && objectData.ObjectType != ObjectType.Collection)
        return (T)(object)GetObjectImpl<IEntityImpl>(objectData, forceCreate);

      // Property objects and scopes go through EnsurePropertyOwnerScope, and the as cast yields
      // null for another type; other kinds are only looked up and never built here.
      switch (objectData.ObjectType)
      {
        case ObjectType.PolynomObject:
        case ObjectType.ViewStateProperty:
        case ObjectType.TableStateProperty:
        case ObjectType.PrimitiveTypeProperty:
        case ObjectType.EnumerationProperty:
        case ObjectType.ReferenceTypeProperty:
        // Scopes the client combines (left, right, kind, options) are built here on first use.
        case ObjectType.IntersectPropertyOwnerScope:
        case ObjectType.ExceptPropertyOwnerScope:
        case ObjectType.UnionPropertyOwnerScope:
        case ObjectType.LinkedWithPropertyOwnerScope:
          return EnsurePropertyOwnerScope(objectData, forceCreate) as T;
        case ObjectType.Collection:
          return (T) (object) EnsureCollectionImpl(objectData, forceCreate);
        default:
          return GetObjectImpl<T>(objectData.Identifier);
      }
    }

    private T CreateObjectImpl<T>(IReadOnlyList<object> objects) where T : ObjectImpl
    {
      // This manager is prepended, so the chosen constructor takes it first; for example, two
      // objects select a three-parameter constructor.
      var args = new object[objects.Count + 1];
      args[0] = this;

      for (var i = 0; i < objects.Count; i++)
      {
        args[i + 1] = objects[i];
      }

      var type = typeof(T);
      Dictionary<int, ConstructorInfo> constructorInfos;
      // это для потокобезопасности
      lock (_constructorInfos)
      {
        if (!_constructorInfos.TryGetValue(type, out constructorInfos))
        {
          // Public constructors are not considered; only non-public instance ones.
          constructorInfos = type.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)
            .ToDictionary(info => info.GetParameters().Length);
          _constructorInfos.Add(type, constructorInfos);
        }
      }

      T obj;

      try
      {
        // The lookup runs outside the lock; a cached dictionary is never changed after it is
        // added.
        if (constructorInfos.TryGetValue(args.Length, out var constructorInfo))
        {
          obj = (T)constructorInfo.Invoke(args);
        }
        else
        {
          // Thrown inside the try but not caught there, since the catch only handles
          // TargetInvocationException.
          throw new InvalidOperationException($"No matching constructor found for {type.Name}({args.Length}).");
        }
      }
      catch (TargetInvocationException ex)
      {
        // строгой необходимости в этом нет
        // но какая-то информация в inner останется дополнительно к той что уже есть в InvokedObjectPath
        // сам TargetInvocationException это избыточная инфа от рефлекшна
        throw ex.InnerException ?? ex;
      }

      return obj;
    }

    public T EnsureObjectImpl<T>(IIdentificable identificable, params object[] objects) where T : ObjectImpl
    {
      // The identificable's FullMdm identifier is converted into an API identifier and the call
      // continues by identifier.
      return EnsureObjectImpl<T>(ApiObjectIdentifierConverter.CreateApiObjectIdentifier(ObjectIdMapper.GetFullMdmApiObjectIdentifier(identificable)), objects);
    }

    public T EnsureObjectImpl<T>(ApiObjectIdentifier objectId, params object[] objects) where T : ObjectImpl
    {
      // The constructor runs only when no implementation exists under objectId; otherwise the
      // extra objects are ignored.
      return _implementationManager.GetOrMakeObjectImpl(objectId, () => CreateObjectImpl<T>(objects));
    }

    public void AddObjectImpl(IEntityImpl objectImpl)
    {
      _implementationManager.AddObjectImpl(objectImpl.Identifier, objectImpl);
    }

    public AsyncOperationImpl GetAsyncOperationImpl(ApiObjectIdentifier operationId)
    {
      return _dispatcher.GetAsyncOperationImpl(operationId);
    }

    public void RemoveOperationImpl(AsyncOperationImpl operationImpl)
    {
      _dispatcher.RemoveOperationImpl(operationImpl);
    }

    public void NeedCalculate(ICalculateableImpl calculateableImpl)
    {
      // Marks the item for the next Calculate, which also runs from the refresh handler.
      _calculateManager.NeedCalculate(calculateableImpl);
    }

    public void Calculate()
    {
      _calculateManager.Calculate();
    }

    public void RemoveObjectImpl(IEntityImpl entityImpl)
    {
      _implementationManager.RemoveObjectImpl(entityImpl);
    }
  }
}
