/*
 * Holds the default access rights on individual objects changed within one access-control
 * transaction. The rights are keyed by class id and object id and are split into pending create,
 * update and delete sets. WriteChangeRight places each change and cancels opposite pending entries
 * up the chain of parent transactions. CheckConflict compares this transaction's changes with
 * another transaction's and removes agreeing duplicates. Save writes everything through the
 * owner's repository in a scope, after wiping the rights of deleted objects. Rollback undoes
 * creates and deletes through the repository.
 */
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Transactions
{
	/// <summary>
	/// Правала по умолчанию об экземплярах в транзакции.
	/// </summary>
	internal class DefaultRightTransaction
    {
        /// <summary>
        /// Owning transaction, used for IsActive, Parent and the repository reached via Manager.
        /// </summary>
        readonly AccessControlTransaction _owner;


        /// <summary>
        /// Правила доступа к конкретным экземплярам на создание.
        /// </summary>
        public DefaultRightCollection CreateRight { get; } = new DefaultRightCollection();
        
        /// <summary>
        /// Правила доступа к конкретным экземплярам на изменение.
        /// </summary>
        public DefaultRightCollection UpdateRight { get; } = new DefaultRightCollection();

        /// <summary>
        /// Правила доступа к конкретным экземплярам на удаление.
        /// </summary>
        public DefaultRightCollection DeleteRight { get; } = new DefaultRightCollection();

        public DefaultRightTransaction(AccessControlTransaction owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Looked up through the owner's manager each time it is used.
        /// </summary>
        AccessControlRepository Repository => _owner.Manager.Repository;
        
        #region Save

        /// <summary>
        /// deletedObjects may be null or empty; then only the pending sets are saved.
        /// </summary>
        public void Save(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
        {
            if(deletedObjects != null && deletedObjects.Count > 0)
            {
                // Deletes all stored rights of the given objects in one call.
                Repository.DeleteDefaultRights(scope, deletedObjects);
                //удаляем изменения, сделанные ранее, если они применялись к одному из удаленных объектов
                foreach (var item in deletedObjects)
                {
                    // Drops any pending delete for an object already wiped above, so the same
                    // delete is not sent again.
                    DeleteRight.Remove(item);
                }
            }

            // Deletes are issued before inserts and updates, each only when its set is non-empty.
            if (DeleteRight.Count > 0)
				Repository.DeleteDefaultRights(scope, DeleteRight);
			
            if (CreateRight.Count > 0)
				Repository.InsertDefaultRight(scope, CreateRight);

			if (UpdateRight.Count > 0)
				Repository.UpdateDefaultRight(scope, UpdateRight);
		}

		#endregion


        /// <summary>
        /// Maps are keyed class id then object id. Returns true on the first conflicting object;
        /// agreeing duplicates found earlier in the scan are already removed from the pending sets
        /// by then.
        /// </summary>
        public bool CheckConflict(Dictionary<short, Dictionary<int, RightChangeData>> local, Dictionary<short, Dictionary<int, RightChangeData>> remote)
        {
            //Если объекты одного и того же класса менялись в разных транзакциях нужно определить, есть ли конфликты
            foreach (var r in remote)
            {
                short classId = r.Key;
                // Objects changed on only one side are skipped and never count as conflicts.
                if (local.TryGetValue(classId, out var l))
                {
                    foreach (var rItem in r.Value)
                    {
                        int objectId = rItem.Key;
                        if (l.TryGetValue(objectId, out var localRight))
                        {
                            var id = CoreObjectIdentifier.Create(classId, objectId);
                            var remoteRightData = rItem.Value;
                            // Local Create vs remote Create: equal values drop the local create,
                            // different values are a conflict. Local Create vs remote Delete is
                            // always a conflict. Local Update vs remote Delete: equal values drop
                            // the local update, different values are a conflict. Other pairings
                            // pass.
                            switch (localRight.Type)
                            {
                                case RightChangeType.Create:
                                    switch (remoteRightData.Type)
                                    {
                                        case RightChangeType.Create:
                                            // Example: class 3, object 42, both sides create value
                                            // 1: the local create is removed, through the parent
                                            // chain if needed; local 1 against remote 2 returns
                                            // true.
                                            if (remoteRightData.Right.Value == localRight.Right.Value)
                                                RemoveConflictCreateRight(id);
                                            else// если права различаются - это конфликт
                                                return true;
                                            break;
                                        case RightChangeType.Delete:
                                            //конфликт
                                            return true;
                                    }
                                    break;
                                case RightChangeType.Update:
                                    if (remoteRightData.Type == RightChangeType.Delete)
                                    {
                                        if (remoteRightData.Right.Value == localRight.Right.Value)
                                            RemoveConflictUpdateRight(id);
                                        else
                                            return true;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }                

            return false;
        }



        /// <summary>
        /// Проверка данных транзакции на изменения.
        /// </summary>
        public bool CheckChange()
        {
            return CreateRight.Count > 0 || UpdateRight.Count > 0 || DeleteRight.Count > 0;
        }
        #region Changes                
        /// <summary>
        /// Очистка данных по правам.
        /// </summary>
        public void Clear()
        {
            CreateRight.Clear();
            UpdateRight.Clear();
            DeleteRight.Clear();
        }

        /// <summary>
        /// Объединить данные по правам.
        /// </summary>
        public void Merge(DefaultRightTransaction data)
        {
            CreateRight.Merge(data.CreateRight);
            UpdateRight.Merge(data.UpdateRight);
            DeleteRight.Merge(data.DeleteRight);
        }

        /// <summary>
        /// Nothing is recorded while the owner is inactive; action values without a case are
        /// ignored.
        /// </summary>
        public void WriteChangeRight(RepositoryTransactionAction action, CoreObjectIdentifier objectId, Right right)
        {
            if (!_owner.IsActive)
                return;

            switch (action)
            {
                case RepositoryTransactionAction.Creating:
                    {
                        // A pending delete here or in any ancestor is cancelled, and the create
                        // becomes an update whatever the value.
                        if (RemoveConflictDeleteRight(objectId))
                        {
                            UpdateRight.ReplaceOrAdd(objectId, right);                            
                        }
						else
						{
                            CreateRight.ReplaceOrAdd(objectId, right);
                        }
					}
                    break;
                case RepositoryTransactionAction.Change:
                    {
                        //если право удалялось, то значит доступ выключен и 
                        //включение должно удалить право.
                        RemoveConflictDeleteRight(objectId);

                        // An object still pending creation keeps its create entry with the new
                        // right; otherwise the change is stored as an update.
                        if(CreateRight.Contains(objectId))
                            CreateRight.ReplaceOrAdd(objectId, right);//если право создавалось, то создавать с новым значением
                        else
                            UpdateRight.ReplaceOrAdd(objectId, right);//иначе записать в обновление
                    }
                    break;
                case RepositoryTransactionAction.Deleting:
                    // Any pending update is removed first; the delete is recorded only when no
                    // pending create could be cancelled in the chain.
                    RemoveConflictUpdateRight(objectId);
                    if (!RemoveConflictCreateRight(objectId))//если не удалось отменить создание, то записываем команду удаления
                        DeleteRight.Add(objectId, right);
                    break;
            }
        }

        /// <summary>
        /// Tries this level, then each parent, stopping at the first that removes the entry; true
        /// if one did.
        /// </summary>
        public bool RemoveConflictCreateRight(CoreObjectIdentifier objectId)
        {
            bool res = CreateRight.Remove(objectId);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultRight.RemoveConflictCreateRight(objectId);

            return res;
        }

        public bool RemoveConflictUpdateRight(CoreObjectIdentifier objectId)
        {
            bool res = UpdateRight.Remove(objectId);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultRight.RemoveConflictUpdateRight(objectId);

            return res;
        }

        /// <summary>
        /// Unlike the member and class variants, returns no previous right.
        /// </summary>
        public bool RemoveConflictDeleteRight(CoreObjectIdentifier objectId)
        {
            bool res = DeleteRight.Remove(objectId);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultRight.RemoveConflictDeleteRight(objectId);

            return res;
        }
        #endregion

        #region Rollback
        /// <summary>
        /// Откат изменений.
        /// </summary>
        public void Rollback()
        {
            // Created rights are removed and deleted ones restored; the pending sets are left as
            // they are.
            RollbackCreateRight();
            RollbackDeleteRight();
            RollbackUpdateRight();
        }

        //при откате должно выполняться обратное действие по отношнения к выполнившемуся
        void RollbackCreateRight()
        {
            foreach (var classAcl in CreateRight)
            {
                foreach (var objectAcl in classAcl.Value)
                {
                    // Локальных полномочий нет
                    Repository.RemoveDefaultRight(CoreObjectIdentifier.Create(classAcl.Key, objectAcl.Key), false);
                }
            }
        }

        void RollbackUpdateRight()
        {
            //при откате в изменениях ничего не меняется
        }

        void RollbackDeleteRight()
		{
			// Возвращаем локальные полномочия
			foreach (var classAcl in DeleteRight)
			{
				foreach (var objectAcl in classAcl.Value)
				{
					// Restores each deleted object right with the value stored when the delete was
					// recorded.
					Repository.SetDefaultRight(CoreObjectIdentifier.Create(classAcl.Key, objectAcl.Key), objectAcl.Value);
				}
			}
		}
		#endregion
	}
}
