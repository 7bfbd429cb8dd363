/*
 * Acts as the client-side proxy for one server session. It forwards API object operations to
 * ISessionApi, keeps client objects for server objects in an identifier-keyed cache, and turns
 * server events into state changes and notifications. Most operations build an OperationData and
 * run it through ExecuteOperation, which holds a read lock while
 * LowLevelCreateAndStartSyncOverAsyncOperation starts a SyncOverAsyncOperation on the server and
 * resumes it until done. Afterwards queued events are processed, and released cache entries are
 * reported under the write lock. Exceptions are mapped and logged, and disconnect or licence
 * faults raise Faulted and Closed once.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using Welletec.Polynom.Api.Clients.Convert;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Interfaces;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Operations;
using Welletec.Polynom.Api.Query;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Common.Security;
using Welletec.Polynom.Common.Starter;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Extensions;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Tools.User;

namespace Welletec.Polynom.Api.Clients;

internal partial class ProxyClient : IProxyClient, IDisposable, IChannelEvents
{
    /// <summary>
    /// Marker prefix checked on integrated-security user names in CreateSession. A name starting
    /// with it carries an encrypted name after it.
    /// </summary>
    private const string TrustedString = "{C38FB90B-FD75-4EF2-A1C2-AA91E9E6CAEC}";
    /// <summary>
    /// Gates cache release: ReleaseApiObjects does nothing unless OnFire is set, and
    /// InternalReleaseApiObjects resets it after each release attempt.
    /// </summary>
    private readonly FireStarter _cacheStarter;
    /// <summary>
    /// Holds the client objects created by GetOrCreateCachedApiObject and the entities added by
    /// RegisterClientSideEntity, keyed by identifier. With TrackReleasedKeys, CleanUp reports
    /// released identifiers, which InnerReleaseApiObjects sends to the server.
    /// </summary>
    private readonly IObjectCache<ApiObjectIdentifier, IApiEntity> _cache = new ObjectCache<ApiObjectIdentifier, IApiEntity>(TimeSpan.FromSeconds(30), ObjectCacheOptions.TrackReleasedKeys);

    /// <summary>
    /// Supplies preview paths and preview file contents for the viewpoint methods and
    /// CopyPreviewFileToLocalCache. It is disposed with the client.
    /// </summary>
    private readonly Converter _converter;

    /// <summary>
    /// Taken only with TryEnter in BackgroundProcessEvents, so two polls never run at
    /// once and a busy poll is skipped rather than queued.
    /// </summary>
    private readonly object _eventLocker = new();
    /// <summary>
    /// Event queues by managed thread id; key 0 is the shared queue used for async operation events
    /// and background polls. All access locks the dictionary itself.
    /// </summary>
    private readonly Dictionary<int, ApiEventsQueue> _eventsQueue = new();
    /// <summary>
    /// Caches for well-known objects by kind, built with a five-minute span and disposed in
    /// Dispose.
    /// </summary>
    private readonly IObjectCache<KnownConceptKind, IConcept> _knownConceptsCache = new ObjectCache<KnownConceptKind, IConcept>(TimeSpan.FromMinutes(5), ObjectCacheOptions.None);
    private readonly IObjectCache<KnownLinkDefinitionKind, ILinkDefinition> _knownLinkDefsCache = new ObjectCache<KnownLinkDefinitionKind, ILinkDefinition>(TimeSpan.FromMinutes(5), ObjectCacheOptions.None);
    private readonly IObjectCache<KnownPermissionKind, IPermission> _knownPermissionsCache = new ObjectCache<KnownPermissionKind, IPermission>(TimeSpan.FromMinutes(5), ObjectCacheOptions.None);
    private readonly IObjectCache<KnownPropertyDefinitionKind, IPropertyDefinition> _knownPropDefsCache = new ObjectCache<KnownPropertyDefinitionKind, IPropertyDefinition>(TimeSpan.FromMinutes(5), ObjectCacheOptions.None);
    private readonly IObjectCache<KnownRoleKind, IRole> _knownRolesCache = new ObjectCache<KnownRoleKind, IRole>(TimeSpan.FromMinutes(5), ObjectCacheOptions.None);
    /// <summary>
    /// SplitTcsLocation stores the split result in Item1 and null in Item2, keyed by the original
    /// location string.
    /// </summary>
    private readonly ObjectCache<string, Tuple<string, string>> _locationsCache = new(TimeSpan.FromMinutes(5), ObjectCacheOptions.None);

    /// <summary>
    /// Per-thread subscription batches opened by PrepareSubscribe. While a thread has an entry, its
    /// subscribe and unsubscribe calls only edit the set, and CompleteSubscribe later sends the
    /// collected collections in one call. Guarded by _subscribeLocker.
    /// </summary>
    private readonly Dictionary<int, HashSet<IApiEntity>> _prepareSubscribeEntities = new();
    private readonly object _subscribeLocker = new();

    /// <summary>
    /// Every ExecuteOperation variant holds the read lock while its body runs. ReleaseApiObjects
    /// takes the write lock with a zero timeout, so cache release is skipped rather than waited for
    /// while any operation is running. Recursion support lets an operation start on a thread that
    /// already holds the read lock without deadlocking.
    /// </summary>
    private readonly ReaderWriterLockSlim _syncSlim = new(LockRecursionPolicy.SupportsRecursion);

    /// <summary>
    /// Set once by OnChannelClosed so that Closed is raised at most once. _closedArgs keeps the
    /// args it was raised with, for reuse by HandleSessionDisconnect.
    /// </summary>
    private bool _closed;
    private EventArgs _closedArgs;

    /// <summary>
    /// Set first in Dispose. Together with _faulted it forms IsBroken.
    /// </summary>
    private bool _disposed;
    private bool _faulted;

    private EventArgs _faultedArgs;
    /// <summary>
    /// Ensures Faulted is raised once. The raising is deferred from OnChannelFaulted to
    /// OnChannelFaultedInvokeHandler, which runs after remote calls.
    /// </summary>
    private bool _faultedInvoke;

    private IPartLibInv _partLib;
    private Session _session;

    private ISessionApi _sessionApi;
    /// <summary>
    /// Copied from the session when it is created, and used to tag the log entries this proxy
    /// writes.
    /// </summary>
    private Guid _sessionId;
    private SessionMetadata _sessionMetadata;
    private bool _useSubscriptions;

    /// <summary>
    /// CurrentCultureInfo is captured here for the localized error strings. sessionApi must also
    /// implement IChannelEvents, or the cast below throws InvalidCastException. Its channel Closed
    /// and Faulted events feed OnChannelClosed and OnChannelFaulted.
    /// </summary>
    public ProxyClient(ISessionApi sessionApi)
    {
        CurrentCultureInfo = CultureInfo.CurrentCulture;

        _sessionApi = sessionApi;

        _cacheStarter = new FireStarter(100000, _cache.Delay);

        Resolver = ClientTypeResolver.Instance;

        _converter = new Converter(this);

        var channelEvents = (IChannelEvents)sessionApi;
        channelEvents.Closed += OnChannelClosed;
        channelEvents.Faulted += OnChannelFaulted;
    }

    /// <summary>
    /// Loaded on first use. ClosePartLib sets the field back to null, so the next access loads it
    /// again. Loading needs a valid Session, because InitializePartLib links the library to the
    /// session storage's component library.
    /// </summary>
    public IPartLibInv StandardProduct => _partLib ??= InitializePartLib();

    /// <summary>
    /// Entry points that check this return a default (null, false, 0 or nothing) without calling
    /// the server.
    /// </summary>
    private bool IsBroken => _faulted || _disposed;

    public event EventHandler Closed;
    public event EventHandler Faulted;

    public CultureInfo CurrentCultureInfo { get; set; }

    /// <summary>
    /// Arguments are converted by GetOperationDataArray before the call. GC.KeepAlive keeps data
    /// reachable until the operation has returned.
    /// </summary>
    public void Execute<TApiObject>(TApiObject apiObject, OperationMeta operationMeta, params object[] objects)
        where TApiObject : class, IApiObject
    {
        var data = new OperationData(apiObject, operationMeta, GetOperationDataArray(objects));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    /// <summary>
    /// Behaves like Execute; TCollection only constrains the call and is not used in the body.
    /// </summary>
    public void ExecuteWithCollection<TApiObject, TCollection>(TApiObject apiObject, OperationMeta operationMeta,
        params object[] objects) where TApiObject : class, IApiObject
        where TCollection : class, IApiObject
    {
        var data = new OperationData(apiObject, operationMeta, GetOperationDataArray(objects));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    /// <summary>
    /// data.Result is set by StartSyncOverAsyncOperationReturnOneValue. It stays at its default
    /// when ExecuteOperation swallowed an error.
    /// </summary>
    public TResult Execute<TResult, TApiObject>(TApiObject apiObject, OperationMeta operationMeta,
        params object[] objects) where TApiObject : class, IApiObject
    {
        var data = new OperationData<TResult>(apiObject, operationMeta, GetOperationDataArray(objects));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return data.Result;
    }

    /// <summary>
    /// The property is wrapped like any argument. The raw value data returned is then decoded
    /// against the property's Definition.
    /// </summary>
    public IPropertyValueData EvaluateFormulaByProperty(IFormula formula, OperationMeta operationMeta,
        IProperty property)
    {
        var data = new OperationData<ApiPropValueData>(formula, operationMeta, GetOperationDataArray(property));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return PropertyValue.GetApiPropValueDataDeserialize(data.Result, property.Definition);
    }

    public IApiReadOnlyCollection<TResult> ExecuteCollection<TResult, TApiObject>(IApiObject apiObject,
        OperationMeta operationMeta, params object[] objects) where TResult : class, IApiObject where TApiObject : class, IApiObject
    {
        // No server call is made here. A typed collection is registered first so that its
        // identifier is cached, and that identifier is appended as the last operation parameter.
        // The operation data is then attached to the collection with SetOperationData.
        var result = RegisterClientSideEntity(new TypedApiCollection<TResult>((ApiObject)apiObject));
        var @operator = GetOperationDataArray(objects).ToList();
        @operator.Add(result.Identifier);
        var data = new OperationData(apiObject, operationMeta, @operator.ToArray());
        result.SetOperationData(data);
        return RegisterClientSideEntity(result);
    }

    public ApiDataCollection<TResult> ExecuteApiDataCollection<TResult, TApiObject>(IApiObject apiObject, OperationMeta operationMeta, params object[] objects)
        where TResult : class, IApiObject
        where TApiObject : class, IApiObject
    {
        // The returned collection has its object data registered and typed by
        // ProcessApiDataCollection.
        var data = new OperationData<ApiDataCollection<TResult>>(apiObject, operationMeta, GetOperationDataArray(objects));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnManyValues(data));
        return data.Result;
    }

    public IReadOnlyList<TResult> GetReadOnlyCollection<TResult, TApiObject>(TApiObject apiObject, OperationMeta operationMeta,
        params object[] objects) where TApiObject : class, IApiObject
    {
        var data =
            new OperationData<ApiDataCollection<TResult>>(apiObject, operationMeta, GetOperationDataArray(objects));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnManyValues(data));
        return data.Result.TypedObjects;
    }

    /// <summary>
    /// Throws when the session belongs to another proxy (ArgumentException from
    /// CheckEntitySession). It throws FaultException&lt;InvalidObjectFault&gt; when no session
    /// exists or the client is disposed. The private setter below skips these checks.
    /// </summary>
    public Session Session
    {
        get
        {
            EnsureApiEntityValid(_session, _session?.Identifier ?? ApiObjectIdentifier.Empty);
            return _session;
        }
        private set => _session = value;
    }

    /// <summary>
    /// _disposed is set first, so IsBroken blocks new operations during teardown. Each cached
    /// ApiEntity has its proxy cleared, and errors while walking the cache are ignored. The caches
    /// and converter are disposed next, and then the connection is closed and the session API
    /// released.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
            return;
        _disposed = true;

        try
        {
            ICollection<IApiEntity> objects = _cache.GetAllObjects().Values;
            foreach (var o in objects)
                (o as ApiEntity)?.InnerSetProxyClient(null);
        }
        catch (Exception)
        {
            // ignored
        }

        _cache.Dispose();
        _knownConceptsCache.Dispose();
        _knownPropDefsCache.Dispose();
        _knownLinkDefsCache.Dispose();
        _knownPermissionsCache.Dispose();
        _knownRolesCache.Dispose();
        _converter.Dispose();
        // SafeCloseConnection needs _sessionApi, so it runs before the API is disposed and cleared
        // below.
        SafeCloseConnection();
        ClosePartLib();
        _sessionApi?.Dispose();
        _sessionApi = null;
        _sessionMetadata = null;
        Session = null;
        GC.SuppressFinalize(this);
    }

    public ClientTypeResolver Resolver { get; }

    /// <summary>
    /// Rethrows the mapped exception. It returns silently when mapping gave null, which happens for
    /// disposed-object errors and for disconnect faults after Dispose.
    /// </summary>
    public void OnException(Exception ex)
    {
        ex = InnerOnException(ex);
        if (ex != null)
            throw ex;
    }

    public void BackgroundProcessEvents()
    {
        // Monitor.Exit in finally releases the poll lock even when ProcessServiceEvents rethrows.
        if (!Monitor.TryEnter(_eventLocker, TimeSpan.FromMilliseconds(100)))
            return;
        try
        {
            ProcessServiceEvents();
        }
        finally
        {
            Monitor.Exit(_eventLocker);
        }
    }

    /// <summary>
    /// All object data gathered in the wide operation is sent in one RunWideOperation call on
    /// Session. Both objects are kept alive until that call has returned.
    /// </summary>
    public void RunWideOperation(WideOperation wideOperation)
    {
        var data = new OperationData(Session, Meta.Session.RunWideOperation, wideOperation.ObjectDatas);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
        GC.KeepAlive(wideOperation);
    }

    public void EnqueueApiEvents(int threadId, IReadOnlyCollection<ApiEvent> events)
    {
        ExecuteOperation(() => InnerEnqueueApiEvents(threadId, events));
    }

    /// <summary>
    /// For Developer protection the part library is closed before the server releases the licence.
    /// The protection is sent as a byte.
    /// </summary>
    public void ReleaseLicense(Protection protection)
    {
        if (IsBroken)
            return;
        if (protection == Protection.Developer)
            ClosePartLib();
        var data = new OperationData(Session, Meta.Session.ReleaseLicense, (byte)protection);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    public bool FullTextIndexCheckIsLoaded(FullTextIndex fullTextIndex)
    {
        var data = new OperationData<bool>(fullTextIndex, Meta.FullTextIndex.CheckIsLoaded, null);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return data.Result;
    }

    /// <summary>
    /// Runs on Session.Objects. The server returns the login list as the single result value, or
    /// null when the error was swallowed.
    /// </summary>
    public IReadOnlyList<UserFromSqlData> GetSqlLogins()
    {
        var data = new OperationData<IReadOnlyList<UserFromSqlData>>(Session.Objects, Meta.SessionObjects.GetSqlLogins, null);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return data.Result;
    }

    /// <summary>
    /// A null or empty location is returned unchanged. A cached split is reused. On a miss, the
    /// part library splits the location (loading the library if needed) and the tuple returned by
    /// Set supplies Item1. Exceptions go to OnException, and null is returned when it does not
    /// rethrow.
    /// </summary>
    public string SplitTcsLocation(ISessionObjects sessionObjects, string location)
    {
        try
        {
            if (string.IsNullOrEmpty(location))
                return location;

            return (_locationsCache.Get(location) ??
                    _locationsCache.Set(location, new Tuple<string, string>(StandardProduct.SplitTkrLocation(location), null))).Item1;
        }
        catch (Exception ex)
        {
            OnException(ex);
        }

        return null;
    }

    public int GetCollectionCount(ApiCollection collection)
    {
        var data = new OperationData<int>(Session, Meta.Session.GetCollectionCount, GetStrongApiEntity(collection));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return data.Result;
    }

    public ApiDataCollection<T> CreatePropertyOwnerScopeItemsEnumerator<T>(IPropertyOwnerScope propertyOwnerScope, bool simplify,
        ObjectType objectType) where T : class
    {
        var data = new OperationData<ApiDataCollection<T>>(Session, Meta.Session.CreateScopeItemEnumerator,
            GetStrongApiEntity(propertyOwnerScope), simplify, objectType);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnManyValues(data));
        return data.Result;
    }

    /// <summary>
    /// count holds the server's element count only when the subscription call ran now. A batched,
    /// already subscribed or broken case yields false and 0.
    /// </summary>
    public bool SubscribeApiCollection(ApiCollection collection, SubscribeResult subscribeResult, out int count)
    {
        if (IsBroken)
        {
            count = 0;
            return false;
        }

        var data = new OperationData<int>(Session, Meta.Session.SubscribeApiCollection,
            GetStrongApiEntity(collection));
        var onServer = InnerSubscribeApiEntity(collection, subscribeResult, data);
        count = onServer ? data.Result : 0;
        return onServer;
    }

    public void WaitAsyncOperation(AsyncOperation asyncOperation)
    {
        InnerWaitAsyncOperation(asyncOperation);
    }

    /// <summary>
    /// Runs without events: queued events are not processed and the cache is not released after the
    /// call. Only a pending Faulted event can be raised.
    /// </summary>
    public void RequestApiObjectData(ApiObject apiObject, ulong attributes)
    {
        ExecuteOperationWithoutEvents(() => StartSyncOverAsyncOperationRequestData(apiObject, attributes));
    }

    /// <summary>
    /// Sends changed attribute data through the entity's PropertySetter operation.
    /// </summary>
    public void SendApiObjectData(IApiEntity apiEntity, ApiObjectData objectData)
    {
        var data = new OperationData(apiEntity, Meta.ApiObject.PropertySetter, objectData);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    public void DeleteApiObject(IApiEntity apiEntity)
    {
        var data = new OperationData(apiEntity, Meta.IntfDeleteableApiObject.Delete, null);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    public void SubscribeApiObject(ApiEntity apiEntity, SubscribeResult subscribeResult)
    {
        // _useSubscriptions records that an object subscription has been requested on this
        // client.
        if (IsBroken)
            return;
        _useSubscriptions = true;
        // Subscription requests go through the Session object with the entity wrapped. The bool
        // from InnerSubscribeApiEntity is not used here.
        var data = new OperationData(Session, Meta.Session.SubscribeApiObject, GetStrongApiEntity(apiEntity));
        InnerSubscribeApiEntity(apiEntity, subscribeResult, data);
        GC.KeepAlive(data);
    }

    public void UnsubscribeApiEntity(ApiEntity apiEntity)
    {
        if (IsBroken)
            return;
        var apiEntityId = GetStrongApiEntity(apiEntity);
        var data = new OperationData(Session, Meta.Session.UnsubscribeEntity, apiEntityId);
        // Any exception, including one rethrown by OnException, is ignored, so unsubscribing never
        // throws. When the thread is batching, the entity is only removed from the batch.
        try
        {
            ExecuteOperation(() =>
            {
                lock (_subscribeLocker)
                {
                    var threadId = System.Environment.CurrentManagedThreadId;
                    if (_prepareSubscribeEntities.TryGetValue(threadId, out var prepareList))
                    {
                        prepareList.Remove(apiEntity);
                        return;
                    }
                }

                lock (apiEntity.SubscriptionLocker)
                {
                    StartSyncOverAsyncOperationReturnVoid(data);
                }
            });
        }
        catch (Exception)
        {
            // ignored
        }

        GC.KeepAlive(data);
    }

    /// <summary>
    /// Created on the client with state Current on first access and attached to this proxy. It is
    /// not fetched from the server and not added to the cache.
    /// </summary>
    public SessionMetadata SessionMetadata
    {
        get
        {
            if (_sessionMetadata != null)
                return _sessionMetadata;
            _sessionMetadata = new SessionMetadata(ObjectState.Current);
            _sessionMetadata.InnerSetProxyClient(this);
            return _sessionMetadata;
        }
    }

    /// <summary>
    /// With isEnumerable true, nothing is sent here. The returned DirectEnumerable holds a factory
    /// that builds fresh operation data and runs the query each time the factory is called, then
    /// wraps the processed collection in a DirectEnumerator. Both paths use _session directly,
    /// without the Session getter's checks.
    /// </summary>
    public object RemoteExecuteQuery<T>(ApiObjectIdentifier collectionId, string xml, bool isEnumerable)
    {
        if (isEnumerable)
        {
            return new DirectEnumerable<T>(() =>
            {
                var data = new OperationData<ApiDataCollection>(_session, Meta.Session.RemoteExecuteQuery,
                    collectionId, xml);
                return ExecuteOperation(() =>
                {
                    StartSyncOverAsyncOperationReturnOneValue(data);
                    return new DirectEnumerator<T>(this, ProcessApiDataCollection<T>(data.Result));
                });
            });
        }

        // Otherwise the query runs now and its single result is cast to T.
        var operationData = new OperationData<object>(_session, Meta.Session.RemoteExecuteQuery, collectionId, xml);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(operationData));
        return (T)operationData.Result;
    }

    /// <summary>
    /// Opens a subscription batch for the calling thread. A second call on the same thread keeps
    /// the existing batch. CompleteSubscribe must then run on the same thread, since batches are
    /// keyed by thread id.
    /// </summary>
    public void PrepareSubscribe()
    {
        var threadId = System.Environment.CurrentManagedThreadId;
        lock (_subscribeLocker)
        {
            if (_prepareSubscribeEntities.ContainsKey(threadId))
                return;
            _prepareSubscribeEntities.Add(threadId, new HashSet<IApiEntity>());
        }
    }

    public void CompleteSubscribe()
    {
        var threadId = System.Environment.CurrentManagedThreadId;
        lock (_subscribeLocker)
        {
            if (!_prepareSubscribeEntities.TryGetValue(threadId, out var prepareList))
                return;
            // The batch is removed before the server call, so subscriptions made after this point
            // go straight to the server.
            _prepareSubscribeEntities.Remove(threadId);

            var apiEntityIdentifiers = new List<StrongApiEntity>(prepareList.Count);
            // Only the ApiCollection entries of the batch are sent. When there are none, no call
            // is made.
            apiEntityIdentifiers.AddRange(
                prepareList.OfType<ApiCollection>().Select(GetStrongApiEntity));
            if (!apiEntityIdentifiers.Any())
                return;
            // The server call runs while _subscribeLocker is held, so other threads' subscribe and
            // batch calls wait for it.
            var data = new OperationData(Session.Objects, Meta.SessionObjects.CompleteSubscribe, apiEntityIdentifiers);
            ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
            GC.KeepAlive(data);
        }
    }

    public T GetAsyncOperationResult<T>(AsyncOperation<T> asyncOperation) where T : class, IApiObject
    {
        var data = new OperationData<T>(Session, Meta.Session.GetAsyncOperationResult,
            GetStrongApiEntity(asyncOperation));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return data.Result;
    }

    public void SendConfirmedAccess(Protection protection, bool access)
    {
        var data = new OperationData(Session, Meta.Session.SendConfirmedAccess, (byte)protection, access);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    public void RemoveAccess(Protection protection)
    {
        var data = new OperationData(Session, Meta.Session.RemoveAccess, (byte)protection);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    /// <summary>
    /// IgnoreEvents routes any events of this call to the shared queue (thread id 0).
    /// ExecuteOperationWithoutEvents then leaves them unprocessed for now.
    /// </summary>
    public ApiDataCollection<T> MoveNextDirectEnumerator<T>(IApiEntity enumerator)
    {
        var data = new OperationData<ApiDataCollection<T>>(enumerator, Meta.DirectEnumerator.MoveNext, null)
        {
            IgnoreEvents = true
        };
        ExecuteOperationWithoutEvents(() => StartSyncOverAsyncOperationReturnManyValues(data));
        return data.Result;
    }

    public void ResetDirectEnumerator(IApiEntity enumerator)
    {
        var data = new OperationData(enumerator, Meta.DirectEnumerator.Reset, null)
        {
            IgnoreEvents = true
        };
        ExecuteOperationWithoutEvents(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    /// <summary>
    /// GetApiObjectType uses exact type matching, so T must be one of the listed interface types. A
    /// class type throws ArgumentOutOfRangeException before anything is sent.
    /// </summary>
    public ApiDataCollection<T> CreatePropertyOwnerScopeEnumerator<T>(IPropertyOwnerScope propertyOwnerScope)
        where T : class, IPropertyOwner
    {
        var objectType = GetApiObjectType(typeof(T));
        var data = new OperationData<ApiDataCollection<T>>(Session, Meta.Session.CreateScopeEnumerator,
            GetStrongApiEntity(propertyOwnerScope), objectType);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnManyValues(data));
        return data.Result;
    }

    /// <summary>
    /// As with ExecuteCollection, nothing is executed here. The scope collection is registered, its
    /// own identifier is passed as the last parameter, and the operation data is attached to it.
    /// </summary>
    public IApiReadOnlyCollection<T> CreatePropertyOwnerScopeContentCollection<T>(IPropertyOwnerScope propertyOwnerScope)
        where T : class, IPropertyOwner
    {
        var objectType = GetApiObjectType(typeof(T));
        var result = RegisterClientSideEntity(PropertyOwnerScope.CreateScopeCollection<T>((ApiObject)propertyOwnerScope));
        var data = new OperationData<Guid>(Session, Meta.Session.CreateScopeCollection, GetStrongApiEntity(propertyOwnerScope), objectType, GetStrongApiEntity(result));
        result.SetOperationData(data);
        return (IApiReadOnlyCollection<T>)result;
    }

    /// <summary>
    /// The server returns XML. After parsing, each compare operation gets its metadata parent, and
    /// each compare option gets its operation parent.
    /// </summary>
    public PropertyDefinitionMetadata GetPropertyDefinitionMetadata(PropertyType propertyType)
    {
        var data = new OperationData<string>(Session.Objects, Meta.SessionObjects.GetPropertyDefinitionMetadataByPropertyType, propertyType);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        var propertyDefinitionMetadata = PropertyDefinitionMetadata.FromXml(data.Result);

        foreach (var compareOperationMetadata in propertyDefinitionMetadata.InnerCompareOperationsMetadata)
        {
            compareOperationMetadata.PropertyDefinitionMetadata = propertyDefinitionMetadata;
            foreach (var compareOptionMetadata in compareOperationMetadata.InnerCompareOptionsMetadata)
                compareOptionMetadata.CompareOperationMetadata = compareOperationMetadata;
        }

        return propertyDefinitionMetadata;
    }

    public void StartAsyncOperation(IAsyncOperation operation)
    {
        // Broken clients return before anything is sent. Errors from the start call go through
        // OnException, and the background loop below is not started when that rethrows.
        if (IsBroken)
            return;
        ExecuteOperation(() =>
            ApiDataSerializer.Read(_sessionApi.StartAsyncOperation(operation.Identifier)));
        // The operation's state comes with the service events: they are polled in the background
        // while it runs, so its Finish is raised even when nobody waits for it.
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                // The loop ends when the operation is done or the client breaks, polling at most
                // about every 100 ms. A busy poll lock just skips that round.
                while (!IsBroken && !operation.IsDone)
                {
                    BackgroundProcessEvents();
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
                // Already logged by OnException; a background poll has no caller to rethrow to.
            }
        });
    }

    public void AbortAsyncOperation(IAsyncOperation operation)
    {
        if (IsBroken)
            return;
        ExecuteOperation(() =>
            ApiDataSerializer.Read(_sessionApi.AbortAsyncOperation(operation.Identifier)));
    }

    /// <summary>
    /// Null gives null. An entity with an empty identifier is returned without caching and without
    /// setting its proxy. Otherwise the instance returned by the cache's Set gets this proxy and is
    /// returned.
    /// </summary>
    public T RegisterClientSideEntity<T>(T apiObject) where T : ApiEntity
    {
        if (apiObject == null)
            return null;
        if (apiObject.Identifier.IsEmpty)
            return apiObject;
        return ExecuteOperationWithoutEvents(
            () =>
            {
                var result = (T)_cache.Set(apiObject.Identifier, apiObject);
                result.InnerSetProxyClient(this);
                return result;
            });
    }

    public void RegisterDirectEnumerator(ApiEntity directEnumerator)
    {
        RegisterClientSideEntity(directEnumerator);
    }

    /// <summary>
    /// Removes the enumerator from the cache with the false flag, while ProcessEvents and
    /// LowLevelCreateAndStartSyncOverAsyncOperation pass true.
    /// </summary>
    public void UnregisterDirectEnumerator(IApiEntity directEnumerator)
    {
        _cache.Remove(directEnumerator.Identifier, false);
    }


    /// <summary>
    /// The defaults index 0 and count int.MaxValue request the whole collection. The server
    /// receives index, count and then the wrapped collection.
    /// </summary>
    public IReadOnlyList<T> GetCollectionRange<T>(ApiCollection collection, int index = 0, int count = int.MaxValue)
        where T : class, IApiEntity
    {
        var data =
            new OperationData<ApiDataCollection<T>>(Session, Meta.Session.GetCollectionRange, index, count,
                GetStrongApiEntity(collection));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnManyValues(data));
        return data.Result.TypedObjects;
    }

    public IPropertyOwnerScope CreateFullTextSearchScope(string searchText)
    {
        throw new NotImplementedException("Отсутствует мета: Meta.SessionObjects.FullTextSearch");
    }

    /// <summary>
    /// Refresh is sent to the given sessionObjects, which must belong to this proxy.
    /// </summary>
    public void RefreshObjects(SessionObjects sessionObjects)
    {
        var data = new OperationData(sessionObjects, Meta.SessionObjects.Refresh, null);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    public bool GetAreObjectsModified()
    {
        var data = new OperationData<bool>(Session.Objects, Meta.SessionObjects.CheckModified, null);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return data.Result;
    }

    public ApiDataCollection<T> CreateCollectionEnumerator<T>(ApiCollection collection)
    {
        var data = new OperationData<ApiDataCollection<T>>(Session, Meta.Session.CreateCollectionEnumerator,
            GetStrongApiEntity(collection));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnManyValues(data));
        return data.Result;
    }

    /// <summary>
    /// A returned transaction's data is registered into the cache. The result is null when the
    /// server returns none or the error was swallowed.
    /// </summary>
    public ITransaction GetActiveTransaction()
    {
        var data = new OperationData<ITransaction>(Session.Objects, Meta.SessionObjects.GetActiveTransaction, null);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return data.Result;
    }

    public bool ScopeContainsOwner(IPropertyOwnerScope propertyOwnerScope, IPropertyOwner propertyOwner)
    {
        var data = new OperationData<bool>(Session, Meta.Session.ScopeContains, GetStrongApiEntity(propertyOwnerScope),
            GetStrongApiEntity(propertyOwner));
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(data));
        return data.Result;
    }

    /// <summary>
    /// Only an operation in the Error state leads to a server call. The server is asked to raise
    /// the operation's error, and anything thrown goes through OnException, which rethrows the
    /// mapped fault.
    /// </summary>
    public void AsyncOperationRethrowException(IAsyncOperation asyncOperation)
    {
        if (IsBroken)
            return;
        try
        {
            if (asyncOperation.OperationState != AsyncOperationState.Error)
                return;
            ApiDataSerializer.Read(_sessionApi.RaiseAsyncOperationError(asyncOperation.Identifier));
        }
        catch (Exception ex)
        {
            OnException(ex);
        }
    }

    public void SetClientType(ISession session, ClientType clientType)
    {
        var data = new OperationData(session, Meta.Session.SetClientType, (byte)clientType);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnVoid(data));
        GC.KeepAlive(data);
    }

    /// <summary>
    /// Builds the request object data: kind SyncOverAsyncOperation, the target's identifier, the
    /// parameters, the operation index and the options as a byte. Nothing is sent here.
    /// </summary>
    public ApiObjectData CreateSyncOverAsyncOperation(IApiEntity apiEntity, OperationMeta operationMeta,
        IReadOnlyList<object> parameters = null)
    {
        return new ApiObjectData(ObjectType.SyncOverAsyncOperation, apiEntity.Identifier, parameters, operationMeta.Index,
            (byte)operationMeta.Options);
    }

    /// <summary>
    /// Objects that are not in the cache are skipped.
    /// </summary>
    public void SetProtectionMessage(ApiObjectIdentifier objectId, string msg)
    {
        GetCachedItem<ApiObject>(objectId)?.InnerSetProtectionMessage(msg);
    }

    /// <summary>
    ///     Генерирует и получает путь к файлу с предпросмотром
    /// </summary>
    /// <param name="viewpoint">Объект класса Viewpoint</param>
    public string GetPreviewPath(IViewpoint viewpoint, IDictionary<IContractPropertySource, IPropertyValueData> customParameterValues)
    {
        // The first element's name is passed, or null when the viewpoint has no elements. The
        // returned server path is then copied into the local cache.
        var pathToFileOnServer = _converter.GetPreviewPath(viewpoint, viewpoint.Elements.FirstOrDefault()?.Name, customParameterValues);
        return CopyPreviewFileToLocalCache(pathToFileOnServer);
    }

    public string GetSpecificFormatPath(IViewpoint viewpoint, ViewpointFileFormat fileFormat, IDictionary<IContractPropertySource, IPropertyValueData> customParameterValues = null)
    {
        var pathToFileOnServer = _converter.GetSpecificFormatPath(viewpoint, viewpoint.Elements.FirstOrDefault()?.Name,
            customParameterValues, fileFormat);
        return CopyPreviewFileToLocalCache(pathToFileOnServer);
    }

    /// <summary>
    /// Returns false without a server call for null data or for definitions that do not use value
    /// hashes. The cast throws for definitions that are not PropertyDefinition instances.
    /// </summary>
    public bool CheckPropValueExists(IPropertyDefinition definition, ApiPropValueData data)
    {
        if (data == null || !((PropertyDefinition)definition).UseValueHash())
            return false;
        var operationData = new OperationData<bool>(definition,
            Meta.PropertyDefinition.CheckPropValueExistsByHashAndBigHash, data.Hash.Hash, data.Hash.Signature)
        {
            IgnoreEvents = true
        };
        ExecuteOperationWithoutEvents(() => StartSyncOverAsyncOperationReturnOneValue(operationData));
        return operationData.Result;
    }

    /// <summary>
    /// Builds the argument array for assigning a value: owner and qualifier wrapped after the
    /// session check, followed by the raw value data.
    /// </summary>
    public object[] GetAssignPropertyValueParameters(IPropertyValueOwner owner, IApiObject qualifier, ApiPropValueData data)
    {
        return new object[] { GetStrongApiEntity(owner), GetStrongApiEntity(qualifier), data };
    }

    public bool CheckPropertyDefinitionHasValues(IPropertyDefinition propertyDefinition)
    {
        var operationData = new OperationData<bool>(propertyDefinition, Meta.PropertyDefinition.CheckHasValues, null);
        ExecuteOperation(() => StartSyncOverAsyncOperationReturnOneValue(operationData));
        return operationData.Result;
    }
    
    public IReadOnlyDictionary<IPropertyOwner, IReadOnlyDictionary<IPropertyQualifier, IPropertyValue>> GetPropertyValues(
        ISessionObjects sessionObjects, IEnumerable<IPropertyOwner> propertyOwners,
        IEnumerable<IPropertyQualifier> propertyQualifiers)
    {
        // propertyOwners is enumerated here and again for each returned owner missing from the
        // cache, so it must not be null. A null propertyQualifiers is sent as null.
        var operationData = new OperationData<Dictionary<object, object>>(sessionObjects,
            Meta.SessionObjects.GetPropertyValuesByPropertyOwnersAndPropertyQualifiers,
            GetStrongApiEntities(propertyOwners),
            propertyQualifiers != null ? GetStrongApiEntities(propertyQualifiers) : null);
        return ExecuteOperation(() =>
        {
            StartSyncOverAsyncOperationReturnOneValue(operationData);
            var result = operationData.Result;
            var dictionary = new Dictionary<IPropertyOwner, IReadOnlyDictionary<IPropertyQualifier, IPropertyValue>>();
            foreach (var item in result)
            {
                // Owners are looked up in the cache, then among the requested owners; an owner
                // found in neither is left out. Qualifiers and values are registered from the
                // returned data, and pairs that fail registration are left out.
                var propertyOwner = (IPropertyOwner)_cache.Get((ApiObjectIdentifier)item.Key)
                    ?? propertyOwners.FirstOrDefault(o => o != null && o.Identifier.Equals((ApiObjectIdentifier)item.Key));
                if (propertyOwner == null)
                    continue;
                var subDictionary = new Dictionary<IPropertyQualifier, IPropertyValue>();
                foreach (var kvp in (Dictionary<object, object>)item.Value)
                {
                    var qualifier = (IPropertyQualifier)RegisterObject((ApiObjectData)kvp.Key);
                    if (qualifier == null)
                        continue;
                    var propValue = (IPropertyValue)RegisterObject((ApiObjectData)kvp.Value);
                    if (propValue == null)
                        continue;
                    subDictionary.Add(qualifier, propValue);
                }

                dictionary.Add(propertyOwner,
                    new ReadOnlyDictionary<IPropertyQualifier, IPropertyValue>(subDictionary));
            }

            return new ReadOnlyDictionary<IPropertyOwner, IReadOnlyDictionary<IPropertyQualifier, IPropertyValue>>(
                dictionary);
        });
    }

    /// <summary>
    /// IPropertyOwnerScope is answered here first with the same value GetApiObjectTypeInner would
    /// give.
    /// </summary>
    public ObjectType GetApiObjectType(Type type)
    {
        if (typeof(IPropertyOwnerScope) == type)
            return ObjectType.PropertyOwnerScope;
        return GetApiObjectTypeInner(type);
    }

    /// <summary>
    /// Raises Closed at most once. CompareExchange with null for both values only reads the current
    /// delegate atomically, and the event is raised with that delegate.
    /// </summary>
    private void OnChannelClosed(object sender, EventArgs args)
    {
        if (_closed)
            return;
        _closed = true;
        _closedArgs = args;
        Interlocked.CompareExchange(ref Closed, null, null)?.Invoke(sender, _closedArgs);
    }

    /// <summary>
    /// Marks the client faulted once and copies the exception message to the session's protection
    /// message (null when args are not FaultedEventArgs). Faulted itself is not raised here; that
    /// waits for OnChannelFaultedInvokeHandler.
    /// </summary>
    private void OnChannelFaulted(object sender, EventArgs args)
    {
        if (_faulted)
            return;
        _faulted = true;
        _faultedArgs = args;
        var faultedEventArgs = _faultedArgs as FaultedEventArgs;
        _session?.InnerSetProtectionMessage(faultedEventArgs?.Exception?.Message);
    }

    /// <summary>
    /// Does nothing until a fault has been recorded, and raises Faulted at most once.
    /// </summary>
    private void OnChannelFaultedInvokeHandler()
    {
        if (!_faulted || _faultedInvoke)
            return;
        _faultedInvoke = true;
        Interlocked.CompareExchange(ref Faulted, null, null)?.Invoke(this, _faultedArgs);
    }

    /// <summary>
    /// The point after each remote call where a fault recorded during the call becomes the Faulted
    /// event.
    /// </summary>
    private void AfterRemoteCall()
    {
        OnChannelFaultedInvokeHandler();
    }

    /// <summary>
    /// Assembly.Load throws when the assembly cannot be found. A found assembly without the
    /// expected type gives the localized CantLoadPartLib error instead.
    /// </summary>
    private IPartLibInv InitializePartLib()
    {
        var assembly = Assembly.Load(new AssemblyName("Welletec.Polynom.PartLib"));
        var type = assembly?.GetType("Welletec.Polynom.PartLib.PartLibInv");
        if (type == null)
            throw new InvalidOperationException(ErrorStrings.ResourceManager.GetString("CantLoadPartLib", CurrentCultureInfo));
        var instance = (IPartLibInv)Activator.CreateInstance(type);
        instance.UpdateDataLink(Session.Storage.ComponentLibrary);
        return instance;
    }

    /// <summary>
    /// Only ApiEntity instances carry a ProxyClient to compare. Null and other IApiEntity
    /// implementations pass unchecked.
    /// </summary>
    private void CheckEntitySession(IApiEntity apiEntity)
    {
        if (apiEntity is ApiEntity bufferObject && bufferObject.ProxyClient != this)
            throw new ArgumentException(
                string.Format(ErrorStrings.ResourceManager.GetString("WrongObjectSession", CurrentCultureInfo),
                    apiEntity));
    }

    /// <summary>
    /// Entities of another proxy throw ArgumentException first. A null entity or a disposed client
    /// then throws FaultException&lt;InvalidObjectFault&gt;, with the message naming the identifier
    /// and "null" or "disposed".
    /// </summary>
    private void EnsureApiEntityValid(IApiEntity apiEntity, ApiObjectIdentifier apiEntityId)
    {
        CheckEntitySession(apiEntity);
        if (apiEntity != null && !_disposed)
            return;
        var message = string.Format(ErrorStrings.ResourceManager.GetString("WrongObjectState", CurrentCultureInfo),
            apiEntityId, apiEntity == null ? "null" : "disposed");
        throw new FaultException<InvalidObjectFault>(new InvalidObjectFault(message), message);
    }

    /// <summary>
    /// Every entity argument passes the session check before it is wrapped.
    /// </summary>
    private StrongApiEntity GetStrongApiEntity(IApiEntity apiEntity)
    {
        CheckEntitySession(apiEntity);
        return new StrongApiEntity(apiEntity);
    }

    private StrongApiEntity[] GetStrongApiEntities<T>(IEnumerable<T> enumerable) where T : IApiEntity
    {
        return enumerable.Select(t => GetStrongApiEntity(t)).ToArray();
    }

    /// <summary>
    /// Callback events are handled immediately and removed from the list. The objects carried by
    /// the remaining events are registered before they are returned. A null response gives the
    /// shared empty list.
    /// </summary>
    private IReadOnlyList<ApiEvent> GetApiEvents(ApiResponse response)
    {
        var events = response?.Events ?? ApiEvent.EmptyEvents;
        if (events.Count == 0)
            return events;
        var apiEvents = new List<ApiEvent>(events.Count);
        foreach (var apiEvent in events)
            if (apiEvent.EventType == ApiEventType.Callback)
                ProcessAsyncOperationCallback(apiEvent.Identifier, ((CallbackApiEvent)apiEvent).Callback);
            else
                apiEvents.Add(apiEvent);

        InnerRegisterEventObjects(apiEvents);

        return apiEvents;
    }

    /// <summary>
    /// Skips when broken, when the starter has not fired, when this thread still holds a read lock,
    /// or when the write lock is not free at once. AfterRemoteCall runs after the lock is released.
    /// </summary>
    private void ReleaseApiObjects()
    {
        if (IsBroken || !_cacheStarter.OnFire)
            return;
        if (_syncSlim.IsReadLockHeld)
            return;
        if (!_syncSlim.TryEnterWriteLock(0))
            return;
        try
        {
            InternalReleaseApiObjects();
        }
        finally
        {
            _syncSlim.ExitWriteLock();
            AfterRemoteCall();
        }
    }

    /// <summary>
    /// The starter is reset in finally, so a failed release still waits for the next firing.
    /// </summary>
    private void InternalReleaseApiObjects()
    {
        if (IsBroken || !_cacheStarter.OnFire)
            return;
        try
        {
            InnerReleaseApiObjects();
        }
        finally
        {
            _cacheStarter.Reset();
        }
    }

    private void InnerReleaseApiObjects()
    {
        if (IsBroken)
            return;
        using var releasedKeys = new ManagedBag<ApiObjectIdentifier>(0, true);
        // CleanUp calls back for each released identifier, and the bag is locked around each add.
        _cache.CleanUp(identifier =>
        {
            lock (releasedKeys)
                releasedKeys.Add(identifier);
        });

        // Nothing is sent when no key was released or the session API is gone. Otherwise all
        // released identifiers go in one serialized request.
        if (releasedKeys.Count == 0 || _sessionApi == null)
            return;

        using var stream = new MemoryStream();

        ApiDataSerializer.Write(releasedKeys, stream);

        ApiDataSerializer.Read(_sessionApi.ReleaseApiObjects(stream));
    }

    /// <summary>
    /// Order: the deferred Faulted event first, then queued events for this thread and the shared
    /// queue, then a cache release attempt.
    /// </summary>
    private void AfterOperationExecute()
    {
        AfterRemoteCall();
        ProcessEvents();
        ReleaseApiObjects();
    }

    /// <summary>
    /// EndOperation runs before AfterOperationExecute, so the read lock is released before events
    /// are processed and before ReleaseApiObjects tries the write lock. Exceptions from the action
    /// or from that follow-up go to OnException, which rethrows unless mapping swallowed them.
    /// </summary>
    private void ExecuteOperation(Action action)
    {
        try
        {
            BeginOperation();
            try
            {
                action();
            }
            finally
            {
                EndOperation();
                AfterOperationExecute();
            }
        }
        catch (Exception ex)
        {
            OnException(ex);
        }
    }

    /// <summary>
    /// Returns default when OnException swallowed the error.
    /// </summary>
    private T ExecuteOperation<T>(Func<T> function)
    {
        try
        {
            BeginOperation();
            try
            {
                return function();
            }
            finally
            {
                EndOperation();
                AfterOperationExecute();
            }
        }
        catch (Exception ex)
        {
            OnException(ex);
        }

        return default;
    }

    /// <summary>
    /// Unlike ExecuteOperation, it neither processes queued events nor releases cache entries
    /// afterwards; it only raises a pending Faulted event.
    /// </summary>
    private void ExecuteOperationWithoutEvents(Action action)
    {
        try
        {
            BeginOperation();
            try
            {
                action();
            }
            finally
            {
                EndOperation();
                AfterRemoteCall();
            }
        }
        catch (Exception ex)
        {
            OnException(ex);
        }
    }

    private T ExecuteOperationWithoutEvents<T>(Func<T> function)
    {
        try
        {
            BeginOperation();
            try
            {
                return function();
            }
            finally
            {
                EndOperation();
                AfterRemoteCall();
            }
        }
        catch (Exception ex)
        {
            OnException(ex);
        }

        return default;
    }

    /// <summary>
    /// Null when broken. GetApiEvents treats null as no events.
    /// </summary>
    private ApiResponse GetServiceEvents()
    {
        if (IsBroken)
            return null;
        return (ApiResponse)ApiDataSerializer.Read(_sessionApi.GetServiceEvents());
    }

    /// <summary>
    /// First checks the events already received. It then resumes the server operation until a batch
    /// reports it done, the client breaks, or the response signals an operation error. Every batch
    /// is appended to events. The last response is returned, or a fresh OK response when no resume
    /// was needed. A null stream throws InvalidOperationException.
    /// </summary>
    private ApiResponse InnerWaitSyncOverAsyncOperation(SyncOverAsyncOperation asyncOperation,
        ref List<ApiEvent> events)
    {
        IReadOnlyList<ApiEvent> pausedEvents = events;
        var asyncOperationId = asyncOperation.Identifier;
        var apiResponse = new ApiResponse(ApiResponse.StateOk);
        while (!IsBroken && !AsyncOperationIsDone(asyncOperationId, pausedEvents))
        {
            var memoryStream = _sessionApi.ResumeSyncOverAsyncOperation(asyncOperationId);
            if (memoryStream == null)
                throw new InvalidOperationException("No response.");
            apiResponse = (ApiResponse)ApiDataSerializer.Read(memoryStream);
            pausedEvents = GetApiEvents(apiResponse);
            events.AddRange(pausedEvents);
            if (apiResponse.IsOperationError)
                break;
        }

        return apiResponse;
    }

    private void InnerWaitAsyncOperation(IAsyncOperation asyncOperation)
    {
        // Polls service events with a 1 ms sleep until the operation finishes or the client
        // breaks. A broken client returns without rethrowing the operation's error. It polls under
        // the background poll's lock, so a batch taken earlier is never applied after a later one
        // (an earlier Started state would overwrite the done state).
        while (!IsBroken && !asyncOperation.IsDone)
        {
            BackgroundProcessEvents();
            if (!IsBroken && !asyncOperation.IsDone)
                Thread.Sleep(1);
        }

        if (IsBroken)
            return;
        // Reached only when the operation is done. An Error state is turned into a rethrown
        // exception.
        AsyncOperationRethrowException(asyncOperation);
    }

    /// <summary>
    /// Callback events run as they are found. Any other event carrying this operation's identifier
    /// is cast to AsyncOperationApiEvent, and a done state ends the search with true.
    /// </summary>
    private bool AsyncOperationIsDone(ApiObjectIdentifier asyncOperationId, IReadOnlyList<ApiEvent> events)
    {
        foreach (var apiEvent in events)
            if (apiEvent.EventType == ApiEventType.Callback)
            {
                ProcessAsyncOperationCallback(apiEvent.Identifier, ((CallbackApiEvent)apiEvent).Callback);
            }
            else if (apiEvent.Identifier.Equals(asyncOperationId) &&
                     AsyncOperation.OperationIsDone(((AsyncOperationApiEvent)apiEvent).OperationState))
            {
                return true;
            }

        return false;
    }

    /// <summary>
    /// Handles only the check-access callback. Its parameters[1] is parsed as int and narrowed to a
    /// byte protection value, and parameters[2] is parsed as the context identifier, so such a
    /// callback must carry at least three parts. A client delta is added before the check.
    /// </summary>
    public void ProcessAsyncOperationCallback(ApiObjectIdentifier callbackId, string callback)
    {
        if (IsBroken)
            return;
        if (string.IsNullOrEmpty(callback))
            return;
        var parameters = callback.Split(Meta.CallbackParametersDelimiter);
        if (parameters.Length == 0)
            return;
        if (parameters[0] == Meta.CheckAcessCallbackName)
        {
            Session.AddDelta(DeltaDesc.ClientDelta);
            var protection = (Protection)(byte)int.Parse(parameters[1]);
            var contextId = ApiObjectIdentifier.Parse(parameters[2]);
            Session.CheckDelta(protection, contextId);
        }
    }

    /// <summary>
    /// Used in warnings so that a null entity prints as "&lt;null&gt;" instead of throwing.
    /// </summary>
    private static string GetSafeEntityString(IApiEntity apiEntity)
    {
        if (apiEntity == null)
            return "<null>";
        return apiEntity.ToString();
    }

    private ApiResponse LowLevelCreateAndStartSyncOverAsyncOperation(int threadId, IApiEntity apiEntity,
        OperationMeta operationMeta, IReadOnlyList<object> parameters)
    {
        // On a broken client this ObjectDisposedException goes through HandleException to
        // HandleFatalException. That logs it, disposes the session or closes the connection, and
        // returns null, so callers get default values.
        if (IsBroken || _sessionApi == null)
            throw new ObjectDisposedException(
                string.Format(ErrorStrings.ResourceManager.GetString("SessionWasDone", CurrentCultureInfo), operationMeta));

        SyncOverAsyncOperation asyncOperation = null;
        var objectData = CreateSyncOverAsyncOperation(apiEntity, operationMeta, parameters);
        ApiResponse response;
        using (var stream = new MemoryStream())
        {
            ApiDataSerializer.Write(objectData, stream);
            response = (ApiResponse)ApiDataSerializer.Read(_sessionApi.CreateAndStartSyncOverAsyncOperation(stream));
        }

        // Only returned data of the SyncOverAsyncOperation kind creates an operation to wait on.
        if (response.RetVal is ApiObjectData retValData && retValData.ObjectType == ObjectType.SyncOverAsyncOperation)
            asyncOperation = (SyncOverAsyncOperation)GetOrCreateCachedApiObject(retValData);

        // Without such an operation, an OK response means the call finished at once and is
        // returned as is. Any other state throws.
        if (asyncOperation == null)
        {
            if (response.IsOk)
                return response;
            throw new InvalidOperationException($"Response: {response.State}, but asyncOperation is null.");
        }

        try
        {
            // On an operation error, the events so far are queued for this thread before the
            // server is asked to raise the error. If that call returns normally, waiting
            // continues.
            var events = new List<ApiEvent>(GetApiEvents(response));
            if (response.IsOperationError)
            {
                InnerEnqueueApiEvents(threadId, events);
                ApiDataSerializer.Read(_sessionApi.RaiseAsyncOperationError(asyncOperation.Identifier));
            }

            response = InnerWaitSyncOverAsyncOperation(asyncOperation, ref events);
            if (response.IsOperationError)
            {
                InnerEnqueueApiEvents(threadId, events);
                ApiDataSerializer.Read(_sessionApi.RaiseAsyncOperationError(asyncOperation.Identifier));
            }

            if (!response.IsOk)
                throw new InvalidOperationException($"Response: {response.State} is not ok.");

            // The returned response carries every event batch in arrival order. Example: two
            // events in the first response and one from each of two resumes give four events.
            return new ApiResponse(response.State, events, response.RetVal);
        }
        finally
        {
            // The operation is removed from the cache whether the wait succeeded or threw.
            _cache.Remove(asyncOperation.Identifier, true);
        }
    }

    private ApiResponse InnerCreateAndStartSyncOverAsyncOperation(OperationData operationData)
    {
        try
        {
            EnsureApiEntityValid(operationData.ApiEntity, operationData.ApiEntityId);
            // IgnoreEvents sends events to the shared queue (id 0) instead of the caller's.
            var threadId = operationData.IgnoreEvents ? 0 : System.Environment.CurrentManagedThreadId;
            var response = LowLevelCreateAndStartSyncOverAsyncOperation(threadId, operationData.ApiEntity,
                operationData.OperationMeta, operationData.Parameters);
            InnerEnqueueApiEvents(threadId, GetApiEvents(response));
            return response;
        }
        catch (Exception)
        {
            // Failures are logged as warnings with the operation and target and then rethrown.
            // AfterRemoteCall runs in both cases.
            GlobalClientData.LogWarn(
                $"{operationData.OperationMeta} on {GetSafeEntityString(operationData.ApiEntity)} raise exception.",
                _sessionId);
            throw;
        }
        finally
        {
            AfterRemoteCall();
        }
    }

    protected void StartSyncOverAsyncOperationReturnOneValue<T>(OperationData<T> operationData)
    {
        var retVal = InnerCreateAndStartSyncOverAsyncOperation(operationData).RetVal;
        // Object data becomes the registered client object, which is null for disconnected or
        // invalid data. Other values are cast to T as they are, and a mismatch throws
        // InvalidCastException.
        operationData.Result = (T)(retVal is ApiObjectData objectData ? RegisterObject(objectData) : retVal);
    }

    /// <summary>
    /// Converts raw collection items into T. Null stays default. Object data is registered, giving
    /// default when the object is not a T. Key/value pairs become groupings, nested collections
    /// become plain enumerables, and anything else is cast. Null Objects yields an empty typed
    /// collection with the same enumerator id and IsAll flag.
    /// </summary>
    private ApiDataCollection<T> ProcessApiDataCollection<T>(ApiDataCollection apiDataCollection)
    {
        if (apiDataCollection.Objects == null)
            return new ApiDataCollection<T>(apiDataCollection.EnumeratorId, Array.Empty<T>(), apiDataCollection.IsAll);

        var items = new List<T>(apiDataCollection.Objects.Count);
        try
        {
            foreach (var item in apiDataCollection.Objects)
            {
                switch (item)
                {
                    case null:
                        items.Add(default);
                        break;
                    case ApiObjectData objectData:
                        items.Add(RegisterObject(objectData) is T typedItem ? typedItem : default);
                        break;
                    // T must be a generic type whose first two arguments are the key and element
                    // types. Example: T = IGrouping<string, IElement> turns the pair ("A",
                    // collection of two element datas) into Grouping<string, IElement> keyed "A"
                    // over the two registered elements.
                    case KeyValuePair<object, object> pair:
                    {
                        var genericArguments = typeof(T).GetGenericArguments();
                        var keyType = genericArguments[0];
                        var elementType = genericArguments[1];
                        var groupingType = typeof(ApiDataSerializer.Grouping<,>).MakeGenericType(keyType, elementType);
                        var key = pair.Key is ApiObjectData keyData ? RegisterObject(keyData) : pair.Key;
                        var elements = CreatePlainDirectEnumerable(elementType, pair.Value);
                        var grouping = groupingType.GetConstructors(BindingFlags.Instance | BindingFlags.Public)
                            .First(t => t.GetParameters().Length == 2)
                            .Invoke(new[] { key, elements });
                        items.Add((T)grouping);
                        break;
                    }
                    // T's first generic argument is used as the element type of the nested
                    // enumerable.
                    case ApiDataCollection nestedCollection:
                        items.Add((T)CreatePlainDirectEnumerable(typeof(T).GetGenericArguments()[0], nestedCollection));
                        break;
                    default:
                        items.Add((T)item);
                        break;
                }
            }
        }
        catch (TargetInvocationException ex)
        {
            // Reflection invocations wrap exceptions, so the inner exception is rethrown in place
            // of the wrapper.
            throw ex.InnerException ?? ex;
        }

        return new ApiDataCollection<T>(apiDataCollection.EnumeratorId, items, apiDataCollection.IsAll);
    }

    /// <summary>
    /// Processes a nested collection through reflection. It calls
    /// ProcessApiDataCollection&lt;elementType&gt; by its name, wraps the result in a
    /// DirectEnumerator&lt;elementType&gt; with this proxy, and wraps that in a
    /// PlainDirectEnumerable&lt;elementType&gt;. Renaming ProcessApiDataCollection makes this throw
    /// InvalidOperationException at run time.
    /// </summary>
    private object CreatePlainDirectEnumerable(Type elementType, object apiDataCollection)
    {
        var processMethod = typeof(ProxyClient).GetMethod("ProcessApiDataCollection",
            BindingFlags.Instance | BindingFlags.NonPublic);
        if (processMethod == null)
            throw new InvalidOperationException();
        var processed = processMethod.MakeGenericMethod(elementType).Invoke(this, new[] { apiDataCollection });
        var enumerator = typeof(DirectEnumerator<>).MakeGenericType(elementType)
            .GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)
            .First(t => t.GetParameters().Length == 2)
            .Invoke(new object[] { this, processed });
        return typeof(PlainDirectEnumerable<>).MakeGenericType(elementType)
            .GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)
            .First()
            .Invoke(new[] { enumerator });
    }

    protected ApiDataCollection<T> StartSyncOverAsyncOperationReturnManyValues<T>(OperationData<ApiDataCollection<T>> operationData)
    {
        var retVal = InnerCreateAndStartSyncOverAsyncOperation(operationData).RetVal;
        // A plain list is wrapped as a complete collection with an empty enumerator id, and null
        // becomes an empty one. Other return types throw ArgumentOutOfRangeException.
        var dataCollection = retVal switch
        {
            ApiDataCollection collection => collection,
            IReadOnlyList<object> list => new ApiDataCollection(ApiObjectIdentifier.Empty, list, true),
            null => new ApiDataCollection(ApiObjectIdentifier.Empty, null, true),
            _ => throw new ArgumentOutOfRangeException("RetVal")
        };
        return operationData.Result = ProcessApiDataCollection<T>(dataCollection);
    }

    protected void StartSyncOverAsyncOperationReturnVoid(OperationData operationData)
    {
        InnerCreateAndStartSyncOverAsyncOperation(operationData);
    }

    /// <summary>
    /// A zero mask returns without a server call. A non-OK response or null attributes leave the
    /// object unchanged.
    /// </summary>
    protected void StartSyncOverAsyncOperationRequestData(ApiObject apiObject, ulong mask)
    {
        if (mask == 0)
            return;
        var response = InnerCreateAndStartSyncOverAsyncOperation(
            new OperationData(apiObject, Meta.ApiObject.PropertyGetter, mask) { IgnoreEvents = true });
        if (!response.IsOk)
            return;
        var attributes = (IReadOnlyList<ApiObjectAttribute>)response.RetVal;
        if (attributes == null)
            return;
        apiObject.InnerSetValues(PreprocessDataAttributes(attributes));
    }

    /// <summary>
    /// Empty attributes are dropped. Object data values are replaced by their registered client
    /// objects, which can be null. Sequences of object data become arrays with null entries
    /// removed.
    /// </summary>
    private IEnumerable<ApiObjectAttribute> PreprocessDataAttributes(IEnumerable<ApiObjectAttribute> attributes)
    {
        var result = attributes.Where(t => !t.IsEmpty).ToList();
        for (var i = 0; i < result.Count; i++)
        {
            var attribute = result[i];
            var value = attribute.Value;
            object processedValue;
            if (value is ApiObjectData objectData)
                processedValue = RegisterObject(objectData);
            else if (value is IEnumerable<ApiObjectData> objectDatas)
                processedValue = objectDatas.Select(RegisterObject).Where(t => t != null).ToArray();
            else
                processedValue = value;
            result[i] = new ApiObjectAttribute(attribute.Index, processedValue);
        }

        return result;
    }

    private void BeginOperation()
    {
        _syncSlim.EnterReadLock();
    }

    private void EndOperation()
    {
        _syncSlim.ExitReadLock();
    }

    /// <summary>
    /// Lets each event register the objects it carries into this proxy's cache.
    /// </summary>
    private void InnerRegisterEventObjects(IReadOnlyCollection<ApiEvent> events)
    {
        if (events == null || events.Count == 0)
            return;
        foreach (var apiEvent in events)
            apiEvent.RegisterObjects(this);
    }

    private FaultException HandleFaultException(FaultException ex)
    {
        var parts = ex.Message.Split('\u0007');
        if (parts.Length != 2)
            return ex;
        var faultName = parts[0];
        var message = parts[1];
        switch (faultName)
        {
            case "AsyncLockFault":
                return new FaultException<AsyncLockFault>(new AsyncLockFault(message), message);
            case "ChangeConflictFault":
                return new FaultException<ChangeConflictFault>(new ChangeConflictFault(message), message);
            case "OperationFault":
                return new FaultException<OperationFault>(new OperationFault(message), message);
            case "WriteLockFault":
                return new FaultException<WriteLockFault>(new WriteLockFault(message), message);
            case "UniquenessFault":
                return new FaultException<UniquenessFault>(new UniquenessFault(message), message);
            case "SessionDisconnectedFault":
                return new FaultException<SessionDisconnectedFault>(new SessionDisconnectedFault(message), message);
            case "AccessWriteFault":
                return new FaultException<AccessWriteFault>(new AccessWriteFault(message), message);
            case "StorageVersionFault":
                return new FaultException<StorageVersionFault>(new StorageVersionFault(message), message);
            case "SecurityManagerFault":
                return new FaultException<SecurityManagerFault>(new SecurityManagerFault(message), message);
            case "InvalidStorageFault":
                return new FaultException<InvalidStorageFault>(new InvalidStorageFault(message), message);
            case "PermissionCannotReduceSeverityFault":
                return new FaultException<PermissionCannotReduceSeverityFault>(new PermissionCannotReduceSeverityFault(message), message);
            case "PartlibFault":
                return new FaultException<PartlibFault>(new PartlibFault(message), message);
            case "InvalidObjectFault":
                return new FaultException<InvalidObjectFault>(new InvalidObjectFault(message), message);
            case "SystemObjectFault":
                return new FaultException<SystemObjectFault>(new SystemObjectFault(message), message);
            case "InvalidParameterFault":
                return new FaultException<InvalidParameterFault>(new InvalidParameterFault(message), message);
            case "ClassNotFoundExceptionFault":
                return new FaultException<ClassNotFoundExceptionFault>(new ClassNotFoundExceptionFault(message), message);
            case "CodificationFault":
                return new FaultException<CodificationFault>(new CodificationFault(message), message);
            default:
                return ex;
        }
    }

    /// <summary>
    /// Logs the error and disposes the session, or closes the connection when there is no session.
    /// Errors while closing are logged too. Returning null makes the exception swallowed.
    /// </summary>
    private Exception HandleFatalException(Exception ex)
    {
        Logger.Current.Error(ex);
        try
        {
            if (_session != null)
                _session.Dispose();
            else
                SafeCloseConnection();
        }
        catch (Exception closeException)
        {
            Logger.Current.Error(closeException);
        }

        return null;
    }

    /// <summary>
    /// Faults are mapped by name, disposed-object errors take the fatal path, and other exceptions
    /// pass through unchanged.
    /// </summary>
    private Exception HandleException(Exception ex)
    {
        switch (ex)
        {
            case FaultException faultException:
                return HandleFaultException(faultException);
            case ObjectDisposedException:
                return HandleFatalException(ex);
            default:
                return ex;
        }
    }

    /// <summary>
    /// Non-collection entities only produce a warning, and the event is skipped.
    /// </summary>
    private void ProcessCollectionChangedEvent(IApiEntity apiEntity, ApiEvent apiEvent)
    {
        if (apiEntity is ApiCollection collection)
        {
            collection.OnEvent(apiEvent);
            return;
        }

        GlobalClientData.LogWarn($"Entity {apiEntity.Identifier} is not a collection, event skipped.", _sessionId);
    }

    /// <summary>
    /// Gives null when the identifier is not cached or the cached entity is not a T.
    /// </summary>
    private T GetCachedItem<T>(ApiObjectIdentifier objectId) where T : class, IApiEntity
    {
        return _cache.Get(objectId) as T;
    }

    private void ProcessObjectEvent(IApiEntity apiEntity, ApiEvent apiEvent)
    {
        if (apiEntity is not ApiObject apiObject)
        {
            GlobalClientData.LogWarn($"Entity {apiEntity.Identifier} is not a object, event skipped.", _sessionId);
            return;
        }

        if (apiEvent is PropertyApiEvent propertyApiEvent)
        {
            // Clears the changed attribute's bits from LoadedAttributesMask before the object
            // handles the event. Example: mask 0b1011 with attribute mask 0b0010 becomes 0b1001.
            var mask = Meta.GetMemberMeta(propertyApiEvent.AttributeUid).GetMask((ClassMeta)apiObject.ObjectMeta);
            apiObject.LoadedAttributesMask &= ~mask;
        }

        apiObject.OnEvent(apiEvent);
    }

    private ApiEventsQueue GetEventsQueue()
    {
        return GetEventsQueue(System.Environment.CurrentManagedThreadId);
    }

    private ApiEventsQueue GetEventsQueue(int threadId)
    {
        lock (_eventsQueue)
        {
            return _eventsQueue.TryGetValue(threadId, out var queue) ? queue : null;
        }
    }

    /// <summary>
    /// Creates the queue for a thread on first use, under the dictionary lock.
    /// </summary>
    private ApiEventsQueue EnsureEventsQueue(int threadId)
    {
        lock (_eventsQueue)
        {
            if (_eventsQueue.TryGetValue(threadId, out var queue))
                return queue;
            queue = new ApiEventsQueue();
            _eventsQueue.Add(threadId, queue);
            return queue;
        }
    }

    /// <summary>
    /// Drains the caller's queue and the shared queue. Union keeps thread events first and drops
    /// duplicate entries. The result is null when neither queue exists, which ends ProcessEvents.
    /// </summary>
    private IList<ApiEvent> DequeueApiEvents()
    {
        var threadEvents = GetEventsQueue()?.DequeueApiEvents();
        var commonEvents = GetEventsQueue(0)?.DequeueApiEvents();
        if (threadEvents != null && commonEvents != null)
            return threadEvents.Union(commonEvents).ToList();
        return threadEvents ?? commonEvents;
    }

    /// <summary>
    /// Repeats until DequeueApiEvents returns null or the client breaks. Events for uncached
    /// entities are skipped. A failure on one event is logged after mapping, and the rest of the
    /// batch continues.
    /// </summary>
    private void ProcessEvents()
    {
        if (IsBroken)
            return;
        try
        {
            while (!IsBroken)
            {
                var events = DequeueApiEvents();
                if (events == null)
                    return;
                foreach (var apiEvent in events)
                {
                    if (IsBroken)
                        return;
                    try
                    {
                        var apiEntity = GetCachedItem<ApiEntity>(apiEvent.Identifier);
                        if (apiEntity == null)
                            continue;
                        switch (apiEvent.EventType)
                        {
                            case ApiEventType.None:
                                GlobalClientData.LogWarn("ApiEvent.EventType is none, skipped.", _sessionId);
                                break;
                            case ApiEventType.AsyncStateChanged:
                                ((AsyncOperation)apiEntity).OnEvent(apiEvent);
                                break;
                            case ApiEventType.CollectionChanged:
                                ProcessCollectionChangedEvent(apiEntity, apiEvent);
                                break;
                            case ApiEventType.PropertyChanged:
                                ProcessObjectEvent(apiEntity, apiEvent);
                                break;
                            // Deleted and PermissionDenied notify the object. Disconnected removes
                            // it from the cache. Other states need nothing here, because
                            // InnerEnqueueApiEvents already set State.
                            case ApiEventType.ObjectStateChanged:
                                switch ((ObjectState)((ObjectStateApiEvent)apiEvent).State)
                                {
                                    case ObjectState.Deleted:
                                    case ObjectState.PermissionDenied:
                                        ((ApiObject)apiEntity).OnDeleted();
                                        break;
                                    case ObjectState.Disconnected:
                                        _cache.Remove(apiEntity.Identifier, true);
                                        break;
                                }
                                break;
                            // Callbacks were already handled by GetApiEvents, so they are ignored
                            // here.
                            case ApiEventType.Callback:
                                break;
                            default:
                                throw new ArgumentOutOfRangeException(
                                    $"[API] apiEvent.EventType is unknown ({apiEvent.EventType}), skipped.");
                        }
                    }
                    catch (Exception ex)
                    {
                        GlobalClientData.LogError(InnerOnException(ex), null);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            OnException(ex);
        }
    }

    /// <summary>
    /// Data in the Disconnected state gives null and is not cached. The factory runs only for
    /// identifiers not yet cached, creating an object with an empty loaded mask. The data's
    /// attributes are then applied to the new or existing object.
    /// </summary>
    private IApiObject GetOrCreateCachedApiObject(ApiObjectData objectData)
    {
        if (objectData == null)
            return null;
        if (objectData.State == ObjectState.Disconnected)
            return null;
        var apiObject = (ApiObject)_cache.GetOrCreate(objectData.Identifier, () =>
        {
            var newObject = MakeNewObject(objectData.Identifier);
            newObject.InnerSetProxyClient(this);
            newObject.LoadedAttributesMask = 0;
            return newObject;
        });
        apiObject.InnerSetValues(PreprocessDataAttributes(objectData.Attributes));
        return apiObject;
    }

    /// <summary>
    /// The two scope kinds are built from the id alone. Every other kind goes to the table in
    /// MakeNewObjectInner.
    /// </summary>
    internal static ApiObject MakeNewObject(ApiObjectIdentifier identifier)
    {
        var id = identifier.ObjectId;
        switch (identifier.ObjectType)
        {
            case ObjectType.FullTextSearchScope:
                return new FullTextSearchScope(id);
            case ObjectType.AllStandardReferences:
                return new AllStandardReferencesScope(id);
        }

        return MakeNewObjectInner(identifier);
    }

    /// <summary>
    /// Closing errors are logged against the session id and never thrown.
    /// </summary>
    private void SafeCloseConnection()
    {
        if (_sessionApi == null)
            return;
        try
        {
            ApiDataSerializer.Read(_sessionApi.CloseConnection());
        }
        catch (Exception ex)
        {
            GlobalClientData.LogError(ex, _sessionId);
        }
    }

    /// <summary>
    /// _partLib is cleared even when Disconnect fails, so the next StandardProduct access loads a
    /// new instance.
    /// </summary>
    private void ClosePartLib()
    {
        try
        {
            _partLib?.Disconnect();
        }
        catch (Exception)
        {
            // ignored
        }
        finally
        {
            _partLib = null;
        }
    }
}
