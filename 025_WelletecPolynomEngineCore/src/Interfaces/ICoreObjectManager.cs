/*
 * Declares the contract of an object manager that creates, loads, fetches, searches and deletes
 * core objects of a runtime model; it is also a concurrency sub-item and must be disposed. Most
 * creation and loading methods come in three forms for the same target: a runtime class or
 * classifier, a CLR Type, or a generic type argument. Storage type defaults to Persistent and load
 * type to Undefined. Collaborators for completing creation, preparing deletes, calculating rights
 * and checking conflicts are passed in through the registration methods. Three of them can be read
 * back through properties; the conflicts checker cannot.
 */
using Welletec.Polynom.Engine.Concurrency.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using ISchema = Welletec.Polynom.Engine.Orm.Interfaces.ISchema;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ICoreObjectManager : ICoreObjectManagerBase, IConcurrencySubItem, IDisposable
  {
    /// <summary>
    /// Returns an ICoreObjectTransaction, which adds a start time and a conflict post-check to the
    /// repository transaction.
    /// </summary>
    ICoreObjectTransaction InnerBeginTransaction();

    IObjectSpace Owner { get; }

    bool IsNeedSave { get; }

    /// <summary>
    /// Settable slot typed as object, so callers must cast whatever they read back.
    /// </summary>
    object ExternalData { get; set; }

    IDriver Driver { get; }

    ICompleteCreator CompleteCreator { get; }

    IPrepareDeleter PrepareDeleter { get; }

    IRightCalculator RightCalculator { get; }

    ISchema Schema { get; }

    /// <summary>
    /// defaultParameters is optional and null when omitted; it maps string keys to values for the
    /// new object.
    /// </summary>
    ICoreObject Create(IRunTimeClass cls, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      Dictionary<string, object> defaultParameters = null);

    ICoreObject Create(Type type, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      Dictionary<string, object> defaultParameters = null);

    /// <summary>
    /// T must be a reference type implementing ICoreObject, so the result comes back typed and
    /// needs no cast.
    /// </summary>
    T Create<T>(CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      Dictionary<string, object> defaultParameters = null) where T : class, ICoreObject;

    #region Управление созданием потомков ядра

    /// <summary>
    /// The registration methods in this region accept the collaborators that the CompleteCreator,
    /// PrepareDeleter and RightCalculator properties expose. Conflict checkers are registered here
    /// but no property exposes them.
    /// </summary>
    void Configure();

    void ConflictCheckerRegistration(IConflictsChecker checker);

    void CompleteCreatorRegistration(ICompleteCreator creator);

    void PrepareDeleterRegistration(IPrepareDeleter deleter);

    void RightCalculatorRegistration(IRightCalculator rightCalculator);

    #endregion

    /// <summary>
    /// cascade defaults to false, so only the given object is refreshed unless the caller asks for
    /// more.
    /// </summary>
    void Refresh(ICoreObject obj, bool cascade = false);

    void FreeObjects();

    #region Получение объектов по идентификатору

    /// <summary>
    /// Identifies an object by a short class id and an int object id. The next overload takes both
    /// as one CoreObjectIdentifier.
    /// </summary>
    ICoreObject GetObject(short classId, int objectId, DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    ICoreObject GetObject(CoreObjectIdentifier identifier, DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    T GetObject<T>(CoreObjectIdentifier identifier, DataObjectLoadType loadType = DataObjectLoadType.Undefined) where T : class, ICoreObject;

    /// <summary>
    /// Results come as IReadOnlyList, so callers cannot change the returned list.
    /// </summary>
    IReadOnlyList<ICoreObject> GetObjects(IRunTimeClassifier classifier,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    IReadOnlyList<ICoreObject> GetObjects(Type type, DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    IReadOnlyList<T> GetObjects<T>(DataObjectLoadType loadType = DataObjectLoadType.Undefined) where T : class, ICoreObject;

    /// <summary>
    /// These three overloads limit the result to the given int identities within one class. Unlike
    /// the overloads above, they also take a storage type, which defaults to Persistent.
    /// </summary>
    IReadOnlyList<ICoreObject> GetObjects(IRunTimeClassifier classifier, IReadOnlyCollection<int> identityCollection,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    IReadOnlyList<ICoreObject> GetObjects(IRunTimeClass cls, IReadOnlyCollection<int> identityCollection,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    IReadOnlyList<ICoreObject> GetObjects(Type type, IReadOnlyCollection<int> identityCollection,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    IReadOnlyList<ICoreObject> GetObjects(IEnumerable<CoreObjectIdentifier> identityCollection,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    /// <summary>
    /// Navigates from one source object across targetRole; the next overload does the same for many
    /// sources in one call.
    /// </summary>
    IReadOnlyList<ICoreObject> GetObjects(ICoreObject source, IRunTimeRole targetRole,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    IReadOnlyList<ICoreObject> GetObjects(IEnumerable<ICoreObject> sources, IRunTimeRole targetRole,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    /// <summary>
    /// Takes the same arguments as the many-source GetObjects but returns nothing.
    /// </summary>
    void FetchRoleObjects(IEnumerable<ICoreObject> sources, IRunTimeRole targetRole,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    void FetchAttributes(IEnumerable<ICoreObject> sources, IReadOnlyCollection<IRunTimeAttribute> attributes);

    /// <summary>
    /// The result is keyed by source identifier, with each key mapped to a list. Its one-end
    /// counterpart below maps each key to a single T. Neither method requires T to be a class.
    /// </summary>
    IDictionary<CoreObjectIdentifier, IReadOnlyList<T>> FetchManyEndRoleObjects<T>(IEnumerable<ICoreObject> sources, IRunTimeRole targetRole, DataObjectLoadType loadType = DataObjectLoadType.Undefined) where T : ICoreObject;

    IDictionary<CoreObjectIdentifier, T> FetchOneEndRoleObjects<T>(IEnumerable<ICoreObject> sources, IRunTimeRole targetRole, DataObjectLoadType loadType = DataObjectLoadType.Undefined) where T : ICoreObject;

    /// <summary>
    /// Takes a predicate over T. The second overload also narrows the search by classifier.
    /// </summary>
    IReadOnlyCollection<T> GetCreatedObjects<T>(Func<T, bool> filterFunc) where T : class, ICoreObject;

    IReadOnlyCollection<T> GetCreatedObjects<T>(IRunTimeClassifier classifier, Func<T, bool> filterFunc) where T : class, ICoreObject;

    IReadOnlyList<ICoreObject> GetFetchedObjects(IRunTimeClassifier classifier, DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    #endregion

    #region Получение коллекций объектов

    ICoreObjectCollection GetObjectCollection(IRunTimeClassifier classifier,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    ICoreObjectCollection GetObjectCollection(Type type, DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    /// <summary>
    /// Here T is the type of the returned collection, constrained to a class implementing
    /// ICoreObjectCollection, and the element type is passed separately as type.
    /// </summary>
    T GetObjectCollection<T>(Type type, DataObjectLoadType loadType = DataObjectLoadType.Undefined) where T : class, ICoreObjectCollection;

    #endregion

    #region Поиск

    ISearchQuery CreateSearchQuery(IRunTimeClassifier classifier);

    /// <summary>
    /// Combines a left and a right query under a SelectGroupType, with unionAll passed as a flag;
    /// the result is itself an ISearchQuery.
    /// </summary>
    ISearchQueryGroup CreateSearchQueryGroup(SelectGroupType selectType, ISearchQuery leftSearchQuery,
      ISearchQuery rightSearchQuery, bool unionAll);

    ISearchQuery CreateSearchQuery(Type type);

    #endregion

    #region Вычисление прав доступа

    /// <summary>
    /// Names the member by string rather than by a runtime member object.
    /// </summary>
    void CalculateRightMember(IReadOnlyCollection<ICoreObject> sources, string memberName);

    #endregion

    #region Выполнение запросов для WebApi контроллеров

    FetchedData FetchByRole(IEnumerable<ICoreObject> owners, IRunTimeRole targetRole,
      DataObjectLoadType loadType = DataObjectLoadType.Undefined);

    /// <summary>
    /// Index values are passed as an untyped object array; FindRangeByIndex also takes an array of
    /// members next to the values.
    /// </summary>
    IEnumerable<CoreObjectIdentifier> FindByIndex(IRunTimeIndex runTimeIndex, object[] values);

    IEnumerable<CoreObjectIdentifier> FindRangeByIndex(IRunTimeIndex runTimeIndex, IRunTimeClassifierMember[] members, object[] values);

    #endregion

    /// <summary>
    /// isWriteChange and checkAccess both default to true, so callers must opt out explicitly.
    /// </summary>
    void DeleteObject(ICoreObject obj, bool isWriteChange = true, bool checkAccess = true);
  }
}
