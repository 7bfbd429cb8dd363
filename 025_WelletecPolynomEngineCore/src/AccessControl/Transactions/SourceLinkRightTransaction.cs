/*
 * Tracks the source-link rights that an access control transaction has created, updated or deleted
 * but not yet saved, in three collections nested as subject, object type, link tag (Guid), object
 * id and right. WriteChangeRight records each change and cancels an opposite pending entry for the
 * same key, first at this level and then up the chain of parent transactions through
 * _owner.Parent.SourceLinkRight. Save writes the pending changes to storage through the owner's
 * repository, and Rollback undoes pending creations and deletions through the same repository.
 * CheckConflict matches incoming change sets against local ones, Merge folds another transaction's
 * entries in, and Clear empties all three collections.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.Interfaces;

using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.AccessControl.Transactions
{
    /// <summary>
    /// Права на источники связей.
    /// </summary>
    internal class SourceLinkRightTransaction
    {
        /// <summary>
        /// Права созданные.
        /// </summary>
        public SourceLinkRightCollection CreateRight { get; } = new SourceLinkRightCollection();

        /// <summary>
        /// Права обновленные.
        /// </summary>
        public SourceLinkRightCollection UpdateRight { get; } = new SourceLinkRightCollection();

        /// <summary>
        /// Права удаленные.
        /// </summary>
        public SourceLinkRightCollection DeleteRight { get; } = new SourceLinkRightCollection();

        /// <summary>
        /// Транзакция прав доступа.
        /// </summary>
        /// <param name="owner">Транзакция-владелец.</param>
        public SourceLinkRightTransaction(AccessControlTransaction owner)
        {
            // The owner supplies everything outside the three collections: IsActive gates
            // recording, Parent links the chain searched by the RemoveConflict methods, and
            // Manager leads to the repository.
            _owner = owner;
        }

        /// <summary>
        /// Репозиторий контроля доступа.
        /// </summary>
        public AccessControlRepository Repository => _owner.Manager.Repository;

        /// <summary>
        /// Сохранение транзакции.
        /// </summary>
        /// <param name="scope">Транзакция хранилища.</param>
        /// <param name="deletedObjects">Удаленные объекты.</param>
        public void Save(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
        {
            // A null or empty list skips this block entirely.
            if (deletedObjects != null && deletedObjects.Count > 0)
            {
                // All source-link rights of the deleted objects are removed in one call first,
                // before the pending deletes are written.
                Repository.DeleteSourceLinkRights(scope, deletedObjects);

                // Pending deletes are then pruned on the object side only: for every subject and
                // every tag, entries whose object type and object id match a deleted object are
                // dropped, so the bulk delete below no longer carries them.
                foreach (CoreObjectIdentifier item in deletedObjects)
                {
                    foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>> keyValuePair in DeleteRight)
                    {
                        if (keyValuePair.Value.TryGetValue(item.TypeId, out Dictionary<Guid, Dictionary<int, Right>> classLinkTag))
                        {
                            foreach (KeyValuePair<Guid, Dictionary<int, Right>> tag in classLinkTag)
                            {
                                tag.Value.Remove(item.ObjectId);
                            }
                        }
                    }
                }
            }

            // Deletes, creations and updates are written in that order within the same scope, and
            // each call is skipped when its collection is empty.
            if (DeleteRight.Count > 0)
            {
                Repository.DeleteSourceLinkRight(scope, DeleteRight);
            }

            if (CreateRight.Count > 0)
            {
                Repository.InsertSourceLinkRight(scope, CreateRight);
            }

            if (UpdateRight.Count > 0)
            {
                Repository.UpdateSourceLinkRight(scope, UpdateRight);
            }
        }

        /// <summary>
        /// Проверка конфликтов с коллекциями транзакции.
        /// </summary>
        /// <param name="local">Коллекция локальных созданнных изменений.</param>
        /// <param name="remote">Поступающая коллекция изменений.</param>
        public bool CheckConflict(
            Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>> local,
            Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>> remote)
        {
            // Only keys found in both sets are compared, level by level: subject, then object
            // type, then tag, then object id; a key present on one side only never counts as a
            // conflict.
            foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>>> subItem in remote)
            {
                CoreObjectIdentifier subjectId = subItem.Key;
                if (local.TryGetValue(subjectId, out Dictionary<short, Dictionary<Guid, Dictionary<int, RightChangeData>>> toObjectType))
                {
                    foreach (KeyValuePair<short, Dictionary<Guid, Dictionary<int, RightChangeData>>> toObject in subItem.Value)
                    {
                        short objectTypeId = toObject.Key;
                        if (toObjectType.TryGetValue(objectTypeId, out Dictionary<Guid, Dictionary<int, RightChangeData>> classLinkTag))
                        {
                            foreach (KeyValuePair<Guid, Dictionary<int, RightChangeData>> tag in toObject.Value)
                            {
                                Guid tagId = tag.Key;
                                if (classLinkTag.TryGetValue(tagId, out Dictionary<int, RightChangeData> toObjectValues))
                                {
                                    foreach (KeyValuePair<int, RightChangeData> data in tag.Value)
                                    {
                                        int objectId = data.Key;
                                        if (toObjectValues.TryGetValue(objectId, out RightChangeData localChange))
                                        {
                                            CoreObjectIdentifier objectIdentifier = CoreObjectIdentifier.Create(objectTypeId, objectId);
                                            RightChangeData change = data.Value;

                                            // Конфликт - если созданы одинаковые права на уровнях
                                            // Err: уже существует право и нужно добавить такое-же право (perm:1 -> class(4).Create)
                                            if (localChange.Type == RightChangeType.Create)
                                            {
                                                // A local create meets a remote create. If the right
                                                // values match, the duplicate pending create is
                                                // dropped here or in a parent and checking goes on;
                                                // for example, local 4 and remote 4 are not a
                                                // conflict, while local 4 and remote 5 return true
                                                // at once.
                                                if (change.Type == RightChangeType.Create)
                                                {
                                                    if (change.Right.Value == localChange.Right.Value)
                                                    {
                                                        RemoveConflictCreateRight(subjectId, objectIdentifier, tagId);
                                                        continue;
                                                    }
                                                    return true;
                                                }

                                                // A local create against a remote delete of the same
                                                // key is always a conflict; a remote update against
                                                // a local create falls through without any effect.
                                                if (change.Type == RightChangeType.Delete)
                                                {
                                                    return true;
                                                }
                                            }
                                            // Конфликт - правка права, которое было удалено
                                            // Err: нужно добавить, но есть удаленное право (perm:1 -> class(4).Delete)
                                            else if (localChange.Type == RightChangeType.Update || localChange.Type == RightChangeType.Delete)
                                            {
                                                // For a local update or delete, differing right
                                                // values are a conflict whatever the remote type is.
                                                if (change.Right.Value == localChange.Right.Value)
                                                {
                                                    // With equal values, a pending delete is cancelled
                                                    // only when the remote change is also a delete; a
                                                    // pending update is cancelled for any remote type.
                                                    if (localChange.Type == RightChangeType.Delete)
                                                    {
                                                        if (change.Type == RightChangeType.Delete)
                                                        {
                                                            RemoveConflictDeleteRight(subjectId, objectIdentifier, tagId, out _);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        RemoveConflictUpdateRight(subjectId, objectIdentifier, tagId);
                                                    }
                                                }
                                                else
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // No conflicting pair was found, though matching duplicates may have been removed from
            // the pending collections along the way.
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
            // Only pending creations and updates of the subject are dropped; its pending deletes
            // stay and are still written by Save.
            CreateRight.Remove(subjectId);
            UpdateRight.Remove(subjectId);
        }

        /// <summary>
        /// Очистка транзакцци прав доступа.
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
        public void Merge(SourceLinkRightTransaction data)
        {
            // Each collection of the other transaction is merged into the matching collection
            // here, so creations, updates and deletes stay separate.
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
        /// <param name="tag">Тег источника связи.</param>
        /// <param name="right">Право.</param>
        public void WriteChangeRight(RepositoryTransactionAction action, CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, Right right)
        {
            // While the owning transaction is inactive, changes are not recorded at all, so Save
            // and Rollback will not see them.
            if (_owner.IsActive == false)
            {
                return;
            }

            switch (action)
            {
                case RepositoryTransactionAction.Creating:
                    {
                        // Creating over a pending delete of the same key cancels that delete,
                        // found here or in a parent. If the old value differs, the result is
                        // stored as an update; if it is equal, the two changes cancel out and
                        // nothing is kept. For example, deleting value 4 and then creating value 4
                        // leaves nothing, while creating value 6 records an update to 6.
                        if (RemoveConflictDeleteRight(subjectId, objectId, tag, out Right oldRight))
                        {
                            if (oldRight.Value != right.Value)
                            {
                                UpdateRight.ReplaceOrAdd(subjectId, objectId, tag, right);
                            }
                        }
                        else
                        {
                            CreateRight.ReplaceOrAdd(subjectId, objectId, tag, right);
                        }
                        break;
                    }
                case RepositoryTransactionAction.Change:
                    {
                        // Any pending delete of the key is cancelled first, so a changed right is
                        // never both deleted and updated.
                        RemoveConflictDeleteRight(subjectId, objectId, tag, out _);
                        // Contains looks only at this level. A right created in this same
                        // transaction keeps its pending insert with the new value; otherwise the
                        // change becomes an update, even when the create is pending in a parent.
                        if (CreateRight.Contains(subjectId, objectId, tag))
                        {
                            CreateRight.ReplaceOrAdd(subjectId, objectId, tag, right);
                        }
                        else
                        {
                            UpdateRight.ReplaceOrAdd(subjectId, objectId, tag, right);
                        }
                        break;
                    }
                case RepositoryTransactionAction.Deleting:
                    {
                        // A pending update for the key is dropped, searching up the parent chain
                        // when needed.
                        RemoveConflictUpdateRight(subjectId, objectId, tag);
                        // If the right was created earlier in this transaction or a parent and not
                        // yet saved, removing that create is enough; only a right that was not
                        // newly created is recorded as a delete, along with its value for
                        // Rollback.
                        if (!RemoveConflictCreateRight(subjectId, objectId, tag))
                        {
                            DeleteRight.Add(subjectId, objectId, tag, right);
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
        /// <param name="tag"> Тег источника связи. </param>
        /// <returns> True - изменения отменены, иначе - False. </returns>
        public bool RemoveConflictCreateRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag)
        {
            // The search stops at the first level that held the entry, so only that one entry is
            // removed; the result is true if a hit occurred anywhere up the chain.
            bool removed = CreateRight.Remove(subjectId, objectId, tag);
            if (removed == false)
            {
                removed = _owner.Parent != null && _owner.Parent.SourceLinkRight.RemoveConflictCreateRight(subjectId, objectId, tag);
            }
            return removed;
        }

        /// <summary>
        /// Отменить изменения обновленного права.
        /// </summary>
        /// <param name="subjectId"> Идентификатор субьекта права. </param>
        /// <param name="objectId"> Идентификатор объекта права. </param>
        /// <param name="tag"> Тег источника связи. </param>
        /// <returns> True - изменения отменены, иначе - False. </returns>
        public bool RemoveConflictUpdateRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag)
        {
            // Works the same way as the create search: first this level, then the parents,
            // stopping at the first removal.
            bool removed = UpdateRight.Remove(subjectId, objectId, tag);
            if (removed == false)
            {
                removed = _owner.Parent != null && _owner.Parent.SourceLinkRight.RemoveConflictUpdateRight(subjectId, objectId, tag);
            }
            return removed;
        }

        /// <summary>
        /// Отменить изменения удалённого права.
        /// </summary>
        /// <param name="subjectId"> Идентификатор субьекта права. </param>
        /// <param name="objectId"> Идентификатор объекта права. </param>
        /// <param name="tag"> Тег источника связи. </param>
        /// <param name="oldRight"> Старое право. </param>
        /// <returns> True - изменения отменены, иначе - False. </returns>
        public bool RemoveConflictDeleteRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, out Right oldRight)
        {
            bool removed = false;
            // TryGetRight fills oldRight with the pending deleted value, which WriteChangeRight
            // compares against the new right when turning a delete followed by a create into an
            // update.
            if (DeleteRight.TryGetRight(subjectId, objectId, tag, out oldRight))
            {
                removed = DeleteRight.Remove(subjectId, objectId, tag);
            }
            if (removed == false)
            {
                // When this level has no entry, the parent search overwrites oldRight.
                // WriteChangeRight reads oldRight only when this method returns true.
                removed = _owner.Parent != null && _owner.Parent.SourceLinkRight.RemoveConflictDeleteRight(subjectId, objectId, tag, out oldRight);
            }

            return removed;
        }

        /// <summary>
        /// Откат изменений.
        /// </summary>
        public void Rollback()
        {
            // Rights created in this transaction are removed first, then deleted rights are
            // restored through the repository.
            RollbackCreateRight();
            RollbackDeleteRight();
            RollbackUpdateRight();
        }

        /// <summary>
        /// Откат созданных прав.
        /// </summary>
        private void RollbackCreateRight()
        {
            foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>> subItem in CreateRight)
            {
                foreach (KeyValuePair<short, Dictionary<Guid, Dictionary<int, Right>>> toObjectType in subItem.Value)
                {
                    foreach (KeyValuePair<Guid, Dictionary<int, Right>> classTag in toObjectType.Value)
                    {
                        foreach (KeyValuePair<int, Right> item in classTag.Value)
                        {
                            // Each pending create's key is rebuilt into an object identifier from
                            // the type key and object id, and that right is removed under its
                            // subject and tag.
                            Repository.RemoveSourceLinkRight(subItem.Key, CoreObjectIdentifier.Create(toObjectType.Key, item.Key), classTag.Key);
                        }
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
            foreach (KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>> subItem in DeleteRight)
            {
                foreach (KeyValuePair<short, Dictionary<Guid, Dictionary<int, Right>>> toObjectType in subItem.Value)
                {
                    foreach (KeyValuePair<Guid, Dictionary<int, Right>> classTag in toObjectType.Value)
                    {
                        foreach (KeyValuePair<int, Right> item in classTag.Value)
                        {
                            // Each deleted right is set back under its subject, object and tag,
                            // using the value stored when the delete was recorded.
                            Repository.SetSourceLinkRight(subItem.Key, CoreObjectIdentifier.Create(toObjectType.Key, item.Key), classTag.Key, item.Value);
                        }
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
