using Welletec.Polynom.Engine.Common.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Object
{
    /// <summary>
    /// Хранит состояние флагов объекта.
    /// </summary>
    internal struct CoreObjectFlag
    {
        /// <summary>
        /// All state, storage and notification bits share this one field, so every setter must
        /// touch only its own bits and leave the others as they are.
        /// </summary>
        private CoreObjectFlags _flags;

        /// <summary>
        /// Производит инициализацию объекта.
        /// </summary>
        public void Init()
        {
            ResetState();
        }

        #region State
        /// <summary>
        /// Возвращает состояние объекта.
        /// </summary>
        public ObjectState State
        {
            get
            {
                // Flags are tested in a fixed priority order, so if more than one state bit were
                // set the earliest one here wins; SetState keeps only one set.
                if (Has(CoreObjectFlags.CreatingFlag)) 
                    return ObjectState.Creating;
                if (Has(CoreObjectFlags.CreatedFlag))
                    return ObjectState.Created;
                if (Has(CoreObjectFlags.LoadingFlag))
                    return ObjectState.Loading;
                if (Has(CoreObjectFlags.CurrentFlag))
                    return ObjectState.Current;
                if (Has(CoreObjectFlags.ModifiedFlag))
                    return ObjectState.Modified;
                if (Has(CoreObjectFlags.DeletedFlag))
                    return ObjectState.Deleted;
                if (Has(CoreObjectFlags.DisconnectingFlag))
                    return ObjectState.Disconnecting;
                if (Has(CoreObjectFlags.DisconnectedFlag))
                    return ObjectState.Disconnected;
                // With no state bit set the state is None, which is what Init leaves behind.
                return ObjectState.None;
            }
        }

        /// <summary>
        /// Возаращает true, если объект создается.
        /// </summary>
        public bool IsCreating
        {
            get { return Has(CoreObjectFlags.CreatingFlag); }
        }

        /// <summary>
        /// Возаращает true, если объект создан.
        /// </summary>
        public bool IsCreated
        {
            get { return Has(CoreObjectFlags.CreatedFlag); }
        }

        /// <summary>
        /// Возаращает true, если объект загружается.
        /// </summary>
        public bool IsLoading
        {
            get { return Has(CoreObjectFlags.LoadingFlag); }
        }

        /// <summary>
        /// Возаращает true, если объект текущий.
        /// </summary>
        public bool IsCurrent
        {
            get { return Has(CoreObjectFlags.CurrentFlag); }
        }

        /// <summary>
        /// Возвращает true, если объект был модифицирован.
        /// </summary>
        public bool IsModified
        {
            get { return Has(CoreObjectFlags.ModifiedFlag); }
        }

        /// <summary>
        /// Возвращает/устанавливает флаг удаления.
        /// </summary>
        public bool IsDeleting
        {
            get { return Has(CoreObjectFlags.DeletingFlag); }
            // Deleting is not one of the states read by State, so it can be set alongside any of
            // them; SetState clears it.
            set { if (value) Set(CoreObjectFlags.DeletingFlag); else Reset(CoreObjectFlags.DeletingFlag); }
        }

        /// <summary>
        /// Возвращает true, если объект удален.
        /// </summary>
        public bool IsDeleted
        {
            get { return Has(CoreObjectFlags.DeletedFlag); }
        }

        /// <summary>
        /// Возвращает true, если объект отключается.
        /// </summary>
        public bool IsDisconnecting
        {
            get { return Has(CoreObjectFlags.DisconnectingFlag); }
        }

        /// <summary>
        /// Возвращает true, если объект отключен.
        /// </summary>
        public bool IsDisconnected
        {
            get { return Has(CoreObjectFlags.DisconnectedFlag); }
        }

        /// <summary>
        /// Возвращает/устанавливает признак Loaded в зависимости от типа хранилища.
        /// Для Persistent объектов полностью загруженных в базу.
        /// Для Transient-объектов - тех, кто не имеет идентификатора.
        /// </summary>
        public bool IsLoaded
        {
            get { return Has(CoreObjectFlags.LoadedFlag); }
            set { if (value) Set(CoreObjectFlags.LoadedFlag); else Reset(CoreObjectFlags.LoadedFlag); }
        }

        /// <summary>
        /// Возвращает true, если состояние флагов объекта позволяет устанавливать состояние объекта state.
        /// </summary>
        /// <param name="state">Cостояние</param>
        /// <returns>true - если возможно; иначе - false.</returns>
        public bool CanChangeState(ObjectState state)
        {
            // The source state is found in the same order as in State, so both always agree on
            // which state the object is in.
            if (Has(CoreObjectFlags.CreatingFlag))
                return CanChangeState(ObjectState.Creating, state);
            if (Has(CoreObjectFlags.CreatedFlag))
                return CanChangeState(ObjectState.Created, state);
            if (Has(CoreObjectFlags.LoadingFlag))
                return CanChangeState(ObjectState.Loading, state);
            if (Has(CoreObjectFlags.CurrentFlag))
                return CanChangeState(ObjectState.Current, state);
            if (Has(CoreObjectFlags.ModifiedFlag))
                return CanChangeState(ObjectState.Modified, state);
            if (Has(CoreObjectFlags.DeletedFlag))
                return CanChangeState(ObjectState.Deleted, state);
            if (Has(CoreObjectFlags.DisconnectingFlag))
                return CanChangeState(ObjectState.Disconnecting, state);
            if (Has(CoreObjectFlags.DisconnectedFlag))
                return CanChangeState(ObjectState.Disconnected, state);
            // From None every target throws ArgumentException in the private overload, so a fresh
            // object must be given a state through SetState, not through a checked change.
            return CanChangeState(ObjectState.None, state);
        }

        /// <summary>
        /// Устанавливает состояние объекта.
        /// </summary>
        /// <param name="state">Состояние объекта.</param>
        /// <exception cref="ArgumentOutOfRangeException">Недопустимый аргумент state.</exception>
        public void SetState(ObjectState state)
        {
            // The steps the manager passes through (a committed delete's Nonexistent before Deleted,
            // a failed creation's DoCreate and OnCreationFail, a rolled-back creation's ForDelete
            // and Destroyed around Deleted) have no bit of their own.
            if (state is ObjectState.Nonexistent or ObjectState.DoCreate or ObjectState.OnCreationFail
                or ObjectState.ForDelete or ObjectState.Destroyed)
                return;

            // Clearing first keeps exactly one state bit set; without it, bits would pile up and
            // State would report the highest-priority leftover.
            ResetState();

            switch (state)
            {
                case ObjectState.Creating:
                    Set(CoreObjectFlags.CreatingFlag);
                    break;
                case ObjectState.Created:
                    Set(CoreObjectFlags.CreatedFlag);
                    break;
                case ObjectState.Loading:
                    Set(CoreObjectFlags.LoadingFlag);
                    break;
                case ObjectState.Current:
                    Set(CoreObjectFlags.CurrentFlag);
                    break;
                case ObjectState.Modified:
                    Set(CoreObjectFlags.ModifiedFlag);
                    break;
                case ObjectState.Deleted:
                    Set(CoreObjectFlags.DeletedFlag);
                    break;
                case ObjectState.Disconnecting:
                    Set(CoreObjectFlags.DisconnectingFlag);
                    break;
                case ObjectState.Disconnected:
                    Set(CoreObjectFlags.DisconnectedFlag);
                    break;
                default:
                    // Passing None also throws, so the only way back to None is Init.
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }
        }

        /// <summary>
        /// Сбрасывает состояние объекта в None.
        /// </summary>
        private void ResetState()
        {
            // Deleting is cleared here too, so any state change drops the deleting mark.
            Reset(CoreObjectFlags.CreatingFlag | CoreObjectFlags.CreatedFlag |
                CoreObjectFlags.LoadingFlag | CoreObjectFlags.CurrentFlag |
                CoreObjectFlags.ModifiedFlag | CoreObjectFlags.DeletingFlag |
                CoreObjectFlags.DeletedFlag | CoreObjectFlags.DisconnectingFlag |
                CoreObjectFlags.DisconnectedFlag);
        }

        /// <summary>
        /// Возвращает признак, что можно переходить из состояния from в состояние to
        /// </summary>
        /// <param name="from">Текущее состояние.</param>
        /// <param name="to">Новое состояние.</param>
        /// <returns>true - если возможно, false - иначе</returns>
        /// <exception cref="ArgumentException">Недопустимый аргумент from.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Недопустимый аргумент from.</exception>
        /// <remarks>
        ///  Creating -> Created
        ///  Creating -> Loading
        ///  Created -> Current
        ///  Created -> Deleted
        ///  Loading -> Current
        ///  Current -> Modified
        ///  Current -> Deleted
        ///  Modified -> Current
        ///  Modified -> Deleted
        ///  Deleted -> Created
        ///  Deleted -> Current
        ///  Deleted -> Disconnecting
        ///  Disconnecting -> Disconnected
        /// </remarks>
        private static bool CanChangeState(ObjectState from, ObjectState to)
        {
            // A target not in the table, including the same state again, gives false rather than
            // an error.
            switch (from)
            {
                case ObjectState.None:
                    throw new ArgumentException(nameof(from));
                case ObjectState.Creating:
                    if (to == ObjectState.Created || to == ObjectState.Loading)
                        return true;
                    break;
                case ObjectState.Created:
                    if (to == ObjectState.Current || to == ObjectState.Deleted)
                        return true;
                    break;
                case ObjectState.Loading:
                    if (to == ObjectState.Current)
                        return true;
                    break;
                case ObjectState.Current:
                    if (to == ObjectState.Modified || to == ObjectState.Deleted)
                        return true;
                    break;
                case ObjectState.Modified:
                    if (to == ObjectState.Current || to == ObjectState.Deleted)
                        return true;
                    break;
                case ObjectState.Deleted:
                    if (to == ObjectState.Created || to == ObjectState.Current || to == ObjectState.Disconnecting)
                        return true;
                    break;
                case ObjectState.Disconnecting:
                    if (to == ObjectState.Disconnected)
                        return true;
                    break;
                // Disconnected is final: no change out of it is allowed.
                case ObjectState.Disconnected:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(from), from, null);
            }
            return false;
        }
        #endregion

        #region StorageType

        /// <summary>
        /// Возвращает тип хранилища.
        /// </summary>
        public CoreObjectStorageType StorageType
        {
            get
            {
                if (Has(CoreObjectFlags.PersistentFlag))
                    return CoreObjectStorageType.Persistent;
                if (Has(CoreObjectFlags.TransientFlag))
                    return CoreObjectStorageType.Transient;
                // With no storage bit set the type reads as Persistent, yet CanChangeStorageType
                // returns false in that case, so an object with no storage bit cannot change type
                // until one is assigned.
                return Has(CoreObjectFlags.PermanentFlag) ? CoreObjectStorageType.Permanent : CoreObjectStorageType.Persistent;
            }
        }

        /// <summary>
        /// Возвращает true, если тип хранилища Persistent.
        /// </summary>
        public bool IsPersistent
        {
            get { return Has(CoreObjectFlags.PersistentFlag); }
            set 
            {
                // Setting false does nothing; a storage bit is removed only by setting another
                // type or by ResetStorageType.
                if (value)
                {
                    ResetStorageType();
                    Set(CoreObjectFlags.PersistentFlag);
                }
            }
        }

        /// <summary>
        /// Возвращает true, если тип хранилища Transient.
        /// </summary>
        public bool IsTransient
        {
            get { return Has(CoreObjectFlags.TransientFlag); }
            set
            {
                if (value)
                {
                    ResetStorageType();
                    Set(CoreObjectFlags.TransientFlag);
                }
            }
        }

        /// <summary>
        /// Возвращает true, если тип хранилища Permanent.
        /// </summary>
        public bool IsPermanent
        {
            get { return Has(CoreObjectFlags.PermanentFlag); }
            set 
            { 
                if (value)
                {
                    ResetStorageType();
                    Set(CoreObjectFlags.PermanentFlag);
                }
            }
        }

        /// <summary>
        /// Возвращает признак, что возможно изменить тип хранилища объекта на type.
        /// </summary>
        /// <param name="type">Тип хранилища.</param>
        /// <returns>True - если возможно, false - иначе.</returns>
        public bool CanChangeStorageType(CoreObjectStorageType type)
        {
            if (Has(CoreObjectFlags.PersistentFlag))
                return CanChangeStorageType(CoreObjectStorageType.Persistent, type);
            if (Has(CoreObjectFlags.TransientFlag))
                return CanChangeStorageType(CoreObjectStorageType.Transient, type);
            // No storage bit set means no change is allowed, even though StorageType reports
            // Persistent.
            return Has(CoreObjectFlags.PermanentFlag) && CanChangeStorageType(CoreObjectStorageType.Permanent, type);
        }

        /// <summary>
        /// Устанавливает тип хранилища объекта.
        /// </summary>
        /// <param name="type">Тип хранилища.</param>
        public void SetStorageType(CoreObjectStorageType type)
        {
            // This only adds a bit and does not clear the others, so callers must call
            // ResetStorageType first, as AssignStorageType does, or two storage bits end up set.
            switch (type)
            {
                case CoreObjectStorageType.Persistent:
                    Set(CoreObjectFlags.PersistentFlag);
                    break;
                case CoreObjectStorageType.Transient:
                    Set(CoreObjectFlags.TransientFlag);
                    break;
                case CoreObjectStorageType.Permanent:
                    Set(CoreObjectFlags.PermanentFlag);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Сбрасывает флаги типа хранилища.
        /// </summary>
        public void ResetStorageType()
        {
            Reset(CoreObjectFlags.PersistentFlag | CoreObjectFlags.TransientFlag | CoreObjectFlags.PermanentFlag);
        }

        /// <summary>
        /// Возвращает признак, что можно переходить из типа хранилища from в тип хранилища to.
        /// </summary>
        /// <param name="from">Текущий тип хандилища.</param>
        /// <param name="to">Новый тип хандилища.</param>
        /// <returns>True - если возможно, false - иначе.</returns>
        private static bool CanChangeStorageType(CoreObjectStorageType from, CoreObjectStorageType to)
        {
            // Transient and Permanent can only go back to Persistent, so a move between them has
            // to pass through Persistent.
            switch (from)
            {
                case CoreObjectStorageType.Persistent:
                    if (to == CoreObjectStorageType.Transient || to == CoreObjectStorageType.Permanent)
                        return true;
                    break;
                case CoreObjectStorageType.Transient:
                    if (to == CoreObjectStorageType.Persistent)
                        return true;
                    break;
                case CoreObjectStorageType.Permanent:
                    if (to == CoreObjectStorageType.Persistent)
                        return true;
                    break;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Возвращает/устанавливает признак, что установка значений не вызывает событий.
        /// </summary>
        public bool CancelNotifications
        {
            get { return Has(CoreObjectFlags.CancelNotificationsFlag); }
            set { if (value) Set(CoreObjectFlags.CancelNotificationsFlag); else Reset(CoreObjectFlags.CancelNotificationsFlag); }
        }

        /// <summary>
        /// Cached so callers read one value instead of three flags; it is recomputed on every Set
        /// and Reset.
        /// </summary>
        public bool InDeletedState { get; private set; }

        private void CalculateDerivedFlags()
        {
            // True for Deleted, Disconnecting or Disconnected, but not for Deleting.
            InDeletedState = IsDeleted || IsDisconnecting || IsDisconnected;
        }

        private bool Has(CoreObjectFlags flags)
        {
            // True only when every bit in flags is set, so passing a combined mask asks for all of
            // them, not any.
            return (_flags & flags) == flags;
        }

        private void Set(CoreObjectFlags flags)
        {
            _flags |= flags;
            CalculateDerivedFlags();
        }

        private void Reset(CoreObjectFlags flags)
        {
            // The flags are handled as a 16-bit short here, so any flag above that width would be
            // lost by this mask.
            _flags = (CoreObjectFlags)(((short)_flags) & ~((short)flags));
            CalculateDerivedFlags();
        }
    }
}
