/*
 * Internal client-side contract through which API objects reach their session. It runs server
 * operations described by OperationMeta, reads and writes object data, and manages collections and
 * direct enumerators. It also subscribes objects and collections and drives async and
 * sync-over-async operations. The Execute family takes the target API object, an OperationMeta and
 * a params array, so operation arguments are passed positionally. Shared session state is exposed
 * as the Session, its SessionMetadata, the type Resolver and a settable CurrentCultureInfo, while
 * IDisposable supplies release.
 */
using Welletec.Polynom.Api.Metadata.Base;
using System;
using System.Collections.Generic;
using Welletec.Polynom.Api.Query;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Operations;
using Welletec.Polynom.Api.Enums;
using System.Globalization;

namespace Welletec.Polynom.Api.Interfaces
{
    internal interface IProxyClient : IDisposable
    {
        CultureInfo CurrentCultureInfo { get; set; }
        ClientTypeResolver Resolver { get; }
        Session Session { get; }
        SessionMetadata SessionMetadata { get; }

        #region Execute
        /// <summary>
        /// Runs the operation without a result; arguments go through the params array in order, so
        /// a call with no extra arguments passes an empty array.
        /// </summary>
        void Execute<TApiObject>(TApiObject apiObject, OperationMeta operationMeta,
            params object[] objects) where TApiObject : class, IApiObject;

        /// <summary>
        /// Like Execute, but with a second type argument naming the collection's API object class.
        /// </summary>
        void ExecuteWithCollection<TApiObject, TCollection>(TApiObject apiObject, OperationMeta operationMeta,
            params object[] objects)
            where TApiObject : class, IApiObject
            where TCollection : class, IApiObject;

        /// <summary>
        /// Returns a typed result; TResult is unconstrained, so plain values are allowed, unlike
        /// the items of ExecuteCollection.
        /// </summary>
        TResult Execute<TResult, TApiObject>(TApiObject apiObject, OperationMeta operationMeta,
            params object[] objects) where TApiObject : class, IApiObject;

        /// <summary>
        /// Takes the target as IApiObject rather than TApiObject and returns a read-only collection
        /// of API objects.
        /// </summary>
        IApiReadOnlyCollection<TResult> ExecuteCollection<TResult, TApiObject>(IApiObject apiObject,
            OperationMeta operationMeta, params object[] objects)
            where TResult : class, IApiObject where TApiObject : class, IApiObject;

        /// <summary>
        /// Returns an ApiDataCollection instead of a read-only API collection; both type arguments
        /// must be API object classes.
        /// </summary>
        ApiDataCollection<TResult> ExecuteApiDataCollection<TResult, TApiObject>(IApiObject apiObject,
            OperationMeta operationMeta, params object[] objects)
            where TResult : class, IApiObject where TApiObject : class, IApiObject;

        /// <summary>
        /// Result items are unconstrained T, so the list may hold plain values as well as objects.
        /// </summary>
        IReadOnlyList<T> GetReadOnlyCollection<T, TApiObject>(TApiObject apiObject,
            OperationMeta operationMeta, params object[] objects) where TApiObject : class, IApiObject;
        #endregion

        bool CheckPropValueExists(IPropertyDefinition definition, ApiPropValueData data);
        object[] GetAssignPropertyValueParameters(IPropertyValueOwner owner, IApiObject qualifier, ApiPropValueData data);
        bool CheckPropertyDefinitionHasValues(IPropertyDefinition propertyDefinition);
        IReadOnlyDictionary<IPropertyOwner, IReadOnlyDictionary<IPropertyQualifier, IPropertyValue>>
            GetPropertyValues(ISessionObjects sessionObjects, IEnumerable<IPropertyOwner> propertyOwners, IEnumerable<IPropertyQualifier> propertyQualifiers);
        /// <summary>
        /// parameters defaults to null, so callers with no arguments may omit it; the result is raw
        /// ApiObjectData rather than a typed object.
        /// </summary>
        ApiObjectData CreateSyncOverAsyncOperation(IApiEntity apiEntity, OperationMeta operationMeta, IReadOnlyList<object> parameters = null);
        IPropertyValueData EvaluateFormulaByProperty(IFormula formula,
            OperationMeta operationMeta, IProperty property);
        string GetPreviewPath(IViewpoint viewpoint, IDictionary<IContractPropertySource, IPropertyValueData> customParameterValues);
        string GetSpecificFormatPath(IViewpoint viewpoint,
            ViewpointFileFormat fileFormat, IDictionary<IContractPropertySource, IPropertyValueData> customParameterValues = null);
        ObjectType GetApiObjectType(Type type);
        void OnException(Exception ex);
        T RegisterClientSideEntity<T>(T apiObject) where T : ApiEntity;
        void RegisterDirectEnumerator(ApiEntity directEnumerator);
        void UnregisterDirectEnumerator(IApiEntity directEnumerator);
        /// <summary>
        /// With the defaults, index 0 and count Int32.MaxValue, a call asks for items from the
        /// start with no practical count limit.
        /// </summary>
        IReadOnlyList<T> GetCollectionRange<T>(ApiCollection collection, int index = 0, int count = Int32.MaxValue) where T : class, IApiEntity;
        int GetCollectionCount(ApiCollection collection);
        void StartAsyncOperation(IAsyncOperation operation);
        void WaitAsyncOperation(AsyncOperation asyncOperation);
        /// <summary>
        /// Takes a SubscribeResult the caller already holds, such as FirstSubscribe or
        /// AlreadySubscribed.
        /// </summary>
        void SubscribeApiObject(ApiEntity apiEntity, SubscribeResult subscribeResult);
        /// <summary>
        /// Besides the bool result, it reports a count through the out parameter.
        /// </summary>
        bool SubscribeApiCollection(ApiCollection collection, SubscribeResult subscribeResult, out Int32 count);
        void AbortAsyncOperation(IAsyncOperation operation);
        void UnsubscribeApiEntity(ApiEntity apiEntity);
        ApiDataCollection<T> CreatePropertyOwnerScopeItemsEnumerator<T>(IPropertyOwnerScope propertyOwnerScope, bool simplify, ObjectType objectType) where T : class;
        void DeleteApiObject(IApiEntity apiEntity);
        void RequestApiObjectData(ApiObject apiObject, UInt64 attributes);
        void SendApiObjectData(IApiEntity apiEntity, ApiObjectData objectData);
        ApiDataCollection<T> MoveNextDirectEnumerator<T>(IApiEntity enumerator);
        void ResetDirectEnumerator(IApiEntity enumerator);
        ApiDataCollection<T> CreatePropertyOwnerScopeEnumerator<T>(IPropertyOwnerScope propertyOwnerScope) where T : class, IPropertyOwner;
        IApiReadOnlyCollection<T> CreatePropertyOwnerScopeContentCollection<T>(IPropertyOwnerScope propertyOwnerScope) where T : class, IPropertyOwner;
        PropertyDefinitionMetadata GetPropertyDefinitionMetadata(PropertyType propertyType);
        IPropertyOwnerScope CreateFullTextSearchScope(string searchText);
        void RefreshObjects(SessionObjects sessionObjects);
        bool GetAreObjectsModified();
        ApiDataCollection<T> CreateCollectionEnumerator<T>(ApiCollection collection);
        ITransaction GetActiveTransaction();
        bool ScopeContainsOwner(IPropertyOwnerScope propertyOwnerScope, IPropertyOwner propertyOwner);
        void AsyncOperationRethrowException(IAsyncOperation asyncOperation);
        void SetClientType(ISession session, ClientType clientType);
        void BackgroundProcessEvents();
        void RunWideOperation(WideOperation wideOperation);
        void EnqueueApiEvents(int threadId, IReadOnlyCollection<ApiEvent> events);
        void ReleaseLicense(Protection protection);
        bool FullTextIndexCheckIsLoaded(FullTextIndex fullTextIndex);
        IReadOnlyList<Welletec.Polynom.Api.DataContract.Struct.UserFromSqlData> GetSqlLogins();
        string SplitTcsLocation(ISessionObjects sessionObjects, string location);
        /// <summary>
        /// Returns object, so callers cast the result themselves; the query travels as an XML
        /// string.
        /// </summary>
        object RemoteExecuteQuery<T>(ApiObjectIdentifier collectionId, string xml, bool isEnumerable);
        void PrepareSubscribe();
        void CompleteSubscribe();
        /// <summary>
        /// T must be an API object class, so this form only serves operations whose results are
        /// objects.
        /// </summary>
        T GetAsyncOperationResult<T>(AsyncOperation<T> asyncOperation) where T : class, IApiObject;
        void SendConfirmedAccess(Protection protection, bool access);
        void RemoveAccess(Protection protection);
        void SetProtectionMessage(ApiObjectIdentifier objectId, string msg);
    }
}
