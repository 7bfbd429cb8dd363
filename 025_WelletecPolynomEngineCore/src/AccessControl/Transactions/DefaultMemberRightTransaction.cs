/*
 * Holds the default access rights for class members changed within one access-control transaction.
 * The rights are keyed by class id, object id and member name, and are kept in three pending sets:
 * create, update and delete. WriteChangeRight records each change and cancels opposite pending
 * entries up the chain of parent transactions. CheckConflict compares this transaction's changes
 * with another's and drops duplicates that agree. Save writes the sets through the owner's
 * repository, first clearing members of deleted objects. Rollback reverses creates and deletes
 * through the same repository.
 */
using System.Linq;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Transactions
{
    /// <summary>
    /// Правала по умолчанию для членов классов в транзакции.
    /// </summary>
    internal class DefaultMemberRightTransaction
    {
        /// <summary>
        /// Owning transaction: the source of IsActive, Parent for the nesting chain, and Manager
        /// for the repository.
        /// </summary>
        readonly AccessControlTransaction _owner;

        /// <summary>
        /// Правила доступа на создание экземпляра класса.
        /// </summary>
        public DefaultMemberRightCollection CreateRight { get; } = new DefaultMemberRightCollection();

        /// <summary>
        /// Правила доступа на изменения экземпляра класса.
        /// </summary>
        public DefaultMemberRightCollection UpdateRight { get; } = new DefaultMemberRightCollection();
        
        /// <summary>
        /// Правила доступа на удаления экземпляра класса.
        /// </summary>
        public DefaultMemberRightCollection DeleteRight { get; } = new DefaultMemberRightCollection();

        public DefaultMemberRightTransaction(AccessControlTransaction owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Public here, unlike the sibling transaction classes, and resolved through the owner's
        /// manager on every access.
        /// </summary>
        public AccessControlRepository Repository => _owner.Manager.Repository;


        /// <summary>
        /// deletedObjectIds may be null or empty, in which case only the pending sets are written.
        /// </summary>
        public void Save(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjectIds)
        {
            if (deletedObjectIds != null && deletedObjectIds.Count > 0)
            {
                // Removes every stored member right of the deleted objects in one call.
                Repository.DeleteDefaultMemberRight(scope, deletedObjectIds);
                //удаляем изменения, сделанные ранее, если они применялись к одному из удаленных объектов
                foreach (var item in deletedObjectIds)
                {
                    // Each entry pairs a class id with its per-object map; pending deletes for an
                    // object already wiped above are dropped so they are not sent again.
                    foreach (var classId in DeleteRight)
                    {
                        if (classId.Key == item.TypeId)
                            classId.Value.Remove(item.ObjectId);
                    }
                }
            }

            // Remaining deletes go before inserts and updates, matching the order used for
            // class-level rights.
            if (DeleteRight.Count > 0)
                Repository.DeleteDefaultMemberRight(scope, DeleteRight);
            
            if (CreateRight.Count > 0)
                Repository.InsertDefaultMemberRight(scope, CreateRight);

            if (UpdateRight.Count > 0)
                Repository.UpdateDefaultMemberRight(scope, UpdateRight);

        }


        /// <summary>
        /// Both maps are keyed class id, then object id, then member name, and carry the change
        /// type and right. Returns true at the first clash, yet agreeing duplicates found before it
        /// have already been removed from the pending sets.
        /// </summary>
        public bool CheckConflict(Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>> local, Dictionary<short, Dictionary<int, Dictionary<string, RightChangeData>>> remote)
        {
            //Если члены одного класса и объекта изменяются в разных транзакциях, то нужно определить, есть ли конфликты
            foreach (var remoteClassItem in remote)
            {
                short classId = remoteClassItem.Key;
                // Only classes, objects and members present on both sides are compared; anything
                // touched by one side alone is never a conflict.
                if (local.TryGetValue(classId, out var localClassItem))
                {
                    foreach (var remoteObjectItem in remoteClassItem.Value)
                    {
                        int objectId = remoteObjectItem.Key;
                        var remoteMemberDic = remoteObjectItem.Value;

                        if (localClassItem.TryGetValue(objectId, out var localMemberDic))
                        {
                            foreach (var remoteMemberItem in remoteMemberDic)
                            {
                                string memberName = remoteMemberItem.Key;
                                // Case table for a shared member: local Create vs remote Create
                                // with the same value drops the local create; with a different
                                // value it is a conflict. Local Create vs remote Delete is a
                                // conflict. Local Update vs remote Delete with the same value
                                // drops the local update; with a different value it is a conflict.
                                // Every other pairing passes.
                                if (localMemberDic.TryGetValue(memberName, out var localRight))
                                {
                                    var id = CoreObjectIdentifier.Create(classId, objectId);
                                    var remoteRightData = remoteMemberItem.Value;
                                    switch (localRight.Type)
                                    {
                                        case RightChangeType.Create:
                                            switch (remoteRightData.Type)
                                            {
                                                case RightChangeType.Create:
                                                    // Example: class 5, object 10, member "Name" created
                                                    // with value 2 on both sides: the local create is
                                                    // removed, through the parent chain if needed, and
                                                    // scanning continues; value 2 against 3 returns
                                                    // true.
                                                    if (remoteRightData.Right.Value == localRight.Right.Value)
                                                        RemoveConflictCreateRight(id, memberName);
                                                    else// если права различаются - это конфликт
                                                        return true;
                                                    break;
                                                case RightChangeType.Delete:
                                                    //конфликт
                                                    return true;
                                            }
                                            break;
                                        case RightChangeType.Update:
                                            // Only a remote Delete matters for a local Update; a
                                            // remote Create or Update falls through.
                                            if (remoteRightData.Type == RightChangeType.Delete)
                                            {
                                                if (remoteRightData.Right.Value == localRight.Right.Value)
                                                    RemoveConflictUpdateRight(id, memberName);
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
        public void Merge(DefaultMemberRightTransaction data)
        {
            CreateRight.Merge(data.CreateRight);
            UpdateRight.Merge(data.UpdateRight);
            DeleteRight.Merge(data.DeleteRight);
        }

        /// <summary>
        /// Ignored entirely while the owner is not active.
        /// </summary>
        public void WriteChangeRight(RepositoryTransactionAction action, CoreObjectIdentifier objectId, string memberName, Right right)
        {
            if (!_owner.IsActive)
                return;

            switch (action)
            {
                case RepositoryTransactionAction.Creating:
                    {
                        // Unlike the class-level variant, a cancelled pending delete always turns
                        // the create into an update, even when the value is unchanged.
                        if (RemoveConflictDeleteRight(objectId, memberName, out var oldRight))
                        {
                            UpdateRight.ReplaceOrAdd(objectId, memberName, right);
                        }
                        else
                        {
                            CreateRight.ReplaceOrAdd(objectId, memberName, right);
                        }
                    }
                    break;
                case RepositoryTransactionAction.Change:
                    {
                        //если право удалялось, то значит доступ выключен и 
                        //включение должно удалить право.
                        RemoveConflictDeleteRight(objectId, memberName, out var oldRight);

                        // A member still pending creation keeps its create entry with the new
                        // value; otherwise the change is written as an update.
                        if(CreateRight.Contains(objectId, memberName))
                            CreateRight.ReplaceOrAdd(objectId, memberName, right);//если право создавалось, то создавать с новым значением
                        else
                            UpdateRight.ReplaceOrAdd(objectId, memberName, right);//иначе записать в обновление
                    }
                    break;
                case RepositoryTransactionAction.Deleting:
                    // The pending update is discarded; a delete is recorded only if no pending
                    // create was found to cancel anywhere in the chain.
                    RemoveConflictUpdateRight(objectId, memberName);
                    if (!RemoveConflictCreateRight(objectId, memberName))//если не удалось отменить создание, то записываем команду удаления
                        DeleteRight.Add(objectId, memberName, right);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks this transaction, then each ancestor in turn, stopping at the first level that
        /// removes the entry.
        /// </summary>
        public bool RemoveConflictCreateRight(CoreObjectIdentifier objectId, string memberName)
        {
            bool res = CreateRight.Remove(objectId, memberName);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultMemberRight.RemoveConflictCreateRight(objectId, memberName);

            return res;
        }

        public bool RemoveConflictUpdateRight(CoreObjectIdentifier objectId, string memberName)
        {
            bool res = UpdateRight.Remove(objectId, memberName);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultMemberRight.RemoveConflictUpdateRight(objectId, memberName);

            return res;
        }

        /// <summary>
        /// oldRight is taken from the parent's lookup when the local one misses.
        /// </summary>
        public bool RemoveConflictDeleteRight(CoreObjectIdentifier objectId, string memberName, out Right oldRight)
        {
            bool res = false;
            if (DeleteRight.TryGetRight(objectId, memberName, out oldRight))
                res = DeleteRight.Remove(objectId, memberName);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultMemberRight.RemoveConflictDeleteRight(objectId, memberName, out oldRight);
            return res;
        }
        #endregion

        #region Rollback
        /// <summary>
        /// Откат изменений.
        /// </summary>
        public void Rollback()
        {
            // Reverses recorded creates and deletes against the repository; the pending sets
            // themselves are not cleared here.
            RollbackCreateRight();
            RollbackDeleteRight();
            RollbackUpdateRight();
        }

        //при откате должно выполняться обратное действие по отношнения к выполнившемуся
        void RollbackCreateRight()
        {
            // Walks class, then object, then member, removing each member right that had been
            // created.
            foreach (var classAcl in CreateRight)
            {
                foreach (var objectAcl in classAcl.Value)
                {
                    foreach (var memberAcl in objectAcl.Value)
                    {
                        // Локальных полномочий нет
                        Repository.RemoveDefaultMemberRight(CoreObjectIdentifier.Create(classAcl.Key, objectAcl.Key),memberAcl.Key);
                    }
                }
            }
        }

        void RollbackUpdateRight()
        {
            //при откате в изменениях ничего не меняется
        }

        void RollbackDeleteRight()
		{
			// Возвращаем локальные полономочия
			foreach (var classAcl in DeleteRight)
			{
				foreach (var objectAcl in classAcl.Value)
				{
					foreach (var memberAcl in objectAcl.Value)
					{
						// Restores each deleted member right with the value captured at deletion
						// time.
						Repository.SetDefaultMemberRight(CoreObjectIdentifier.Create(classAcl.Key, objectAcl.Key), 
                            memberAcl.Key, memberAcl.Value);
					}
				}
			}
		}
		#endregion
	}
}
