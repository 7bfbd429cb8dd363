/*
 * Tracks the default access rights per class changed inside one access-control transaction, as
 * three pending sets: rights to create, update and delete. WriteChangeRight sorts each incoming
 * change into these sets and cancels opposite entries along the chain of parent transactions, so
 * that pairs such as a create followed by a delete leave nothing to save. Save later sends the
 * sets to the owner's repository inside a transaction scope, and Rollback undoes the recorded
 * creates and deletes through the same repository. Merge and Clear let the owner fold a nested
 * transaction's sets into its own and reset them.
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
    /// Правала по умолчанию для классов в транзакции.
    /// </summary>
    internal class DefaultClassRightTransaction
    {
        /// <summary>
        /// Owning transaction: supplies IsActive to gate recording, Parent for walking up the
        /// nesting chain, and Manager for reaching the repository.
        /// </summary>
        readonly AccessControlTransaction _owner;

        /// <summary>
        /// Правала доступа на создание экземпляра класса.
        /// </summary>
        public DefaultClassRightCollection CreateRight { get;} = new DefaultClassRightCollection();
        
        /// <summary>
        /// Правала доступа на изменение экземпляра класса.
        /// </summary>
        public DefaultClassRightCollection UpdateRight { get; } = new DefaultClassRightCollection();

        /// <summary>
        /// Правала доступа на удаление экземпляра класса.
        /// </summary>
        public DefaultClassRightCollection DeleteRight { get; } = new DefaultClassRightCollection();

        public DefaultClassRightTransaction(AccessControlTransaction owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Resolved through the owner's manager on every access rather than stored.
        /// </summary>
        AccessControlRepository Repository => _owner.Manager.Repository;

        /// <summary>
        /// Sends deletes first, then inserts, then updates, all in the caller's scope; an empty set
        /// issues no repository call.
        /// </summary>
        public void Save(ITransactionScope scope)
        {
            if (DeleteRight.Count > 0)
                Repository.DeleteDefaultClassRight(scope, DeleteRight);

            if (CreateRight.Count > 0)
                Repository.InsertDefaultClassRight(scope, CreateRight);

            if (UpdateRight.Count > 0)
                Repository.UpdateDefaultClassRight(scope, UpdateRight);
        }


        /// <summary>
        /// Проверка данных транзакции на изменения.
        /// </summary>
        public bool CheckChange()
        {
            // True as soon as any of the three pending sets holds at least one class.
            return CreateRight.Count > 0 ||
                UpdateRight.Count > 0 ||
                DeleteRight.Count > 0;
        }

        #region Изменения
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
        public void Merge(DefaultClassRightTransaction data)
        {
            // Each category merges only with the same category of the other transaction; how a
            // duplicate class id is resolved is up to the collection's Merge.
            CreateRight.Merge(data.CreateRight);
            UpdateRight.Merge(data.UpdateRight);
            DeleteRight.Merge(data.DeleteRight);
        }

        /// <summary>
        /// Changes made while the owner is not active are silently dropped.
        /// </summary>
        public void WriteChangeRight(RepositoryTransactionAction action, int classId, Right right)
        {
            if (!_owner.IsActive)
                return;

            switch (action)
            {
                case RepositoryTransactionAction.Creating:
                    {
                        // A pending delete for this class, here or in any ancestor, is cancelled
                        // and the create collapses into an update only when the value differs:
                        // delete of value 3 then create of 3 leaves nothing pending, while create
                        // of 5 records an update to 5.
                        if (RemoveConflictDeleteRight(classId, out var oldRight))
                        {
                            if (oldRight.Value != right.Value)
                                UpdateRight.ReplaceOrAdd(classId, right);
                        }
                        else
                        {
                            CreateRight.ReplaceOrAdd(classId, right);
                        }
                    }
                    break;
                case RepositoryTransactionAction.Change:
                    {
                        //если право удалялось, то значит доступ выключен и 
                        //включение должно удалить право.
                        RemoveConflictDeleteRight(classId, out var oldRight);

                        // A class still pending creation in this transaction keeps its create
                        // entry with the new value, so the insert carries the latest right.
                        if(CreateRight.Contains(classId))
                            CreateRight.ReplaceOrAdd(classId, right);//если право создавалось, то создавать с новым значением
                        else
                            UpdateRight.ReplaceOrAdd(classId, right);//иначе записать в обновление
                    }
                    break;
                case RepositoryTransactionAction.Deleting:
                    // Any pending update is discarded first; if a pending create is found and
                    // removed anywhere in the chain, the class never reaches storage and no delete
                    // is recorded.
                    RemoveConflictUpdateRight(classId);
                    if (!RemoveConflictCreateRight(classId))//если не удалось отменить создание, то записываем команду удаления
                        DeleteRight.Add(classId, right);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Looks in this transaction first and climbs to the parent only on a miss, stopping at the
        /// first level that held the entry; true if some level removed it.
        /// </summary>
        public bool RemoveConflictCreateRight(int classId)
        {
            bool res = CreateRight.Remove(classId);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultClassRight.RemoveConflictCreateRight(classId);

            return res;
        }

        public bool RemoveConflictUpdateRight(int classId)
        {
            bool res = UpdateRight.Remove(classId);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultClassRight.RemoveConflictUpdateRight(classId);

            return res;
        }

        /// <summary>
        /// On a local miss, oldRight comes from the parent's lookup instead of the local one.
        /// </summary>
        public bool RemoveConflictDeleteRight(int classId, out Right oldRight)
        {
            bool res = false;            
            if(DeleteRight.TryGetRight(classId, out oldRight))
                res = DeleteRight.Remove(classId);

            if (!res && _owner.Parent != null)
                res = _owner.Parent.DefaultClassRight.RemoveConflictDeleteRight(classId, out oldRight);
            return res;
        }
        #endregion

        #region Rollback
        /// <summary>
        /// Откат изменений.
        /// </summary>
        public void Rollback()
        {
            // Created rights are removed and deleted rights are put back with their stored value.
            RollbackCreateRight();
            RollbackDeleteRight();
            RollbackUpdateRight();
        }

        void RollbackCreateRight()
        {
            foreach (var item in CreateRight)
            {
                // Локальных полномочий нет
                Repository.RemoveDefaultClassRight(item.Key, false);
            }
        }

        void RollbackUpdateRight()
        {
            //при откате в изменениях ничего не меняется
        }

        void RollbackDeleteRight()
        {
            // Возвращаем локальные полномочия
            foreach (var item in DeleteRight)
            {
                // Restores the right value captured when the delete was recorded.
                Repository.SetDefaultClassRight(item.Key, item.Value, false);
            }
        }
        #endregion

    }
}
