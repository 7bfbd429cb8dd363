using Welletec.Polynom.Engine.AccessControl;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Repositories;

/// <summary>
/// Права на участников объекта
/// </summary>
internal class MemberRightRepository : Repository
{
  private readonly MemberRightCollection _collection = new();

  private readonly Dictionary<CoreObjectIdentifier, HashSet<short>> _rightClassIds = new();

  private FetchFlagHelper Flags { get; } = new();

  /// <summary>
  /// This cast relies on the constructor having assigned a MemberRightMapper to the base property.
  /// </summary>
  private MemberRightMapper Mapper => (MemberRightMapper)base.Mapper;

  private AccessControlTransactionManager TransactionManager => (AccessControlTransactionManager)base.TransactionManager;

  public MemberRightRepository(AccessControlTransactionManager transactionManager, IDriver driver, AccessControlRepository accessControlRepository)
  {
    // The storage builder must exist before the mapper is built, because the mapper receives it.
    StorageBuilder = new AccessControlStorageBuilder(driver);
    base.Mapper = new MemberRightMapper(StorageBuilder, accessControlRepository);
    base.TransactionManager = transactionManager;
  }

  /// <summary>
  /// Получить множество кодов классов для которых есть права
  /// </summary>
  /// <param name="subjectId">Кто</param>
  private HashSet<short> GetRightClassIds(CoreObjectIdentifier subjectId)
  {
    // Class codes per subject are read from storage once and then kept current by
    // SetRightClassIds. This lets ExistsRightForClass answer without a query. Entries are never
    // removed here.
    if (_rightClassIds.TryGetValue(subjectId, out var classIds))
    {
      return classIds;
    }

    classIds = Mapper.GetClassesIdsForMemberRights(subjectId);
    _rightClassIds.Add(subjectId, classIds);

    return classIds;
  }

  /// <summary>
  /// Добавить код класса для которого есть запись прав 
  /// </summary>
  /// <param name="subjectId">Кто</param>
  /// <param name="classId">Код класса</param>
  private void SetRightClassIds(CoreObjectIdentifier subjectId, short classId) => GetRightClassIds(subjectId).Add(classId);

  /// <summary>
  /// Проверка есть ли записи о правах на объекты заданного класса
  /// </summary>
  /// <param name="subjectId">Кто</param>
  /// <param name="classId">Класс объекта</param>
  private bool ExistsRightForClass(CoreObjectIdentifier subjectId, short classId) => GetRightClassIds(subjectId).Contains(classId);

  /// <summary>
  /// Загрузить все записи о правах имеющихся у участника(и) 
  /// </summary>
  /// <param name="subjectId">Участник</param>
  public Dictionary<short, Dictionary<int, Dictionary<string, Right>>> FetchMemberRights(CoreObjectIdentifier subjectId)
  {
    // This lock guards the collection, the fetch flags and the class-code cache. Monitor locks are
    // reentrant, so the nested lock in RemoveMemberRights does not deadlock.
    lock (_collection)
    {
      foreach (var classId in GetRightClassIds(subjectId))
      {
        FetchMemberRights(subjectId, classId);
      }

      // A subject with nothing cached gets a new empty dictionary that is not stored in the
      // collection.
      return _collection.TryGetRightByClass(subjectId, out var rights)
        ? rights
        : new();
    }
  }

  public void FetchAll()
  {
    lock (_collection)
    {
      Mapper.Fetch(_collection, Flags);
    }
  }

  /// <summary>
  /// Загрузить все записи о правах имеющихся у участника(и) на объекты заданного класса
  /// </summary>
  /// <param name="subjectId">Участник</param>
  /// <param name="classId">Класс объекта</param>
  private Dictionary<int, Dictionary<string, Right>> FetchMemberRights(CoreObjectIdentifier subjectId, short classId)
  {
    // Load only when storage is known to hold rights for this subject and class, and only once per
    // pair. After SetFetching, calls return the cached dictionary.
    if (ExistsRightForClass(subjectId, classId) && !Flags.IsFetching(subjectId, classId))
    {
      var alreadyCached = true;

      // Если записи о правах ещё не загружены - делаем словарь
      if (!_collection.TryGetRightByObject(subjectId, classId, out var rights))
      {
        rights = new();
        alreadyCached = false;
      }

      // Загрузка прав для типа объекта
      Mapper.Fetch(subjectId, classId, rights);

      // A dictionary already in the collection is filled in place. A new one is registered only
      // when the load found rows, so an empty result leaves no entry and the lookup below returns
      // null.
      if (!alreadyCached && rights.Count > 0)
      {
        _collection.AddRightByObject(subjectId, classId, rights);
      }

      Flags.SetFetching(subjectId, classId);
    }

    // This is null when nothing is cached for the pair, and callers such as SetMemberRight then
    // fall back to CreateRightByObject.
    _collection.TryGetRightByObject(subjectId, classId, out var objectRights);

    return objectRights;
  }

  /// <summary>
  /// Загрузить записи о правах имеющихся у участника(и) на объект(ы)
  /// </summary>
  /// <param name="subjectId">Участник</param>
  /// <param name="objectId">Идентификатор объекта</param>
  private Dictionary<string, Right> FetchMemberRights(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
  {
    if (ExistsRightForClass(subjectId, objectId.TypeId) && !Flags.IsFetching(subjectId, objectId))
    {
      var alreadyCached = true;

      if (!_collection.TryGetRightByMember(subjectId, objectId, out var members))
      {
        members = new();
        alreadyCached = false;
      }

      Mapper.Fetch(subjectId, objectId, members);

      if (!alreadyCached && members.Count > 0)
      {
        _collection.AddRightByMember(subjectId, objectId, members);
      }

      Flags.SetFetching(subjectId, objectId);
    }

    _collection.TryGetRightByMember(subjectId, objectId, out var memberRights);

    return memberRights;
  }

  /// <summary>
  /// Загрузка записей о правах участников на объект 
  /// </summary>
  /// <param name="subjectIds">Участники</param>
  /// <param name="objectId">Объект</param>
  /// <param name="memberName">Имя участника объекта</param>
  /// <param name="fetchCollection">Коллекция для сохранения загруженных прав</param>
  private void FetchMemberRights(List<CoreObjectIdentifier> subjectIds, CoreObjectIdentifier objectId, string memberName, Dictionary<CoreObjectIdentifier, Right> fetchCollection)
  {
    // Формируем список участников, на конкретный объект для которых не получены данные.
    var identifiers = new List<CoreObjectIdentifier>();

    // Only subjects that have rights for the class and are not yet loaded for this object are
    // queued. If none are queued, storage is not queried.
    foreach (var subjectId in subjectIds)
    {
      if (ExistsRightForClass(subjectId, objectId.TypeId) && !Flags.IsFetching(subjectId, objectId))
      {
        identifiers.Add(subjectId);
      }
    }

    if (identifiers.Count == 0)
    {
      return;
    }

    var rights = new Dictionary<int, Dictionary<string, Right>>();

    Mapper.Fetch(subjectIds, objectId, rights);

    // Every queued subject is flagged as fetched even when storage returned nothing for it, so it
    // is not queried again. Results are keyed by the subject's ObjectId.
    foreach (var identifier in identifiers)
    {
      if (rights.TryGetValue(identifier.ObjectId, out var members))
      {
        _collection.AddRightByMember(identifier, objectId, members);
        if (members.TryGetValue(memberName, out var value))
        {
          // Dictionary.Add throws if the same subject appears twice in the list.
          fetchCollection.Add(identifier, value);
        }
      }

      Flags.SetFetching(identifier, objectId);
    }
  }

  /// <summary>
  /// Загрузка записей о правах участников на объекты 
  /// </summary>
  /// <param name="subjectId">Участники</param>
  /// <param name="classId">Класс объекта</param>
  /// <param name="identifiers">Объекты</param>
  /// <param name="memberName">Имя участника</param>
  /// <param name="rightsCollection">Коллекция в которую пишутся права</param>
  private void FetchMemberRights(CoreObjectIdentifier subjectId, short classId, List<CoreObjectIdentifier> identifiers, string memberName, ref Dictionary<CoreObjectIdentifier, List<RightInfo>> rightsCollection)
  {
    if (!ExistsRightForClass(subjectId, classId))
    {
      return;
    }

    var alreadyCached = true;
    if (!_collection.TryGetRightByObject(subjectId, classId, out var rights))
    {
      rights = new();
      alreadyCached = false;
    }

    // The class-wide load runs once per subject and class. Later calls reuse the cached rights and
    // only add per-object flags and results.
    if (!Flags.IsFetching(subjectId, classId))
    {
      Mapper.Fetch(subjectId, classId, identifiers, rights);

      // Если для объектов нет записей в базе, запоминаем что получали права для объектов и выходим.
      if (rights.Count == 0)
      {
        foreach (var identifier in identifiers)
        {
          Flags.SetFetching(subjectId, identifier);
        }

        return;
      }

      if (!alreadyCached)
      {
        _collection.AddRightByObject(subjectId, classId, rights);
      }
    }

    foreach (var identifier in identifiers)
    {
      Flags.SetFetching(subjectId, identifier);

      if (!_collection.TryGetRight(subjectId, identifier, memberName, out var right))
      {
        // A missing entry means no restriction, and Right(true, true, true) is the default
        // throughout.
        right = new(true, true, true);
      }

      if (!rightsCollection.TryGetValue(identifier, out var list))
      {
        list = new();
        rightsCollection.Add(identifier, list);
      }

      // There is one RightInfo per subject per object. With two subjects and three objects, each
      // object's list gets two entries.
      list.Add(new(subjectId, identifier, memberName, right));
    }
  }

  private Dictionary<CoreObjectIdentifier, Dictionary<string, Right>> FetchMemberRights(CoreObjectIdentifier objectId, bool isFetch)
  {
    if (isFetch)
    {
      Mapper.Fetch(objectId, _collection, Flags);
    }

    return _collection.GetRights(objectId);
  }

  private Dictionary<string, Right> GetMemberRights(CoreObjectIdentifier subjectId, IAccessControlObject obj)
  {
    Dictionary<string, Right> members = null;
    // Storage is skipped when this object was already fetched for the subject or cannot be
    // fetched. The cached members are used instead.
    if (!Flags.IsFetching(subjectId, obj.Identifier) && obj.CanFetch())
    {
      members = FetchMemberRights(subjectId, obj.Identifier);
    }

    if (members == null)
    {
      _collection.TryGetRightByMember(subjectId, obj.Identifier, out members);
    }

    return members;
  }

  /// <summary>
  /// Загрузить права участника на участника указанного объекта
  /// </summary>
  public Right GetMemberRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName)
  {
    lock (_collection)
    {
      // With no record for the class, the full default right is returned without touching storage.
      if (!ExistsRightForClass(subjectId, objectId.TypeId))
      {
        return new(true, true, true);
      }

      var members = FetchMemberRights(subjectId, objectId);
      if (members == null || members.Count == 0)
      {
        return new(true, true, true);
      }

      return members.TryGetValue(memberName, out var right) ? right : new(true, true, true);
    }
  }

  /// <summary>
  /// Загрузить права участника на участника указанного объекта
  /// </summary>
  public Right GetMemberRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, string memberName)
  {
    lock (_collection)
    {
      var members = GetMemberRights(subjectId, obj);
      if (members == null || members.Count == 0)
      {
        return new(true, true, true);
      }

      return members.TryGetValue(memberName, out var right) ? right : new(true, true, true);
    }
  }

  /// <summary>
  /// Загрузить права участников на участника указанного объекта
  /// </summary>
  /// <param name="subjects">Участники</param>
  /// <param name="objectId">Объект</param>
  /// <param name="memberName">Участник</param>
  /// <returns>Коллекция Идентификатор участника;правo</returns>
  public Dictionary<CoreObjectIdentifier, Right> GetMemberRights(IReadOnlyList<IAccessControlSubject> subjects, CoreObjectIdentifier objectId, string memberName)
  {
    var result = new Dictionary<CoreObjectIdentifier, Right>();

    lock (_collection)
    {
      foreach (var subject in subjects)
      {
        var subjectId = CoreObjectIdentifier.Create(subject);

        var members = FetchMemberRights(subjectId, objectId);
        if (members != null && members.TryGetValue(memberName, out var right))
        {
          result.Add(subjectId, right);
        }
      }
    }

    return result;
  }

  /// <summary>
  /// Загрузить права участников на участника указанного объекта
  /// </summary>
  /// <param name="subjects">Участники</param>
  /// <param name="obj">Объект</param>
  /// <param name="memberName">Участник</param>
  /// <returns>Коллекция Идентификатор участника;правo</returns>
  public Dictionary<CoreObjectIdentifier, Right> GetMemberRights(IReadOnlyList<IAccessControlSubject> subjects, IAccessControlObject obj, string memberName)
  {
    var result = new Dictionary<CoreObjectIdentifier, Right>();

    lock (_collection)
    {
      // A single subject goes through the per-object path, while several subjects share one
      // batched query.
      if (subjects.Count == 1)
      {
        var subjectId = CoreObjectIdentifier.Create(subjects.First());
        var right = GetMemberRight(subjectId, obj, memberName);

        result.Add(subjectId, right);

        return result;
      }

      var identifiersForFetch = new List<CoreObjectIdentifier>();
      foreach (var subject in subjects)
      {
        var subjectId = CoreObjectIdentifier.Create(subject);

        // Subjects whose cached dictionary holds the member are answered from cache. Others are
        // queued for the batch only if the object can be fetched, and the rest get no entry in the
        // result.
        if (_collection.TryGetRightByMember(subjectId, obj.Identifier, out var members))
        {
          if (members.TryGetValue(memberName, out var right))
          {
            result.Add(subjectId, right);
          }
          else if (obj.CanFetch())
          {
            identifiersForFetch.Add(subjectId);
          }
        }
        else if (obj.CanFetch())
        {
          identifiersForFetch.Add(subjectId);
        }
      }

      FetchMemberRights(identifiersForFetch, obj.Identifier, memberName, result);
    }

    return result;
  }

  /// <summary>
  /// Загрузить права участника на участника объекта для нескольких объектов
  /// </summary>
  /// <param name="subjects">Участники</param>
  /// <param name="identifiers">Объекты</param>
  /// <param name="memberName">Имя участника</param>
  public Dictionary<CoreObjectIdentifier, List<RightInfo>> GetMemberRights(IReadOnlyList<IAccessControlSubject> subjects, IReadOnlyCollection<CoreObjectIdentifier> identifiers, string memberName)
  {
    var result = new Dictionary<CoreObjectIdentifier, List<RightInfo>>();

    foreach (var group in identifiers.GroupBy(i => i.TypeId))
    {
      foreach (var subject in subjects)
      {
        // The lock is taken per subject within each class group, so other threads can interleave
        // between iterations.
        lock (_collection)
        {
          FetchMemberRights(CoreObjectIdentifier.Create(subject), group.Key, group.ToList(), memberName, ref result);
        }
      }
    }

    return result;
  }

  /// <summary>
  /// Rights nest as object id, then member name, then right, inside the dictionary for one subject
  /// and one class. Insert is returned only when the member had no entry. An existing member
  /// returns Change when its value was replaced, otherwise None.
  /// </summary>
  private static RepositoryTransactionAction SetMemberRight(Dictionary<int, Dictionary<string, Right>> collection, CoreObjectIdentifier objectId, string memberName, Right right)
  {
    if (collection.TryGetValue(objectId.ObjectId, out var members))
    {
      if (members.TryGetValue(memberName, out var value))
      {
        if (value.Value != right.Value)
        {
          members[memberName] = right;

          return RepositoryTransactionAction.Change;
        }

        return RepositoryTransactionAction.None;
      }
    }
    else
    {
      members = new();
      collection.Add(objectId.ObjectId, members);
    }

    members.Add(memberName, right);

    return RepositoryTransactionAction.Creating;
  }

  /// <summary>
  /// Добавить/изменить право участника на объект, задав идентификатор участника
  /// </summary>
  /// <param name="subjectId">Идентификатор участника</param>
  /// <param name="objectId">Идентификатор объекта</param>
  /// <param name="memberName">Имя участника</param>
  /// <param name="right">Права</param>
  public RepositoryTransactionAction SetMemberRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName, Right right)
  {
    lock (_collection)
    {
      var dictionary = _collection.CreateRightByObject(subjectId, objectId.TypeId);
      // Recording the class code makes later reads of this class consult the cache instead of
      // returning the default.
      SetRightClassIds(subjectId, objectId.TypeId);

      return SetMemberRight(dictionary, objectId, memberName, right);
    }
  }

  private RepositoryTransactionAction SetMemberRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, string memberName, Right right)
  {
    Dictionary<int, Dictionary<string, Right>> rights;

    // For fetchable objects the class rights are loaded first. The change then lands in the
    // dictionary later reads use, and the Insert or None result reflects stored rows.
    if (obj.CanFetch())
    {
      rights = FetchMemberRights(subjectId, obj.TypeId) ?? _collection.CreateRightByObject(subjectId, obj.TypeId);
    }
    else
    {
      rights = _collection.CreateRightByObject(subjectId, obj.TypeId);
    }

    SetRightClassIds(subjectId, obj.TypeId);

    return SetMemberRight(rights, obj.Identifier, memberName, right);
  }

  /// <summary>
  /// Добавить/изменить право участника на объект
  /// </summary>
  /// <param name="subject">Участник</param>
  /// <param name="obj">Объект</param>
  /// <param name="memberName">Имя участника</param>
  /// <param name="right">Права</param>
  public void SetMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName, Right right)
  {
    ArgumentNullException.ThrowIfNull(subject);

    var subjectId = CoreObjectIdentifier.Create(subject);

    lock (_collection)
    {
      // The cache is changed before the transaction record is written, and both happen under the
      // same lock.
      var action = SetMemberRight(subjectId, obj, memberName, right);

      TransactionManager.WriteChangeMemberRight(action, subjectId, obj.Identifier, memberName, right);
    }
  }

  /// <summary>
  /// Удалить право участника на объект
  /// </summary>
  /// <param name="subject">Участник</param>
  /// <param name="obj">Объект</param>
  /// <param name="memberName">Имя участника</param>
  public void RemoveMemberRight(IAccessControlSubject subject, IAccessControlObject obj, string memberName)
  {
    ArgumentNullException.ThrowIfNull(subject);

    var subjectId = CoreObjectIdentifier.Create(subject);

    lock (_collection)
    {
      if (RemoveMemberRight(subjectId, obj, memberName, out var right))
      {
        TransactionManager.WriteChangeMemberRight(RepositoryTransactionAction.Deleting, subjectId, obj.Identifier, memberName, right);
      }
    }
  }

  /// <summary>
  /// Удалить список прав участника на объект
  /// </summary>
  private void RemoveMemberRights(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
  {
    lock (_collection)
    {
      _collection.Remove(subjectId, objectId);
    }
  }

  /// <summary>
  /// Удалить право участника на объект
  /// </summary>
  /// <param name="subjectId">Идентификатор участника</param>
  /// <param name="objectId">Идентификатор объекта</param>
  /// <param name="memberName">Имя участника</param>
  public bool RemoveMemberRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName)
  {
    lock (_collection)
    {
      // This overload changes only the cache and writes no transaction record.
      return _collection.Remove(subjectId, objectId, memberName);
    }
  }

  /// <summary>
  /// Удалить право участника на объект
  /// </summary>
  private bool RemoveMemberRight(CoreObjectIdentifier subjectId, IAccessControlObject obj, string memberName, out Right right)
  {
    // Loading first makes a stored but uncached right removable. TryGetRight supplies the old
    // value for the Delete record.
    if (obj.CanFetch())
    {
      FetchMemberRights(subjectId, obj.TypeId);
    }

    // This returns false, and no record is written, when the member has no right.
    return _collection.TryGetRight(subjectId, obj.Identifier, memberName, out right) && _collection.Remove(subjectId, obj.Identifier, memberName);
  }

  /// <summary>
  /// Удалить все записи о правах на объект 
  /// </summary>
  public void RemoveMemberRights(IAccessControlObject obj)
  {
    var objectId = obj.Identifier;
    lock (_collection)
    {
      // obj.CanFetch decides whether storage is queried for every subject's rights on this object.
      // Otherwise only cached entries are removed.
      foreach (var (subjectId, members) in FetchMemberRights(objectId, obj.CanFetch()))
      {
        foreach (var member in members)
        {
          RemoveMemberRights(subjectId, objectId);
          // One Delete record is written per member name, carrying its current value.
          TransactionManager.WriteChangeMemberRight(RepositoryTransactionAction.Deleting, subjectId, objectId, member.Key, member.Value);
        }
      }
    }
  }

  public void Insert(ITransactionScope scope, MemberRightCollection collection) => Mapper.Insert(scope, collection);

  public void Update(ITransactionScope scope, MemberRightCollection collection) => Mapper.Update(scope, collection);

  public void Delete(ITransactionScope scope, MemberRightCollection collection) => Mapper.Delete(scope, collection);

  public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection) => Mapper.Delete(scope, collection);
}
