using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object
{
    /// <summary>
    /// Хранит состояние объекта.
    /// </summary>
    internal struct StateStorage
    {
        /// <summary>
        /// This struct must live in a field and be used in place; a copy would share the lock but
        /// change its own flags.
        /// </summary>
        private readonly object _lock;
        private CoreObjectFlag _flag;
        /// <summary>
        /// Создает новый экземпляр.
        /// </summary>
        public StateStorage()
        {
            _lock = new object();
            _flag = new CoreObjectFlag();
            // Init leaves every state bit clear, so State reads None until SetState is called.
            _flag.Init();
        }

        /// <summary>
        /// Возвращает состояние объекта.
        /// </summary>
        public ObjectState State
        {
            get
            {
                lock (_lock)
                    return _flag.State;
            }
        }

        /// <summary>
        /// Valid means not Loading, Deleted, Disconnecting or Disconnected; Creating, Created,
        /// Current, Modified and None all count as valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                lock (_lock)
                    return !_flag.IsLoading && !_flag.IsDeleted && !_flag.IsDisconnecting &&
                       !_flag.IsDisconnected;
            }
        }

        /// <summary>
        /// Возвращает/устанавливает признак, что установка свойств не вызовет события
        /// </summary>
        public bool CancelNotifications
        {
            get { lock (_lock) return _flag.CancelNotifications; }
            set { lock (_lock) _flag.CancelNotifications = value; }
        }

        /// <summary>
        /// Возаращает true, когда объект создается.
        /// </summary>
        public bool IsCreating
        {
            get { lock (_lock) return _flag.IsCreating; }
        }
        /// <summary>
        /// Возаращает true, если объект создан.
        /// </summary>
        public bool IsCreated
        {
            get { lock (_lock) return _flag.IsCreated; }
        }

        /// <summary>
        /// Возвращает true, если объект загружается.
        /// </summary>
        public bool IsLoading
        {
            get { lock (_lock) return _flag.IsLoading; }
        }

        /// <summary>
        /// Возвращает true, если объект актуальный.
        /// </summary>
        public bool IsCurrent
        {
            get { lock (_lock) return _flag.IsCurrent; }
        }

        /// <summary>
        /// Возвращает true, если объект удаляется.
        /// </summary>
        public bool IsDeleting
        {
            get { lock (_lock) return _flag.IsDeleting; }
        }
        /// <summary>
        /// Возвращает true, если объект удален.
        /// </summary>
        public bool IsDeleted
        {
            get { lock (_lock) return _flag.IsDeleted; }
        }

        /// <summary>
        /// Возвращает true, если объект модифицирован.
        /// </summary>
        public bool IsModified
        {
            get { lock (_lock) return _flag.IsModified; }
        }

        /// <summary>
        /// Возвращает true, если объект отключается.
        /// </summary>
        public bool IsDisconnecting
        {
            get { lock (_lock) return _flag.IsDisconnecting; }
        }

        /// <summary>
        /// Возвращает true, если объект отключен.
        /// </summary>
        public bool IsDisconnected
        {
            get { lock (_lock) return _flag.IsDisconnected; }
        }

        public bool InDeletedState
        {
            get { lock (_lock) return _flag.InDeletedState; }
        }

        /// <summary>
        /// Возвращает/устанавливает признак Loaded в зависимости от типа хранилища.
        /// Для Persistent объектов полностью загруженных в базу.
        /// Для Transient-объектов - тех, кто не имеет идентификатора.
        /// </summary>
        public bool IsLoaded
        {
            get { lock(_lock) return _flag.IsLoaded; }
            set { lock(_lock) _flag.IsLoaded = value; }
        }

        /// <summary>
        /// Возвращает true, если установлен признак Transient
        /// </summary>
        public bool IsTransient
        {
            get { lock (_lock) return _flag.IsTransient; }
        }

        /// <summary>
        /// Возвращает true, если установлен признак Persistent
        /// </summary>
        public bool IsPersistent
        {
            get { lock (_lock) return _flag.IsPersistent; }
        }

        /// <summary>
        /// Возвращает true, если установлен признак Permanent
        /// </summary>
        public bool IsPermanent
        {
            get { lock(_lock) return _flag.IsPermanent; }
        }

        /// <summary>
        /// Sets the state without checking transitions, unlike TryChangeState.
        /// </summary>
        public void SetState(ObjectState state)
        {
            lock(_lock)
                _flag.SetState(state);
        }

        /// <summary>
        /// Возвращает true, если состояние объекта было изменено.
        /// </summary>
        /// <param name="state">Cостояние объекта</param>
        /// <returns>True - если удачно, false - иначе.</returns>
        public bool TryChangeState(ObjectState state)
        {
            // The check and the set happen under one lock, so no other thread can change the state
            // between them.
            lock (_lock)
            {
                if (!_flag.CanChangeState(state))
                    return false;

                _flag.SetState(state);
                return true;
            }
        }

        public CoreObjectStorageType StorageType
        {
            get { lock (_lock) return _flag.StorageType; }
            // The boolean result of SetStorageType is dropped, so a disallowed type is ignored
            // without notice.
            set { lock (_lock) SetStorageType(value); }
        }

        public bool SetStorageType(CoreObjectStorageType storageType)
        {
            // The check and the assignment take the lock separately, so another thread may change
            // the type between them.
            if(!CanChangeStorageType(storageType))
                return false;
            AssignStorageType(storageType);
            return true;
        }

        /// <summary>
        /// Assigns with no transition check; the reset before the set keeps exactly one storage bit
        /// set.
        /// </summary>
        public void AssignStorageType(CoreObjectStorageType storageType)
        {
            lock (_lock)
            {
                _flag.ResetStorageType();
                _flag.SetStorageType(storageType);
            }
        }

        public bool CanChangeStorageType(CoreObjectStorageType storageType)
        {
            lock(_lock)
                return _flag.CanChangeStorageType(storageType);
        }

        public void SetDeleting()
        {
            lock (_lock)
                _flag.IsDeleting = true;
        }

        public void ResetDeleting()
        {
            lock (_lock)
                _flag.IsDeleting = false;
        }
    }
}
