/*
 * Batch-loads relationship ends and attribute values for many core objects at once. Owners are
 * grouped by runtime class, and each group resolves the role as that class defines it. The code
 * then decides which owners need a storage round trip, asks the object repository's Vault for the
 * data, and writes the results into each owner's members. The storage builder and transaction
 * manager are shared with the wrapped object repository, so loads and selection bookkeeping go
 * through the same instances.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Extensions
{
	internal class ExtensionsRepository: Repository
	{
		/// <summary>
		/// The storage builder must be assigned before the mapper is built, because the
		/// StorageBuilder property reads it back from the base. Both casts throw if the object
		/// repository holds other builder or manager types.
		/// </summary>
		public ExtensionsRepository(CoreObjectManager manager,
			CoreObjectRepository objectRepository)
		{
			ObjectRepository = objectRepository;
			base.StorageBuilder = (StorageBuilder)ObjectRepository.StorageBuilder;
			base.TransactionManager = (RepositoryTransactionManager)ObjectRepository.TransactionManager;
			Mapper = new CoreObjectMapper(StorageBuilder);
			Manager = manager;
		}

		private CoreObjectRepository ObjectRepository { get; }
		private CoreObjectManager Manager { get; set; }
		/// <summary>
		/// Typed views over the base properties; the casts run on every access.
		/// </summary>
		private CoreObjectStorageBuilder StorageBuilder => (CoreObjectStorageBuilder)base.StorageBuilder;
		private CoreObjectTransactionManager TransactionManager =>
			(CoreObjectTransactionManager)base.TransactionManager;

		private bool TryCheckAccessObjectMemberRead(ICoreObject obj, IRunTimeClassifierMember member)
		{
			return Manager.TryCheckAccessObjectMemberRead(obj, member);
		}

		/// <summary>
		/// Every per-class fetch calls this with the class-specific role before it reads any
		/// member.
		/// </summary>
		private void CalculateRightMember(IReadOnlyCollection<ICoreObject> sourceObjects, IRunTimeRole targetRole)
		{
			Manager.CalculateRightMember(sourceObjects, targetRole);
		}

		/// <summary>
		/// Fills fetchMemberCollection with one entry per owner, holding its one-end member and
		/// current value; the indexer overwrites any earlier entry for the same identifier. A
		/// storage fetch happens only when the filter below leaves at least one identifier.
		/// </summary>
		private void FetchOneEndObjectsByClass(IRunTimeClass ownerClass, IReadOnlyCollection<CoreObject> sourceObjects,
			IRunTimeRole targetRole,
			IDictionary<CoreObjectIdentifier, KeyValuePair<IOneEndMember, ICoreObject>> fetchMemberCollection,
			DataObjectLoadType loadType)
		{
			// The role is resolved against the owner's class, so subclasses that redefine the role
			// are read through their own member.
			var targetClassRole = (IRunTimeRole)ownerClass.GetValidRunTimeClassifierMember(targetRole);
			CalculateRightMember(sourceObjects, targetClassRole);
			if(targetRole.IsMultiple)
			{
				throw new Welletec.Polynom.Engine.Metamodel.InvalidArgument("Wrong multiplicity");
			}

			// Only owners whose member is pending, or whose stored identifier is set but whose
			// value is not loaded and is readable, are sent to storage.
			using var ids = sourceObjects.Where(sourceObject => sourceObject.CanFetch())
				.Select(sourceObject => new {member = (IOneEndMember)sourceObject.GetMember(targetClassRole), sourceObject})
				.Where(c => c.member.NeedFetch ||
				            (!c.member.Identifier.IsEmpty &&
				             c.sourceObject.GetValueByRole(targetClassRole, false, DataObjectLoadType.Object, false) ==
				             null &&
				             c.sourceObject.GetMemberAccessRead(targetClassRole)))
				.Select(c => c.sourceObject.Identifier).ToManagedBag();
			// Owners whose value is already loaded need no fetch, but still get their entry below.
			var associatedObjects = ids.Count > 0 ? ObjectRepository.Vault.FetchOneToOneObjects(targetClassRole, ids, loadType) : null;
			// Every owner gets an entry, fetched or not, so callers see all distinct owners in the
			// output.
			foreach(var sourceObject in sourceObjects)
			{
				var value = sourceObject.GetValueByRole(targetClassRole, true, DataObjectLoadType.Object, false);

				fetchMemberCollection[sourceObject.Identifier] =
					new KeyValuePair<IOneEndMember, ICoreObject>((IOneEndMember)sourceObject.GetMember(targetClassRole),
						value);
			}

			// Keeps the fetched result reachable until the loop above has read the values it
			// loaded; a null result is allowed here.
			GC.KeepAlive(associatedObjects);
		}

		/// <summary>
		/// Registers each owner's many-end member in fetchMemberCollection and adds owners that
		/// need storage to fetchSources. It returns already-cached targets that have every
		/// full-load member loaded. An owner already in the dictionary is skipped entirely. An
		/// owner whose member still needs a fetch is queued only if member read access is granted.
		/// </summary>
		private IReadOnlyList<ICoreObject> CheckNeedFetchManyEndObjectsByClass(ICollection<ICoreObject> fetchSources,
			IRunTimeClass ownerClass, IReadOnlyCollection<ICoreObject> sourceObjects, IRunTimeRole targetRole,
			IDictionary<CoreObjectIdentifier, IManyEndMember> fetchMemberCollection, DataObjectLoadType loadType)
		{
			// Unlike the one-end path, the role is looked up by name on the owner's classifier.
			var targetClassRole =
				(IRunTimeRole)((IRunTimeClassifier)ownerClass)[targetRole.Name];
			CalculateRightMember(sourceObjects, targetClassRole);
			if(!targetClassRole.IsMultiple)
			{
				throw new InvalidOperationException("Wrong multiplicity");
			}

			var result = new List<ICoreObject>();
			foreach(var sourceObject in sourceObjects)
			{
				if(fetchMemberCollection.ContainsKey(sourceObject.Identifier))
				{
					continue;
				}

				var apropriateMember = (IManyEndMember)((CoreObject)sourceObject).GetManyEndMember(targetClassRole);
				fetchMemberCollection.Add(sourceObject.Identifier, apropriateMember);

				if(!sourceObject.CanFetch())
				{
					continue;
				}

				if(apropriateMember.NeedFetch)
				{
					if(TryCheckAccessObjectMemberRead(sourceObject, apropriateMember.TypeInfo))
					{
						fetchSources.Add(sourceObject);
					}

					continue;
				}

				// For a member that is already loaded, its identifiers are checked per target
				// class. Example: if it points to class A objects a1 and a2, and a1 is cached and
				// fully loaded but a2 is not, a1 goes into the result, the owner is queued, and
				// the rest of class A is skipped. Other target classes are still checked, so one
				// owner can be queued more than once.
				using var identifierGroups = apropriateMember.GetIdentifiers().GroupToManagedDictionary(
					t => t.Identifier.TypeId,
					t => t.Identifier);
				foreach(var pair in identifierGroups)
				{
					if(!ObjectRepository.ModelManager.TryGetClass(pair.Key, out var runTimeClass))
					{
						// A target type id unknown to the model manager aborts the whole batch.
						throw new ArgumentException(null, nameof(fetchSources));
					}

					using var requestMembers =
						ObjectRepository.Vault.GetMembersForFullLoad(loadType, runTimeClass, null).ToManagedBag();
					foreach(var identifier in pair.Value)
					{
						if(ObjectRepository.TryGetObject(identifier, out var coreObject) &&
						   requestMembers.All(t => !((CoreObject)coreObject).GetMember(t).NeedFetch))
						{
							result.Add(coreObject);
						}
						else
						{
							fetchSources.Add(sourceObject);
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Loads the many ends for the queued owners. Owners are keyed by identifier and matched
		/// against the whole fetchMemberCollection, which also includes members from earlier class
		/// groups. Members with no entry in the result are left untouched, and their fetch state
		/// does not change.
		/// </summary>
		private void FetchManyEndObjectsByClass(IRunTimeClass ownerClass, IReadOnlyCollection<ICoreObject> sourceObjects,
			IEnumerable<ICoreObject> fetchSources, IRunTimeRole targetRole,
			DataObjectLoadType loadType, IDictionary<CoreObjectIdentifier, IManyEndMember> fetchMemberCollection)
		{
			var targetClassRole = (IRunTimeRole)ownerClass.GetValidRunTimeClassifierMember(targetRole);
			using var associatedObjectsIdentifiers = fetchSources.Select(t => t.Identifier).ToManagedBag();
			// A role with association class info loads many-to-many rows; any other role loads
			// one-to-many rows.
			var associatedObjects = targetClassRole?.AssociationClassInfo != null
				? ObjectRepository.Vault.FetchManyToManyObjects(targetClassRole, associatedObjectsIdentifiers, loadType
				)
				: ObjectRepository.Vault.FetchOneToManyObjects(targetClassRole, associatedObjectsIdentifiers, loadType
				);

			foreach(var (key, member) in fetchMemberCollection)
			{
				if(!associatedObjects.TryGetValue(key, out var obj))
				{
					continue;
				}

				// For many-to-many members, the rows fill the association-class member rather than
				// the member itself, and only that inner member is marked fetched.
				if(member is ManyToManyEndMember manyToManyEndMember)
				{
					var associationClassManyEndMember = manyToManyEndMember.AssociationClassManyEndMember;
					associationClassManyEndMember.InternalItems.FromDataCollection(obj);
					TransactionManager.SelectAssociationClassObjects(associationClassManyEndMember.Owner,
						associationClassManyEndMember);
					associationClassManyEndMember.SetFetched();
				}

				else if(member is AssociationClassManyEndMember associationClassManyEndMember)
				{
					associationClassManyEndMember.InternalItems.FromDataCollection(obj);
					TransactionManager.SelectAssociationClassObjects(associationClassManyEndMember.Owner,
						associationClassManyEndMember);
					associationClassManyEndMember.SetFetched();
				}
				else
				{
					member.InternalItems.FromDataCollection(obj);
					TransactionManager.SelectAssociatedObjects(((ICoreObjectMember)member).Owner,
						((IRoleMember)member).TypeInfo, member);
					((ICoreObjectMember)member).SetFetched();
				}
			}
		}

		/// <summary>
		/// Public many-end entry point. Owners are deduplicated, and an empty set returns before
		/// any storage access. The optional output dictionary receives one entry per owner; Add
		/// throws if the caller's dictionary already holds that identifier. Failures are rethrown
		/// through the base ExceptionHandler.
		/// </summary>
		public void FetchManyEndObjects<T>(IEnumerable<ICoreObject> owners, IRunTimeRole targetRole,
			DataObjectLoadType loadType,
			IDictionary<CoreObjectIdentifier, KeyValuePair<IManyEndMember, IReadOnlyList<T>>>?
				manyEndObjects = null) where T : ICoreObject
		{
			ArgumentNullException.ThrowIfNull(owners);
			if(!targetRole.IsMultiple)
			{
				throw new InvalidOperationException("Wrong multiplicity");
			}

			try
			{
				using var ownersBag = owners.Distinct().ToManagedBag();
				if(ownersBag.Count == 0)
				{
					return;
				}

				using var fetchMemberCollection = InnerFetchMemberCollection(targetRole, loadType, ownersBag);
				if(manyEndObjects == null)
				{
					return;
				}

				foreach(var kv in fetchMemberCollection)
				{
					// The object lists are copied with ToList, so they stay valid after the
					// working dictionary is disposed at the end of the using scope.
					manyEndObjects.Add(kv.Key,
						new KeyValuePair<IManyEndMember, IReadOnlyList<T>>(kv.Value,
							kv.Value.GetObjects(DataObjectLoadType.Object).Cast<T>().ToList()));
				}
			}
			catch(Exception ex)
			{
				throw ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// The caller owns and must dispose the returned dictionary; on any failure it is disposed
		/// here before the exception propagates. Each class group is checked first and sent to
		/// storage only if something was queued.
		/// </summary>
		private ManagedDictionary<CoreObjectIdentifier, IManyEndMember> InnerFetchMemberCollection(
			IRunTimeRole targetRole, DataObjectLoadType loadType, IReadOnlyCollection<ICoreObject> ownersBag)
		{
			ManagedDictionary<CoreObjectIdentifier, IManyEndMember>? fetchMemberCollection = null;
			try
			{
				fetchMemberCollection = new ManagedDictionary<CoreObjectIdentifier, IManyEndMember>(ownersBag.Count, true);

				using var gs = ownersBag.GroupToManagedDictionary(key => key.TypeInfo, value => value);

				foreach(var pair in gs)
				{
					using var fetchSources = new ManagedBag<ICoreObject>(0, true);

					var requestObjects =
						CheckNeedFetchManyEndObjectsByClass(fetchSources, pair.Key, pair.Value, targetRole,
							fetchMemberCollection, loadType);
					if(fetchSources.Count > 0)
					{
						FetchManyEndObjectsByClass(pair.Key, pair.Value, fetchSources, targetRole, loadType,
							fetchMemberCollection);
					}

					// Keeps the already-loaded targets reachable while the fetch for this group
					// runs.
					GC.KeepAlive(requestObjects);
				}

				// The group bags are disposed only after every group has been processed.
				foreach(var pair in gs)
				{
					pair.Value.Dispose();
				}

				return fetchMemberCollection;
			}
			catch
			{
				fetchMemberCollection?.Dispose();
				throw;
			}
		}

		/// <summary>
		/// Public one-end entry point, following the same deduplication, empty-input and
		/// error-wrapping rules as the many-end path. Each value is cast to T when copied to the
		/// optional output.
		/// </summary>
		public void FetchOneEndObjects<T>(IEnumerable<ICoreObject> owners, IRunTimeRole targetRole,
			DataObjectLoadType loadType,
			IDictionary<CoreObjectIdentifier, KeyValuePair<IOneEndMember, T>>?
				oneEndObjects = null) where T : ICoreObject
		{
			ArgumentNullException.ThrowIfNull(owners);
			if(targetRole.IsMultiple)
			{
				throw new InvalidOperationException("Wrong multiplicity");
			}

			try
			{
				using var ownersBag = owners.Distinct().ToManagedBag();
				if(ownersBag.Count == 0)
				{
					return;
				}

				using var fetchMemberCollection =
					new ManagedDictionary<CoreObjectIdentifier, KeyValuePair<IOneEndMember, ICoreObject>>(ownersBag.Count,
						true);
				using var gs = ownersBag
					.GroupToManagedDictionary(key => key.TypeInfo, value => (CoreObject)value);

				foreach(var pair in gs)
				{
					FetchOneEndObjectsByClass(pair.Key, pair.Value, targetRole, fetchMemberCollection, loadType);
					// Each group's bag is disposed as soon as its class has been fetched.
					pair.Value.Dispose();
				}

				if(oneEndObjects == null)
				{
					return;
				}

				foreach(var pair in fetchMemberCollection)
				{
					oneEndObjects.Add(pair.Key,
						new KeyValuePair<IOneEndMember, T>(pair.Value.Key, (T)pair.Value.Value));
				}
			}

			catch(Exception ex)
			{
				throw ExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Resolves the identifier a role points to without loading the target. A transient
		/// association yields Empty and returns true. A cached data object answers next. Only
		/// otherwise does the mapper get the call, with raise passed through.
		/// </summary>
		public bool TryFetchIdentifierByRole(ICoreObject coreObject, IRunTimeRole targetRole, bool raise,
			out CoreObjectIdentifier identifier)
		{
			ArgumentNullException.ThrowIfNull(targetRole);
			if(targetRole.Association.IsTransient)
			{
				identifier = CoreObjectIdentifier.Empty;
				return true;
			}

			if(ObjectRepository.Vault.TryGetDataObject(coreObject.TypeInfo, ((IIdentificable)coreObject).ObjectId,
				out var dataObject)
			   && dataObject.TryGetValue(targetRole, out var roleId))
			{
				identifier = (CoreObjectIdentifier)roleId;
				return true;
			}

			return ((CoreObjectMapper)Mapper).TryFetchIdentifierByRole(ObjectRepository, coreObject, targetRole, raise,
				out identifier);
		}

		/// <summary>
		/// Loads the given attributes for all distinct sources in a single Vault call, then writes
		/// the values per object. Sources must be CoreObject instances, or the cast throws.
		/// </summary>
		public void FetchAttributes(IEnumerable<ICoreObject> sources, IReadOnlyCollection<IRunTimeAttribute> attributes)
		{
			using var sourceObjects = sources.Cast<CoreObject>().Distinct().ToManagedBag();
			if(sourceObjects.Count == 0)
			{
				return;
			}

			using var identifiers = sourceObjects.Select(t => t.Identifier).Distinct().ToManagedBag();
			var objects =
				ObjectRepository.Vault.FetchObjectsByIdentifiers(identifiers, DataObjectLoadType.Object, attributes);
			using var gs = sourceObjects.GroupToManagedDictionary(t => t.TypeInfo, value => value);
			foreach(var pair in gs)
			{
				var loadAttributes = new List<IRunTimeAttribute>(attributes.Count);
				// Each attribute is resolved for the group's class, and OfType drops any that do
				// not resolve to an attribute of that class.
				loadAttributes.AddRange(attributes.Select(t => pair.Key.GetValidRunTimeClassifierMember(t))
					.OfType<IRunTimeAttribute>());

				foreach(var coreObject in pair.Value)
				{
					// Objects that storage did not return, and attributes missing from a returned
					// row, keep their current values.
					if(!objects.TryGetValue(coreObject.Identifier, out var dataObject))
					{
						continue;
					}

					foreach(var attribute in loadAttributes)
					{
						if(dataObject.TryGetValue(attribute, out var value))
						{
							coreObject.SafeSetValue(attribute, value);
						}
					}
				}
			}
		}
	}
}
