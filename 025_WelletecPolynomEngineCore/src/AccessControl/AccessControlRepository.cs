using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Repositories;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welletec.Polynom.Engine.Core.AccessControl
{
    internal sealed class AccessControlRepository : Repository, IAccessControlRepository
    {
        /// <summary>
        /// One lock object guards both the subject list and the write lock taken by EnterWriteLock.
        /// A thread holding the write lock therefore also blocks AddSubject, ClearSubjects and
        /// every read of Subjects by other threads. Monitor is re-entrant, so the same thread can
        /// still read Subjects while it holds the write lock.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// This is the set of subjects whose rights are combined by the CalculateRight overloads.
        /// It is only read or changed under _locker.
        /// </summary>
        private readonly SubjectCollection
            _subjects = new SubjectCollection();
        /// <summary>
        /// The repositories are built in dependency order. Each one that is handed another
        /// repository is created after it. DefaultClassRight comes before DefaultRight, and
        /// DefaultClassMemberRight before DefaultMemberRight. Right, DefaultRight and
        /// DefaultClassRight all come before UnionRight. Reordering these lines would pass null
        /// into a constructor.
        /// </summary>
        public AccessControlRepository(IDriver driver, IAccessControlManager accessControlManager, ISubscriptionsManager subscriptionsManager)
        {
            // The transaction manager must be assigned before any repository is created, because
            // the lines below pass TransactionManager into their constructors.
            base.TransactionManager = new AccessControlTransactionManager(this);

            // DefaultRightRepository receives this instance on the next line, so it has to exist
            // first.
            DefaultClassRight = new DefaultClassRightRepository(TransactionManager, driver, this);
            DefaultRight = new DefaultRightRepository(DefaultClassRight, TransactionManager, driver, this);
            Right = new RightRepository(TransactionManager, driver, this);
            SourceLinkRight = new SourceLinkRightRepository(TransactionManager, driver, this);
            // UnionRight combines explicit, object-default and class-default rights, so it is
            // built last from the three repositories that hold them.
            UnionRight = new UnionRightRepository(Right, DefaultRight, DefaultClassRight, TransactionManager, driver, this);

            // Unlike its siblings, this repository is not given the transaction manager.
            DefaultClassMemberRight = new DefaultClassMemberRightRepository(this, driver);
            // DefaultMemberRight depends on DefaultClassMemberRight, created on the previous line.
            DefaultMemberRight = new DefaultMemberRightRepository(DefaultClassMemberRight, TransactionManager, driver, this);
            MemberRight = new MemberRightRepository(TransactionManager, driver, this);
            AccessControlManager = accessControlManager;
            SubscriptionsManager = subscriptionsManager;
        }
        /// <summary>
        /// Менеджер транзакций AccessControl
        /// </summary>
        public new AccessControlTransactionManager TransactionManager => (AccessControlTransactionManager)base.TransactionManager;

        #region Right

        // Репозирорий Прав
        private RightRepository Right { get; }

        // Репозирорий права по умолчанию
        private DefaultRightRepository DefaultRight { get; }

        // Репозирорий права по умолчанию для входящего класса
        private DefaultClassRightRepository DefaultClassRight { get; }

        // Репозирорий Прав на члена
        private MemberRightRepository MemberRight { get; }

        // Репозирорий права по умолчанию для члена
        private DefaultMemberRightRepository DefaultMemberRight { get; }

        // Репозирорий права по умолчанию для входящего класса и члена
        private DefaultClassMemberRightRepository DefaultClassMemberRight { get; }

        // Репозирорий Прав на Линк
        private SourceLinkRightRepository SourceLinkRight { get; }

        // Репозирорий объединения нескольких прав
        private UnionRightRepository UnionRight { get; }

        #endregion

        #region IAccessControlRepository

        /// <summary>
        /// Указывает, работает ли пользователь в режиме администрирования
        /// </summary>
        public bool IsAdministrationSession
        {
            // A single flag on the repository instance. While it is set, every CalculateRight
            // overload returns full access for every caller that uses this instance, not only the
            // caller that started the session.
            get;
            private set;
        }

        /// <summary>
        /// Запускает режим администрирования для всех операций до последующего закрытия сессии
        /// </summary>
        public void BeginAdministrationSession()
        {
            // Every Calculate method checks this flag before it reads subjects or stored rights,
            // so nothing is fetched while the session is open.
            IsAdministrationSession = true;
        }

        /// <summary>
        /// Закрывает режим администрирования
        /// </summary>
        public void EndAdministrationSession()
        {
            // After this, calculations again depend on the current subjects and the stored rights.
            IsAdministrationSession = false;
        }

        /// <summary>
        /// Список возможных субъектов прав
        /// </summary>
        public IReadOnlyList<IAccessControlSubject> Subjects 
        {
            get
            {
                // The list is copied under the lock. Callers get a snapshot they can enumerate
                // without the lock, even if AddSubject or ClearSubjects runs at the same time.
                lock (_locker)
                {
                    return _subjects.ToList();
                }
            }
        }

        /// <summary>
        /// Список идентификаторов субъектов прав 
        /// </summary>
        private IReadOnlyList<CoreObjectIdentifier> SubjectIds 
        {
            get
            {
                // This is a snapshot of identifiers taken under the same lock as Subjects. A later
                // change to the subject list does not affect a calculation that has already taken
                // it.
                lock (_locker)
                {
                    return _subjects.ToIdList();
                }
            }
        }

        /// <summary>
        /// Подгрузка всех данных из БД в кэш
        /// </summary>
        public void FetchAll()
        {
            // This loads every cache. It does not touch UnionRight, which holds no data of its own
            // here and reads through the repositories loaded above.
            Right.FetchAll();
            DefaultRight.FetchAll();
            DefaultClassRight.FetchAll();
            MemberRight.FetchAll();
            DefaultMemberRight.FetchAll();
            DefaultClassMemberRight.FetchAll();
            SourceLinkRight.FetchAll();
        }

        /// <summary>
        /// Высчитывает итоговое право для объекта среди списка текущих субъектов прав.
        /// В случае, если право не объявлено, но объявлено право по умолчанию, рассчитывает право по умолчанию.
        /// Если же в правах указан Автомат, то считает отсутствие объявления права, в таком случае право будет становиться доступным для просмотра(пока какого-то явного не записано в базу права по умолчанию)
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Итоговое право для объекта среди списка субъектов</returns>
        public Right CalculateRight(IAccessControlObject obj)
        {
            // In an administration session the right is full access without reading subjects or
            // stored rights.
            if (IsAdministrationSession)
            {
                return new Right(true, true);
            }
            // Subjects is read once, so the emptiness check and the union use the same snapshot.
            IReadOnlyList<IAccessControlSubject> subjects = Subjects;
            // With no current subjects there is nothing to combine, so the object's default right
            // is returned directly.
            if (subjects.Count == 0)
                return DefaultRight.Get(obj);
            else
                return UnionRight.CalculateRight(subjects, obj);
        }

        /// <summary>
        /// Высчитывает итоговое право для объекта среди списка текущих субъектов прав.
        /// В случае, если право не объявлено, то считывает право по умолчанию 
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <returns>Итоговое право для объекта среди списка субъектов</returns>
        public Right CalculateRight(CoreObjectIdentifier objectId)
        {
            // This mirrors the IAccessControlObject overload. The identifier overload of
            // DefaultRight.Get is called with a fetch flag of true.
            if (IsAdministrationSession)
            {
                return new Right(true, true);
            }
            // A single snapshot is used for both the count check and the union.
            IReadOnlyList<IAccessControlSubject> subjects = Subjects;
            if (subjects.Count == 0)
                return DefaultRight.Get(objectId, true);
            else
                return UnionRight.CalculateRight(subjects, objectId);
        }

        /// <summary>
        /// Высчитывает итоговые права для списка объектов среди текущего субъекта прав.
        /// В случае, если право не объявлено, то считывает право по умолчанию 
        /// </summary>
        /// <param name="identifiers">Список идентификаторов объекта</param>
        /// <returns>Итоговые права для объектов среди текущего субъекта</returns>
        internal Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(HashSet<CoreObjectIdentifier> identifiers)
        {
            // Objects can be missing from the returned dictionary. An object appears only if it
            // has a non-auto explicit right or an entry from GetDefaultRights.
            var rights = new Dictionary<CoreObjectIdentifier, RightInfo>();
            // In an administration session every requested identifier gets full access.
            if (IsAdministrationSession)
            {
                // identifiers is a HashSet, so each id appears once. The ContainsKey filter only
                // keeps Add from throwing on a key that is already present.
                foreach (CoreObjectIdentifier identifier in identifiers.Where(identifier => !rights.ContainsKey(identifier)))
                {
                    rights.Add(identifier, new RightInfo(identifier, new Right(true, true)));
                }
            }
            else
            {
                // This collects the objects for which no subject has a non-auto explicit right.
                // These fall through to the stored defaults below.
                var notObtaintedAttachedRightObjects = new List<CoreObjectIdentifier>();
                IReadOnlyList<CoreObjectIdentifier> actSubjIds = SubjectIds;

                // With no current subjects, the explicit-right lookup is skipped and every object
                // goes straight to defaults.
                if (actSubjIds.Count > 0)
                {
                    // The set is copied to a list for UnionRight.GetRights. The same list is
                    // reused below when nothing is returned.
                    var objIds = new List<CoreObjectIdentifier>(identifiers);
                    // выборка всех прав для заданного объекта и текущих субъетов
                    Dictionary<CoreObjectIdentifier, Dictionary<CoreObjectIdentifier, RightInfo>> objAllRights =
                        UnionRight.GetRights(actSubjIds, objIds);
                    // выборка не заданных напрямую (не в корневом разделе) прав
                    if (objAllRights.Count > 0)
                    {
                        // Each requested object gets its own seed and its own winner.
                        foreach (CoreObjectIdentifier id in identifiers)
                        {
                            // The seed is marked auto, meaning nothing has been found yet. The
                            // first non-auto right replaces it regardless of its Value. After
                            // that, a right replaces it only with a strictly higher Value. For
                            // example, if subject rights have Values 1, auto and 3, the result is
                            // the right with Value 3. On a tie, the first one met is kept.
                            Right res = new Right(false, false, true);
                            // для текущего объекта перебираем права его субъектов и определяем субъект с наивысшим приоритетом 
                            if (objAllRights.TryGetValue(id, out Dictionary<CoreObjectIdentifier, RightInfo> objRights))
                            {
                                foreach (var d in objRights)
                                {
                                    Right objRight = d.Value.Right;
                                    // Auto rights never take part, so a subject with an auto entry
                                    // counts the same as a subject with no entry.
                                    if (!objRight.IsAuto)
                                        if (objRight.Value > res.Value || res.IsAuto)
                                        {
                                            res = objRight;
                                        }
                                }
                            }
                            // Still auto means no subject had an explicit right on this object, so
                            // it is passed to the default lookup.
                            if (res.IsAuto)
                            {
                                notObtaintedAttachedRightObjects.Add(id);
                            }
                            else
                            {
                                // identifiers is a set, so each id is added at most once and Add
                                // cannot throw here.
                                rights.Add(id, new RightInfo(id, res));
                            }
                        }
                    }
                    else
                    {
                        // No explicit rights for any object, so every requested object is resolved
                        // from defaults.
                        notObtaintedAttachedRightObjects = objIds;
                    }
                }
                else
                {
                    // With no subjects, the ids are copied from the set so that every object goes
                    // through the default lookup.
                    notObtaintedAttachedRightObjects = new List<CoreObjectIdentifier>(identifiers);
                }

                // выборка не заданных явно прав (записанные в БД права по умолчанию)
                var dflts = UnionRight.GetDefaultRights(notObtaintedAttachedRightObjects);
                // An object with no stored default is left out of the result. The member version
                // below fills such objects with an auto full right instead.
                foreach (CoreObjectIdentifier id in notObtaintedAttachedRightObjects)
                {
                    if (dflts.TryGetValue(id, out RightInfo @do))
                    {
                        rights.Add(id, @do);
                    }
                }
            }
            return rights;
        }

        /// <summary>
        /// Высчитывает итоговые права для списка объектов среди текущего субъекта прав.
        /// В случае, если право не объявлено, то считывает право по умолчанию 
        /// </summary>
        /// <param name="identifiers">Список идентификаторов объекта</param>
        /// <param name="memberName">Имя проверяемого свойства объекта</param>
        /// <returns>Итоговые права для объектов среди текущего субъекта</returns>
        private Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(HashSet<CoreObjectIdentifier> identifiers, string memberName)
        {
            // This has no administration check of its own. The only caller shown, the public
            // IReadOnlyCollection overload, handles that case before calling here.
            var rights = new Dictionary<CoreObjectIdentifier, RightInfo>();
            IReadOnlyList<IAccessControlSubject> actSubj = Subjects;
            var notObtaintedAttachedRightObjects = new List<CoreObjectIdentifier>();
            // The explicit member rights of the current subjects for memberName are fetched for
            // all objects in one call. The result holds a list of RightInfo per object.
            Dictionary<CoreObjectIdentifier, List<RightInfo>> objAllRights = MemberRight.GetMemberRights(actSubj, identifiers, memberName);
            if (objAllRights.Count > 0)
            {
                foreach (CoreObjectIdentifier id in identifiers)
                {
                    // The same seed and selection rule as the object calculation apply here. The
                    // first non-auto right wins, then a strictly higher Value replaces it.
                    Right res = new Right(false, false, true);
                    if (objAllRights.TryGetValue(id, out List<RightInfo> objRights))
                    {
                        foreach (RightInfo d in objRights)
                        {
                            Right objRight = d.Right;
                            if (!objRight.IsAuto)
                                if (objRight.Value > res.Value || res.IsAuto)
                                {
                                    res = objRight;
                                }
                        }
                    }
                    // No explicit member right for any subject, so this object falls through to
                    // the member defaults.
                    if (res.IsAuto)
                    {
                        notObtaintedAttachedRightObjects.Add(id);
                    }
                    else
                    {
                        rights.Add(id, new RightInfo(id, memberName, res));
                    }
                }
            }
            else
            {
                // With no explicit member rights at all, every object goes to the member defaults.
                notObtaintedAttachedRightObjects = new List<CoreObjectIdentifier>(identifiers);
            }
            // Member defaults are fetched only for objects that were not resolved explicitly.
            Dictionary<CoreObjectIdentifier, RightInfo> defaultMemberRights = this.DefaultMemberRight.GetRights(notObtaintedAttachedRightObjects, memberName);
            foreach (CoreObjectIdentifier id in notObtaintedAttachedRightObjects)
            {
                // Every object in notObtaintedAttachedRightObjects ends up in the result. When no
                // member default exists, it gets Right(true, true, true), an auto right with both
                // first flags set, so member access stays open until some right is stored.
                rights.Add(id, defaultMemberRights.TryGetValue(id, out RightInfo @do) ? @do : new RightInfo(id, new Right(true, true, true)));
            }
            return rights;
        }

        /// <summary>
        /// Высчитывает итоговое право по словарю прав для определённых субъектов (всем складываемым правам назначает ключи - субъекты прав)
        /// </summary>
        /// <param name="permissions">Словарь прав. Содержит ключ, в котором указано, какое право относится к какому субъекту прав </param>
        /// <param name="defaultRight">Право по умолчанию для объекта. Например, для случая, если для пользователь не имеет данного субъекта</param>
        /// <returns>Итоговое право</returns>
        public Right CalculateRight(Dictionary<IAccessControlSubject, Right> permissions, Right defaultRight)
        {
            // In an administration session the permissions dictionary is ignored.
            if (IsAdministrationSession)
            {
                return new Right(true, true);
            }
            // Only the rights of subjects that are currently active count. Entries in permissions
            // for other subjects are ignored.
            IReadOnlyList<IAccessControlSubject> actualSubjects = Subjects;
            // With no active subjects, the caller-supplied default is returned unchanged.
            if (actualSubjects.Count == 0)
                return defaultRight;
            // The seed is auto, with the same selection rule as the other calculations. The first
            // non-auto right wins, then a strictly higher Value replaces it.
            var result = new Right(false, false, true);
            foreach (IAccessControlSubject subject in actualSubjects)
            {
                if (permissions.TryGetValue(subject, out Right right))
                {
                    if (!right.IsAuto)
                    {
                        if (right.Value > result.Value || result.IsAuto)
                        {
                            result = right;
                        }
                    }
                }

            }
            // If none of the active subjects has a non-auto entry, the caller's default is used.
            return result.IsAuto ? defaultRight : result;
        }

        /// <summary>
        /// Высчитывает итоговое право на член объекта среди списка текущих субъектов прав. 
        /// В случае, если право не объявлено, то считывает право по умолчанию
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="memberName">Имя проверяемого свойства объекта</param>
        /// <returns>Итоговое право на член объекта среди списка текущих субъектов прав</returns>
        public Right CalculateMemberRight(CoreObjectIdentifier objectId, string memberName)
        {
            // In an administration session the member right is full access without any lookups.
            if (IsAdministrationSession)
            {
                return new Right(true, true);
            }
            IReadOnlyList<CoreObjectIdentifier> subjectsids = SubjectIds;
            // With no subjects, the member default is fetched with isFetch set to true.
            if (subjectsids.Count == 0)
                return DefaultMemberRight.Get(objectId, memberName, true);
            var result = new Right(false, false, true);
            // Each subject is looked up separately. The cost grows with the number of current
            // subjects.
            foreach (CoreObjectIdentifier subjectId in subjectsids)
            {
                Right res = MemberRight.GetMemberRight(subjectId, objectId, memberName);
                if (!res.IsAuto)
                {
                    if (res.Value > result.Value || result.IsAuto)
                    {
                        result = res;
                    }
                }
            }
            // The member default is returned when no subject has a non-auto right on this member.
            return result.IsAuto ? DefaultMemberRight.Get(objectId, memberName, true) : result;
        }

        /// <summary>
        /// Высчитывает итоговые права на член объектов среди текущих субъектов прав. 
        /// В случае, если право не объявлено, то считывает право по умолчанию
        /// </summary>
        /// <param name="identifiers">Идентификаторы объектов</param>
        /// <param name="memberName">Имя проверяемого свойства объекта</param>
        /// <returns>Итоговые права на член объекта среди списка текущих субъектов прав</returns>
        public Dictionary<CoreObjectIdentifier, RightInfo> CalculateRight(IReadOnlyCollection<CoreObjectIdentifier> identifiers, string memberName)
        {
            // Unlike the object overload, this result has an entry for every distinct id, whether
            // or not it is an administration session.
            var rights = new Dictionary<CoreObjectIdentifier, RightInfo>();
            if (IsAdministrationSession)
            {
                // identifiers may contain duplicates, so ContainsKey keeps Add from throwing.
                foreach (CoreObjectIdentifier identifier in identifiers)
                {
                    if (!rights.ContainsKey(identifier))
                    {
                        rights.Add(identifier, new RightInfo(identifier, memberName, new Right(true, true)));
                    }
                }
            }
            else
            {
                // Duplicate ids collapse here, so the private overload never adds the same key
                // twice.
                var objIds = new HashSet<CoreObjectIdentifier>();
                foreach (CoreObjectIdentifier id in identifiers)
                {
                    objIds.Add(id);
                }
                // The private overload replaces the empty dictionary created above.
                rights = CalculateRight(objIds, memberName);
            }

            return rights;
        }

        /// <summary>
        /// Высчитывает итоговое право на член объекта среди списка текущих субъектов прав. 
        /// В случае, если право не объявлено, то считывает право по умолчанию
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <param name="memberName">Имя проверяемого свойства объекта</param>
        /// <returns>Итоговое право на член объекта среди списка текущих субъектов прав</returns>
        public Right CalculateMemberRight(IAccessControlObject obj, string memberName)
        {
            // In an administration session the member right is full access.
            if (IsAdministrationSession)
            {
                return new Right(true, true);
            }
            IReadOnlyList<IAccessControlSubject> subjects = Subjects;
            // With no subjects, the object overload of the member default is used, which takes no
            // fetch flag.
            if (subjects.Count == 0)
                return DefaultMemberRight.Get(obj, memberName);
            var result = new Right(false, false, true);
            // One call fetches the rights of all subjects. The result is keyed by the subject
            // identifier, which is why the loop below rebuilds that key with
            // CoreObjectIdentifier.Create.
            Dictionary<CoreObjectIdentifier, Right> rights = MemberRight.GetMemberRights(subjects, obj, memberName);
            // Iterating the subjects rather than the dictionary keeps the selection to current
            // subjects only.
            foreach (IAccessControlSubject subject in subjects)
            {
                if (rights.TryGetValue(CoreObjectIdentifier.Create(subject), out Right res))
                    if (!res.IsAuto)
                    {
                        if (res.Value > result.Value || result.IsAuto)
                        {
                            result = res;
                        }
                    }
            }
            // The member default is returned when no current subject has a non-auto right.
            return result.IsAuto ? DefaultMemberRight.Get(obj, memberName) : result;
        }

        /// <summary>
        /// Высчитывает итоговое право на связь объекта среди списка текущих субъектов прав. 
        /// В случае, если право не объявлено, то считывает право по умолчанию
        /// </summary>
        /// <param name="tag">Тэг, относящийся к связи</param>
        /// <param name="obj">Объект</param>
        /// <returns>Итоговое право на метку</returns>
        public Right CalculateSourceLinkRight(Guid tag, IAccessControlObject obj)
        {
            // In an administration session the source-link right is full access.
            if (IsAdministrationSession)
            {
                return new Right(true, true);
            }
            // This is the fallback for source links: an auto right with both first flags set. It
            // is used when there are no subjects or when no subject has an explicit right, so
            // links stay open by default. No stored default is consulted here.
            var result = new Right(true, true, true);
            // With no current subjects, the open fallback is returned without any lookup.
            if (Subjects.Count == 0)
                return result;
            // Subjects is read again here, so this is a separate snapshot from the count check
            // above.
            Dictionary<CoreObjectIdentifier, Right> rights = SourceLinkRight.GetRights(Subjects, obj, tag);
            // The seed is auto and the usual rule applies. The first non-auto right wins, then a
            // strictly higher Value replaces it.
            var bestRight = new Right(false, false, true);
            foreach (KeyValuePair<CoreObjectIdentifier, Right> d in rights)
            {
                Right objRight = d.Value;
                if (!objRight.IsAuto)
                    if (objRight.Value > bestRight.Value || bestRight.IsAuto)
                    {
                        bestRight = objRight;
                    }
            }

            // When every subject right is auto or absent, the open fallback is returned.
            return bestRight.IsAuto ? result : bestRight;
        }

        #endregion

        public IAccessControlManager AccessControlManager
        {
            get;
        }

        public ISubscriptionsManager SubscriptionsManager
        {
            get;
        }

        /// <summary>
        /// This takes the same monitor that guards the subject list. It must be paired with
        /// ExitWriteLock on the same thread, and RemoveAllRights does this in try/finally.
        /// </summary>
        public void EnterWriteLock()
        {
            System.Threading.Monitor.Enter(_locker);
        }

        public void ExitWriteLock()
        {
            // Monitor.Exit throws SynchronizationLockException if the calling thread does not hold
            // _locker.
            System.Threading.Monitor.Exit(_locker);
        }

        /// <summary>
        /// Удаляет все права на объект
        /// </summary>
        /// <param name="obj">Объект</param>
        public void RemoveAllRights(IAccessControlObject obj)
        {
            // Everything below runs under the write lock, so no other thread can change the
            // subject list while the object's rights are removed.
            EnterWriteLock();
            try
            {
                // The object default is removed first, then the member defaults, link rights,
                // explicit rights and member rights. Each repository cleans its own store.
                DefaultRight.Remove(obj, true);

                DefaultMemberRight.Remove(obj);

                // метки
                SourceLinkRight.Remove(obj);

                // права на объекты
                Right.Remove(obj);

                // права на члены объекта
                MemberRight.RemoveMemberRights(obj);

            }
            finally
            {
                // Release happens in finally, so an exception from any repository does not leave
                // _locker held.
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Удаляет все настройки для текущего субъекта
        /// </summary>
        /// <param name="subject">Идентификатор субъекта</param>
        public void RemoveAllRights(IAccessControlSubject subject)
        {
            // The lock is taken before the null check. If ThrowIfNull throws, the finally still
            // releases it.
            EnterWriteLock();
            try
            {
                // A null subject throws ArgumentNullException before anything is removed.
                ArgumentNullException.ThrowIfNull(subject);
                // All three caches below are keyed by this identifier.
                CoreObjectIdentifier subjId = CoreObjectIdentifier.Create(subject);
                {
                    // удалим свойства объектов
                    Dictionary<short, Dictionary<int, Right>> data = Right.Fetch(subjId);
                    // The outer key is a short class id and the inner key an int, and together
                    // they form the object identifier. ToList copies the entries first, so
                    // removing rights inside the loop does not change the collection being
                    // enumerated if Fetch returned the cached dictionaries.
                    foreach (KeyValuePair<short, Dictionary<int, Right>> clsData in data.ToList())
                    {
                        foreach (KeyValuePair<int, Right> objData in clsData.Value.ToList())
                        {
                            // The object id is rebuilt from the class key and the object key.
                            CoreObjectIdentifier objId = CoreObjectIdentifier.Create(clsData.Key, objData.Key);
                            // The cache entry is removed first. The delete is then queued with the
                            // old right value, which is still held in objData.
                            Right.Remove(subjId, objId);
                            // пишем данные в БД
                            TransactionManager.WriteChangeRight(RepositoryTransactionAction.Deleting, subjId, objId, objData.Value);
                        }
                    }
                }
                {
                    // удалим свойства членов объектов
                    Dictionary<short, Dictionary<int, Dictionary<string, Right>>> data = MemberRight.FetchMemberRights(subjId);
                    // Only the member-right fetch is checked for null. A subject with no member
                    // rights skips this block.
                    if (data != null)
                    {
                        // The keys are class, then object, then member name. Each level is copied
                        // with ToList before entries are removed from the cache.
                        foreach (KeyValuePair<short, Dictionary<int, Dictionary<string, Right>>> clsData in data.ToList())
                        {
                            foreach (KeyValuePair<int, Dictionary<string, Right>> objData in clsData.Value.ToList())
                            {
                                CoreObjectIdentifier objId = CoreObjectIdentifier.Create(clsData.Key, objData.Key);
                                foreach (KeyValuePair<string, Right> memberData in objData.Value.ToList())
                                {
                                    // The removal is followed by a delete record that carries the
                                    // member name and the previous right.
                                    MemberRight.RemoveMemberRight(subjId, objId, memberData.Key);
                                    // пишем данные в БД
                                    TransactionManager.WriteChangeMemberRight(RepositoryTransactionAction.Deleting, subjId, objId, memberData.Key, memberData.Value);
                                }
                            }
                        }
                    }
                }
                {
                    // удалим метки
                    Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>> data = SourceLinkRight.GetRights(subjId);
                    // The outer key is the short class id, the middle key the tag, and the inner
                    // key the object id. The object identifier is built from the outer and inner
                    // keys, not from the tag.
                    foreach (KeyValuePair<short, Dictionary<Guid, Dictionary<int, Right>>> tagData in data.ToList())
                    {
                        foreach (KeyValuePair<Guid, Dictionary<int, Right>> objData in tagData.Value.ToList())
                        {
                            Guid tag = objData.Key;
                            foreach (KeyValuePair<int, Right> data2 in objData.Value.ToList())
                            {
                                CoreObjectIdentifier objId = CoreObjectIdentifier.Create(tagData.Key, data2.Key);
                                // Link rights are removed per tag. The delete record keeps the tag
                                // and the previous right.
                                SourceLinkRight.Remove(subjId, objId, tag);
                                // пишем данные в БД
                                TransactionManager.WriteChangeSourceLinkRight(RepositoryTransactionAction.Deleting, subjId, objId, tag, data2.Value);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The lock is released even if a removal or a transaction write throws part way,
                // so the changes made up to that point stay in place.
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Each repository is disposed with ?. so that a partly built instance can still be
        /// disposed. The base repository is disposed last, after all the repositories that were
        /// given its transaction manager.
        /// </summary>
        public override void Dispose()
        {
            DefaultClassMemberRight?.Dispose();
            DefaultClassRight?.Dispose();
            DefaultMemberRight?.Dispose();
            DefaultRight?.Dispose();
            MemberRight?.Dispose();
            UnionRight?.Dispose();
            SourceLinkRight?.Dispose();
            Right?.Dispose();
            base.Dispose();
        }

        #region SourceLinkRight

        /// <summary>
        /// Высчитывает итоговые права на источник всех назначеных субъектам прав среди списка текущих субъектов прав для указанного тега.
        /// </summary>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <param name="tag">Имя источника</param>
        /// <returns>Итоговое право на источник для объекта</returns>
        public Dictionary<CoreObjectIdentifier, Right> GetAllSourceLinkRights(IAccessControlObject accessControlObject, Guid tag)
        {
            // These are raw per-subject link rights for the current subjects. The administration
            // flag is not applied and the results are not combined.
            return SourceLinkRight.GetRights(Subjects, accessControlObject, tag);
        }

        /// <summary>
        /// Получить право на источник данных у пользователя среди списка текущих субъектов прав для указанного тега.
        /// </summary>
        /// <param name="create">Идентификатор субъекта</param>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="tag">Имя источника</param>
        /// <returns>Право на источник данных у пользователя</returns>
        public Right GetSourceLinkRight(CoreObjectIdentifier create, CoreObjectIdentifier objectId, Guid tag)
        {
            // The identifier overload passes true as the last argument to
            // SourceLinkRight.GetRight.
            return SourceLinkRight.GetRight(create, objectId, tag, true);
        }

        /// <summary>
        /// Получить право на источник данных у пользователя среди списка текущих субъектов прав для указанного тега.
        /// </summary>
        /// <param name="create">Идентификатор субъекта</param>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <param name="tag">Имя источника</param>
        /// <returns>Право на источник данных у пользователя</returns>
        public Right GetSourceLinkRight(CoreObjectIdentifier create, IAccessControlObject accessControlObject, Guid tag)
        {
            return SourceLinkRight.GetRight(create, accessControlObject, tag);
        }

        /// <summary>
        /// Установить право на источник данных для пользователя и тега
        /// </summary>
        /// <param name="subject">Субъект, для которого назначается право</param>
        /// <param name="accessControlObject">Объект, для которого назначается право доступа</param>
        /// <param name="tag">Имя источника</param>
        /// <param name="right">Право на источник данных у пользователя</param>
        public void SetSourceLinkRight(IAccessControlSubject subject, IAccessControlObject accessControlObject, Guid tag, Right right)
        {
            SourceLinkRight.Set(subject, accessControlObject, tag, right);
        }

        /// <summary>
        /// Удаляет все права на метки для заданного объекта
        /// </summary>
        /// <param name="accessControlObject">Целевой объект</param>
        public void RemoveSourceLinkRight(IAccessControlObject accessControlObject)
        {
            SourceLinkRight.Remove(accessControlObject);
        }

        /// <summary>
        /// Удаляет все права на метки для заданного объекта, предназначенные для текущих субъктов
        /// </summary>
        /// <param name="accessControlObject">Целевой объект</param>
        /// <param name="tag">Имя источника</param>
        public void RemoveSourceLinkRight(IAccessControlObject accessControlObject, Guid tag)
        {
            // Only rights of the current subjects for this tag are removed. Rights of other
            // subjects on the object stay.
            SourceLinkRight.Remove(Subjects, accessControlObject, tag);
        }

        /// <summary>
        /// Удаляет право на метку для заданного объекта, предназначенное для заданного субъекта
        /// </summary>
        /// <param name="subject">Владелец прав</param>
        /// <param name="accessControlObject">Целевой объект</param>
        /// <param name="tag">Имя источника</param>
        public void RemoveSourceLinkRight(IAccessControlSubject subject, IAccessControlObject accessControlObject, Guid tag)
        {
            SourceLinkRight.Remove(subject, accessControlObject, tag);
        }


        /// <summary>
        /// Установка значения права на источник данных высранному пользователю
        /// </summary>
        /// <param name="subjectId">ID пользователя</param>
        /// <param name="identifier">Объект</param>
        /// <param name="tag">Имя источника</param>
        /// <param name="rightDataRight">Право на источник данных у пользователя</param>
        public void SetSourceLinkRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier identifier, Guid tag, Right rightDataRight)
        {
            SourceLinkRight.Set(subjectId, identifier, tag, rightDataRight);
        }

        /// <summary>
        /// Удаление права для источника данных
        /// </summary>
        /// <param name="subjectId">ID пользователя</param>
        /// <param name="identifier">Объект</param>
        /// <param name="tag">Имя источника</param>
        public void RemoveSourceLinkRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier identifier, Guid tag)
        {
            SourceLinkRight.Remove(subjectId, identifier, tag);
        }

        /// <summary>
        /// Удаляет права на метки для удаляемых объектов 
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deletedObjects">Список id объектов для удаления</param>
        public void DeleteSourceLinkRights(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
        {
            SourceLinkRight.Delete(scope, deletedObjects);
        }

        #endregion

        #region Right

        /// <summary>
        /// Высчитывает итоговые права на все объекты среди списка текущих субъектов прав.
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <returns>Итоговое право для объектов для текущих субъектов</returns>
        public Dictionary<CoreObjectIdentifier, Right> GetRights(CoreObjectIdentifier objectId)
        {
            // This returns per-subject explicit rights for the current subjects. It does not
            // combine them or apply defaults or the administration flag.
            return Right.GetRights(Subjects, objectId);
        }

        /// <summary>
        /// Высчитывает итоговые права на все объекты среди списка текущих субъектов прав.
        /// </summary>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <returns>Итоговое право для объектов для текущих субъектов</returns>
        public Dictionary<CoreObjectIdentifier, Right> GetRights(IAccessControlObject accessControlObject)
        {
            return Right.GetRights(Subjects, accessControlObject);
        }

        /// <summary>
        /// Получить право у пользователя на объект
        /// </summary>
        /// <param name="create">Идентификатор субъекта</param>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <returns>Право у пользователя на объект</returns>
        public Right GetRight(CoreObjectIdentifier create, CoreObjectIdentifier objectId)
        {
            return Right.GetRight(create, objectId);
        }

        /// <summary>
        /// Получить право у пользователя на объект
        /// </summary>
        /// <param name="create">Идентификатор субъекта</param>
        /// <param name="accessControlObject">Объект</param>
        /// <returns>Право у пользователя на объект</returns>
        public Right GetRight(CoreObjectIdentifier create, IAccessControlObject accessControlObject)
        {
            return Right.GetRight(create, accessControlObject);
        }

        /// <summary>
        /// Установить для пользователя право на объект
        /// </summary>
        /// <param name="subject">Субъект, для которого назначается право</param>
        /// <param name="accessControlObject">Объект, для которого назначается право доступа</param>
        /// <param name="right">Право пользователя на объект</param>
        public void SetRight(IAccessControlSubject subject, IAccessControlObject accessControlObject, Right right)
        {
            Right.SetRight(subject, accessControlObject, right);
        }

        /// <summary>
        /// Удаление прав мена объект для суъекта
        /// </summary>
        /// <param name="subject">Субъект, для которого назначается право</param>
        /// <param name="accessControlObject">Объект, для которого назначается право доступа</param>
        public void RemoveRight(IAccessControlSubject subject, IAccessControlObject accessControlObject)
        {
            Right.Remove(subject, accessControlObject);
        }

        /// <summary>
        /// Получить право по умолчанию на объект
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="isFetch">Указатель на необходимость загрузки из БД</param>
        /// <returns>Право по умолчанию на объект</returns>
        public Right GetDefaultRight(CoreObjectIdentifier objectId, bool isFetch)
        {
            return DefaultRight.Get(objectId, isFetch);
        }

        /// <summary>
        /// Удаление прав на источники данных
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deleteRight">Список Прав для обновления</param>
        public void DeleteSourceLinkRight(ITransactionScope scope, SourceLinkRightCollection deleteRight)
        {
            SourceLinkRight.Delete(scope, deleteRight);
        }

        /// <summary>
        /// Обновление данных в БД для коллекции Прав пользователя
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="createRight">Список Прав для обновления</param>
        public void InsertSourceLinkRight(ITransactionScope scope, SourceLinkRightCollection createRight)
        {
            SourceLinkRight.Insert(scope, createRight);
        }

        /// <summary>
        /// Обновление данных в БД для коллекции Прав пользователя
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="updateRight">Список Прав для обновления</param>
        public void UpdateSourceLinkRight(ITransactionScope scope, SourceLinkRightCollection updateRight)
        {
            SourceLinkRight.Update(scope, updateRight);
        }

        /// <summary>
        /// Установка значения права высранному пользователю
        /// </summary>
        /// <param name="subjectId">ID пользователя</param>
        /// <param name="identifier">Объект</param>
        /// <param name="rightDataRight">Право у пользователя на объект</param>
        public void SetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier identifier, Right rightDataRight)
        {
            Right.SetRight(subjectId, identifier, rightDataRight);
        }

        /// <summary>
        /// Удаление права
        /// </summary>
        /// <param name="subjectId">ID пользователя</param>
        /// <param name="identifier">Объект</param>
        public void RemoveRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier identifier)
        {
            Right.Remove(subjectId, identifier);
        }

        /// <summary>
        /// Установка значения прав по умолчанию на объект
        /// </summary>
        /// <param name="create">Идентификатор объекта</param>
        /// <param name="rightDataRight">Право по умолчанию на объект</param>
        public void SetDefaultRight(CoreObjectIdentifier create, Right rightDataRight)
        {
            DefaultRight.Set(create, rightDataRight);
        }

        /// <summary>
        /// Удалить право по умолчанию на объект
        /// </summary>
        /// <param name="create">Идентификатор объекта</param>
        /// <param name="isFetch">Указатель на необходимость загрузки из БД</param>
        public void RemoveDefaultRight(CoreObjectIdentifier create, bool isFetch)
        {
            // isFetch is passed through and true is always added as the third argument.
            DefaultRight.Remove(create, isFetch, true);
        }

        /// <summary>
        /// Удаляет права на объекты для удаляемых объектов. 
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deletedObjects">Список id объектов для удаления</param>
        public void DeleteRight(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
        {
            Right.Delete(scope, deletedObjects);
        }

        /// <summary>
        /// Удаление прав для объкта
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deleteRight">Список Прав для обновления</param>
        public void DeleteRights(ITransactionScope scope, RightCollection deleteRight)
        {
            Right.Delete(scope, deleteRight);
        }

        /// <summary>
        /// Добавление прав для объкта
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="createRight">Список Прав для обновления</param>
        public void InsertRight(ITransactionScope scope, RightCollection createRight)
        {
            Right.Insert(scope, createRight);
        }

        /// <summary>
        /// Обновление прав для объкта
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="updateRight">Список Прав для обновления</param>
        public void UpdateRight(ITransactionScope scope, RightCollection updateRight)
        {
            Right.Update(scope, updateRight);
        }

        #endregion

        #region MemberRight

        /// <summary>
        /// Установить права для субъекта на объект
        /// </summary>
        /// <param name="subject">Субъект, для которого назначается право</param>
        /// <param name="accessControlObject">Объект, для которого назначается право доступа</param>
        /// <param name="memberName">Имя свойства, для которого назначается право</param>
        /// <param name="right">Право субъекта на объект</param>
        public void SetMemberRight(IAccessControlSubject subject, IAccessControlObject accessControlObject, string memberName, Right right)
        {
            MemberRight.SetMemberRight(subject, accessControlObject, memberName, right);
        }

        /// <summary>
        /// Получить право у пользователя на член объекта
        /// </summary>
        /// <param name="create">Идентификатор объекта</param>
        /// <param name="accessControlObject">Объект, для которого назначается право доступа</param>
        /// <param name="memberName">Имя свойства, на которое влияет право</param>
        /// <returns>Право у пользователя на член объекта</returns>
        public Right GetMemberRight(CoreObjectIdentifier create, IAccessControlObject accessControlObject, string memberName)
        {
            return MemberRight.GetMemberRight(create, accessControlObject, memberName);
        }

        /// <summary>
        /// Получить право у пользователя на член объекта
        /// </summary>
        /// <param name="create">Идентификатор объекта</param>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="memberName">Имя свойства, на которое влияет право</param>
        /// <returns>Право у пользователя на член объекта</returns>
        public Right GetMemberRight(CoreObjectIdentifier create, CoreObjectIdentifier objectId, string memberName)
        {
            return MemberRight.GetMemberRight(create, objectId, memberName);
        }

        /// <summary>
        /// Получить все права о субъекте на член объекта 
        /// </summary>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <param name="memberName">Имя свойства, на которое распространяется право</param>
        /// <returns>Список прав для всех одобренных субъектов на член объекта</returns>
        public Dictionary<CoreObjectIdentifier, Right> GetMemberRights(IAccessControlObject accessControlObject, string memberName)
        {
            return MemberRight.GetMemberRights(Subjects, accessControlObject, memberName);
        }

        /// <summary>
        /// Получить все права о субъекте на член объекта 
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="memberName">Имя свойства, на которое распространяется право</param>
        /// <returns>Список прав для всех одобренных субъектов на член объекта</returns>
        public Dictionary<CoreObjectIdentifier, Right> GetMemberRights(CoreObjectIdentifier objectId, string memberName)
        {
            return MemberRight.GetMemberRights(Subjects, objectId, memberName);
        }

        /// <summary>
        /// Удалить право субъекта на член объекта 
        /// </summary>
        /// <param name="subject">Идентификатор субъекта</param>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <param name="memberName">Имя свойства, на которое распространяется право</param>
        public void RemoveMemberRight(IAccessControlSubject subject, IAccessControlObject accessControlObject, string memberName)
        {
            MemberRight.RemoveMemberRight(subject, accessControlObject, memberName);
        }

        /// <summary>
        /// Установка значения члена права пользователю
        /// </summary>
        /// <param name="subjectId">ID пользователя</param>
        /// <param name="create">Идентификатор объекта</param>
        /// <param name="memberName">Имя свойства, на которое влияет право</param>
        /// <param name="rightDataRight">Право у пользователя на член объекта</param>
        public void SetMemberRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier create, string memberName, Right rightDataRight)
        {
            MemberRight.SetMemberRight(subjectId, create, memberName, rightDataRight);
        }

        /// <summary>
        /// Удаление члена объекта 
        /// </summary>
        /// <param name="subjectId">ID пользователя</param>
        /// <param name="create">Идентификатор объекта</param>
        /// <param name="memberName">Имя свойства, на которое влияет право</param>
        public void RemoveMemberRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier create, string memberName)
        {
            MemberRight.RemoveMemberRight(subjectId, create, memberName);
        }

        /// <summary>
        /// Удаление прав для измененных объектов (право определятеся в этом классе)
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deletedObjects">Список id объектов для удаления</param>
        public void DeleteMemberRight(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
        {
            MemberRight.Delete(scope, deletedObjects);
        }

        /// <summary>
        /// Удаление члена объекта 
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deleteMemberRight">Список Прав для обновления</param>
        public void DeleteMemberRight(ITransactionScope scope, MemberRightCollection deleteMemberRight)
        {
            MemberRight.Delete(scope, deleteMemberRight);
        }

        /// <summary>
        /// Сохранение (добавление) члена объекта для пользователя
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="createMemberRight">Список Прав для обновления</param>
        public void InsertMemberRight(ITransactionScope scope, MemberRightCollection createMemberRight)
        {
            MemberRight.Insert(scope, createMemberRight);
        }

        /// <summary>
        /// Обноавление(сохранение) члена объекта для пользователя
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="updateMemberRight">Список Прав для обновления</param>
        public void UpdateMemberRight(ITransactionScope scope, MemberRightCollection updateMemberRight)
        {
            MemberRight.Update(scope, updateMemberRight);
        }

        #endregion

        #region DefaultRight

        /// <summary>
        /// Возвр.право по умолчанию для объекта бд
        /// </summary>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <returns>Записанное в БД право по умолчанию для объекта, если в БД записи нет, возвр.DefaultClassRight</returns>
        public Right GetDefaultRight(IAccessControlObject accessControlObject)
        {
            return DefaultRight.Get(accessControlObject);
        }

        /// <summary>
        /// Устанавливает право по умолчанию для объекта в БД
        /// </summary>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <param name="right">Право по умолчанию для объекта</param>
        public void SetDefaultRight2(IAccessControlObject accessControlObject, Right right)
        {
            // This always passes true as the third argument to DefaultRight.Set.
            DefaultRight.Set(accessControlObject, right, true);
        }

        /// <summary>
        /// Удаляет право по умолчанию для объекта в БД
        /// </summary>
        /// <param name="accessControlObject">Объект доступа</param>
        public void RemoveDefaultRight(IAccessControlObject accessControlObject)
        {
            // This passes true, as RemoveAllRights does for the same object.
            DefaultRight.Remove(accessControlObject, true);
        }

        /// <summary>
        /// Возвращает право по умолчанию для класса
        /// </summary>
        /// <param name="classId">ID класса, для которого получаем право</param>
        /// <returns>Право по умолчанию для класса</returns>
        public Right GetDefaultClassRight(int classId)
        {
            return DefaultClassRight.Get(classId);
        }

        /// <summary>
        /// Установка значения права по умолчанию для класса
        /// </summary>
        /// <param name="classId">ID класса</param>
        /// <param name="right">Право по умолчанию для класса</param>
        /// <param name="isTracking">Метка для БД, хранить значение или удалить запись в БД</param>
        public void SetDefaultClassRight(int classId, Right right, bool isTracking)
        {
            DefaultClassRight.Set(classId, right, isTracking);
        }

        /// <summary>
        /// Удаление права по умолчанию для класса
        /// </summary>
        /// <param name="clsShortClassId">Id Класса</param>
        /// <param name="isTracking">Метка для БД, хранить значение или удалить запись в БД</param>
        public void RemoveDefaultClassRight(short clsShortClassId, bool isTracking)
        {
            DefaultClassRight.Remove(clsShortClassId, isTracking);
        }

        /// <summary>
        /// Сохранение (добавление) значений прав базы данных для удаленных объектов
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deletedObjects">Список id объектов для удаления</param>
        public void DeleteDefaultRights(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjects)
        {
            DefaultRight.Delete(scope, deletedObjects);
        }

        /// <summary>
        /// Удаление (сохранение) права на класс/объект по умолчанию
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deleteRight">Список Прав для обновления</param>
        public void DeleteDefaultRights(ITransactionScope scope, DefaultRightCollection deleteRight)
        {
            DefaultRight.Delete(scope, deleteRight);
        }

        /// <summary>
        /// Вставка (сохранение) прав на класс/объект по умолчанию
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="createRight">Список Прав для обновления</param>
        public void InsertDefaultRight(ITransactionScope scope, DefaultRightCollection createRight)
        {
            DefaultRight.Insert(scope, createRight);
        }

        /// <summary>
        /// Обновление (сохранение) прав на класс/объект по умолчанию
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="updateRight">Список Прав для обновления</param>
        public void UpdateDefaultRight(ITransactionScope scope, DefaultRightCollection updateRight)
        {
            DefaultRight.Update(scope, updateRight);
        }

        #endregion

        #region DefaultMemberRight

        /// <summary>
        /// Назначает на свойство объекта право для субъекта по умолчанию 
        /// Право субъекта по умолчанию действует, в случае, если для него явно не было назначено право
        /// </summary>
        /// <param name="accessControlObject">Объект, для которого назначается право доступа</param>
        /// <param name="memberName">Имя свойства, для которого назначается право</param>
        /// <param name="right">Право по умолчанию для свойства объекта на право субъекта</param>
        public void SetDefaultMemberRight(IAccessControlObject accessControlObject, string memberName, Right right)
        {
            DefaultMemberRight.Set(accessControlObject, memberName, right);
        }

        /// <summary>
        /// Получить право по умолчанию для свойства объекта
        /// </summary>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <param name="memberName">Имя тестируемого свойства объекта</param>
        /// <returns>Важность права</returns>
        public Right GetDefaultMemberRight(IAccessControlObject accessControlObject, string memberName)
        {
            return DefaultMemberRight.Get(accessControlObject, memberName);
        }

        /// <summary>
        /// Получить право по умолчанию для свойства объекта
        /// </summary>
        /// <param name="objectId">ID объекта доступа</param>
        /// <param name="memberName">Имя тестируемого свойства объекта</param>
        /// <param name="isFetch">Флаг, определяющий, нужно ли выполнять окончательную загрузку</param>
        /// <returns>Право по умолчанию для свойства объекта</returns>
        public Right GetDefaultMemberRight(CoreObjectIdentifier objectId, string memberName, bool isFetch)
        {
            return DefaultMemberRight.Get(objectId, memberName, isFetch);
        }

        /// <summary>
        /// Удаление права по умолчанию для свойства объекта
        /// </summary>
        /// <param name="accessControlObject">Объект доступа</param>
        /// <param name="memberName">Имя тестируемого свойства объекта</param>
        public void RemoveDefaultMemberRight(IAccessControlObject accessControlObject, string memberName)
        {
            DefaultMemberRight.Remove(accessControlObject, memberName);
        }

        /// <summary>
        /// Осуществляет получение права по умолчанию для свойства класса.
        /// </summary>
        /// <param name="clsShortClassId">Значение ShortClassId класса</param>
        /// <param name="memberName">Имя тестируемого свойства объекта</param>
        /// <returns>Право по умолчанию для свойства класса</returns>
        public Right GetDefaultClassMemberRight(short clsShortClassId, string memberName)
        {
            return DefaultClassMemberRight.Get(clsShortClassId, memberName);
        }

        /// <summary>
        /// Осуществляет получение права по умолчанию для свойства класса
        /// </summary>
        /// <param name="classId">Id класса</param>
        /// <param name="memberName">Имя тестируемого свойства объекта</param>
        /// <returns>Право по умолчанию для свойства класса</returns>
        public Right GetDefaultClassMemberRight2(int classId, string memberName)
        {
            return DefaultClassMemberRight.Get(classId, memberName);
        }

        /// <summary>
        /// Осуществляет назначение значения права по умолчанию для свойства класса
        /// </summary>
        /// <param name="clsShortClassId">Значение ShortClassId класса</param>
        /// <param name="memberName">Имя тестируемого свойства объекта</param>
        /// <param name="right">Право на свойство</param>
        /// <param name="isTracking">Флаг, определяющий, будет ли запись заноситься в БД</param>
        public void SetDefaultClassMemberRight(short clsShortClassId, string memberName, Right right, bool isTracking)
        {
            DefaultClassMemberRight.Set(clsShortClassId, memberName, right, isTracking);
        }

        /// <summary>
        /// Удаление права по умолчанию для класса
        /// </summary>
        /// <param name="clsShortClassId">Id Класса</param>
        /// <param name="memberName">Имя тестируемого свойства объекта</param>
        /// <param name="isTracking">Метка для БД, хранить значение или удалить запись в БД</param>
        public void RemoveDefaultClassMemberRight(short clsShortClassId, string memberName, bool isTracking)
        {
            DefaultClassMemberRight.Remove(clsShortClassId, memberName, isTracking);
        }

        /// <summary>
        /// Установка значения члена объекта для права по умолчанию
        /// </summary>
        /// <param name="create">ID объекта для которого устанавливается право по умолчанию</param>
        /// <param name="memberName">Имя свойства объекта для которого устанавливается право по умолчанию</param>
        /// <param name="rightDataRight">Право объекта для данного свойства</param>
        public void SetDefaultMemberRight(CoreObjectIdentifier create, string memberName, Right rightDataRight)
        {
            DefaultMemberRight.Set(create, memberName, rightDataRight);
        }

        /// <summary>
        /// Удаление права по умолчанию для члена объекта
        /// </summary>
        /// <param name="create">Идентификатор объекта</param>
        /// <param name="memberName">Имя свойства объекта</param>
        public void RemoveDefaultMemberRight(CoreObjectIdentifier create, string memberName)
        {
            DefaultMemberRight.Remove(create, memberName);
        }

        /// <summary>
        /// Сохранение в БД (удаление) права по умолчанию для членов объекта
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deletedObjectIds">Удаляемые объекты</param>
        public void DeleteDefaultMemberRight(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> deletedObjectIds)
        {
            DefaultMemberRight.Delete(scope, deletedObjectIds);
        }

        /// <summary>
        /// Удаление(сохранение в БД) права по умолчанию для класса
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deleteRight">Список Прав для обновления</param>
        public void DeleteDefaultClassRight(ITransactionScope scope, DefaultClassRightCollection deleteRight)
        {
            DefaultClassRight.Delete(scope, deleteRight);
        }

        /// <summary>
        /// Сохранение (добавление) права по умолчанию для класса
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="createRight">Список Прав для обновления</param>
        public void InsertDefaultClassRight(ITransactionScope scope, DefaultClassRightCollection createRight)
        {
            DefaultClassRight.Insert(scope, createRight);
        }

        /// <summary>
        /// Сохранение (обновление) права по умолчанию для класса
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="updateRight">Список Прав для обновления</param>
        public void UpdateDefaultClassRight(ITransactionScope scope, DefaultClassRightCollection updateRight)
        {
            DefaultClassRight.Update(scope, updateRight);
        }

        /// <summary>
        /// Удаление права по умолчанию для класса
        /// </summary>
        /// <param name="classItemKey">Id класса</param>
        /// <param name="isTracking">Метка для БД, хранить значение или удалить запись в БД</param>
        public void RemoveDefaultClassRight(int classItemKey, bool isTracking)
        {
            DefaultClassRight.Remove(classItemKey, isTracking);
        }

        /// <summary>
        /// Удаление(сохранение в БД) права по умолчанию для класса и свойства
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deleteRight">Список Прав для обновления</param>
        public void DeleteDefaultClassMemberRight(ITransactionScope scope, DefaultClassMemberRightCollection deleteRight)
        {
            DefaultClassMemberRight.Delete(scope, deleteRight);
        }

        /// <summary>
        /// Сохранение (добавление) права по умолчанию для класса и свойства
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="createRight">Список Прав для обновления</param>
        public void InsertDefaultClassMemberRight(ITransactionScope scope, DefaultClassMemberRightCollection createRight)
        {
            DefaultClassMemberRight.Insert(scope, createRight);
        }

        /// <summary>
        /// Сохранение (обновление) права по умолчанию для класса и свойства
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="updateRight">Список Прав для обновления</param>
        public void UpdateDefaultClassMemberRight(ITransactionScope scope, DefaultClassMemberRightCollection updateRight)
        {
            DefaultClassMemberRight.Update(scope, updateRight);
        }

        /// <summary>
        /// Удаление из БД права по умолчанию для класса и свойства
        /// </summary>
        /// <param name="classItemKey">Id класса</param>
        /// <param name="memberItemKey">Id члена класс</param>
        /// <param name="isTracking">Метка для БД, хранить значение или удалить запись в БД</param>
        public void RemoveDefaultClassMemberRight(int classItemKey, string memberItemKey, bool isTracking)
        {
            DefaultClassMemberRight.Remove(classItemKey, memberItemKey, isTracking);
        }

        /// <summary>
        /// Удаление(сохранение в БД) права по умолчанию для члена объекта
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="deleteRight">Список Прав для обновления</param>
        public void DeleteDefaultMemberRight(ITransactionScope scope, DefaultMemberRightCollection deleteRight)
        {
            DefaultMemberRight.Delete(scope, deleteRight);
        }

        /// <summary>
        /// Сохранение (добавление) права по умолчанию для члена объекта
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="createRight">Список Прав для обновления</param>
        public void InsertDefaultMemberRight(ITransactionScope scope, DefaultMemberRightCollection createRight)
        {
            DefaultMemberRight.Insert(scope, createRight);
        }

        /// <summary>
        /// Сохранение (обновление) права по умолчанию для члена объекта
        /// </summary>
        /// <param name="scope">Транзакция для записи в БД</param>
        /// <param name="updateRight">Список Прав для обновления</param>
        public void UpdateDefaultMemberRight(ITransactionScope scope, DefaultMemberRightCollection updateRight)
        {
            DefaultMemberRight.Update(scope, updateRight);
        }

        #endregion

        #region IAccessControlRepository

        /// <summary>
        /// Добавление в текущие субъекты прав списка
        /// </summary>
        /// <param name="subject">Субъекты прав</param>
        public void AddSubject(IAccessControlSubject subject)
        {
            // No duplicate check is made here. What happens with an existing subject depends on
            // SubjectCollection.Add.
            lock (_locker)
            {
                _subjects.Add(subject);
            }
        }

        /// <summary>
        /// Получает субъект прав по его идентификатору
        /// </summary>
        /// <param name="subjectId">Идентификатор субъекта</param>
        /// <returns>Субъект прав с указанным идентификатором</returns>
        public IAccessControlSubject GetSubject(CoreObjectIdentifier subjectId)
        {
            lock (_locker)
            {
                return _subjects.Get(subjectId);
            }
        }

        /// <summary>
        /// Удаление всех субъектов
        /// </summary>
        public void ClearSubjects()
        {
            // After this, subject calculations return object, member or caller defaults until
            // subjects are added again. Source-link calculations return the open fallback.
            lock (_locker)
            {
                _subjects.Clear();
            }
        }

        public IReadonlyTransactionScope EnsureReadonlyTransactionScope(string key, int attempt, IsolationLevel isolationLevel = IsolationLevel.ReadCommitted)
        {
            // This goes through the owner's concurrency vault and passes only the isolation level,
            // ReadCommitted unless the caller gives another. key and attempt are not forwarded.
            return AccessControlManager
                .Owner
                .ConcurrencyManager
                .Vault
                .EnsureReadonlyTransactionScope(isolationLevel);
        }
        #endregion

    }

}
