using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;

using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.AccessControl.Transactions
{
    /// <summary>
    /// Права на объекты.
    /// </summary>
    internal class RightTransaction
    {
        /// <summary>
        /// Права созданные.
        /// </summary>
        public RightCollection CreateRight { get; } = new RightCollection();

        /// <summary>
        /// Права обновленные.
        /// </summary>
        public RightCollection UpdateRight { get; } = new RightCollection();

        /// <summary>
        /// Права удаленные.
        /// </summary>
        public RightCollection DeleteRight { get; } = new RightCollection();

        /// <summary>
        /// Транзакция прав доступа.
        /// </summary>
        /// <param name="owner">Транзакция-владелец.</param>
        public RightTransaction(AccessControlTransaction owner)
        {
            // The owner supplies the manager, the repository and the parent chain used to push
            // removals up through nested transactions.
            _owner = owner;
        }

        /// <summary>
        /// Менеджер контроля доступа.
        /// </summary>
        public AccessControlTransactionManager Manager => _owner.Manager;

        /// <summary>
        /// Репозиторий контроля доступа.
        /// </summary>
        private AccessControlRepository Repository => Manager.Repository;

        /// <summary>
        /// Сохранение транзакции.
        /// </summary>
        /// <param name="scope">Транзакция хранилища.</param>
        /// <param name="deletedObjects">Удаленные объекты.</param>
        public void Save(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
        {
            // Rights on objects that are themselves being deleted are removed in bulk first, so
            // they are also dropped from DeleteRight below to avoid deleting the same rows twice.
            if (deletedObjects != null && deletedObjects.Count > 0)
            {
                Repository.DeleteRight(scope, deletedObjects);

                foreach (CoreObjectIdentifier item in deletedObjects)
                {
                    // Removal goes by object type and id across every subject, because a deleted
                    // object loses its rights for all subjects at once.
                    foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>> keyValuePair in DeleteRight)
                    {
                        if (keyValuePair.Value.TryGetValue(item.TypeId, out Dictionary<int, Right> oldRights))
                        {
                            oldRights.Remove(item.ObjectId);
                        }
                    }
                }
            }

            // Deletes run before inserts so that a right deleted and created again within one save
            // does not collide with the row it replaces.
            if (DeleteRight.Count > 0)
            {
                Repository.DeleteRights(scope, DeleteRight);
            }

            if (CreateRight.Count > 0)
            {
                Repository.InsertRight(scope, CreateRight);
            }

            if (UpdateRight.Count > 0)
            {
                Repository.UpdateRight(scope, UpdateRight);
            }
        }

        /// <summary>
        /// Проверка конфликтов с коллекциями транзакции.
        /// </summary>
        /// <param name="local">Коллекция локальных созданнных изменений.</param>
        /// <param name="remote">Поступающая коллекция изменений.</param>
        public bool CheckConflict(
            Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> local,
            Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> remote)
        {
            // Only entries present in both collections for the same subject, object type and
            // object id can conflict; anything else is skipped.
            foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, RightChangeData>>> subItem in remote)
            {
                CoreObjectIdentifier subjectId = subItem.Key;
                if (local.TryGetValue(subjectId, out Dictionary<short, Dictionary<int, RightChangeData>> toObjectType))
                {
                    foreach (KeyValuePair<short, Dictionary<int, RightChangeData>> toObject in subItem.Value)
                    {
                        short objectTypeId = toObject.Key;
                        if (toObjectType.TryGetValue(objectTypeId, out Dictionary<int, RightChangeData> toObjectValues))
                        {
                            foreach (KeyValuePair<int, RightChangeData> data in toObject.Value)
                            {
                                int objectId = data.Key;
                                if (toObjectValues.TryGetValue(objectId, out RightChangeData localChange))
                                {
                                    CoreObjectIdentifier objectIdentifier = CoreObjectIdentifier.Create(objectTypeId, objectId);
                                    RightChangeData right = data.Value;

                                    // Конфликт - если созданы одинаковые права на уровнях
                                    // Err: уже существует право и нужно добавить такое-же право (perm:1 -> class(4).Create)
                                    if (localChange.Type == RightChangeType.Create)
                                    {
                                        if (right.Type == RightChangeType.Create)
                                        {
                                            // Creating the same value on both sides is not a
                                            // conflict: the local create is dropped and the
                                            // incoming one is kept, so the right is not inserted
                                            // twice.
                                            if (right.Right.Value == localChange.Right.Value)
                                            {
                                                RemoveConflictCreateRight(subjectId, objectIdentifier);
                                                continue;
                                            }
                                            return true;
                                        }

                                        // A local create meeting an incoming delete of the same
                                        // right cannot be reconciled, so it is reported as a
                                        // conflict.
                                        if (right.Type == RightChangeType.Delete)
                                        {
                                            return true;
                                        }
                                    }
                                    // Конфликт - правка права, которое было удалено
                                    // Err: нужно добавить, но есть удаленное право (perm:1 -> class(4).Delete)
                                    else if (localChange.Type == RightChangeType.Update && right.Type == RightChangeType.Delete)
                                    {
                                        // Here an update is only checked against an incoming
                                        // delete; any other pair of change types falls through and
                                        // is not a conflict.
                                        if (right.Right.Value == localChange.Right.Value)
                                        {
                                            RemoveConflictUpdateRight(subjectId, objectIdentifier);
                                            continue;
                                        }
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returning true stops at the first conflict, so local entries after it keep their
            // duplicates and are not cleaned up.
            return false;
        }

        /// <summary>
        /// Проверка, что транзакция имеет какие-либо изменения.
        /// </summary>
        /// <returns> Истина, если имеются какие-либо изменения в данных транзакции. </returns>
        public bool CheckChange() => CreateRight.Count > 0 ||
            UpdateRight.Count > 0 ||
            DeleteRight.Count > 0;

        /// <summary>
        /// Отвязать субьекта от транзакции.
        /// </summary>
        /// <param name="subjectId">Идентификатор субьекта.</param>
        public void Remove(CoreObjectIdentifier subjectId)
        {
            // DeleteRight is left alone, so pending deletes for this subject are still saved.
            CreateRight.Remove(subjectId);
            UpdateRight.Remove(subjectId);
        }

        /// <summary>
        /// Очистка транзакций празв доступа.
        /// </summary>
        public void Clear()
        {
            CreateRight.Clear();
            UpdateRight.Clear();
            DeleteRight.Clear();
        }

        /// <summary>
        /// Объединение транзакций празв доступа.
        /// </summary>
        /// <param name="data">Объединяемая транзакция.</param>
        public void Merge(RightTransaction data)
        {
            // Merging folds a child transaction into this one; conflicts between the three
            // collections are not resolved at this point.
            CreateRight.Merge(data.CreateRight);
            UpdateRight.Merge(data.UpdateRight);
            DeleteRight.Merge(data.DeleteRight);
        }

        /// <summary>
        /// Запись изменений в транзакцию.
        /// </summary>
        /// <param name="action">Тип изменения.</param>
        /// <param name="subjectId">Идентификатор субъекта права.</param>
        /// <param name="objectId">Идентификатор объекта.</param>
        /// <param name="right">Право.</param>
        public void WriteChangeRight(RepositoryTransactionAction action, CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Right right)
        {
            // Changes made while the owner is inactive are not recorded, so they are neither saved
            // nor rolled back.
            if (_owner.IsActive == false)
            {
                return;
            }

            switch (action)
            {
                case RepositoryTransactionAction.Creating:
                    {
                        // Inserting a right that this transaction or a parent had deleted cancels
                        // that delete, and the row still exists, so it is recorded as an update.
                        if (RemoveConflictDeleteRight(subjectId, objectId, out _))
                        {
                            UpdateRight.ReplaceOrAdd(subjectId, objectId, right);
                        }
                        else
                        {
                            CreateRight.ReplaceOrAdd(subjectId, objectId, right);
                        }
                        break;
                    }
                case RepositoryTransactionAction.Change:
                    {
                        // An update also cancels a pending delete; if the right was created in
                        // this transaction it stays a create with the new value, so one insert is
                        // enough.
                        RemoveConflictDeleteRight(subjectId, objectId, out _);
                        if (CreateRight.Contains(subjectId, objectId))
                        {
                            CreateRight.ReplaceOrAdd(subjectId, objectId, right);
                        }
                        else
                        {
                            UpdateRight.ReplaceOrAdd(subjectId, objectId, right);
                        }
                        break;
                    }
                case RepositoryTransactionAction.Deleting:
                    {
                        RemoveConflictUpdateRight(subjectId, objectId);
                        // Deleting a right that was created and never saved just cancels the
                        // create; only rights that already exist in storage are queued for
                        // deletion.
                        if (!RemoveConflictCreateRight(subjectId, objectId))
                        {
                            DeleteRight.Add(subjectId, objectId, right);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Отменить изменения созданного права.
        /// </summary>
        /// <param name="subjectId"> Идентификатор субьекта права. </param>
        /// <param name="objectId"> Идентификатор объекта права. </param>
        /// <returns> True - изменения отменены, иначе - False. </returns>
        public bool RemoveConflictCreateRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
        {
            bool removed = CreateRight.Remove(subjectId, objectId);
            if (removed == false)
            {
                // If this level has nothing to remove, the parent chain is searched, and the
                // return value reports a hit anywhere up the chain.
                AccessControlTransaction parent = _owner.Parent;
                if (parent == null)
                {
                    return removed;
                }
                removed = parent.Right.RemoveConflictCreateRight(subjectId, objectId);
            }
            return removed;
        }

        /// <summary>
        /// Отменить изменения обновленного права.
        /// </summary>
        /// <param name="subjectId"> Идентификатор субьекта права. </param>
        /// <param name="objectId"> Идентификатор объекта права. </param>
        /// <returns> True - изменения отменены, иначе - False. </returns>
        public bool RemoveConflictUpdateRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
        {
            bool removed = UpdateRight.Remove(subjectId, objectId);
            if (removed == false)
            {
                AccessControlTransaction parent = _owner.Parent;
                if (parent == null)
                {
                    return removed;
                }
                parent.Right.RemoveConflictUpdateRight(subjectId, objectId);
            }
            return removed;
        }

        /// <summary>
        /// Отменить изменения удалённого права.
        /// </summary>
        /// <param name="subjectId"> Идентификатор субьекта права. </param>
        /// <param name="objectId"> Идентификатор объекта права. </param>
        /// <param name="oldRight"> Старое право. </param>
        /// <returns> True - изменения отменены, иначе - False. </returns>
        public bool RemoveConflictDeleteRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, out Right oldRight)
        {
            bool removed = false;
            if (DeleteRight.TryGetRight(subjectId, objectId, out oldRight))
            {
                DeleteRight.Remove(subjectId, objectId);
                removed = true;
            }
            if (removed == false)
            {
                // Unlike create and update, the delete search reports a hit anywhere up the chain
                // and returns the old right found there.
                removed = _owner.Parent != null && _owner.Parent.Right.RemoveConflictDeleteRight(subjectId, objectId, out oldRight);
            }

            return removed;
        }

        /// <summary>
        /// Откат изменений.
        /// </summary>
        public void Rollback()
        {
            // Rollback works only on the repository cache: created rights are removed and deleted
            // ones are put back. Updates are not undone.
            RollbackCreateRight();
            RollbackDeleteRight();
            RollbackUpdateRight();
        }

        /// <summary>
        /// Откат созданных прав.
        /// </summary>
        private void RollbackCreateRight()
        {
            foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>> subItem in CreateRight)
            {
                foreach (KeyValuePair<short, Dictionary<int, Right>> toObject in subItem.Value)
                {
                    foreach (KeyValuePair<int, Right> data in toObject.Value)
                    {
                        // A right created here did not exist before, so removing it restores the
                        // earlier state.
                        Repository.RemoveRight(subItem.Key, CoreObjectIdentifier.Create(toObject.Key, data.Key));
                    }
                }
            }
        }

        /// <summary>
        /// Откат обновленных прав.
        /// </summary>
        private void RollbackUpdateRight()
        {
            // В текущей реализации обновления можно только вставлять или удалять.
        }

        /// <summary>
        /// Откат удаленных прав.
        /// </summary>
        private void RollbackDeleteRight()
        {
            foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>> subItem in DeleteRight)
            {
                foreach (KeyValuePair<short, Dictionary<int, Right>> toObject in subItem.Value)
                {
                    foreach (KeyValuePair<int, Right> data in toObject.Value)
                    {
                        // The stored value is the right as it was before deletion, so setting it
                        // back restores the cached value.
                        Repository.SetRight(subItem.Key, CoreObjectIdentifier.Create(toObject.Key, data.Key), data.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Транзакция-владелец.
        /// </summary>
        private readonly AccessControlTransaction _owner;
    }
}
