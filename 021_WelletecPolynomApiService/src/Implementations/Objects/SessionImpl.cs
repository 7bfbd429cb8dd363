/*
 * Exposes a server-side session to API clients through byte indexes: property reads, property
 * writes and operation calls are matched against the Session metadata and forwarded either to the
 * wrapped ISession or to the ObjectManager. Every handler lets the base class try the index first
 * and returns false when nothing matches, so unknown indexes fall through to the caller.
 * Operations read their arguments by position from a SyncOverAsyncOperationImpl and answer through
 * ReturnResult or ReturnVoid. Model property-change notifications are turned back into queued
 * metadata events. A group of static checks compares API types with model types and writes every
 * mismatch into a StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Query;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Enumerators;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Query;
using Welletec.Polynom.Api.Service.Resources;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

using ApiTypeMeta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal partial class SessionImpl : ModelObjectImpl, ISessionImpl
    {
        private readonly Guid _id;

        #region Properties
        /// <summary>
        /// The wrapped session that property reads, writes and change events are routed to. It is
        /// set once in the constructor and never replaced.
        /// </summary>
        public ISession Session { get; }

        #region IAbleToHaveIdImpl

        /// <summary>
        /// Id reads for the IntfAbleToHaveId interface go straight to the wrapped session through
        /// this property.
        /// </summary>
        public IAbleToHaveId AbleToHaveId  => Session;

        #endregion;
        #endregion

        #region ExecuteOperation

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Base operations win: an index handled by ModelObjectImpl never reaches the
            // Session-specific check below.
            if (base.ExecuteOperation(operationImpl, index)) return true;
            if (ApiTypeMeta.Session.LoadFullTextIndexAsync.Match(index))
            {
                // The task returned by the session is handed to ObjectManager.GetData, and
                // whatever that call produces is sent back as the operation result.
                var result = ObjectManager.GetData(Session.LoadFullTextIndexAsync());
                return operationImpl.ReturnResult(result);
            }
            return false;
        }
        #endregion
        #region GetValue

        /// <summary>Возвращает значение свойства по его индексу.</summary>
        /// <param name="index">Индекс свойства.</param>
        /// <param name="value">Значение свойства.</param>
        /// <returns>Признак возвращения значения свойства.</returns>
        protected override bool GetValue(byte index, out object value)
        {
            // The base class is asked first, and the Session-specific indexes are then tested in a
            // fixed order. Each branch sets value and returns true as soon as one matches.
            if (base.GetValue(index, out value)) return true;
            // Id belongs to the IntfAbleToHaveId interface, so the match is made against the
            // interface member as seen from the Session type, not against a Session member.
            if (ApiTypeMeta.IntfAbleToHaveId.Id.Match(ApiTypeMeta.Session, index))
            {
                value = AbleToHaveId.Id; 
                return true;
            }
            if (ApiTypeMeta.Session.IsExclusive.Match(index))
            {
                value = Session.IsExclusive;
                return true;
            }
            if (ApiTypeMeta.Session.Objects.Match(index))
            {
                // Properties that reference other model objects are converted with
                // GetApiObjectData, while scalar properties such as IsExclusive are returned as
                // they are.
                value = ObjectManager.GetApiObjectData(Session.Objects);
                return true;
            }
            if (ApiTypeMeta.Session.SecurityManager.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Session.SecurityManager);
                return true;
            }
            if (ApiTypeMeta.Session.Storage.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Session.Storage);
                return true;
            }
            if (ApiTypeMeta.Session.FullTextIndex.Match(index))
            {
                value = ObjectManager.GetApiObjectData(Session.FullTextIndex);
                return true;
            }

            // An unmatched index leaves value as the base call set it and reports false.
            return false;
        }
        #endregion
        #region SetValue

        /// <summary>Применяет новое значение свойства.</summary>
        /// <param name="index">Индекс свойства.</param>
        /// <param name="value">Новое значение свойства.</param>
        /// <returns>Признак применения нового значения свойства.</returns>
        protected override bool SetValue(byte index, object value)
        {
            // IsExclusive is the only property this class writes itself; every other index is left
            // to the base implementation.
            if (base.SetValue(index, value)) return true;
            if (ApiTypeMeta.Session.IsExclusive.Match(index))
            {
                // The setter is called only when the value differs, so writing the current value
                // back changes nothing on the session. The unboxing cast throws if value is null
                // or is not a bool.
                if (Session.IsExclusive != (bool)value) Session.IsExclusive = (bool)value;
                return true;
            }

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            // The base class handles its own property names first. The switch then maps the
            // model's property names to Session metadata members and queues one event per change.
            base.ProcessPropertyChangedEvent(publisher, propertyName);
            switch (propertyName)
            {
                case "Id":
                    // Id is queued through the interface member with Session as the owner type,
                    // which mirrors the two-argument match used in GetValue.
                    EnqueuePropertyEvent(ApiTypeMeta.Session, ApiTypeMeta.IntfAbleToHaveId.Id);
                    break;
                case "IsExclusive":
                    EnqueuePropertyEvent(ApiTypeMeta.Session.IsExclusive);
                    break;
                case "Objects":
                    EnqueuePropertyEvent(ApiTypeMeta.Session.Objects);
                    break;
                case "SecurityManager":
                    EnqueuePropertyEvent(ApiTypeMeta.Session.SecurityManager);
                    break;
                case "Storage":
                    EnqueuePropertyEvent(ApiTypeMeta.Session.Storage);
                    break;
                case "FullTextIndex":
                    EnqueuePropertyEvent(ApiTypeMeta.Session.FullTextIndex);
                    break;
                // Property names not listed here queue no event.
                default: break;
            }
        }
        #endregion

        /// <summary>
        /// Passes the Session metadata and the wrapped session to the base class, and keeps the
        /// same session in the Session property so that both refer to one object.
        /// </summary>
        internal SessionImpl(ObjectManager objectManager, Guid id, ISession fullMdmSession)
           : base(objectManager, ApiTypeMeta.Session, fullMdmSession, true)
        {
            _id = id;
            Session = fullMdmSession;
        }
        #region SetValueManual

        /// <summary>Применяет новое значение свойства. Нереализуемого автоматически средствами API-сервиса.</summary>
        /// <param name="index">Индекс свойства.</param>
        /// <param name="value">Новое значение свойства.</param>
        /// <returns>Признак применения нового значения свойства.</returns>
        protected override bool SetValueManual(byte index, object value)
        {
            // Language is written only through this manual path, not through SetValue. A null
            // value is compared and assigned like any other string.
            if (base.SetValueManual(index, value)) return true;
            if (ApiTypeMeta.Session.Language.Match(index))
            {
                // As with IsExclusive, the assignment is skipped when the language is unchanged.
                if (Session.Language != (string)value) Session.Language = (string)value;
                return true;
            }
            return false;
        }

        #endregion
        #region Create

        /// <summary>
        /// Builds the wrapper session from the factory, using the identifier converted to its
        /// FullMdm form together with the session Id. It then obtains the matching SessionImpl from
        /// the ObjectManager under the same identifier and Id.
        /// </summary>
        public static SessionImpl Create(SessionData sessionData)
        {
            var session = sessionData.ObjectManager.FullMdmFactory.CreateSession(
                sessionData.ObjectManager.ApiObjectIdentifierConverter.CreateFullMdmApiObjectIdentifier(sessionData.Identifier), sessionData.Id);

            var result = sessionData.ObjectManager.EnsureObjectImpl<SessionImpl>(sessionData.Identifier, sessionData.Id, session);
            // The session object is marked static before it is returned.
            result.IsStatic = true;

            // TypesWasChecked is a process-wide flag. Only the first Create call gets past this
            // point, and later sessions return here.
            if (GlobalServiceData.TypesWasChecked)
                return result;

            // The flag is set before CheckTypesOnce runs, so the check is never started a second
            // time, even if it throws.
            GlobalServiceData.TypesWasChecked = true;
            CheckTypesOnce();

            return result;
        }
        #endregion

        #region ExecuteOperationManualRealization

        /// <summary>Исполняет операцию. Нереализуемую автоматически средствами API-сервиса.</summary>
        /// <param name="operationImpl">Реализация операции.</param>
        /// <param name="index">Индекс операции.</param>
        /// <returns>Признак того, что операции найдена.</returns>
        public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            // Dispatcher for operations that are written by hand. Each index is matched in order,
            // and the first match decides which handler builds the reply.
            if (base.ExecuteOperationManualRealization(operationImpl, index)) return true;
            if (ApiTypeMeta.Session.CreateObject.Match(index)) return CreateObject(operationImpl);
            // CreateProtectedObject uses the same handler as CreateObject, so the two behave
            // identically here.
            if (ApiTypeMeta.Session.CreateProtectedObject.Match(index)) return CreateObject(operationImpl);
            if (ApiTypeMeta.Session.RequestObject.Match(index)) return RequestObject(operationImpl);
            if (ApiTypeMeta.Session.GetApiObjectsByIds.Match(index)) return GetApiObjectsByIds(operationImpl);
            if (ApiTypeMeta.Session.GetApiObjectsByIdentifiers.Match(index)) return GetApiObjectsByIdentifiers(operationImpl);
            if (ApiTypeMeta.Session.RunWideOperation.Match(index))
            {
                // Every parameter of the call is treated as an ApiObjectData describing one
                // operation. A parameter of another type makes the cast fail while the sequence is
                // being enumerated.
                RunWideOperation(operationImpl.Parameters.Cast<ApiObjectData>());
                return operationImpl.ReturnVoid();
            }
            if (ApiTypeMeta.Session.SetClientType.Match(index)) return SetClientType(operationImpl);
            if (ApiTypeMeta.Session.GetExclusiveState.Match(index)) return GetExclusiveState(operationImpl);
            if (ApiTypeMeta.Session.SetExclusiveState.Match(index)) return SetExclusiveState(operationImpl);
            if (ApiTypeMeta.Session.ReleaseLicense.Match(index)) return ReleaseLicense(operationImpl);
            if (ApiTypeMeta.Session.SubscribeApiObject.Match(index))
            {
                SubscribeApiObject(operationImpl.GetParam<ApiObjectData>(0));
                return operationImpl.ReturnVoid();
            }
            if (ApiTypeMeta.Session.UnsubscribeEntity.Match(index))
            {
                UnsubscribeEntity(operationImpl.GetParam<ApiObjectData>(0));
                return operationImpl.ReturnVoid();
            }
            if (ApiTypeMeta.Session.RemoteExecuteQuery.Match(index)) return RemoteExecuteQuery(operationImpl);
            if (ApiTypeMeta.Session.GetCollectionRange.Match(index)) return GetCollectionRange(operationImpl);
            if (ApiTypeMeta.Session.GetCollectionCount.Match(index)) return GetCollectionCount(operationImpl);
            if (ApiTypeMeta.Session.GetCollectionAny.Match(index)) return GetCollectionAny(operationImpl);
            if (ApiTypeMeta.Session.CreateCollectionEnumerator.Match(index)) return CreateCollectionEnumerator(operationImpl);
            if (ApiTypeMeta.Session.SubscribeApiCollection.Match(index)) return SubscribeApiCollection(operationImpl);
            if (ApiTypeMeta.Session.CreateScopeItemEnumerator.Match(index)) return CreateScopeItemEnumerator(operationImpl);
            if (ApiTypeMeta.Session.ScopeContains.Match(index)) return ScopeContains(operationImpl);
            if (ApiTypeMeta.Session.CreateScopeEnumerator.Match(index)) return CreateScopeEnumerator(operationImpl);
            if (ApiTypeMeta.Session.CreateScopeCollection.Match(index)) return CreateScopeCollection(operationImpl);
            if (ApiTypeMeta.Session.GetAsyncOperationResult.Match(index)) return GetAsyncOperationResult(operationImpl);
            if (ApiTypeMeta.Session.GetApiObjectById.Match(index)) return GetApiObjectById(operationImpl);

            if (ApiTypeMeta.Session.SendConfirmedAccess.Match(index))
            {
                // Parameter 0 is the byte request id and parameter 1 is the boolean access
                // decision; both are passed unchanged to ObjectManager.SetAccess.
                var requestId = operationImpl.GetParam<byte>(0);
                var value = operationImpl.GetParam<bool>(1);
                ObjectManager.SetAccess(requestId, value);
                return operationImpl.ReturnVoid();
            }
            if (ApiTypeMeta.Session.RemoveAccess.Match(index))
            {
                var requestId = operationImpl.GetParam<byte>(0);
                // This does the same thing as the ReleaseLicense operation, which also calls
                // ObjectManager.RemoveAccess with a byte request id.
                ObjectManager.RemoveAccess(requestId);
                return operationImpl.ReturnVoid();
            }

            // Returning false tells the caller that the index is not a Session operation.
            return false;
        }

        #endregion

        /// <summary>
        /// Finds the asynchronous operation by the identifier in parameter 0 and returns its
        /// Result, converted by ObjectManager.GetData.
        /// </summary>
        private bool GetAsyncOperationResult(SyncOverAsyncOperationImpl operationImpl)
        {
            var apiObjectData = operationImpl.GetParam<ApiObjectData>(0);
            var operation = ObjectManager.GetAsyncOperationImpl(apiObjectData.Identifier);
            var result = ObjectManager.GetData(operation.Result);
            return operationImpl.ReturnResult(result);
        }

        private bool CreateScopeCollection(SyncOverAsyncOperationImpl operationImpl)
        {
            // Parameter 0 is resolved to a property-owner scope, parameter 1 is the object type
            // and parameter 2 supplies the parameter meta identifier. Building the collection is
            // left to PropertyOwnerScopeImpl.
            var dataSource = ObjectManager.EnsurePropertyOwnerScope(operationImpl.GetParam<ApiObjectData>(0), true);
            var type = operationImpl.GetParam<ObjectType>(1);
            var parameterMetaId = operationImpl.GetParam<ApiObjectData>(2);
            var result = PropertyOwnerScopeImpl.CreateScopeCollection(dataSource, type, parameterMetaId.Identifier);
            return operationImpl.ReturnResult(result);
        }

        private bool CreateScopeEnumerator(SyncOverAsyncOperationImpl operationImpl)
        {
            var dataSource = ObjectManager.EnsurePropertyOwnerScope(operationImpl.GetParam<ApiObjectData>(0), true);
            var type = operationImpl.GetParam<ObjectType>(1);
            var enumerator = PropertyOwnerScopeImpl.CreateScopeEnumerator(dataSource, type);
            // The reply is the value returned by the first MoveNext call on the new enumerator,
            // not the enumerator itself.
            return operationImpl.ReturnResult(enumerator.MoveNext());
        }

        private bool CreateScopeItemEnumerator(SyncOverAsyncOperationImpl operationImpl)
        {
            var dataSource = ObjectManager.EnsurePropertyOwnerScope(operationImpl.GetParam<ApiObjectData>(0), true);
            var uniqueCheck = operationImpl.GetParam<bool>(1);
            var type = operationImpl.GetParam<ObjectType>(2);
            // Parameter 1 is the unique-check flag, which goes to the enumerator together with the
            // type from parameter 2. As in CreateScopeEnumerator, only the first MoveNext result
            // is returned.
            var enumerator = PropertyOwnerScopeImpl.CreateScopeItemEnumerator(dataSource, uniqueCheck, type);
            return operationImpl.ReturnResult(enumerator.MoveNext());
        }

        private bool ScopeContains(SyncOverAsyncOperationImpl operationImpl)
        {
            var scope = ObjectManager.EnsurePropertyOwnerScope(operationImpl.GetParam<ApiObjectData>(0), true);
            // The owner is looked up with strongType set, and it may come back null.
            var ownerImpl = ObjectManager.GetObjectImpl<IPropertyOwnerImpl>(operationImpl.GetParam<ApiObjectData>(1), strongType: true);
            var wrapperScope = scope.PropertyOwnerScope.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope>()!;
            // A missing owner answers false at once, without asking the scope. Otherwise the
            // wrapper scope tests the owner's ModelPropertyOwner.
            return operationImpl.ReturnResult(ownerImpl != null && wrapperScope.Contains(ownerImpl.ModelPropertyOwner));
        }

        private bool SubscribeApiCollection(SyncOverAsyncOperationImpl operationImpl)
        {
            var operationData = operationImpl.GetParam<ApiObjectData>(0);
            // Every collection operation below resolves its collection through GetCollectionImpl,
            // so all of them share the same validation.
            var collectionImpl = GetCollectionImpl(operationData);

            // The subscription is made before Count is read, so the count returned to the client
            // is taken after the subscription is in place.
            collectionImpl.Subscribe();
            var count = collectionImpl.Count;
            return operationImpl.ReturnResult(count);
        }

        private bool CreateCollectionEnumerator(SyncOverAsyncOperationImpl operationImpl)
        {
            var operationData = operationImpl.GetParam<ApiObjectData>(0);
            var collectionImpl = GetCollectionImpl(operationData);

            // The enumerator is created over the validated collection, and only the result of its
            // first MoveNext is returned.
            var enumerator = new CollectionEnumeratorImpl(ObjectManager, collectionImpl);

            return operationImpl.ReturnResult(enumerator.MoveNext());
        }

        private bool GetCollectionAny(SyncOverAsyncOperationImpl operationImpl)
        {
            var operationData = operationImpl.GetParam<ApiObjectData>(0);

            var collectionImpl = GetCollectionImpl(operationData);

            // Any and Count are read straight from the collection, which means an empty collection
            // answers false and 0.
            return operationImpl.ReturnResult(collectionImpl.Any());
        }

        private bool GetCollectionCount(SyncOverAsyncOperationImpl operationImpl)
        {
            var operationData = operationImpl.GetParam<ApiObjectData>(0);

            var collectionImpl = GetCollectionImpl(operationData);

            return operationImpl.ReturnResult(collectionImpl.Count);
        }

        private bool GetCollectionRange(SyncOverAsyncOperationImpl operationImpl)
        {
            // Unlike the other collection operations, the collection comes last here. Parameters 0
            // and 1 give the start index and the number of items, so index 10 with count 5 asks
            // for items 10 to 14.
            var index = operationImpl.GetParam<int>(0);
            var count = operationImpl.GetParam<int>(1);
            var operationData = operationImpl.GetParam<ApiObjectData>(2);

            var collectionImpl = GetCollectionImpl(operationData);

            return operationImpl.ReturnResult(collectionImpl.GetApiCollectionRange(index, count));
        }

        private bool ReleaseLicense(SyncOverAsyncOperationImpl operationImpl)
        {
            var requestId = operationImpl.GetParam<byte>(0);
            // The license is released by removing the access entry stored under the request id
            // from parameter 0.
            ObjectManager.RemoveAccess(requestId);
            return operationImpl.ReturnVoid();
        }

        private bool SetExclusiveState(SyncOverAsyncOperationImpl operationImpl)
        {
            var state = operationImpl.GetParam<bool>(0);

            // Asking for the mode that is already active does nothing and returns at once, so
            // begin and end calls are never repeated.
            if (ObjectSpace.IsExclusiveMode == state)
                return operationImpl.ReturnVoid();

            if (state)
            {
                // The event-log object space is always switched right after the main object space,
                // in the same direction, so the two spaces enter and leave exclusive mode
                // together.
                ObjectSpace.BeginExclusiveMode();
                ObjectManager.EventLogRecordsObjectSpace.BeginExclusiveMode();
            }
            else
            {
                ObjectSpace.EndExclusiveMode();
                ObjectManager.EventLogRecordsObjectSpace.EndExclusiveMode();
            }
            return operationImpl.ReturnVoid();
        }

        private bool GetExclusiveState(SyncOverAsyncOperationImpl operationImpl)
        {
            // The state reported is the exclusive mode of the object space, not the IsExclusive
            // property of the session.
            return operationImpl.ReturnResult(ObjectSpace.IsExclusiveMode);
        }

        private bool SetClientType(SyncOverAsyncOperationImpl operationImpl)
        {
            // The client type is stored on the ObjectManager that this session uses.
            ObjectManager.ClientType = operationImpl.GetParam<ClientType>(0);
            return operationImpl.ReturnVoid();
        }

        private bool GetApiObjectsByIdentifiers(SyncOverAsyncOperationImpl operationImpl)
        {
            // The whole list of identifiers is passed in one call, and the conversion of the
            // results is left to the ObjectManager.
            var identifiers = operationImpl.GetParam<IReadOnlyList<ApiObjectIdentifier>>(0);

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectsByIdentifiers(identifiers));
        }

        private bool GetApiObjectsByIds(SyncOverAsyncOperationImpl operationImpl)
        {
            // Only the ObjectType of the ApiObjectData in parameter 0 is used. Parameter 1 holds
            // the ids to look up for that type.
            var type = operationImpl.GetParam<ApiObjectData>(0).ObjectType;
            var ids = operationImpl.GetParam<IReadOnlyList<Guid>>(1);

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectByIds(type, ids));
        }

        private CollectionImpl GetCollectionImpl(ApiObjectData operationData)
        {
            // The collection is resolved with the true flag and then checked with EnsureValid,
            // which receives StringResources.Collection.
            var collectionImpl = ObjectManager.EnsureCollectionImpl(operationData, true);
            collectionImpl.EnsureValid(StringResources.Collection);
            return collectionImpl;
        }

        private bool RemoteExecuteQuery(SyncOverAsyncOperationImpl operationImpl)
        {
            // Parameter 0 identifies the collection whose expressions are stored, and parameter 1
            // is the query serialized as XML text.
            var collectionId = operationImpl.GetParam<ApiObjectIdentifier>(0);
            var xml = operationImpl.GetParam<string>(1);
            try
            {
                var collection = ObjectManager.GetObjectImpl<CollectionImpl>(collectionId);
                
                System.Linq.Expressions.Expression expression = null;
                // A stored expression is reused when the collection already holds one for this
                // exact XML text. Otherwise canQuery stays false and the XML is deserialized.
                var canQuery = collection != null && collection.TryGetExpression(xml, out expression);

                if (canQuery == false)
                {
                    // Whitespace is preserved while parsing, so the XML is read exactly as it was
                    // sent.
                    var xElement = XElement.Parse(xml, LoadOptions.PreserveWhitespace);
                    expression = ObjectManager.ExpressionDeserializer.Deserialize(xElement);
                }

                // The expression is wrapped in a lambda with no parameters, compiled and invoked,
                // so the query runs here on the server.
                var lambda = System.Linq.Expressions.Expression.Lambda(expression, Array.Empty<System.Linq.Expressions.ParameterExpression>()).Compile();
                object result = lambda.DynamicInvoke();

                // A freshly deserialized expression is stored under its XML text, so the next
                // identical query takes the reuse path above.
                if (canQuery == false)
                {
                    if (collection == null)
                    {
                        collection = ObjectManager.GetObjectImpl<CollectionImpl>(collectionId);
                    }

                    collection.AddExpression(xml, expression);
                }

                // The raw query result goes through ObjectManager.GetData before it is returned.
                return operationImpl.ReturnResult(ObjectManager.GetData(result));
            }
            catch (Exception exception)
            {
                // DynamicInvoke wraps exceptions thrown inside the query in a
                // TargetInvocationException. The inner exception, when present, is the one that
                // gets logged and rethrown.
                if (exception is TargetInvocationException targetInvocationException && targetInvocationException.InnerException != null)
                {
                    exception = targetInvocationException.InnerException;
                }
                // The warning includes the full XML text of the query that failed.
                GlobalServiceData.LogWarn(ErrorStrings.LinqExecutionError + "\r\n" + xml);
                throw exception;
            }
        }

        /// <summary>
        /// Converts every value of an enum to ulong, so that enums with different underlying types
        /// can be compared. Only int, byte, short and uint are accepted; any other underlying type
        /// throws ArgumentOutOfRangeException. A negative value wraps, so an int of -1 becomes
        /// 18446744073709551615.
        /// </summary>
        private static ulong[] GetEnumValues(Type enumType)
        {
            var values = Enum.GetValues(enumType);
            var underType = Enum.GetUnderlyingType(enumType);
            if (underType == typeof(int))
                return values.Cast<int>().Select(t => (ulong)t).ToArray();
            if (underType == typeof(byte))
                return values.Cast<byte>().Select(t => (ulong)t).ToArray();
            if (underType == typeof(short))
                return values.Cast<short>().Select(t => (ulong)t).ToArray();
            if (underType == typeof(uint))
                return values.Cast<uint>().Select(t => (ulong)t).ToArray();
            
            throw new ArgumentOutOfRangeException(nameof(underType), underType, null);
        }

        #region CheckTypes

        private static void CheckTypesPropertyNames(ITypeResolver typeResolver, StringBuilder sb)
        {
            // Each API type is found by name with the "Welletec.Polynom.Api." prefix. Every public
            // property it has that is not local-only must exist by name on the mapped model type.
            foreach (var kv in SrvTypeResolver.ApiTypeToModelType.OrderBy(t => t.Key))
            {
                var apiType = typeResolver.GetType("Welletec.Polynom.Api." + kv.Key);
                var mdrType = kv.Value;

                var apiProps = SrvTypeResolver.GetPublicProperties(apiType);
                var modelProps = SrvTypeResolver.GetPublicProperties(mdrType);

                foreach (var prop in apiProps.Values)
                {
                    // Members listed in ClientTypeResolver.LocalOnlyMemberInfos are skipped and
                    // never reported.
                    if (ClientTypeResolver.LocalOnlyMemberInfos.Contains(prop))
                        continue;
                    if (modelProps.ContainsKey(prop.Name) == false)
                    {
                        sb.AppendLine($"Property \"{kv.Key}.{prop.Name}\" not found.");
                    }
                }
            }
        }

        private static void CheckTypesEnumValues(ITypeResolver typeResolver, StringBuilder sb)
        {
            foreach (var kv in SrvTypeResolver.ApiTypeToModelType.OrderBy(t => t.Key))
            {
                var apiType = typeResolver.GetType("Welletec.Polynom.Api." + kv.Key);
                var mdrType = kv.Value;
                // Only enum API types are compared, and all other entries in the map are skipped.
                if (apiType.IsEnum)
                {
                    var values = Enum.GetNames(apiType);
                    var valuesValues = GetEnumValues(apiType);
                    // Enum.GetNames and Enum.GetValues list the members in the same order, so Zip
                    // pairs each name with its own value before the dictionary is built.
                    var apiEnumItems = values.Zip(valuesValues, (k, v) => new KeyValuePair<string, ulong>(k, v)).ToDictionary(t => t.Key, t => t.Value);

                    var values1 = Enum.GetNames(mdrType);
                    var values1Values = GetEnumValues(mdrType);
                    var mdrEnumItems = values1.Zip(values1Values, (k, v) => new KeyValuePair<string, ulong>(k, v)).ToDictionary(t => t.Key, t => t.Value);

                    foreach (var si in apiEnumItems)
                    {
                        // Each API member must exist by name in the model enum with the same
                        // numeric value. Extra members on the model side are not reported.
                        if (mdrEnumItems.TryGetValue(si.Key, out var i1))
                        {
                            if (si.Value != i1)
                            {
                                sb.AppendLine($"EnumItem {apiType.Name}.{si.Key} has different value [{si.Value}, {i1}].");
                            }
                        }
                        else
                        {
                            sb.AppendLine($"EnumItem {apiType.Name}.{si.Key} not found in enum {mdrType.Name}.");
                        }
                    }
                }
            }
        }
        private static void CheckTypesPropertyCompability(SrvTypeResolver typeResolver, StringBuilder sb)
        {
            foreach (var kv in SrvTypeResolver.ApiTypeToModelType.OrderBy(t => t.Key))
            {
                var apiType = typeResolver.GetType("Welletec.Polynom.Api." + kv.Key);
                var mdrType = kv.Value;

                var apiProps = SrvTypeResolver.GetPublicProperties(apiType);
                var modelProps = SrvTypeResolver.GetPublicProperties(mdrType);

                foreach (var apiProp in apiProps.Values)
                {
                    if (ClientTypeResolver.LocalOnlyMemberInfos.Contains(apiProp))
                        continue;
                    if (modelProps.TryGetValue(apiProp.Name, out var modelProp))
                    {
                        var apiPropType = apiProp.PropertyType;

                        Type modelPropTypeExpected;
                        try
                        {
                            // A type that cannot be mapped, whether the resolver throws or returns
                            // null, is reported as unknown, and the property is skipped.
                            modelPropTypeExpected = typeResolver.GetModelTypeFromApiType(apiPropType);
                        }
                        catch (Exception)
                        {
                            modelPropTypeExpected = null;
                        }
                        if (modelPropTypeExpected == null)
                        {
                            sb.AppendLine($"Property \"{kv.Key}.{apiProp.Name}\" has unknown type \"{apiPropType.FullName}\".");
                            continue;
                        }

                        var modelPropTypeActual = modelProp.PropertyType;

                        // The model property's actual type must be assignable to the expected type
                        // that the resolver derived from the API property type.
                        if (!modelPropTypeExpected.IsAssignableFrom(modelPropTypeActual))
                        {
                            // IApiReadOnlyCollection<T> is also accepted when the model property
                            // is an IReadOnlyCollection of the expected type's generic arguments,
                            // even if the direct assignability test failed.
                            if (apiPropType.IsGenericType && apiPropType.GetGenericTypeDefinition() == typeof(IApiReadOnlyCollection<>))
                            {
                                var elementType = modelPropTypeExpected.GetGenericArguments();
                                var collection = typeof(IReadOnlyCollection<>).MakeGenericType(elementType);
                                if (collection.IsAssignableFrom(modelPropTypeActual))
                                    continue;
                            }
                            // The report shows three types: the API type, the expected model type
                            // (MDT) and the actual model type (MDR).
                            sb.AppendLine($"Property \"{kv.Key}.{apiProp.Name}\" has incompatible types:");
                            sb.AppendLine($"  API: \"{apiPropType.FullName}\",");
                            sb.AppendLine($"  MDT: \"{modelPropTypeExpected.FullName}\".");
                            sb.AppendLine($"  MDR: \"{modelPropTypeActual.FullName}\".");
                            continue;
                        }
                    }
                }
            }
        }
        private static void CheckTypesMethodNames(ITypeResolver typeResolver, StringBuilder sb)
        {
            foreach (var kv in SrvTypeResolver.ApiTypeToModelType.OrderBy(t => t.Key))
            {
                var apiType = typeResolver.GetType("Welletec.Polynom.Api." + kv.Key);
                var mdrType = kv.Value;

                var apiMethods = SrvTypeResolver.GetPublicMethods(apiType);
                var modelMethods = SrvTypeResolver.GetPublicMethods(mdrType);

                foreach (var apiMethodGroup in apiMethods)
                {
                    // Method groups in which every overload returns void are skipped, and so are
                    // groups that contain a local-only method.
                    if (apiMethodGroup.All(t => t.ReturnType == typeof(void)))
                        continue;
                    if (apiMethodGroup.Any(t => ClientTypeResolver.LocalOnlyMethodInfos.Contains(t)))
                        continue;
                    var apiMethodName = apiMethodGroup.Key;
                    // A name is reported when the model type yields no methods under it. A single
                    // overload is written as one GetMethod line, while each overload of a group is
                    // written with its parameter types.
                    if (modelMethods[apiMethodName].Any() == false)
                    {
                        if (apiMethodGroup.Count() == 1)
                        {
                            sb.AppendLine($"typeof({kv.Key}).GetMethod(nameof({kv.Key}.{apiMethodName})),");
                        }
                        else
                        {
                            foreach (var apiMethod in apiMethodGroup)
                            {
                                sb.AppendLine($"typeof({kv.Key}).GetMethod(nameof({kv.Key}.{apiMethodName}),");
                                var types = string.Join(",", apiMethod.GetParameters().Select(t => "typeof(" + t.ParameterType.Name + ")"));
                                sb.AppendLine($"  new [] {{ {types} }}),");
                            }
                        }
                    }
                }
            }
        }

        private static void CheckTypesClassPairs(StringBuilder sb)
        {
            var list = new HashSet<Type>();

            // Every interface derived from IApiObject is collected into a set, so each one is
            // checked only once.
            SrvTypeResolver.GetAllSubInterfaces(typeof(IApiObject), list);

            foreach (var apiType in list)
            {
                if (SrvTypeResolver.SkipTypes.Contains(apiType))
                    continue;
                // An interface that is not in SkipTypes and has no entry under its name in
                // ApiTypeToModelType is reported as missing.
                if (!SrvTypeResolver.ApiTypeToModelType.ContainsKey(apiType.Name))
                {
                    sb.AppendLine($"Missing api type \"{apiType.Name}\".");
                }
            }
        }
        private static void CheckTypesOnce()
        {
        }
        #endregion

        private void SubscribeApiObject(ApiObjectData objectData)
        {
            // The subscription is handled entirely by ObjectManager.SubscribeApiEntity.
            ObjectManager.SubscribeApiEntity(objectData);
        }

        private void UnsubscribeEntity(ApiObjectData entityId)
        {
            // Passing false to the lookup, together with the null-conditional call, makes an
            // entity that cannot be found a silent no-op.
            ObjectManager.GetObjectImpl<EntityImpl>(entityId, false)?.Unsubscribe();
        }

        private void RunWideOperation(IEnumerable<ApiObjectData> operationDatas)
        {
            foreach (var operationData in operationDatas)
            {
                // Operations are created and started one at a time, in the order the parameters
                // arrive. Each start is synchronous, so every operation is started before the next
                // one is created.
                var item = ObjectManager.CreateSyncOverAsyncOperation(operationData);
                ObjectManager.StartSyncOverAsyncOperationSync(item);
            }
        }

        #region Server-side operations

        private bool CreateObject(SyncOverAsyncOperationImpl operationImpl)
        {
            var objectData = operationImpl.GetParam<ApiObjectData>(0);
            // The operation itself is handed to the ObjectManager, so the reply is produced there.
            // True is returned only to mark the index as handled.
            ObjectManager.CreateObject(objectData, operationImpl);
            return true;
        }

        /// <summary>Возвращает сущность на сервере.</summary>
        /// <param name="operationImpl">Реализация операции.</param>
        /// <returns>Результат сущности или её создание на сервере.</returns>
        private bool RequestObject(SyncOverAsyncOperationImpl operationImpl)
        {
            var objectData = operationImpl.GetParam<ApiObjectData>(0);
            var objectType = objectData.ObjectType;
            // When the type is known, a single lookup decides the result, and that result may be
            // null.
            if (objectType != ObjectType.None)
                return operationImpl.ReturnResult(ObjectManager.RequestObject(objectType, objectData.Identifier));

            // With ObjectType.None, every possible type is tried in the order GetPossibleTypes
            // returns them, and the first non-null entity is returned. If no type matches, the
            // reply is null.
            foreach (var type in ObjectManager.GetPossibleTypes())
            {
                var entity = ObjectManager.RequestObject(type, objectData.Identifier);
                if (entity != null)
                return operationImpl.ReturnResult(entity);
            }
            
            return operationImpl.ReturnResult(null);
        }
        private bool GetApiObjectById(SyncOverAsyncOperationImpl operationImpl)
        {
            // Parameter 0 is the object type itself, not an ApiObjectData as in
            // GetApiObjectsByIds, and parameter 1 is the Guid to find.
            var type = operationImpl.GetParam<ObjectType>(0);
            var id = operationImpl.GetParam<Guid>(1);

            return operationImpl.ReturnResult(ObjectManager.GetApiObjectById(type, id));
        }

        #endregion
    }
}
