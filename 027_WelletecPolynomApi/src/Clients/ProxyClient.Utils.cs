/*
 * Converts call arguments into the form sent to the server, creates users directly, checks client
 * types, and turns returned object data into cached client objects. It also routes exceptions and
 * server events, handles subscriptions, forwards storage maintenance calls and caches preview
 * files locally. Arguments pass through ProcessObject, which replaces API entities with
 * StrongApiEntity wrappers and turns generic sequences into typed arrays. InnerEnqueueApiEvents
 * sorts server events into per-thread queues, with thread id 0 as the shared queue, for
 * ProcessEvents to drain later. Two large tables map ObjectType values to new client objects, and
 * interface types back to ObjectType values. A value missing from either table throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Operations;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Extensions;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Common.Security;

namespace Welletec.Polynom.Api.Clients;

internal partial class ProxyClient
{
    /// <summary>
    /// Converts one operation argument. GetOperationDataArray calls it for each argument, and it
    /// recurses into each element of a sequence. Case order matters here. A string is an
    /// IEnumerable&lt;char&gt;, so it must be returned before the sequence case would turn it into
    /// a char array. Sequences of API objects are matched before general sequences, so they become
    /// StrongApiEntity arrays instead of element-by-element copies.
    /// </summary>
    private object ProcessObject(object item)
    {
        switch (item)
        {
            case null:
                return null;
            case string str:
                return str;
            // Each element goes through GetStrongApiEntity, so an element owned by another proxy
            // throws ArgumentException.
            case IEnumerable<IApiObject> strongApiEntities:
                return GetStrongApiEntities(strongApiEntities);
            case IEnumerable enumerable:
            {
                // The element type is taken from the first IEnumerable<T> interface that the
                // runtime type reports. A sequence that implements only the non-generic
                // IEnumerable leaves elementType null and is passed on unchanged.
                var elementType = enumerable.GetType().GetInterfaces()
                    .FirstOrDefault(e => e.IsGenericType && e.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    ?.GetGenericArguments()[0];

                if (elementType == null)
                    return item;

                // A List<T> of that element type collects the processed elements, which are then
                // copied into a T[] of the same length. Example: a List<int> holding 3 and 5
                // becomes an int[] {3, 5}, because ints fall through to the default case
                // unchanged.
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));

                foreach (var itemEnumerable in enumerable)
                    list.Add(ProcessObject(itemEnumerable));

                var array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);

                return array;
            }
            // Reached only for entities that the cases above did not match. GetStrongApiEntity
            // checks that the entity belongs to this proxy before wrapping it.
            case IApiEntity apiEntity:
                return GetStrongApiEntity(apiEntity);
            // Value types and any other non-sequence objects are sent as they are.
            default:
                return item;
        }
    }

    /// <summary>
    /// Keeps argument positions: result[i] is ProcessObject(objects[i]). An empty argument list
    /// yields the shared empty array rather than a new one.
    /// </summary>
    private object[] GetOperationDataArray(params object[] objects)
    {
        if (objects.Length == 0)
            return Array.Empty<object>();
        var result = new object[objects.Length];
        for (var i = 0; i < objects.Length; i++)
        {
            var obj = objects[i];
            result[i] = ProcessObject(obj);
        }

        return result;
    }

    /// <summary>
    /// Sends a user-creation request. Three inputs are serialized into their own byte arrays: the
    /// session definition, the creating user's password hash and the connection info. The new
    /// user's login, password and Windows flag, and the creating user's login and flag, go as plain
    /// values. There is no broken-client check, and failures are routed through OnException by
    /// ExecuteOperation.
    /// </summary>
    public void CreateUserDirectly(ClientConnectionInfo clientConnectionInfo, string login, bool isWindowsAuthorization,
        string password, SessionDefinition sessionDefinition, string creatingUserLogin,
        bool creatingUserIsWindowsAuthorization, PasswordHash creatingUserPasswordHash)
    {
        ExecuteOperation(() =>
        {

            using (var definitionStream = new MemoryStream())
            {
                ApiDataSerializer.Write(sessionDefinition, definitionStream);
                using (var userPasswordHashStream = new MemoryStream())
                {
                    ApiDataSerializer.Write(creatingUserPasswordHash, userPasswordHashStream);
                    using (var clientConnectionInfoStream = new MemoryStream())
                    {
                        ApiDataSerializer.Write(clientConnectionInfo, clientConnectionInfoStream);
                        // The argument order expected by the service is: connection info, new
                        // login, its Windows flag, password, definition, creating login, its
                        // Windows flag, then the creating user's hash bytes. The reply is read and
                        // discarded.
                        ApiDataSerializer.Read(
                            _sessionApi.CreateUserDirectly(
                                clientConnectionInfoStream.ToArray(),
                                login,
                                isWindowsAuthorization,
                                password,
                                definitionStream.ToArray(),
                                creatingUserLogin,
                                creatingUserIsWindowsAuthorization,
                                userPasswordHashStream.ToArray())
                        );
                    }
                }
            }

        });
    }

    /// <summary>
    /// Changes no state; it only compares enum values. It returns false when the session's client
    /// type is below the requested minimum. A session at exactly the minimum passes, because equal
    /// values are not less.
    /// </summary>
    private bool TryEscalateClientType(ClientType minimalClientType)
    {
        if (Session.ClientType < minimalClientType)
            return false;
        return true;
    }

    /// <summary>
    /// When the check fails, throws InvalidOperationException with the localized WrongClientType
    /// text. Through the Session getter it also throws when no valid session exists.
    /// </summary>
    public void EscalateClientType(ClientType minimalClientType)
    {
        if (!TryEscalateClientType(minimalClientType))
            throw new InvalidOperationException(
                ErrorStrings.ResourceManager.GetString("WrongClientType", CurrentCultureInfo));
    }

    /// <summary>
    /// Turns server object data into the cached client object. Null data gives null, and so does
    /// data whose state is Disconnected.
    /// </summary>
    internal IApiObject RegisterObject(ApiObjectData objectData)
    {
        if (objectData == null)
            return null;
        var apiEntity = GetOrCreateCachedApiObject(objectData);
        // An object that fails IsValid gives null here, yet it stays in the cache with the new
        // attribute values already applied by GetOrCreateCachedApiObject.
        return apiEntity != null && apiEntity.IsValid() ? apiEntity : null;
    }
            
    /// <summary>
    /// A broken client gets a new empty PasswordHash without a server call. Otherwise the server's
    /// answer is cast and returned, or null when OnException swallowed an error.
    /// </summary>
    public PasswordHash GetPasswordHashInfo(string login)
    {
        if (IsBroken)
            return new PasswordHash();
        return ExecuteOperation(() => (PasswordHash)ApiDataSerializer.Read(_sessionApi.GetPasswordHashInfo(login)));
    }

    /// <summary>
    /// Raises the fault and close notifications for a lost session. OnChannelFaulted marks the
    /// client faulted, so IsBroken turns true, and stores the exception message on the session.
    /// OnChannelFaultedInvokeHandler then raises Faulted at most once. Closed is raised from
    /// finally even when a Faulted handler throws, with whatever _closedArgs holds; that is null
    /// unless a channel close was seen earlier.
    /// </summary>
    private void HandleSessionDisconnect(Exception exception)
    {
        try
        {
            OnChannelFaulted(this, new FaultedEventArgs(exception));
            OnChannelFaultedInvokeHandler();
        }
        finally
        {
            OnChannelClosed(this, _closedArgs);
        }
    }

    /// <summary>
    /// Maps, logs and classifies an exception. The returned exception is what OnException rethrows,
    /// and null means it is swallowed. HandleException already returns null for
    /// ObjectDisposedException, after its own logging and closing, and then nothing more happens
    /// here.
    /// </summary>
    private Exception InnerOnException(Exception ex)
    {
        ex = HandleException(ex);
        if (ex != null)
        {
            switch (ex)
            {
                // Partlib faults are logged as warnings only; the client is not marked faulted.
                // The fault is still returned and therefore rethrown.
                case FaultException<PartlibFault>:
                    GlobalClientData.LogWarn(ex.Message, _sessionId);
                    break;
                // Once disposed, a disconnect fault is dropped: null is returned, nothing is
                // logged and no events are raised.
                case FaultException<SessionDisconnectedFault>:
                    if (_disposed)
                        return null;
                    GlobalClientData.LogError(ex, _sessionId);
                    HandleSessionDisconnect(ex);
                    break;
                // A licence fault is handled like a disconnect: the client becomes faulted,
                // Faulted and Closed are raised, and the fault is then rethrown.
                case FaultException<LicenceFault>:
                    GlobalClientData.LogError(ex, _sessionId);
                    HandleSessionDisconnect(ex);
                    break;
                // Any other exception is logged as an error and returned unchanged for rethrow.
                // This includes a FaultException whose message did not name a known fault.
                default:
                    GlobalClientData.LogError(ex, _sessionId);
                    break;
            }
        }

        return ex;
    }

    /// <summary>
    /// Polls the server for pending events and puts them on the shared queue, thread id 0. Because
    /// this runs inside ExecuteOperation, AfterOperationExecute then drains this thread's queue and
    /// the shared one. The polled events are therefore applied on the polling thread. A faulted
    /// client makes GetServiceEvents return null, which GetApiEvents turns into an empty list.
    /// </summary>
    private void ProcessServiceEvents()
    {
        if (_disposed)
            return;
        // GetApiEvents also runs callback events at once and registers the objects the other
        // events carry, before anything is queued.
        ExecuteOperation(() => InnerEnqueueApiEvents(0, GetApiEvents(GetServiceEvents())));
    }

    /// <summary>
    /// Sorts a batch of events into queues and applies some effects at once. Two lists feed the
    /// caller's thread queue and one feeds the shared queue. Object state changes are placed ahead
    /// of everything else, and within each list arrival order is kept.
    /// </summary>
    private void InnerEnqueueApiEvents(int threadId, IReadOnlyCollection<ApiEvent> events)
    {
        if (events.Count == 0)
            return;
        var objectEvents = new List<ApiEvent>(events.Count);
        var orderersIsolatedEvents = new List<ApiEvent>(events.Count);
        var asyncEvents = new List<ApiEvent>(events.Count);
        foreach (var apiEvent in events)
            switch (apiEvent.EventType)
            {
                // The cached object's State is updated here, before the event is dequeued. Events
                // for objects that are not in the cache are dropped.
                case ApiEventType.ObjectStateChanged:
                {
                    var apiObject = GetCachedItem<ApiObject>(apiEvent.Identifier);
                    if (apiObject != null)
                    {
                        var state = (ObjectState)((ObjectStateApiEvent)apiEvent).State;
                        apiObject.State = state;
                        objectEvents.Add(apiEvent);
                    }
                    break;
                }
                // Events of operations marked IsAsync go to the shared queue, which
                // DequeueApiEvents drains on whichever thread processes events next. Events of
                // synchronous operations stay with the calling thread in arrival order. Events
                // whose identifier is not a cached AsyncOperation are dropped.
                case ApiEventType.AsyncStateChanged:
                {
                    if (GetCachedItem<ApiObject>(apiEvent.Identifier) is AsyncOperation asyncOperation)
                    {
                        if (asyncOperation.IsAsync)
                        {
                            asyncEvents.Add(apiEvent);
                        }
                        else
                        {
                            orderersIsolatedEvents.Add(apiEvent);
                        }
                    }
                    break;
                }
                // The collection's count is reset immediately, before queued processing reaches
                // the event. Events for collections that are not cached are dropped.
                case ApiEventType.CollectionChanged:
                {
                    if (GetCachedItem<ApiCollection>(apiEvent.Identifier) is { } apiCollection)
                    {
                        apiCollection.ResetCount();
                        orderersIsolatedEvents.Add(apiEvent);
                    }
                    break;
                }
                // Property changes and all other kinds keep their arrival order in the caller's
                // list, with no immediate effect.
                default:
                    orderersIsolatedEvents.Add(apiEvent);
                    break;
            }

        // Example with thread id 7 and events [PropertyChanged A, ObjectStateChanged B,
        // AsyncStateChanged C], where B is cached and C is an IsAsync operation. Queue 7 receives
        // [B, A] and queue 0 receives [C]. With thread id 0 both batches land in the shared queue,
        // [B, A] before [C].
        if (objectEvents.Count != 0 || orderersIsolatedEvents.Count != 0)
        {
            objectEvents.AddRange(orderersIsolatedEvents);
            EnsureEventsQueue(threadId).EnqueueApiEvents(objectEvents);
        }

        if (asyncEvents.Count != 0)
        {
            EnsureEventsQueue(0).EnqueueApiEvents(asyncEvents);
        }
    }

    /// <summary>
    /// Subscribes an entity unless the calling thread is batching. With an open PrepareSubscribe
    /// batch, the entity is only added to the batch and false is returned. Otherwise, under the
    /// entity's SubscriptionLocker, AlreadySubscribed returns false without a call.
    /// OperationData&lt;int&gt; runs and returns true, with the server value left in data.Result.
    /// Any other data runs and returns false. A swallowed error also yields false.
    /// </summary>
    private bool InnerSubscribeApiEntity(ApiEntity apiEntity, SubscribeResult subscribeResult, OperationData operationData)
    {
        return ExecuteOperation(() =>
        {
            // _subscribeLocker is released before the entity's lock is taken, so the batch check
            // never holds both locks at once.
            lock (_subscribeLocker)
            {
                var threadId = System.Environment.CurrentManagedThreadId;
                if (_prepareSubscribeEntities.TryGetValue(threadId, out var prepareList))
                {
                    prepareList.Add(apiEntity);
                    return false;
                }
            }

            lock (apiEntity.SubscriptionLocker)
            {
                if (subscribeResult == SubscribeResult.AlreadySubscribed)
                    return false;

                // SubscribeApiCollection passes OperationData<int> and reads its Result as the
                // element count. SubscribeApiObject passes untyped data, which takes the void path
                // below.
                if (operationData is OperationData<int> data)
                {
                    StartSyncOverAsyncOperationReturnOneValue(data);
                    return true;
                }

                StartSyncOverAsyncOperationReturnVoid(operationData);
            }

            return false;
        });
    }

    /// <summary>
    /// Builds a configuration from the factory, adds a storage named after
    /// storageConfiguration.Name, and sends the serialized bytes to the server's storage tool. Like
    /// the other storage calls below, it calls _sessionApi directly instead of going through
    /// ExecuteOperation. No read lock is taken, queued events are not processed afterwards, and
    /// exceptions reach the caller without fault mapping.
    /// </summary>
    public void CreateStorageTool(IStorageConfiguration storageConfiguration)
    {
        IConfiguration configuration = ConfigurationFactory.Create();
        configuration.CreateStorage(storageConfiguration.Name, storageConfiguration);
        var data = configuration.ToByte();
        // With no session API the null-conditional skips the server call and hands null to
        // ApiDataSerializer.Read.
        ApiDataSerializer.Read(_sessionApi?.CreateStorageTool(data));
    }

    public void ClearStorage()
    {
        ApiDataSerializer.Read(_sessionApi?.ClearStorage());
    }

    public void CreateStorage()
    {
        ApiDataSerializer.Read(_sessionApi?.CreateStorage());
    }

    public void DeleteStorage()
    {
        ApiDataSerializer.Read(_sessionApi?.DeleteStorage());
    }

    /// <summary>
    /// Sends the request with no arguments. The client-side cache and Session are not touched here.
    /// </summary>
    public void DeleteAllSessions()
    {
        ApiDataSerializer.Read(_sessionApi?.DeleteAllSessions());
    }

    public void ClearData()
    {
        ApiDataSerializer.Read(_sessionApi?.ClearData());
    }

    /// <summary>
    /// schemaName is forwarded exactly as given, with no checks on the client side.
    /// </summary>
    public void DropSchema(string schemaName)
    {
        ApiDataSerializer.Read(_sessionApi?.DropSchema(schemaName));
    }

    /// <summary>
    /// The byte array is forwarded unchanged. The overload below sends the same request without it.
    /// </summary>
    public void CreateBlankDatabase(byte[] databaseServiceFieldsRecordsArray)
    {
        ApiDataSerializer.Read(_sessionApi?.CreateBlankDatabase(databaseServiceFieldsRecordsArray));
    }

    public void CreateBlankDatabase()
    {
        ApiDataSerializer.Read(_sessionApi?.CreateBlankDatabase());
    }

    public void DisposeStorageTool()
    {
        ApiDataSerializer.Read(_sessionApi?.DisposeStorageTool());
    }

    /// <summary>
    /// The server's reply to the named operation is cast to string and returned. operationType is
    /// passed through as given.
    /// </summary>
    public string MakeStorageToolOperation(string operationType)
    {
        return (string)ApiDataSerializer.Read(_sessionApi?.MakeStorageToolOperation(operationType));
    }

    /// <summary>
    /// Makes a server-side preview file available on the local disk and returns its local path. It
    /// returns null when the path is empty, when the path lacks the folder, when the server returns
    /// no content, or when no directory can be derived.
    /// </summary>
    private string CopyPreviewFileToLocalCache(string path)
    {
        if (string.IsNullOrEmpty(path))
            return null;

        // Takes the path part after the first "Welletec.Polynom" folder, skipping one separator
        // character. Paths without that folder give null.
        var index = path.IndexOf("Welletec.Polynom", StringComparison.CurrentCulture);
        if (index < 0)
            return null;

        // Example: "D:\data\Welletec.Polynom\Previews\v1.png" finds the folder name. Skipping its
        // length plus one separator character leaves "Previews\v1.png".
        var relativePath = path.Substring(index + "Welletec.Polynom".Length + 1);

        // For that example, the local path becomes TempDirectory\Previews\v1.png, so the server's
        // folder layout below the folder name is kept.
        var localPath = Path.Combine(Welletec.Polynom.Common.Environment.TempDirectory, relativePath);

        // A file already at the local path is returned without asking the server, so later changes
        // to the server file are not fetched while the local copy exists.
        if (System.IO.File.Exists(localPath))
            return localPath;

        // The converter returns the file content as Base64 text. Malformed text makes
        // FromBase64String throw FormatException.
        var fileString = _converter.GetPreviewFile(path);
        if (string.IsNullOrEmpty(fileString))
            return null;

        var bytes = System.Convert.FromBase64String(fileString);

        var dirName = Path.GetDirectoryName(localPath);
        if (dirName == null)
            return null;

        // CreateDirectory creates every missing level and does nothing when the directory exists.
        // WriteAllBytes then writes the file, replacing any file at that path.
        Directory.CreateDirectory(dirName);

        System.IO.File.WriteAllBytes(localPath, bytes);

        return localPath;
    }

    /// <summary>
    /// Maps a server identifier to a new, empty client object of the matching class, passing the
    /// Meta entry of the same name and the object id. It only constructs. MakeNewObject calls it
    /// for every type except the two scope kinds it builds itself, and GetOrCreateCachedApiObject
    /// then attaches the proxy and loads attributes. An ObjectType that the server can return needs
    /// a case here, or caching its data throws.
    /// </summary>
    internal static ApiObject MakeNewObjectInner(ApiObjectIdentifier identifier)
    {
        var id = identifier.ObjectId;
        switch (identifier.ObjectType)
        {
            // Case order has no effect, because C# allows each enum value to appear in only one
            // case label.
            case ObjectType.AccountableSecurityElementsContainer:
                return new AccountableSecurityElementsContainer(Meta.AccountableSecurityElementsContainer, id);
            case ObjectType.AdditionalUserOptions:
                return new AdditionalUserOptions(Meta.AdditionalUserOptions, id);
            case ObjectType.AppointedConcept:
                return new AppointedConcept(Meta.AppointedConcept, id);
            case ObjectType.AppointedFormula:
                return new AppointedFormula(Meta.AppointedFormula, id);
            case ObjectType.ApprovementStage:
                return new ApprovementStage(Meta.ApprovementStage, id);
            case ObjectType.BinaryPropertyDefinition:
                return new BinaryPropertyDefinition(Meta.BinaryPropertyDefinition, id);
            case ObjectType.BinaryPropertyValue:
                return new BinaryPropertyValue(Meta.BinaryPropertyValue, id);
            case ObjectType.BooleanPropertyDefinition:
                return new BooleanPropertyDefinition(Meta.BooleanPropertyDefinition, id);
            case ObjectType.BooleanPropertyValue:
                return new BooleanPropertyValue(Meta.BooleanPropertyValue, id);
            case ObjectType.BusinessProcess:
                return new BusinessProcess(Meta.BusinessProcess, id);
            case ObjectType.BusinessProcessCommand:
                return new BusinessProcessCommand(Meta.BusinessProcessCommand, id);
            case ObjectType.BusinessProcessDefinition:
                return new BusinessProcessDefinition(Meta.BusinessProcessDefinition, id);
            case ObjectType.BusinessProcessDisplayItem:
                return new BusinessProcessDisplayItem(Meta.BusinessProcessDisplayItem, id);
            case ObjectType.BusinessProcessDisplayItemStored:
                return new BusinessProcessDisplayItemStored(Meta.BusinessProcessDisplayItemStored, id);
            case ObjectType.Catalog:
                return new Welletec.Polynom.Api.Objects.Catalog(Meta.Catalog, id);
            case ObjectType.CatalogSecurity:
                return new CatalogSecurity(Meta.CatalogSecurity, id);
            case ObjectType.ClassificationTree:
                return new ClassificationTree(Meta.ClassificationTree, id);
            case ObjectType.ColorPropertyDefinition:
                return new ColorPropertyDefinition(Meta.ColorPropertyDefinition, id);
            case ObjectType.ColorPropertyValue:
                return new ColorPropertyValue(Meta.ColorPropertyValue, id);
            case ObjectType.ComparingConditionDefinition:
                return new ComparingConditionDefinition(Meta.ComparingConditionDefinition, id);
            case ObjectType.ComparingConditionDefinitionEnd:
                return new ComparingConditionDefinitionEnd(Meta.ComparingConditionDefinitionEnd, id);
            case ObjectType.ComparingConditionForElement:
                return new ComparingConditionForElement(Meta.ComparingConditionForElement, id);
            case ObjectType.ComparingConditionForPropValue:
                return new ComparingConditionForPropValue(Meta.ComparingConditionForPropValue, id);
            case ObjectType.CompatibilityConditionForElement:
                return new CompatibilityConditionForElement(Meta.CompatibilityConditionForElement, id);
            case ObjectType.CompatibilityConditionForPropValue:
                return new CompatibilityConditionForPropValue(Meta.CompatibilityConditionForPropValue, id);
            case ObjectType.ComplexCondition:
                return new ComplexCondition(Meta.ComplexCondition, id);
            case ObjectType.Concept:
                return new Concept(Meta.Concept, id);
            case ObjectType.ConceptClassificationTree:
                return new ConceptClassificationTree(Meta.ConceptClassificationTree, id);
            case ObjectType.ConceptPropertySource:
                return new ConceptPropertySource(Meta.ConceptPropertySource, id);
            case ObjectType.ConceptPropertySourceTree:
                return new ConceptPropertySourceTree(Meta.ConceptPropertySourceTree, id);
            case ObjectType.ContractRealization:
                return new ContractRealization(Meta.ContractRealization, id);
            case ObjectType.DataPatch:
                return new DataPatch(Meta.DataPatch, id);
            case ObjectType.DateTimePropertyDefinition:
                return new Welletec.Polynom.Api.Objects.DateTimePropertyDefinition(Meta.DateTimePropertyDefinition, id);
            case ObjectType.DateTimePropertyValue:
                return new DateTimePropertyValue(Meta.DateTimePropertyValue, id);
            case ObjectType.Department:
                return new Department(Meta.Department, id);
            case ObjectType.Document:
                return new Welletec.Polynom.Api.Objects.Document(Meta.Document, id);
            case ObjectType.DocumentCatalog:
                return new DocumentCatalog(Meta.DocumentCatalog, id);
            case ObjectType.DocumentGroup:
                return new DocumentGroup(Meta.DocumentGroup, id);
            case ObjectType.DoublePropertyDefinition:
                return new DoublePropertyDefinition(Meta.DoublePropertyDefinition, id);
            case ObjectType.DoublePropertyValue:
                return new DoublePropertyValue(Meta.DoublePropertyValue, id);
            case ObjectType.Element:
                return new Element(Meta.Element, id);
            case ObjectType.ElementFactory:
                return new ElementFactory(Meta.ElementFactory, id);
            case ObjectType.ElementFactoryTable:
                return new ElementFactoryTable(Meta.ElementFactoryTable, id);
            case ObjectType.ElementFactoryTableRow:
                return new ElementFactoryTableRow(Meta.ElementFactoryTableRow, id);
            case ObjectType.ElementLinksTree:
                return new ElementLinksTree(Meta.ElementLinksTree, id);
            case ObjectType.EnumBoolItem:
                return new EnumBoolItem(Meta.EnumBoolItem, id);
            case ObjectType.EnumBoolPropertyDefinition:
                return new EnumBoolPropertyDefinition(Meta.EnumBoolPropertyDefinition, id);
            case ObjectType.EnumBoolPropertyValue:
                return new EnumBoolPropertyValue(Meta.EnumBoolPropertyValue, id);
            case ObjectType.EnumDoubleItem:
                return new EnumDoubleItem(Meta.EnumDoubleItem, id);
            case ObjectType.EnumDoublePropertyDefinition:
                return new EnumDoublePropertyDefinition(Meta.EnumDoublePropertyDefinition, id);
            case ObjectType.EnumDoublePropertyValue:
                return new EnumDoublePropertyValue(Meta.EnumDoublePropertyValue, id);
            case ObjectType.EnumIntItem:
                return new EnumIntItem(Meta.EnumIntItem, id);
            case ObjectType.EnumIntPropertyDefinition:
                return new EnumIntPropertyDefinition(Meta.EnumIntPropertyDefinition, id);
            case ObjectType.EnumIntPropertyValue:
                return new EnumIntPropertyValue(Meta.EnumIntPropertyValue, id);
            case ObjectType.EnumPropertyDefinition:
                return new EnumPropertyDefinition(Meta.EnumPropertyDefinition, id);
            case ObjectType.EnumPropertyDefinitionItem:
                return new EnumPropertyDefinitionItem(Meta.EnumPropertyDefinitionItem, id);
            case ObjectType.EnumPropertyValue:
                return new EnumPropertyValue(Meta.EnumPropertyValue, id);
            case ObjectType.EnumStringItem:
                return new EnumStringItem(Meta.EnumStringItem, id);
            case ObjectType.EnumStringPropertyDefinition:
                return new EnumStringPropertyDefinition(Meta.EnumStringPropertyDefinition, id);
            case ObjectType.EnumStringPropertyValue:
                return new EnumStringPropertyValue(Meta.EnumStringPropertyValue, id);
            case ObjectType.EnumWithDescriptionItem:
                return new EnumWithDescriptionItem(Meta.EnumWithDescriptionItem, id);
            case ObjectType.EvaluationPropertyInfo:
                return new EvaluationPropertyInfo(Meta.EvaluationPropertyInfo, id);
            case ObjectType.EventLogRoot:
                return new EventLogRoot(Meta.EventLogRoot, id);
            case ObjectType.EventLogTree:
                return new EventLogTree(Meta.EventLogTree, id);
            case ObjectType.EventRecord:
                return new EventRecord(Meta.EventRecord, id);
            case ObjectType.ExternalAuthorization:
                return new ExternalAuthorization(Meta.ExternalAuthorization, id);
            case ObjectType.FavoritesCatalog:
                return new FavoritesCatalog(Meta.FavoritesCatalog, id);
            case ObjectType.FavoritesGroup:
                return new FavoritesGroup(Meta.FavoritesGroup, id);
            case ObjectType.FavoritesTree:
                return new FavoritesTree(Meta.FavoritesTree, id);
            case ObjectType.File:
                // Written with its full namespace: this file imports System.IO, so the short name
                // File would also match System.IO.File.
                return new Welletec.Polynom.Api.Objects.File(Meta.File, id);
            case ObjectType.FinishEvent:
                return new FinishEvent(Meta.FinishEvent, id);
            case ObjectType.FinishEventDefinition:
                return new FinishEventDefinition(Meta.FinishEventDefinition, id);
            case ObjectType.Formula:
                return new Formula(Meta.Formula, id);
            case ObjectType.FormulaCatalog:
                return new FormulaCatalog(Meta.FormulaCatalog, id);
            case ObjectType.FormulaGroup:
                return new FormulaGroup(Meta.FormulaGroup, id);
            case ObjectType.FormulaParameter:
                return new FormulaParameter(Meta.FormulaParameter, id);
            case ObjectType.FormulaTree:
                return new FormulaTree(Meta.FormulaTree, id);
            case ObjectType.FullMetaInformation:
                return new FullMetaInformation(Meta.FullMetaInformation, id);
            case ObjectType.FullTextIndex:
                return new FullTextIndex(Meta.FullTextIndex, id);
            case ObjectType.Gateway:
                return new Gateway(Meta.Gateway, id);
            case ObjectType.GatewayDefinition:
                return new GatewayDefinition(Meta.GatewayDefinition, id);
            case ObjectType.Group:
                return new Group(Meta.Group, id);
            case ObjectType.GroupRight:
                return new GroupRight(Meta.GroupRight, id);
            case ObjectType.GroupSecurity:
                return new GroupSecurity(Meta.GroupSecurity, id);
            case ObjectType.GuidPropertyDefinition:
                return new GuidPropertyDefinition(Meta.GuidPropertyDefinition, id);
            case ObjectType.GuidPropertyValue:
                return new GuidPropertyValue(Meta.GuidPropertyValue, id);
            case ObjectType.HierarchicalTableSettings:
                return new HierarchicalTableSettings(Meta.HierarchicalTableSettings, id);
            case ObjectType.ImagePropertyDefinition:
                return new ImagePropertyDefinition(Meta.ImagePropertyDefinition, id);
            case ObjectType.ImagePropertyValue:
                return new ImagePropertyValue(Meta.ImagePropertyValue, id);
            case ObjectType.IntegerPropertyDefinition:
                return new IntegerPropertyDefinition(Meta.IntegerPropertyDefinition, id);
            case ObjectType.IntegerPropertyValue:
                return new IntegerPropertyValue(Meta.IntegerPropertyValue, id);
            case ObjectType.JoinPointsCount:
                return new JoinPointsCount(Meta.JoinPointsCount, id);
            case ObjectType.Lane:
                return new Lane(Meta.Lane, id);
            case ObjectType.LaneDefinition:
                return new LaneDefinition(Meta.LaneDefinition, id);
            case ObjectType.Link:
                return new Link(Meta.Link, id);
            case ObjectType.LinkableEndsTree:
                return new LinkableEndsTree(Meta.LinkableEndsTree, id);
            case ObjectType.LinkDefCatalog:
                return new LinkDefCatalog(Meta.LinkDefCatalog, id);
            case ObjectType.LinkDefClassificationTree:
                return new LinkDefClassificationTree(Meta.LinkDefClassificationTree, id);
            case ObjectType.LinkDefGroup:
                return new LinkDefGroup(Meta.LinkDefGroup, id);
            case ObjectType.LinkDefinition:
                return new LinkDefinition(Meta.LinkDefinition, id);
            case ObjectType.LinkDefinitionEnd:
                return new LinkDefinitionEnd(Meta.LinkDefinitionEnd, id);
            case ObjectType.LinkedPropertyInfo:
                return new LinkedPropertyInfo(Meta.LinkedPropertyInfo, id);
            case ObjectType.LinkInstance:
                return new LinkInstance(Meta.LinkInstance, id);
            case ObjectType.MailNotificationSystem:
                return new MailNotificationSystem(Meta.MailNotificationSystem, id);
            case ObjectType.MeasureClassificationTree:
                return new MeasureClassificationTree(Meta.MeasureClassificationTree, id);
            case ObjectType.MeasureEntity:
                return new MeasureEntity(Meta.MeasureEntity, id);
            case ObjectType.MeasureUnit:
                return new MeasureUnit(Meta.MeasureUnit, id);
            case ObjectType.MultiCatalogedItem:
                return new MultiCatalogedItem(Meta.MultiCatalogedItem, id);
            case ObjectType.MultiGroup:
                return new MultiGroup(Meta.MultiGroup, id);
            case ObjectType.NestedContractPropertySourceWrapper:
                return new NestedContractPropertySourceWrapper(Meta.NestedContractPropertySourceWrapper, id);
            case ObjectType.NotificationSystem:
                return new NotificationSystem(Meta.NotificationSystem, id);
            case ObjectType.Numerator:
                return new Numerator(Meta.Numerator, id);
            case ObjectType.OpticPropertyDefinition:
                return new OpticPropertyDefinition(Meta.OpticPropertyDefinition, id);
            case ObjectType.OpticPropertyValue:
                return new OpticPropertyValue(Meta.OpticPropertyValue, id);
            case ObjectType.OverlappedAppointedConcept:
                return new OverlappedAppointedConcept(Meta.OverlappedAppointedConcept, id);
            case ObjectType.OwnedDocument:
                return new OwnedDocument(Meta.OwnedDocument, id);
            case ObjectType.Permission:
                return new Permission(Meta.Permission, id);
            case ObjectType.PermissionItem:
                return new PermissionItem(Meta.PermissionItem, id);
            case ObjectType.Position:
                return new Position(Meta.Position, id);
            case ObjectType.PropDefCatalog:
                return new PropDefCatalog(Meta.PropDefCatalog, id);
            case ObjectType.PropDefClassificationTree:
                return new PropDefClassificationTree(Meta.PropDefClassificationTree, id);
            case ObjectType.PropDefGroup:
                return new PropDefGroup(Meta.PropDefGroup, id);
            case ObjectType.Property:
                return new Property(Meta.Property, id);
            case ObjectType.PropertyOwnerScopeItem:
                return new PropertyOwnerScopeItem(Meta.PropertyOwnerScopeItem, id);
            case ObjectType.PropertySource:
                return new PropertySource(Meta.PropertySource, id);
            case ObjectType.RabbitMqConfiguration:
                return new RabbitMqConfiguration(Meta.RabbitMqConfiguration, id);
            case ObjectType.Reference:
                return new Reference(Meta.Reference, id);
            case ObjectType.ReferenceRight:
                return new ReferenceRight(Meta.ReferenceRight, id);
            case ObjectType.ReferenceSecurity:
                return new ReferenceSecurity(Meta.ReferenceSecurity, id);
            case ObjectType.RestrictedList:
                return new RestrictedList(Meta.RestrictedList, id);
            case ObjectType.RestrictedListGroupPropertyOwnerItem:
                return new RestrictedListGroupPropertyOwnerItem(Meta.RestrictedListGroupPropertyOwnerItem, id);
            case ObjectType.RestrictedListRole:
                return new RestrictedListRole(Meta.RestrictedListRole, id);
            case ObjectType.RestrictedListUserOptions:
                return new RestrictedListUserOptions(Meta.RestrictedListUserOptions, id);
            case ObjectType.Role:
                return new Role(Meta.Role, id);
            case ObjectType.RtfPropertyDefinition:
                return new RtfPropertyDefinition(Meta.RtfPropertyDefinition, id);
            case ObjectType.RtfPropertyValue:
                return new RtfPropertyValue(Meta.RtfPropertyValue, id);
            case ObjectType.RunTimeClassifierReflection:
                return new RunTimeClassifierReflection(Meta.RunTimeClassifierReflection, id);
            case ObjectType.ScopeClassificationTree:
                return new ScopeClassificationTree(Meta.ScopeClassificationTree, id);
            case ObjectType.ScopeTree:
                return new ScopeTree(Meta.ScopeTree, id);
            case ObjectType.SecurityManager:
                return new SecurityManager(Meta.SecurityManager, id);
            case ObjectType.SecurityTree:
                return new SecurityTree(Meta.SecurityTree, id);
            case ObjectType.SequenceFlow:
                return new SequenceFlow(Meta.SequenceFlow, id);
            case ObjectType.SequenceFlowDefinition:
                return new SequenceFlowDefinition(Meta.SequenceFlowDefinition, id);
            case ObjectType.SerialNumbers:
                return new SerialNumbers(Meta.SerialNumbers, id);
            // CreateSession casts the registered session object to Session, so the server's
            // session data must keep mapping to this case.
            case ObjectType.Session:
                return new Welletec.Polynom.Api.Objects.Session(Meta.Session, id);
            case ObjectType.SessionMetadata:
                return new SessionMetadata(Meta.SessionMetadata, id);
            case ObjectType.SessionObjects:
                return new SessionObjects(Meta.SessionObjects, id);
            case ObjectType.SessionRecordsGroup:
                return new SessionRecordsGroup(Meta.SessionRecordsGroup, id);
            case ObjectType.SetPropertyDefinition:
                return new SetPropertyDefinition(Meta.SetPropertyDefinition, id);
            case ObjectType.SetPropertyDefinitionItem:
                return new SetPropertyDefinitionItem(Meta.SetPropertyDefinitionItem, id);
            case ObjectType.SetPropertyValue:
                return new SetPropertyValue(Meta.SetPropertyValue, id);
            case ObjectType.SimilarCharacters:
                return new SimilarCharacters(Meta.SimilarCharacters, id);
            case ObjectType.SimilarCharactersTable:
                return new SimilarCharactersTable(Meta.SimilarCharactersTable, id);
            case ObjectType.SimpleCondition:
                return new SimpleCondition(Meta.SimpleCondition, id);
            case ObjectType.SslConfiguration:
                return new SslConfiguration(Meta.SslConfiguration, id);
            case ObjectType.StartEvent:
                return new StartEvent(Meta.StartEvent, id);
            case ObjectType.StartEventDefinition:
                return new StartEventDefinition(Meta.StartEventDefinition, id);
            case ObjectType.StatisticItem:
                return new StatisticItem(Meta.StatisticItem, id);
            case ObjectType.Storage:
                return new Storage(Meta.Storage, id);
            case ObjectType.StoredCondition:
                return new StoredCondition(Meta.StoredCondition, id);
            case ObjectType.StringAttribute:
                return new StringAttribute(Meta.StringAttribute, id);
            case ObjectType.StringPropertyDefinition:
                return new StringPropertyDefinition(Meta.StringPropertyDefinition, id);
            case ObjectType.StringPropertyValue:
                return new StringPropertyValue(Meta.StringPropertyValue, id);
            case ObjectType.StructureConceptRight:
                return new StructureConceptRight(Meta.StructureConceptRight, id);
            case ObjectType.StructureConceptSecurity:
                return new StructureConceptSecurity(Meta.StructureConceptSecurity, id);
            case ObjectType.StructureRight:
                return new StructureRight(Meta.StructureRight, id);
            case ObjectType.StructureSecurity:
                return new StructureSecurity(Meta.StructureSecurity, id);
            case ObjectType.Table:
                return new Table(Meta.Table, id);
            case ObjectType.TableCell:
                return new TableCell(Meta.TableCell, id);
            case ObjectType.TableCellValue:
                return new TableCellValue(Meta.TableCellValue, id);
            case ObjectType.TableColumn:
                return new TableColumn(Meta.TableColumn, id);
            case ObjectType.TableColumnDefinition:
                return new TableColumnDefinition(Meta.TableColumnDefinition, id);
            case ObjectType.TablePropertyDefinition:
                return new TablePropertyDefinition(Meta.TablePropertyDefinition, id);
            case ObjectType.TablePropertyDefinitionColumn:
                return new TablePropertyDefinitionColumn(Meta.TablePropertyDefinitionColumn, id);
            case ObjectType.TablePropertyRow:
                return new TablePropertyRow(Meta.TablePropertyRow, id);
            case ObjectType.TablePropertyValue:
                return new TablePropertyValue(Meta.TablePropertyValue, id);
            case ObjectType.TablePropertyValueColumn:
                return new TablePropertyValueColumn(Meta.TablePropertyValueColumn, id);
            case ObjectType.TableRow:
                return new TableRow(Meta.TableRow, id);
            case ObjectType.Ticket:
                return new Ticket(Meta.Ticket, id);
            case ObjectType.TicketConceptAppointer:
                return new TicketConceptAppointer(Meta.TicketConceptAppointer, id);
            case ObjectType.TicketMessage:
                return new TicketMessage(Meta.TicketMessage, id);
            case ObjectType.TicketMigrationManager:
                return new TicketMigrationManager(Meta.TicketMigrationManager, id);
            case ObjectType.TicketsCategory:
                return new TicketsCategory(Meta.TicketsCategory, id);
            case ObjectType.TicketsLog:
                return new TicketsLog(Meta.TicketsLog, id);
            case ObjectType.TicketsLogRecord:
                return new TicketsLogRecord(Meta.TicketsLogRecord, id);
            case ObjectType.TicketsManager:
                return new TicketsManager(Meta.TicketsManager, id);
            case ObjectType.TicketStructureItemContext:
                return new TicketStructureItemContext(Meta.TicketStructureItemContext, id);
            case ObjectType.TicketStructureItemContextStorage:
                return new TicketStructureItemContextStorage(Meta.TicketStructureItemContextStorage, id);
            case ObjectType.ToastMessage:
                return new ToastMessage(Meta.ToastMessage, id);
            case ObjectType.Transaction:
                return new Transaction(Meta.Transaction, id);
            case ObjectType.TransactionRecordsGroup:
                return new TransactionRecordsGroup(Meta.TransactionRecordsGroup, id);
            case ObjectType.TreeNode:
                return new TreeNode(Meta.TreeNode, id);
            case ObjectType.User:
                return new User(Meta.User, id);
            case ObjectType.UserNotificationOptions:
                return new UserNotificationOptions(Meta.UserNotificationOptions, id);
            case ObjectType.UserOptions:
                return new UserOptions(Meta.UserOptions, id);
            case ObjectType.UserOptionsForRestrictedList:
                return new UserOptionsForRestrictedList(Meta.UserOptionsForRestrictedList, id);
            case ObjectType.UserTableSettings:
                return new UserTableSettings(Meta.UserTableSettings, id);
            case ObjectType.UserTask:
                return new UserTask(Meta.UserTask, id);
            case ObjectType.UserTaskDefinition:
                return new UserTaskDefinition(Meta.UserTaskDefinition, id);
            case ObjectType.Viewpoint:
                return new Viewpoint(Meta.Viewpoint, id);
            case ObjectType.Viewpoint2dFactoryTable:
                return new Viewpoint2dFactoryTable(Meta.Viewpoint2dFactoryTable, id);
            case ObjectType.Viewpoint3dFactoryTable:
                return new Viewpoint3dFactoryTable(Meta.Viewpoint3dFactoryTable, id);
            case ObjectType.ViewpointCatalog:
                return new ViewpointCatalog(Meta.ViewpointCatalog, id);
            case ObjectType.ViewpointFactoryTableRow:
                return new ViewpointFactoryTableRow(Meta.ViewpointFactoryTableRow, id);
            case ObjectType.ViewpointGroup:
                return new ViewpointGroup(Meta.ViewpointGroup, id);
            case ObjectType.ViewpointTableDefinition:
                return new ViewpointTableDefinition(Meta.ViewpointTableDefinition, id);
            // The async operation kinds are built and cached like ordinary objects.
            // InnerEnqueueApiEvents and ProcessEvents later find them by identifier to apply their
            // state events.
            case ObjectType.CreateTableAsyncOperation:
                return new CreateTableAsyncOperation(Meta.CreateTableAsyncOperation, id);
            case ObjectType.LoadFullTextIndexAsyncOperation:
                return new LoadFullTextIndexAsyncOperation(Meta.LoadFullTextIndexAsyncOperation, id);
            case ObjectType.SetIsUniquePropertyAsyncOperation:
                return new SetIsUniquePropertyAsyncOperation(Meta.SetIsUniquePropertyAsyncOperation, id);
            case ObjectType.ResetIsUniquePropertyAsyncOperation:
                return new ResetIsUniquePropertyAsyncOperation(Meta.ResetIsUniquePropertyAsyncOperation, id);
            case ObjectType.AddReferenceRightAsyncOperation:
                return new AddReferenceRightAsyncOperation(Meta.AddReferenceRightAsyncOperation, id);
            case ObjectType.RemoveReferenceRightAsyncOperation:
                return new RemoveReferenceRightAsyncOperation(Meta.RemoveReferenceRightAsyncOperation, id);
            case ObjectType.AddCatalogRightAsyncOperation:
                return new AddCatalogRightAsyncOperation(Meta.AddCatalogRightAsyncOperation, id);
            case ObjectType.RemoveCatalogRightAsyncOperation:
                return new RemoveCatalogRightAsyncOperation(Meta.RemoveCatalogRightAsyncOperation, id);
            case ObjectType.EvaluateAppointerFormulaAsyncOperation:
                // The one case in this switch constructed from the id alone, with no Meta entry
                // passed.
                return new EvaluateAppointerFormulasAsyncOperation(id);
            case ObjectType.EvaluateFormulaAsyncOperation:
                return new EvaluateFormulaAsyncOperation(Meta.EvaluateFormulaAsyncOperation, id);
            case ObjectType.UpdateTableAsyncOperation:
                return new UpdateTableAsyncOperation(Meta.UpdateTableAsyncOperation, id);
            case ObjectType.RecalculateAllRightsAsyncOperation:
                return new RecalculateAllRightsAsyncOperation(Meta.RecalculateAllRightsAsyncOperation, id);
            case ObjectType.SetIsUniqueInTablePropertyAsyncOperation:
                return new SetIsUniqueInTablePropertyAsyncOperation(Meta.SetIsUniqueInTablePropertyAsyncOperation, id);
            case ObjectType.ChangeMeasureEntityOfPropertyDefinitionAsyncOperation:
                return new ChangeMeasureEntityOfPropertyDefinitionAsyncOperation(Meta.ChangeMeasureEntityOfPropertyDefinitionAsyncOperation, id);
            case ObjectType.SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperation:
                return new SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperation(Meta.SetContractPropertySourceDefaultMeasureUnitForAllValuesAsyncOperation, id);
            // LowLevelCreateAndStartSyncOverAsyncOperation casts the cached object for returned
            // SyncOverAsyncOperation data to SyncOverAsyncOperation, so this case must keep
            // producing that class.
            case ObjectType.SyncOverAsyncOperation:
                return new SyncOverAsyncOperation(Meta.SyncOverAsyncOperation, id);
            // These are the four scope combination kinds. FullTextSearchScope and
            // AllStandardReferences have no case here because MakeNewObject builds them before
            // calling this method.
            case ObjectType.IntersectPropertyOwnerScope:
                return new IntersectPropertyOwnerScope(Meta.IntersectPropertyOwnerScope, id);
            case ObjectType.ExceptPropertyOwnerScope:
                return new ExceptPropertyOwnerScope(Meta.ExceptPropertyOwnerScope, id);
            case ObjectType.UnionPropertyOwnerScope:
                return new UnionPropertyOwnerScope(Meta.UnionPropertyOwnerScope, id);
            case ObjectType.LinkedWithPropertyOwnerScope:
                return new LinkedWithPropertyOwnerScope(Meta.LinkedWithPropertyOwnerScope, id);
            default:
                // Any value without a case throws ArgumentOutOfRangeException carrying the
                // identifier. That includes the two scope kinds when this method is called
                // directly, and kinds from GetApiObjectTypeInner such as PropertyDefinition or
                // InterfaceApiObject.
                throw new ArgumentOutOfRangeException(nameof(identifier), identifier,
                    "MakeNewObjectInner method ArgumentOutOfRangeException");
        }
    }

    /// <summary>
    /// Maps an API interface type to its ObjectType by exact Type equality, testing one branch
    /// after another until one matches. Because equality is exact, a class such as typeof(Element),
    /// or an interface derived from a listed one, does not match its base and falls through to the
    /// final throw. GetApiObjectType and CreatePropertyOwnerScopeEnumerator reach it with
    /// typeof(T).
    /// </summary>
    public ObjectType GetApiObjectTypeInner(Type type)
    {
        if (typeof(IUser) == type)
            return ObjectType.User;
        if (typeof(IRole) == type)
            return ObjectType.Role;
        if (typeof(IElement) == type)
            return ObjectType.Element;
        if (typeof(IMeasureEntity) == type)
            return ObjectType.MeasureEntity;
        if (typeof(IMeasureUnit) == type)
            return ObjectType.MeasureUnit;
        if (typeof(IIntegerPropertyDefinition) == type)
            return ObjectType.IntegerPropertyDefinition;
        if (typeof(IDoublePropertyDefinition) == type)
            return ObjectType.DoublePropertyDefinition;
        if (typeof(IStringPropertyDefinition) == type)
            return ObjectType.StringPropertyDefinition;
        if (typeof(IBooleanPropertyDefinition) == type)
            return ObjectType.BooleanPropertyDefinition;
        if (typeof(IColorPropertyDefinition) == type)
            return ObjectType.ColorPropertyDefinition;
        if (typeof(IOpticPropertyDefinition) == type)
            return ObjectType.OpticPropertyDefinition;
        if (typeof(IImagePropertyDefinition) == type)
            return ObjectType.ImagePropertyDefinition;
        if (typeof(IBinaryPropertyDefinition) == type)
            return ObjectType.BinaryPropertyDefinition;
        if (typeof(IRtfPropertyDefinition) == type)
            return ObjectType.RtfPropertyDefinition;
        if (typeof(IDateTimePropertyDefinition) == type)
            return ObjectType.DateTimePropertyDefinition;
        if (typeof(IEnumPropertyDefinition) == type)
            return ObjectType.EnumPropertyDefinition;
        if (typeof(ISetPropertyDefinition) == type)
            return ObjectType.SetPropertyDefinition;
        // IPropertyDefinition maps to the general PropertyDefinition kind, which has no
        // constructor case in MakeNewObjectInner. It sits after the specific definition
        // interfaces, but with exact matching a specific interface never reaches it anyway.
        if (typeof(IPropertyDefinition) == type)
            return ObjectType.PropertyDefinition;
        if (typeof(IPropDefGroup) == type)
            return ObjectType.PropDefGroup;
        if (typeof(IPosition) == type)
            return ObjectType.Position;
        if (typeof(IDepartment) == type)
            return ObjectType.Department;
        if (typeof(IIntegerPropertyValue) == type)
            return ObjectType.IntegerPropertyValue;
        if (typeof(IDoublePropertyValue) == type)
            return ObjectType.DoublePropertyValue;
        if (typeof(IStringPropertyValue) == type)
            return ObjectType.StringPropertyValue;
        if (typeof(IBooleanPropertyValue) == type)
            return ObjectType.BooleanPropertyValue;
        if (typeof(IColorPropertyValue) == type)
            return ObjectType.ColorPropertyValue;
        if (typeof(IOpticPropertyValue) == type)
            return ObjectType.OpticPropertyValue;
        if (typeof(IBinaryPropertyValue) == type)
            return ObjectType.BinaryPropertyValue;
        if (typeof(IImagePropertyValue) == type)
            return ObjectType.ImagePropertyValue;
        if (typeof(IRtfPropertyValue) == type)
            return ObjectType.RtfPropertyValue;
        if (typeof(IEnumPropertyValue) == type)
            return ObjectType.EnumPropertyValue;
        if (typeof(ISetPropertyValue) == type)
            return ObjectType.SetPropertyValue;
        if (typeof(IDateTimePropertyValue) == type)
            return ObjectType.DateTimePropertyValue;
        // Likewise, IPropertyValue maps to the general PropertyValue kind, which
        // MakeNewObjectInner cannot construct.
        if (typeof(IPropertyValue) == type)
            return ObjectType.PropertyValue;
        if (typeof(ILinkDefinitionEnd) == type)
            return ObjectType.LinkDefinitionEnd;
        if (typeof(ILinkDefinition) == type)
            return ObjectType.LinkDefinition;
        if (typeof(IConcept) == type)
            return ObjectType.Concept;
        if (typeof(IGroup) == type)
            return ObjectType.Group;
        if (typeof(ICatalog) == type)
            return ObjectType.Catalog;
        if (typeof(ITreeNode) == type)
            return ObjectType.TreeNode;
        if (typeof(IClassificationTree) == type)
            return ObjectType.ClassificationTree;
        if (typeof(IPropDefClassificationTree) == type)
            return ObjectType.PropDefClassificationTree;
        if (typeof(ILinkDefClassificationTree) == type)
            return ObjectType.LinkDefClassificationTree;
        if (typeof(IConceptClassificationTree) == type)
            return ObjectType.ConceptClassificationTree;
        if (typeof(IMeasureClassificationTree) == type)
            return ObjectType.MeasureClassificationTree;
        if (typeof(IScopeTree) == type)
            return ObjectType.ScopeTree;
        if (typeof(IReference) == type)
            return ObjectType.Reference;
        if (typeof(ILink) == type)
            return ObjectType.Link;
        if (typeof(ILinkDefGroup) == type)
            return ObjectType.LinkDefGroup;
        if (typeof(ISimpleCondition) == type)
            return ObjectType.SimpleCondition;
        if (typeof(IComplexCondition) == type)
            return ObjectType.ComplexCondition;
        if (typeof(IPropertySource) == type)
            return ObjectType.PropertySource;
        if (typeof(IConceptPropertySource) == type)
            return ObjectType.ConceptPropertySource;
        if (typeof(ITransaction) == type)
            return ObjectType.Transaction;
        if (typeof(IProperty) == type)
            return ObjectType.Property;
        if (typeof(IAppointedConcept) == type)
            return ObjectType.AppointedConcept;
        if (typeof(ITable) == type)
            return ObjectType.Table;
        if (typeof(ITableColumn) == type)
            return ObjectType.TableColumn;
        if (typeof(ITableRow) == type)
            return ObjectType.TableRow;
        if (typeof(ILinkInstance) == type)
            return ObjectType.LinkInstance;
        if (typeof(ILinkableEndsTree) == type)
            return ObjectType.LinkableEndsTree;
        if (typeof(IScopeClassificationTree) == type)
            return ObjectType.ScopeClassificationTree;
        if (typeof(IPropDefCatalog) == type)
            return ObjectType.PropDefCatalog;
        if (typeof(ILinkDefCatalog) == type)
            return ObjectType.LinkDefCatalog;
        if (typeof(IDocumentCatalog) == type)
            return ObjectType.DocumentCatalog;
        if (typeof(IDocumentGroup) == type)
            return ObjectType.DocumentGroup;
        if (typeof(IDocument) == type)
            return ObjectType.Document;
        if (typeof(IFile) == type)
            return ObjectType.File;
        // ISession maps to the Session kind that CreateSession registers and casts.
        if (typeof(ISession) == type)
            return ObjectType.Session;
        if (typeof(IGuidPropertyDefinition) == type)
            return ObjectType.GuidPropertyDefinition;
        if (typeof(IGuidPropertyValue) == type)
            return ObjectType.GuidPropertyValue;
        if (typeof(IEnumPropertyDefinitionItem) == type)
            return ObjectType.EnumPropertyDefinitionItem;
        if (typeof(IStatisticItem) == type)
            return ObjectType.StatisticItem;
        if (typeof(IOverlappedAppointedConcept) == type)
            return ObjectType.OverlappedAppointedConcept;
        if (typeof(ISecurityManager) == type)
            return ObjectType.SecurityManager;
        if (typeof(ISecurityTree) == type)
            return ObjectType.SecurityTree;
        if (typeof(IConceptPropertySourceTree) == type)
            return ObjectType.ConceptPropertySourceTree;
        if (typeof(IStorage) == type)
            return ObjectType.Storage;
        if (typeof(IElementLinksTree) == type)
            return ObjectType.ElementLinksTree;
        if (typeof(ISessionObjects) == type)
            return ObjectType.SessionObjects;
        if (typeof(IReferenceSecurity) == type)
            return ObjectType.ReferenceSecurity;
        if (typeof(IReferenceRight) == type)
            return ObjectType.ReferenceRight;
        if (typeof(IStructureSecurity) == type)
            return ObjectType.StructureSecurity;
        if (typeof(IViewpointCatalog) == type)
            return ObjectType.ViewpointCatalog;
        if (typeof(IViewpointGroup) == type)
            return ObjectType.ViewpointGroup;
        if (typeof(IViewpoint) == type)
            return ObjectType.Viewpoint;
        if (typeof(IStructureConceptSecurity) == type)
            return ObjectType.StructureConceptSecurity;
        if (typeof(IStructureConceptRight) == type)
            return ObjectType.StructureConceptRight;
        if (typeof(IOwnedDocument) == type)
            return ObjectType.OwnedDocument;
        if (typeof(IGroupRight) == type)
            return ObjectType.GroupRight;
        if (typeof(IStructureRight) == type)
            return ObjectType.StructureRight;
        // NamedPropertyOwnerScope has no constructor case in MakeNewObjectInner.
        if (typeof(INamedPropertyOwnerScope) == type)
            return ObjectType.NamedPropertyOwnerScope;
        if (typeof(ITableCell) == type)
            return ObjectType.TableCell;
        if (typeof(ITableCellValue) == type)
            return ObjectType.TableCellValue;
        if (typeof(IStringAttribute) == type)
            return ObjectType.StringAttribute;
        if (typeof(IContractRealization) == type)
            return ObjectType.ContractRealization;
        if (typeof(IPropertyOwnerScopeItem) == type)
            return ObjectType.PropertyOwnerScopeItem;
        if (typeof(IEventLogRoot) == type)
            return ObjectType.EventLogRoot;
        if (typeof(ITransactionRecordsGroup) == type)
            return ObjectType.TransactionRecordsGroup;
        if (typeof(IEventRecord) == type)
            return ObjectType.EventRecord;
        if (typeof(IEventLogTree) == type)
            return ObjectType.EventLogTree;
        if (typeof(ISessionRecordsGroup) == type)
            return ObjectType.SessionRecordsGroup;
        // The WideOperation and License kinds, here and in the next branch, have no constructor
        // case in MakeNewObjectInner.
        if (typeof(IWideOperation) == type)
            return ObjectType.WideOperation;
        if (typeof(ILicense) == type)
            return ObjectType.License;
        if (typeof(IFormulaCatalog) == type)
            return ObjectType.FormulaCatalog;
        if (typeof(IFormulaGroup) == type)
            return ObjectType.FormulaGroup;
        if (typeof(IFormula) == type)
            return ObjectType.Formula;
        if (typeof(IFormulaTree) == type)
            return ObjectType.FormulaTree;
        if (typeof(IFullTextIndex) == type)
            return ObjectType.FullTextIndex;
        if (typeof(IAppointedFormula) == type)
            return ObjectType.AppointedFormula;
        if (typeof(IFormulaParameter) == type)
            return ObjectType.FormulaParameter;
        if (typeof(IEvaluationPropertyInfo) == type)
            return ObjectType.EvaluationPropertyInfo;
        if (typeof(IEnumBoolPropertyDefinition) == type)
            return ObjectType.EnumBoolPropertyDefinition;
        if (typeof(IEnumBoolItem) == type)
            return ObjectType.EnumBoolItem;
        if (typeof(IEnumDoublePropertyDefinition) == type)
            return ObjectType.EnumDoublePropertyDefinition;
        if (typeof(IEnumDoubleItem) == type)
            return ObjectType.EnumDoubleItem;
        if (typeof(IEnumIntPropertyDefinition) == type)
            return ObjectType.EnumIntPropertyDefinition;
        if (typeof(IEnumIntItem) == type)
            return ObjectType.EnumIntItem;
        if (typeof(IEnumStringPropertyDefinition) == type)
            return ObjectType.EnumStringPropertyDefinition;
        if (typeof(IEnumStringItem) == type)
            return ObjectType.EnumStringItem;
        if (typeof(IHierarchicalTableSettings) == type)
            return ObjectType.HierarchicalTableSettings;
        if (typeof(ITableColumnDefinition) == type)
            return ObjectType.TableColumnDefinition;
        if (typeof(IUserTableSettings) == type)
            return ObjectType.UserTableSettings;
        if (typeof(IPermission) == type)
            return ObjectType.Permission;
        if (typeof(IPermissionItem) == type)
            return ObjectType.PermissionItem;
        if (typeof(ISerialNumbers) == type)
            return ObjectType.SerialNumbers;
        if (typeof(IUserOptions) == type)
            return ObjectType.UserOptions;
        if (typeof(IDataPatch) == type)
            return ObjectType.DataPatch;
        if (typeof(IRunTimeClassifierReflection) == type)
            return ObjectType.RunTimeClassifierReflection;
        if (typeof(ILinkedPropertyInfo) == type)
            return ObjectType.LinkedPropertyInfo;
        if (typeof(ITablePropertyDefinition) == type)
            return ObjectType.TablePropertyDefinition;
        if (typeof(ITablePropertyValue) == type)
            return ObjectType.TablePropertyValue;
        if (typeof(ITablePropertyDefinitionColumn) == type)
            return ObjectType.TablePropertyDefinitionColumn;
        if (typeof(ITablePropertyRow) == type)
            return ObjectType.TablePropertyRow;
        if (typeof(INestedContractPropertySourceWrapper) == type)
            return ObjectType.NestedContractPropertySourceWrapper;
        if (typeof(ITablePropertyValueColumn) == type)
            return ObjectType.TablePropertyValueColumn;
        if (typeof(ISetPropertyDefinitionItem) == type)
            return ObjectType.SetPropertyDefinitionItem;
        if (typeof(IFavoritesCatalog) == type)
            return ObjectType.FavoritesCatalog;
        if (typeof(IFavoritesGroup) == type)
            return ObjectType.FavoritesGroup;
        if (typeof(IFavoritesTree) == type)
            return ObjectType.FavoritesTree;
        if (typeof(IStoredCondition) == type)
            return ObjectType.StoredCondition;
        if (typeof(IElementFactory) == type)
            return ObjectType.ElementFactory;
        if (typeof(IElementFactoryTable) == type)
            return ObjectType.ElementFactoryTable;
        if (typeof(IElementFactoryTableRow) == type)
            return ObjectType.ElementFactoryTableRow;
        if (typeof(IViewpointTableDefinition) == type)
            return ObjectType.ViewpointTableDefinition;
        // IViewpointFactoryTable maps to the general ViewpointFactoryTable kind. Only the 2d and
        // 3d variants further down have constructor cases.
        if (typeof(IViewpointFactoryTable) == type)
            return ObjectType.ViewpointFactoryTable;
        if (typeof(IViewpointFactoryTableRow) == type)
            return ObjectType.ViewpointFactoryTableRow;
        if (typeof(IMultiCatalogedItem) == type)
            return ObjectType.MultiCatalogedItem;
        if (typeof(IViewpoint2dFactoryTable) == type)
            return ObjectType.Viewpoint2dFactoryTable;
        if (typeof(IViewpoint3dFactoryTable) == type)
            return ObjectType.Viewpoint3dFactoryTable;
        if (typeof(ICatalogSecurity) == type)
            return ObjectType.CatalogSecurity;
        if (typeof(IGroupSecurity) == type)
            return ObjectType.GroupSecurity;
        if (typeof(ISessionMetadata) == type)
            return ObjectType.SessionMetadata;
        if (typeof(IComparingConditionDefinition) == type)
            return ObjectType.ComparingConditionDefinition;
        if (typeof(IComparingConditionDefinitionEnd) == type)
            return ObjectType.ComparingConditionDefinitionEnd;
        if (typeof(IComparingConditionForElement) == type)
            return ObjectType.ComparingConditionForElement;
        if (typeof(IComparingConditionForPropValue) == type)
            return ObjectType.ComparingConditionForPropValue;
        if (typeof(ICompatibilityConditionForPropValue) == type)
            return ObjectType.CompatibilityConditionForPropValue;
        if (typeof(ICompatibilityConditionForElement) == type)
            return ObjectType.CompatibilityConditionForElement;
        if (typeof(IJoinPointsCount) == type)
            return ObjectType.JoinPointsCount;
        if (typeof(IFullMetaInformation) == type)
            return ObjectType.FullMetaInformation;
        if (typeof(ITicketsManager) == type)
            return ObjectType.TicketsManager;
        if (typeof(ITicket) == type)
            return ObjectType.Ticket;
        if (typeof(ITicketMessage) == type)
            return ObjectType.TicketMessage;
        if (typeof(IBusinessProcessCommand) == type)
            return ObjectType.BusinessProcessCommand;
        if (typeof(ITicketStructureItemContextStorage) == type)
            return ObjectType.TicketStructureItemContextStorage;
        if (typeof(IAccountableSecurityElementsContainer) == type)
            return ObjectType.AccountableSecurityElementsContainer;
        if (typeof(IApprovementStage) == type)
            return ObjectType.ApprovementStage;
        if (typeof(IRestrictedList) == type)
            return ObjectType.RestrictedList;
        if (typeof(IRestrictedListRole) == type)
            return ObjectType.RestrictedListRole;
        if (typeof(IRestrictedListGroupPropertyOwnerItem) == type)
            return ObjectType.RestrictedListGroupPropertyOwnerItem;
        if (typeof(IAdditionalUserOptions) == type)
            return ObjectType.AdditionalUserOptions;
        if (typeof(IUserOptionsForRestrictedList) == type)
            return ObjectType.UserOptionsForRestrictedList;
        if (typeof(IBusinessProcessDisplayItem) == type)
            return ObjectType.BusinessProcessDisplayItem;
        if (typeof(INumerator) == type)
            return ObjectType.Numerator;
        if (typeof(INotificationSystem) == type)
            return ObjectType.NotificationSystem;
        if (typeof(IMailNotificationSystem) == type)
            return ObjectType.MailNotificationSystem;
        if (typeof(ITicketConceptAppointer) == type)
            return ObjectType.TicketConceptAppointer;
        if (typeof(ISimilarCharactersTable) == type)
            return ObjectType.SimilarCharactersTable;
        if (typeof(ISimilarCharacters) == type)
            return ObjectType.SimilarCharacters;
        if (typeof(ITicketsLog) == type)
            return ObjectType.TicketsLog;
        if (typeof(ITicketsLogRecord) == type)
            return ObjectType.TicketsLogRecord;
        if (typeof(IRabbitMqConfiguration) == type)
            return ObjectType.RabbitMqConfiguration;
        if (typeof(IExternalAuthorization) == type)
            return ObjectType.ExternalAuthorization;
        if (typeof(ISslConfiguration) == type)
            return ObjectType.SslConfiguration;
        // From here through ITree mostly come base and shared kinds, such as BaseCatalog,
        // Condition, RecordsGroup and Tree, that have no constructor case. The enum property value
        // kinds, EnumWithDescriptionItem and MultiGroup in between do have cases.
        if (typeof(IBaseCatalog) == type)
            return ObjectType.BaseCatalog;
        if (typeof(IBaseGroup) == type)
            return ObjectType.BaseGroup;
        if (typeof(IBrokerConfiguration) == type)
            return ObjectType.BrokerConfiguration;
        if (typeof(IComparingCondition) == type)
            return ObjectType.ComparingCondition;
        if (typeof(ICompatibilityCondition) == type)
            return ObjectType.CompatibilityCondition;
        if (typeof(ICondition) == type)
            return ObjectType.Condition;
        if (typeof(IContractPropertySource) == type)
            return ObjectType.ContractPropertySource;
        if (typeof(IEnumBoolPropertyValue) == type)
            return ObjectType.EnumBoolPropertyValue;
        if (typeof(IEnumDoublePropertyValue) == type)
            return ObjectType.EnumDoublePropertyValue;
        if (typeof(IEnumIntPropertyValue) == type)
            return ObjectType.EnumIntPropertyValue;
        if (typeof(IEnumStringPropertyValue) == type)
            return ObjectType.EnumStringPropertyValue;
        if (typeof(IEnumWithDescriptionItem) == type)
            return ObjectType.EnumWithDescriptionItem;
        if (typeof(IEnumWithDescriptionPropertyDefinition) == type)
            return ObjectType.EnumWithDescriptionPropertyDefinition;
        if (typeof(IEnumWithDescriptionPropertyValue) == type)
            return ObjectType.EnumWithDescriptionPropertyValue;
        if (typeof(IMultiCatalog) == type)
            return ObjectType.MultiCatalog;
        if (typeof(IMultiGroup) == type)
            return ObjectType.MultiGroup;
        if (typeof(IRawPropertyValue) == type)
            return ObjectType.RawPropertyValue;
        if (typeof(IRecordsGroup) == type)
            return ObjectType.RecordsGroup;
        if (typeof(IRowPropertyDefinition) == type)
            return ObjectType.RowPropertyDefinition;
        if (typeof(IRowPropertyDefinitionItem) == type)
            return ObjectType.RowPropertyDefinitionItem;
        if (typeof(ISecurityAccessSubject) == type)
            return ObjectType.SecurityAccessSubject;
        if (typeof(ISecurityElement) == type)
            return ObjectType.SecurityElement;
        if (typeof(ISimpleRowPropertyDefinition) == type)
            return ObjectType.SimpleRowPropertyDefinition;
        if (typeof(ISimpleRowPropertyDefinitionItem) == type)
            return ObjectType.SimpleRowPropertyDefinitionItem;
        if (typeof(ITableSettings) == type)
            return ObjectType.TableSettings;
        if (typeof(ITimedRecordsGroup) == type)
            return ObjectType.TimedRecordsGroup;
        if (typeof(ITree) == type)
            return ObjectType.Tree;
        // From ITicketsCategory on, the entries are again concrete kinds that MakeNewObjectInner
        // can construct, apart from the business process context and item kinds below.
        if (typeof(ITicketsCategory) == type)
            return ObjectType.TicketsCategory;
        if (typeof(IUserNotificationOptions) == type)
            return ObjectType.UserNotificationOptions;
        if (typeof(IToastMessage) == type)
            return ObjectType.ToastMessage;
        if (typeof(IRestrictedListUserOptions) == type)
            return ObjectType.RestrictedListUserOptions;
        if (typeof(ITicketMigrationManager) == type)
            return ObjectType.TicketMigrationManager;
        if (typeof(IBusinessProcess) == type)
            return ObjectType.BusinessProcess;
        if (typeof(IBusinessProcessDefinition) == type)
            return ObjectType.BusinessProcessDefinition;
        if (typeof(IFinishEvent) == type)
            return ObjectType.FinishEvent;
        if (typeof(IFinishEventDefinition) == type)
            return ObjectType.FinishEventDefinition;
        if (typeof(IGateway) == type)
            return ObjectType.Gateway;
        if (typeof(IGatewayDefinition) == type)
            return ObjectType.GatewayDefinition;
        if (typeof(ILane) == type)
            return ObjectType.Lane;
        if (typeof(ILaneDefinition) == type)
            return ObjectType.LaneDefinition;
        if (typeof(ISequenceFlow) == type)
            return ObjectType.SequenceFlow;
        if (typeof(ISequenceFlowDefinition) == type)
            return ObjectType.SequenceFlowDefinition;
        if (typeof(IStartEvent) == type)
            return ObjectType.StartEvent;
        if (typeof(IStartEventDefinition) == type)
            return ObjectType.StartEventDefinition;
        if (typeof(IUserTask) == type)
            return ObjectType.UserTask;
        if (typeof(IUserTaskDefinition) == type)
            return ObjectType.UserTaskDefinition;
        // IBusinessProcessContext, and IBusinessProcessItem two branches below, map to kinds
        // without constructor cases.
        if (typeof(IBusinessProcessContext) == type)
            return ObjectType.BusinessProcessContext;
        if (typeof(ITicketStructureItemContext) == type)
            return ObjectType.TicketStructureItemContext;
        if (typeof(IBusinessProcessItem) == type)
            return ObjectType.BusinessProcessItem;
        if (typeof(IBusinessProcessDisplayItemStored) == type)
            return ObjectType.BusinessProcessDisplayItemStored;
        // From here on, capability interfaces map to Interface-prefixed kinds. MakeNewObjectInner
        // constructs none of them; they can be passed as the objectType argument, as
        // CreatePropertyOwnerScopeEnumerator does.
        if (typeof(IPropertyOwner) == type)
            return ObjectType.InterfacePropertyOwner;
        if (typeof(IDocumentOwner) == type)
            return ObjectType.InterfaceDocumentOwner;
        if (typeof(IStructureItemWithSecurity) == type)
            return ObjectType.InterfaceStructureItemWithSecurity;
        if (typeof(ICatalogWithSecurity) == type)
            return ObjectType.InterfaceCatalogWithSecurity;
        if (typeof(IGroupWithSecurity) == type)
            return ObjectType.InterfaceGroupWithSecurity;
        if (typeof(IConceptAppointer) == type)
            return ObjectType.InterfaceConceptAppointer;
        if (typeof(IFormulaAppointer) == type)
            return ObjectType.InterfaceFormulaAppointer;
        if (typeof(ILinkScope) == type)
            return ObjectType.InterfaceLinkScope;
        if (typeof(ISerialNumberOwner) == type)
            return ObjectType.InterfaceSerialNumberOwner;
        if (typeof(IAbleToHaveClassId) == type)
            return ObjectType.InterfaceAbleToHaveClassId;
        if (typeof(IAbleToHaveUniqueId) == type)
            return ObjectType.InterfaceAbleToHaveUniqueId;
        // IPropertyOwnerScope sits among them but maps to PropertyOwnerScope. GetApiObjectType
        // checks it before calling this method and returns the same value.
        if (typeof(IPropertyOwnerScope) == type)
            return ObjectType.PropertyOwnerScope;
        if (typeof(IAbleToBeRecent) == type)
            return ObjectType.InterfaceAbleToBeRecent;
        if (typeof(IAbleToBeFavorite) == type)
            return ObjectType.InterfaceAbleToBeFavorite;
        if (typeof(IAbleToHaveId) == type)
            return ObjectType.InterfaceAbleToHaveId;
        if (typeof(IContract) == type)
            return ObjectType.InterfaceContract;
        if (typeof(IAbleToHaveExternalId) == type)
            return ObjectType.InterfaceAbleToHaveExternalId;
        if (typeof(IGroupPropertyOwner) == type)
            return ObjectType.InterfaceGroupPropertyOwner;
        if (typeof(IAbleToHaveChangeableName) == type)
            return ObjectType.InterfaceAbleToHaveChangeableName;
        if (typeof(IAbleToHaveDescription) == type)
            return ObjectType.InterfaceAbleToHaveDescription;
        if (typeof(IAbleToHaveIcon) == type)
            return ObjectType.InterfaceAbleToHaveIcon;
        if (typeof(IAbleToHaveName) == type)
            return ObjectType.InterfaceAbleToHaveName;
        if (typeof(IAbsoluteCodeableApiObject) == type)
            return ObjectType.InterfaceAbsoluteCodeableApiObject;
        if (typeof(IAccountableSecurityElementsContainerOwner) == type)
            return ObjectType.InterfaceAccountableSecurityElementsContainerOwner;
        if (typeof(IApplicableApiObject) == type)
            return ObjectType.InterfaceApplicableApiObject;
        if (typeof(IBaseGroupMember) == type)
            return ObjectType.InterfaceBaseGroupMember;
        if (typeof(IBaseGroupOwner) == type)
            return ObjectType.InterfaceBaseGroupOwner;
        if (typeof(ICodeableApiObject) == type)
            return ObjectType.InterfaceCodeableApiObject;
        if (typeof(IDeleteableApiObject) == type)
            return ObjectType.InterfaceDeleteableApiObject;
        if (typeof(IDepartmentOwner) == type)
            return ObjectType.InterfaceDepartmentOwner;
        if (typeof(IDocumentGroupOwner) == type)
            return ObjectType.InterfaceDocumentGroupOwner;
        if (typeof(IFavoritesStructureItem) == type)
            return ObjectType.InterfaceFavoritesStructureItem;
        if (typeof(IFilesOwner) == type)
            return ObjectType.InterfaceFilesOwner;
        if (typeof(IFormulaGroupOwner) == type)
            return ObjectType.InterfaceFormulaGroupOwner;
        if (typeof(IFormulaTargetQualifier) == type)
            return ObjectType.InterfaceFormulaTargetQualifier;
        if (typeof(IGroupOwner) == type)
            return ObjectType.InterfaceGroupOwner;
        if (typeof(ILinkable) == type)
            return ObjectType.InterfaceLinkable;
        if (typeof(ILinkDefGroupOwner) == type)
            return ObjectType.InterfaceLinkDefGroupOwner;
        if (typeof(ILocateableApiObject) == type)
            return ObjectType.InterfaceLocateableApiObject;
        if (typeof(INumeratorOwner) == type)
            return ObjectType.InterfaceNumeratorOwner;
        if (typeof(IPropDefGroupOwner) == type)
            return ObjectType.InterfacePropDefGroupOwner;
        if (typeof(IPropertyQualifier) == type)
            return ObjectType.InterfacePropertyQualifier;
        if (typeof(IPropertyValueOwner) == type)
            return ObjectType.InterfacePropertyValueOwner;
        if (typeof(IReferenceEntry) == type)
            return ObjectType.InterfaceReferenceEntry;
        if (typeof(ISearchConditionTargetQualifier) == type)
            return ObjectType.InterfaceSearchConditionTargetQualifier;
        if (typeof(ISinglePropertyValueOwner) == type)
            return ObjectType.InterfaceSinglePropertyValueOwner;
        if (typeof(IStructureItem) == type)
            return ObjectType.InterfaceStructureItem;
        if (typeof(IStructureItemWithTableSettings) == type)
            return ObjectType.InterfaceStructureItemWithTableSettings;
        if (typeof(ITicketMessagesOwner) == type)
            return ObjectType.InterfaceTicketMessagesOwner;
        if (typeof(IViewpointGroupOwner) == type)
            return ObjectType.InterfaceViewpointGroupOwner;
        // IApiObject is tested last, but with exact equality only typeof(IApiObject) itself
        // matches it.
        if (typeof(IApiObject) == type)
            return ObjectType.InterfaceApiObject;
        // Unlisted types throw ArgumentOutOfRangeException with the type as the actual value and
        // no message.
        throw new ArgumentOutOfRangeException(nameof(type), type, null);
    }
}
