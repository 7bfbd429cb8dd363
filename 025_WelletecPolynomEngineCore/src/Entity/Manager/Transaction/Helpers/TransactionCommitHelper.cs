/*
 * Persists a transaction's pending changes and then brings the in-memory objects in line with the
 * stored result. Commit writes deletes, member updates, inserts, association-class inserts and
 * ordering through the repository, and sets the committed flag only if that write returns.
 * UpdateObjectStatesAfterCommit does nothing unless that flag is set. Otherwise it refreshes
 * fetched collections, then moves modified, deleted and created objects to their final states,
 * queues state-change events on a shared helper, emits them together and releases the helper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Helpers;

using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Tools.Log;

internal class TransactionCommitHelper(CoreObjectTransaction transaction)
{
	private CoreObjectTransaction _transaction = transaction;
	/// <summary>
	/// Set only after Write completes without throwing, so a failed write leaves objects and events
	/// untouched.
	/// </summary>
	private bool _commited;

	private CoreObjectRepository Repository => _transaction.ObjectManager.Repository;

	/// <summary>
	/// Catching each notification failure means one failing listener does not stop the rest of the
	/// objects from being marked current.
	/// </summary>
	private void UpdateModifiedObjectStates(EventHelper events)
	{
		foreach (var obj in _transaction.ModifyChangers.Values.Select(t => (CoreObject)t.TargetObj))
		{
			obj.SetState(ObjectState.Current);
			try
			{
				lock (events)
				{
					events.NotifyChangedStateEvent(obj, ObjectState.ModifiedStructure, ObjectState.Loaded);
				}
			}
			catch (Exception ex)
			{
				Logger.Current.Error(ex);
			}
		}
		using var modifiedHandlers = _transaction.AllModifiedMembers;
		// Modified flags are cleared only after all modified objects are marked current; the
		// handlers are reset in parallel.
		Parallel.ForEach(modifiedHandlers, modifiedMember => modifiedMember.ResetModified());
	}

	/// <summary>
	/// Covers deleted objects plus objects created and deleted in the same transaction; Union keeps
	/// an object listed in both only once.
	/// </summary>
	private void UpdateDeletedObjectStates(EventHelper events)
	{
		using var allCore = _transaction.DeleteChangers.Values.Select(t => (ICoreObject)t.TargetObj).Union(
			_transaction.CreateChangers.Values.Select(t => (ICoreObject)t.TargetObj)
				.Where(t => t.IsDeleted)).ToManagedBag();
		CoreObjectManager manager = _transaction.ObjectManager;
		foreach (var obj in allCore)
		{
			CoreObject coreObj = (CoreObject)obj;
			// The state passes through Nonexistent to Deleted, matching the two notifications
			// raised below.
			obj.SetState(ObjectState.Nonexistent);
			obj.SetState(ObjectState.Deleted);
			manager.Remove(coreObj);
			try
			{
				events.NotifyChangedStateEvent(coreObj, ObjectState.DeletePending, ObjectState.Nonexistent);
				events.NotifyChangedStateEvent(coreObj, ObjectState.Nonexistent, ObjectState.Deleted);
			}
			catch (Exception ex)
			{
				Logger.Current.Error(ex);
			}
		}
	}
	/// <summary>
	/// Only created objects that are not deleted, the complement of the created objects handled by
	/// UpdateDeletedObjectStates.
	/// </summary>
	private void UpdateCreatedObjectStates(EventHelper events)
	{
		using var allCore = _transaction.CreateChangers.Values.Select(t => (ICoreObject)t.TargetObj).Where(t => !t.IsDeleted)
			.Cast<CoreObject>().ToManagedBag();
		foreach (var coreObj in allCore)
		{
			coreObj.SetState(ObjectState.Current);
			coreObj.SetLoaded();
			try
			{
				events.NotifyChangedStateEvent(coreObj, ObjectState.New, ObjectState.Loaded);
			}
			catch (Exception ex)
			{
				Logger.Current.Error(ex);
			}
		}
	}
	/// <summary>
	/// Reloads each already-fetched many-end member from the vault's collection; members that still
	/// need a fetch, or groups with no changer, are skipped.
	/// </summary>
	private void UpdateFetchedCollections()
	{
		foreach (var manyEnd in _transaction.ManyEndChangers.Values)
		{
			IManyEndMember member = (IManyEndMember)manyEnd.FirstOrDefault()?.Member;
			if (member == null || member.NeedFetch)
			{
				continue;
			}
			var coll = Repository.Vault.GetExistsDataCollection(member.Owner.Identifier, member.TypeInfo);
			if (coll != null)
			{
				member.InternalItems.FromDataCollection(coll);
			}
		}
	}

	public void UpdateObjectStatesAfterCommit()
	{
		if (!_commited)
		{
			return;
		}

		// The helper is released in the finally block even when a step throws, and events are only
		// sent by Emit after all four steps.
		EventHelper events = EventHelperFactory.EnsureEventHelper(_transaction.ObjectManager);
		try
		{
			UpdateFetchedCollections();

			UpdateModifiedObjectStates(events);

			UpdateDeletedObjectStates(events);

			UpdateCreatedObjectStates(events);

			events.Emit();
		}
		finally
		{
			EventHelperFactory.ReleaseEventHelper(events);
		}
	}

	/// <summary>
	/// Deletes run first, then member updates, inserts, association-class inserts and ordered
	/// many-end updates.
	/// </summary>
	private void Write(ITransactionScope scope)
	{
		try
		{
			using var data = new TransactionPersistentData(_transaction);
			Repository.DeleteObjects(scope, data.DeletedObjects);
			Repository.UpdateObjects(scope, data.ModifiedMembers);
			Repository.InsertObjects(scope, data.CreatedObjects, data.CreatedObjectOrderIndex);
			Repository.InsertAssociationClassObjects(scope, data.CreatedAssociationClassObjects,
				data.CreatedAssociationClassObjectOrderIndex);
			Repository.UpdateOrdered(scope, data.OrderedManyEnd);
		}
		catch (Exception ex)
		{
			// A uniqueness error gets model runtime information before being passed to
			// Global.ExceptionHandler, whose result is thrown.
			if (ex is UniquenessWriteCoreException dmle)
			{
				dmle.SetRunTimeInfo(Repository.ModelManager);
			}
			throw Global.ExceptionHandler(ex);
		}
	}

	public void Commit(ITransactionScope scope)
	{
		Write(scope);
		_commited = true;
	}
}
