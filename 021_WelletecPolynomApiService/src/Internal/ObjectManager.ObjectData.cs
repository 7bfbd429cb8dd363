/*
 * Converts domain objects to ApiObjectData records for the API, looks objects up by API
 * identifier, and runs sync-over-async operations. Incoming API identifiers are converted to core
 * identifiers and looked up in the model registries. Outgoing objects are chosen by runtime type
 * in GetData and GetDataObjectData; most are wrapped in an implementation object through
 * EnsureObjectImpl, and that object produces the data. A sync-over-async operation gets a fresh
 * identifier, waits for a default time span, and is released only in a terminal state; otherwise
 * the caller resumes it by identifier. Property owner scopes are built recursively from
 * ApiObjectData parameters and cached by the implementation manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Serialization;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.DataContract.Struct;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Enumerators;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

namespace Welletec.Polynom.Api.Service.Internal
{
	using INamedPropertyOwnerScope = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.INamedPropertyOwnerScope;
	using IPropertyOwnerScope = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.IPropertyOwnerScope;
	using NamedPropertyOwnerScope = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.NamedPropertyOwnerScope;
	using ObjectState = Welletec.Polynom.Api.Enums.ObjectState;
	internal partial class ObjectManager : ICheckProtectionCallback, IDisposable, IOperationManager, IClientModeControl
	{

		public void RemoveObjectImpls(IReadOnlyList<ApiObjectIdentifier> objectIds)
		{
			// Whatever the implementation manager reports as removed is also removed from the
			// dispatcher's operation implementations, so both stay in step; a null or empty result
			// skips the dispatcher.
			IReadOnlyList<ApiObjectIdentifier> readOnlyList = _implementationManager.RemoveObjectImpls(objectIds);
			if (readOnlyList != null && readOnlyList.Count > 0)
			{
				_dispatcher.RemoveOperationImpls(readOnlyList);
			}
		}

		public IModelObject GetModelObject(ApiObjectIdentifier apiObjectIdentifier)
		{
			// The API identifier is converted twice: first to the full-MDM API identifier, then to
			// the core identifier that the registries use.
			CoreObjectIdentifier id = ObjectIdMapper.ToCoreIdentifier(this.ApiObjectIdentifierConverter.CreateFullMdmApiObjectIdentifier(apiObjectIdentifier));
			try
			{
				// The event log registry is tried first, and the tickets registry only when it
				// returns null. An exception from either lookup is swallowed, so the caller gets
				// null just as for an object that is not found.
				return EventLogRecordsModelRegistry.GetObject(id) ?? TicketsModelRegistry.GetObject(id);
			}
			catch (Exception)
			{
			}
			return null;
		}

		public IEnumerable<IModelObject> GetModelObjects(IReadOnlyCollection<ApiObjectIdentifier> apiObjectIdentifiers)
		{
			// Unlike GetModelObject, this queries only the event log registry, with a full load.
			// The identifier conversion is lazy and runs as the registry enumerates the sequence.
			return EventLogRecordsModelRegistry.GetObjects(apiObjectIdentifiers.Select((ApiObjectIdentifier t) => ObjectIdMapper.ToCoreIdentifier(this.ApiObjectIdentifierConverter.CreateFullMdmApiObjectIdentifier(t))), DataObjectLoadType.Full);
		}

		public ApiObjectData GetObjectData<TObject, TImpl>(TObject obj) where TObject : class where TImpl : ObjectImpl
		{
			if (obj == null)
			{
				return null;
			}
			// The identifier is taken from the object itself. EnsureObjectImpl then returns the
			// existing TImpl for it or creates one, and that implementation produces the data.
			ApiObjectIdentifier identifier = this.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(ObjectIdMapper.GetFullMdmApiObjectIdentifier(obj));
			return this.EnsureObjectImpl<TImpl>(identifier, obj).GetData();
		}

		public ApiObjectData GetApiObjectData(object obj)
		{
			IModelObject modelObject = obj as IModelObject;
			if (modelObject == null)
			{
				// The result is cast, so anything GetDataObjectData returns that is not
				// ApiObjectData fails with InvalidCastException.
				return (ApiObjectData)GetDataObjectData(obj);
			}
			return GetModelObjectData(modelObject);
		}

		private object GetDataObjectData(object obj)
		{
			// The order of checks matters: an object that is both an all-standard-references scope
			// and a full-text search scope is handled as the former. Each scope is wrapped with
			// its Meta descriptor and its converted identifier.
			if (obj is IAllStandardReferencesScope allStandardReferencesScope)
			{
				return this.EnsureObjectImpl<AllStandardReferencesScopeImpl>((IIdentificable)allStandardReferencesScope, Meta.AllStandardReferences, allStandardReferencesScope, this.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(allStandardReferencesScope.Identifier)).GetData();
			}
			if (obj is IFullTextSearchScope objScope)
			{
				return this.EnsureObjectImpl<PropertyOwnerScopeImpl>((IIdentificable)objScope, Meta.PropertyOwnerScope, objScope, this.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(objScope.Identifier)).GetData();
			}
			return GetDataObjectDataInner(obj);
		}

		public IReadOnlyList<ApiObjectData> GetApiObjectDataList<T>(IReadOnlyList<T> objects)
		{
			// A null list yields null rather than an empty list; otherwise the result is
			// materialized at once, one entry per element, in input order.
			if (objects == null)
			{
				return null;
			}
			return objects.Select((T x) => GetApiObjectData(x)).ToList();
		}

		public IReadOnlyList<object> GetApiObjectEnumList<T>(IReadOnlyList<T> objects) where T : struct, IConvertible
		{
			List<object> list = new List<object>();
			// For a non-enum T the result is empty. Each enum value is boxed as its underlying
			// numeric type, so an int-backed enum value 3 becomes the int 3.
			if (typeof(T).IsEnum)
			{
				foreach (T item in objects)
				{
					list.Add(Convert.ChangeType(item, Enum.GetUnderlyingType(typeof(T))));
				}
			}
			return list;
		}

		public IReadOnlyList<ApiObjectData> GetApiObjectDataList(object objects)
		{
			if (objects == null)
			{
				throw new ArgumentNullException("objects");
			}
			// Only runtime types that implement IReadOnlyList<> qualify. A List<T> is serialized
			// item by item, while a HashSet<T> yields null.
			if (objects.GetType().GetInterfaces().Any((Type i) => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IReadOnlyList<>)))
			{
				return ((IEnumerable)objects).Cast<object>().Select((object item) => GetApiObjectData(item)).ToList();
			}
			return null;
		}

		public CollectionImpl GetModelCollection(IModelCollection modelCollection, ApiObjectIdentifier objectIdentifier, IObjectImpl objectImpl)
		{
			// A new CollectionImpl is built on each call; it is not cached here.
			return new CollectionImpl(this, PropertiesModelRegistry, objectImpl, modelCollection, objectIdentifier);
		}

		public object GetData(object obj)
		{
			if (obj == null)
			{
				return null;
			}
			// The order of cases matters. A string is also IEnumerable, so it is caught first and
			// returned as is, and an enumerable model object is serialized as a collection, not as
			// a model object.
			switch (obj)
			{
			case string result:
				return result;
			case IEnumerable enumerable:
				return GetEnumerableData(enumerable);
			case IModelObject modelObject:
				return GetModelObjectData(modelObject);
			case IAsyncOperation asyncOperation:
			{
				// An async operation is reported as a bare record that has its converted
				// identifier, temporary storage and loaded state, and no attributes; if
				// GetObjectInfo returns null, the info byte is 0.
				ApiObjectIdentifier apiObjectIdentifier = this.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(asyncOperation.Id);
				ObjectType objectType = apiObjectIdentifier.ObjectType;
				ApiObjectIdentifier identifier = apiObjectIdentifier;
				byte? b = ApiObjectData.GetObjectInfo(ObjectStorageType.Temporary, ObjectState.Loaded);
				return new ApiObjectData(objectType, identifier, null, 0, 0, null, b ?? 0);
			}
			case IPropertyOwnerScopeItem scopeItem:
				return GetObjectData<IPropertyOwnerScopeItem, PropertyOwnerScopeItemImpl>(scopeItem);
			// An operation's result kept as its implementation (a table's) is that implementation's data.
			case ObjectImpl objectImpl:
				return objectImpl.GetData();
			default:
				return GetDataObjectData(obj);
			}
		}

		private ApiDataCollection GetEnumerableData(IEnumerable enumerable)
		{
			// The package size defaults to 256 items, and only the first package is produced here,
			// through MoveNext. Groupings use 256 / 16 = 16 groups per package. A generic type
			// with exactly two type arguments whose last one is string, Guid or int uses 1024, so
			// Dictionary<int, string> gets 1024 and List<string> gets 256.
			int enumeratorPackageSize = 256;
			Type type = enumerable.GetType();
			if (!type.IsGenericType)
			{
				return new QueryResultEnumeratorImpl(this, enumerable.OfType<object>(), enumeratorPackageSize).MoveNext();
			}
			// Through covariance, this match succeeds only when both the key and the element types
			// of the groupings are reference types.
			if (enumerable is IEnumerable<IGrouping<object, object>> source)
			{
				return new QueryResultGroupingEnumeratorImpl(this, source, enumeratorPackageSize / 16).MoveNext();
			}
			Type[] genericArguments = type.GetGenericArguments();
			if (genericArguments.Length != 2)
			{
				return new QueryResultEnumeratorImpl(this, enumerable.OfType<object>(), enumeratorPackageSize).MoveNext();
			}
			Type type2 = genericArguments.Last();
			if (type2 == typeof(string) || type2 == typeof(Guid) || type2 == typeof(int))
			{
				enumeratorPackageSize = 1024;
			}
			return new QueryResultEnumeratorImpl(this, enumerable.OfType<object>(), enumeratorPackageSize).MoveNext();
		}

		private ApiObjectData GetModelObjectData(IModelObject modelObject)
		{
			// The model object is wrapped by FullMdmFactory and then goes through the same type
			// dispatch; "as" yields null if the result is not ApiObjectData.
			return GetDataObjectData(FullMdmFactory.Create(modelObject)) as ApiObjectData;
		}

		public IModelObject RequestModelObject(ObjectType objectType, ApiObjectIdentifier objectId)
		{
			// An identifier that already has a ModelObjectImpl is refused with
			// NotImplementedException; only identifiers without one reach the registry lookup.
			if (GetObjectImpl<ModelObjectImpl>(objectId) != null)
			{
				throw new NotImplementedException("Невозможно сконвертировать");
			}
			return GetModelObject(objectId);
		}

		public void CreateObject(ApiObjectData objectData, SyncOverAsyncOperationImpl operationImpl)
		{
			// The implementation type for the object type must have a public static
			// Create(SessionData, ApiObjectData, SyncOverAsyncOperationImpl), because Invoke is
			// called with a null target.
			Type implementationType = GlobalServiceData.GetImplementationType(objectData.ObjectType);
			MethodInfo method = implementationType.GetMethod("Create", new Type[3]
			{
				typeof(SessionData),
				typeof(ApiObjectData),
				typeof(SyncOverAsyncOperationImpl)
			});
			if (method == null)
			{
				throw new InvalidOperationException("Type \"" + implementationType.Name + "\": method Create not found.");
			}
			try
			{
				method.Invoke(null, new object[3] { SessionData, objectData, operationImpl });
			}
			catch (TargetInvocationException ex)
			{
				GlobalServiceData.LogWarn("Failed to create type \"" + implementationType.Name + "\".");
				// The inner exception is rethrown through ExceptionDispatchInfo, so the caller
				// sees the exception that Create threw, with its stack trace, and not the
				// reflection wrapper.
				if (ex.InnerException != null)
				{
					ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				}
				else
				{
					ExceptionDispatchInfo.Capture(ex).Throw();
				}
				throw;
			}
		}

		public ApiObjectData RequestObject(ObjectType objectType, ApiObjectIdentifier objectId)
		{
			ModelObjectImpl objectImpl;
			// An existing implementation wins. If it is no longer alive, the result is null
			// without falling back to the registries.
			if ((objectImpl = GetObjectImpl<ModelObjectImpl>(objectId)) != null)
			{
				return objectImpl.IsAlive() ? objectImpl.GetData() : null;
			}
			IModelObject modelObject = RequestModelObject(objectType, objectId);
			if (modelObject == null || !modelObject.IsAlive)
			{
				return null;
			}
			return GetModelObjectData(modelObject);
		}

		public IReadOnlyList<ApiObjectData> RequestObjects(IEnumerable<ApiObjectIdentifier> inputObjectIds)
		{
			// The HashSet drops duplicates, so each identifier yields at most one record. Loop
			// over a copy, because removing items from a HashSet while enumerating it would throw.
			HashSet<ApiObjectIdentifier> hashSet = new HashSet<ApiObjectIdentifier>(inputObjectIds);
			List<ApiObjectData> list = new List<ApiObjectData>(hashSet.Count);
			foreach (ApiObjectIdentifier item in hashSet.ToList())
			{
				ModelObjectImpl objectImpl;
				if ((objectImpl = GetObjectImpl<ModelObjectImpl>(item)) != null && objectImpl.IsAlive())
				{
					list.Add(objectImpl.GetData());
					hashSet.Remove(item);
				}
			}
			// Live cached implementations are served first; all remaining identifiers, including
			// those with dead implementations, go to the registry in one batch and are appended
			// after them.
			if (hashSet.Count == 0)
			{
				return list;
			}
			List<ApiObjectIdentifier> inputObjectIds2 = hashSet.ToList();
			list.AddRange(GetModelObjects(inputObjectIds2).Select(GetApiObjectData));
			return list;
		}

		public IReadOnlyList<ApiObjectData> GetApiObjectsByIdentifiers(IReadOnlyList<ApiObjectIdentifier> objectIdentifiers)
		{
			List<ApiObjectData> list = new List<ApiObjectData>(objectIdentifiers.Count);
			// One RequestObjects call per ObjectType group. The result follows group order, not
			// input order.
			foreach (IGrouping<ObjectType, ApiObjectIdentifier> item in from t in objectIdentifiers
				group t by t.ObjectType)
			{
				list.AddRange(RequestObjects(item));
			}
			return list;
		}

		public ApiResponse CreateAndStartSyncOverAsyncOperation(ApiObjectData operationData)
		{
			// Each call gets its own wait event.
			SyncOverAsyncOperationImpl syncOverAsyncOp = CreateSyncOverAsyncOperation(operationData, new ManualResetEventSlim());
			return StartSyncOverAsyncOperation(syncOverAsyncOp);
		}

		public SyncOverAsyncOperationImpl CreateSyncOverAsyncOperation(ApiObjectData operationData, ManualResetEventSlim waitEvent = null)
		{
			try
			{
				// The identifier is drawn from the common object id generator, keyed by the
				// numeric value of ObjectType.SyncOverAsyncOperation.
				ApiObjectIdentifier operationId = new ApiObjectIdentifier(ObjectType.SyncOverAsyncOperation, PropertiesModelRegistry.CommonModelRegistry.ObjectIdGenerator.GetNextObjectId((int)ObjectType.SyncOverAsyncOperation));
				return new SyncOverAsyncOperationImpl(this, operationData.Identifier, operationData, operationId, waitEvent);
			}
			catch (Exception)
			{
				// The operation's identifier and index are logged, and "throw;" then rethrows the
				// original exception with its stack trace.
				GlobalServiceData.LogWarn("OperationData detail: objectId=" + operationData.Id + ", index=" + operationData.OperationIndex);
				throw;
			}
		}

		public ApiResponse StartSyncOverAsyncOperation(SyncOverAsyncOperationImpl syncOverAsyncOpImpl)
		{
			StartSyncOverAsyncOperation(syncOverAsyncOpImpl, _defaultWaitTimeSpan);
			ApiObjectData cook;
			// The operation only waits for the default time span. If it is still Unknown or
			// Started, the caller gets StateOk with the current state data and must call
			// ResumeSyncOverAsyncOperation later. Response is read before Release, because after
			// Release the operation is gone.
			switch (syncOverAsyncOpImpl.TryGetOperationState(out cook))
			{
			case AsyncOperationState.Unknown:
			case AsyncOperationState.Started:
				return new ApiResponse(ApiResponse.StateOk, syncOverAsyncOpImpl.GetApiEvents(), cook);
			case AsyncOperationState.Failed:
				return new ApiResponse(ApiResponse.OperationError, syncOverAsyncOpImpl.GetApiEvents(), cook);
			case AsyncOperationState.Aborted:
			case AsyncOperationState.SuccessfullyFinished:
			{
				ApiResponse response = syncOverAsyncOpImpl.Response;
				syncOverAsyncOpImpl.Release();
				return response;
			}
			// No other state value is expected from TryGetOperationState.
			default:
				throw new ArgumentOutOfRangeException();
			}
		}

		public ApiResponse ResumeSyncOverAsyncOperation(ApiObjectIdentifier operationId)
		{
			// An identifier that belongs to another kind of async operation throws
			// InvalidCastException; an unknown identifier throws ArgumentException.
			SyncOverAsyncOperationImpl syncOverAsyncOperationImpl = (SyncOverAsyncOperationImpl)GetAsyncOperationImpl(operationId);
			if (syncOverAsyncOperationImpl == null)
			{
				throw new ArgumentException("operationId");
			}
			// Resume waits again. Unlike the first start, running and failed responses carry only
			// events, not state data, and a terminal state releases the operation.
			syncOverAsyncOperationImpl.Resume();
			switch (syncOverAsyncOperationImpl.OperationState)
			{
			case AsyncOperationState.Unknown:
			case AsyncOperationState.Started:
				return new ApiResponse(ApiResponse.StateOk, syncOverAsyncOperationImpl.GetApiEvents());
			case AsyncOperationState.Failed:
				return new ApiResponse(ApiResponse.OperationError, syncOverAsyncOperationImpl.GetApiEvents());
			case AsyncOperationState.Aborted:
			case AsyncOperationState.SuccessfullyFinished:
			{
				ApiResponse response = syncOverAsyncOperationImpl.Response;
				syncOverAsyncOperationImpl.Release();
				return response;
			}
			default:
				throw new ArgumentOutOfRangeException();
			}
		}

		public void StartSyncOverAsyncOperationSync(SyncOverAsyncOperationImpl syncOverAsyncOpImpl)
		{
			// A direct start runs the operation on the calling thread. A failed operation is
			// released first and then its stored exception is thrown. Unknown and Started are left
			// registered and are not released.
			syncOverAsyncOpImpl.StartDirect();
			switch (syncOverAsyncOpImpl.OperationState)
			{
			case AsyncOperationState.Aborted:
			case AsyncOperationState.SuccessfullyFinished:
				syncOverAsyncOpImpl.Release();
				break;
			case AsyncOperationState.Failed:
				syncOverAsyncOpImpl.Release();
				throw syncOverAsyncOpImpl.Exception;
			default:
				throw new ArgumentOutOfRangeException();
			case AsyncOperationState.Unknown:
			case AsyncOperationState.Started:
				break;
			}
		}

		public object PostprocessReturnValue(object retVal)
		{
			// Return values are post-processed by the implementation manager.
			return _implementationManager.PostprocessReturnValue(retVal);
		}

		public IPropertyOwnerScopeImpl EnsurePropertyOwnerScope(ApiObjectData objectData, bool forceCreate = true)
		{
			if (objectData == null)
			{
				return null;
			}
			ApiObjectIdentifier scopeId = objectData.Identifier;
			// The factory runs only when no implementation exists yet for scopeId. With
			// forceCreate false, an unknown scope yields null and nothing is created.
			return _implementationManager.GetOrMakeObjectImpl<IPropertyOwnerScopeImpl>(scopeId, () =>
			{
				if (!forceCreate)
				{
					return null;
				}
				IPropertyOwnerScopeImpl scopeImpl;
				// Three parameters describe a named scope: [0] is the name, [1] is the parent
				// scope data (ensured recursively), and [2] is a collection of owner data. When
				// the parent resolves, the registry builds the named scope on the parent's
				// wrapper; a null parent data resolves to null and falls through to the explicit
				// owner list.
				if (objectData.Parameters.Count == 3)
				{
					string name = (string)objectData.Parameters[0];
					IPropertyOwnerScopeImpl propertyOwnerScopeImpl = EnsurePropertyOwnerScope((ApiObjectData)objectData.Parameters[1]);
					CoreObjectIdentifier namedScopeId = ObjectIdMapper.ToCoreIdentifier(this.ApiObjectIdentifierConverter.CreateFullMdmApiObjectIdentifier(scopeId));
					if (propertyOwnerScopeImpl != null)
					{
						INamedPropertyOwnerScope namedPropertyOwnerScope = PropertiesModelRegistry.ScopesPackageRegistry.CreateNamedPropertyOwnerScope(propertyOwnerScopeImpl.PropertyOwnerScope.WrapperPropertyOwnerScope, name, namedScopeId);
						object arg = FullMdmFactory.Create(namedPropertyOwnerScope);
						scopeImpl = this.EnsureObjectImpl<NamedPropertyOwnerScopeImpl>(namedPropertyOwnerScope, arg);
						// Clients are told that the scope is new.
						EnqueueEvent(new ObjectStateApiEvent(scopeId, (int)ObjectState.New));
						return scopeImpl;
					}
					// Owners that are no longer alive are left out of the named scope.
					List<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IPropertyOwner> list = ((IReadOnlyCollection<ApiObjectData>)objectData.Parameters[2])
						.Select((ApiObjectData id) => GetObjectImpl<IPropertyOwnerImpl>(id, strongType: true).ModelPropertyOwner)
						.Where(t => t.IsAlive)
						.ToList();
					NamedPropertyOwnerScope namedPropertyOwnerScope2 = new NamedPropertyOwnerScope(PropertiesModelRegistry, list, name, namedScopeId, false);
					Welletec.Polynom.Api.INamedPropertyOwnerScope arg2 = (Welletec.Polynom.Api.INamedPropertyOwnerScope)FullMdmFactory.Create(namedPropertyOwnerScope2);
					scopeImpl = this.EnsureObjectImpl<NamedPropertyOwnerScopeImpl>(namedPropertyOwnerScope2, arg2);
					EnqueueEvent(new ObjectStateApiEvent(scopeId, (int)ObjectState.New));
					return scopeImpl;
				}
				// Four parameters describe a set operation: [0] and [1] are the operand scopes,
				// [2] is the ObjectType that picks the operation, and [3] holds options used only
				// by LinkedWith. For example, ExceptPropertyOwnerScope yields left.Except(right).
				if (objectData.Parameters.Count != 4)
				{
					throw new ArgumentException("Parameters");
				}
				IPropertyOwnerScopeImpl propertyOwnerScopeImpl2 = EnsurePropertyOwnerScope((ApiObjectData)objectData.Parameters[0]);
				IPropertyOwnerScopeImpl propertyOwnerScopeImpl3 = EnsurePropertyOwnerScope((ApiObjectData)objectData.Parameters[1]);
				ObjectType objectType = (ObjectType)objectData.Parameters[2];
				LinkedWithOptions linkedWithOptions = (LinkedWithOptions)objectData.Parameters[3];
				// Both operands must resolve to scopes; an operand that resolves to null makes
				// these lines throw.
				IPropertyOwnerScope wrapperPropertyOwnerScope = propertyOwnerScopeImpl2.PropertyOwnerScope.WrapperPropertyOwnerScope;
				IPropertyOwnerScope wrapperPropertyOwnerScope2 = propertyOwnerScopeImpl3.PropertyOwnerScope.WrapperPropertyOwnerScope;
				IPropertyOwnerScope arg3;
				switch (objectType)
				{
				case ObjectType.IntersectPropertyOwnerScope:
					arg3 = wrapperPropertyOwnerScope.Intersect(wrapperPropertyOwnerScope2);
					break;
				case ObjectType.ExceptPropertyOwnerScope:
					arg3 = wrapperPropertyOwnerScope.Except(wrapperPropertyOwnerScope2);
					break;
				case ObjectType.UnionPropertyOwnerScope:
					arg3 = wrapperPropertyOwnerScope.Union(wrapperPropertyOwnerScope2);
					break;
				case ObjectType.LinkedWithPropertyOwnerScope:
					arg3 = wrapperPropertyOwnerScope.LinkedWith(wrapperPropertyOwnerScope2, PropertyOwnerScopeImpl.GetOptions(linkedWithOptions));
					break;
				default:
					throw new ArgumentOutOfRangeException();
				}
				// The cache is checked again before creating. If an implementation for scopeId is
				// present by now, it is returned and the computed scope is dropped.
				scopeImpl = GetObjectImpl<IPropertyOwnerScopeImpl>(scopeId);
				if (scopeImpl != null)
				{
					return scopeImpl;
				}
				// The constructor arguments are passed positionally in this order: descriptor,
				// wrapped scope, identifier.
				scopeImpl = this.CreateObjectImpl<PropertyOwnerScopeImpl>(new object[] { Meta.PropertyOwnerScope, FullMdmFactory.Create(arg3), scopeId });
				EnqueueEvent(new ObjectStateApiEvent(scopeId, (int)ObjectState.New));
				return scopeImpl;
			});
		}

		public void AddOperation(RealAsyncOperationImpl realAsyncOperationImpl)
		{
			_dispatcher.AddAsyncOperation(realAsyncOperationImpl);
		}

		public void SubscribeApiEntity(ApiObjectData objectData)
		{
			// Only an existing EntityImpl subscribes. After any subscription UseSubscriptions
			// stays true, since nothing here resets it.
			EntityImpl objectImpl = GetObjectImpl<EntityImpl>(objectData, strongType: true);
			if (objectImpl != null)
			{
				objectImpl.Subscribe();
				UseSubscriptions = true;
			}
		}

		public void ResetExternMask(ApiObjectIdentifier id, ulong attributeMetaMask)
		{
			// The implementation manager resets the extern mask for this identifier.
			_implementationManager.ResetExternMask(id, attributeMetaMask);
		}

		public List<ApiObjectAttribute> EnsureAttributesList(int attributesCount)
		{
			// The implementation manager supplies the attribute list for the given count.
			return _implementationManager.EnsureAttributesList(attributesCount);
		}
	}
}
