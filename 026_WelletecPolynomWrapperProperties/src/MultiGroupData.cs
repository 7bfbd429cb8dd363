using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Classes;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Wrapper;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Storage;

namespace Welletec.Polynom.Wrapper.Properties
{
  /// <summary>
  /// Wrapper for one branched property group. Every attribute and role is read through the base
  /// member store by the classifier member it stands for, so the indexed accessors below must keep
  /// matching the model's member order.
  /// </summary>
  public abstract class MultiGroupData : BaseGroupData, IMultiGroupData
  {
    /// <summary>
    /// New wrappers default to a stored object in the Created state. Callers that wrap an object
    /// already loaded or held only in memory must pass storageType and state explicitly.
    /// </summary>
    protected MultiGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier,
      CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Created)
      : base(objectManager, cls, identifier, storageType, state) { }

    /// <summary>
    /// Class "Разветвленная группа свойств"
    /// </summary>
    public static IRunTimeClass RunTimeClass() {
      // The lookup uses typeof(MultiGroupData), not GetType(), so every subclass resolves to this
      // same classifier and the indices below apply to all of them. If the result is not an
      // IRunTimeClass, "as" yields null, and each accessor below then throws a
      // NullReferenceException on AllMembers.
      return RunTimeModelManagerFactory.GetRunTimeClassifier(typeof (MultiGroupData)) as IRunTimeClass;
    }

    /// <summary>
    /// Attribute "Описание"
    /// </summary>
    /// <value>IRunTimeAttribute</value>
    public static IRunTimeAttribute AttributeDescription {
      get {
        // Members are found by position in AllMembers, not by name, and the classifier is looked
        // up again on every call. If the model inserts, removes or reorders a member, every later
        // index points at another member. The "as" cast then returns null, or a member of the same
        // kind but the wrong one, with no error raised here.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[0] as IRunTimeAttribute;
      }
    }

    /// <summary>
    /// Attribute "Наименование"
    /// </summary>
    /// <value>IRunTimeAttribute</value>
    public static IRunTimeAttribute AttributeName {
      get {
        // Position 1 must stay the name attribute. Getters that read by AttributeName rely on this
        // index alone.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[1] as IRunTimeAttribute;
      }
    }

    /// <summary>
    /// Attribute "Идентификатор"
    /// </summary>
    /// <value>IRunTimeAttribute</value>
    public static IRunTimeAttribute AttributeId {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[2] as IRunTimeAttribute;
      }
    }

    /// <summary>
    /// Role "Дочерние узлы"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleChildNodes(IBaseGroupData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleChildNodes {
      get {
        // Positions 3 to 11 are the tree and catalog roles. They must keep this order for the
        // indices to hold.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[3] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Родительский узел"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleParentNode(IBaseGroupData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleParentNode {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[4] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Корневой узел, в котором класс-потомок"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleWhereRootNode(IBaseGroupData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleWhereRootNode {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[5] as IRunTimeRole;
      }
    }


    /// <summary>
    /// Role "Все родительские узлы"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleAllParentNodes {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[6] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Все дочерние узлы"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleAllChildNodes {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[7] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Элементы каталога, в который входит класс-потомок"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[8] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Узел, в который входит класс-потомок"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[9] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Каталог, в который входит данный элемент/ветка"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleCatalog(ICatalogData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleCatalog {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[10] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Серийные номера данного каталога"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleSerialNumbers(ISerialNumberData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleSerialNumbers {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[11] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Attribute "Обратная иерархия"
    /// </summary>
    /// <value>IRunTimeAttribute</value>
    public static IRunTimeAttribute AttributeReverseHierarchy {
      get {
        // Position 12 backs ReverseHierarchy. That getter unboxes whatever this member yields.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[12] as IRunTimeAttribute;
      }
    }

    /// <summary>
    /// Role "Концепции"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleConcept {
      get {
        // RoleConcept at 13 and RoleAppointedConceptData at 14 are separate members. Links made
        // through EnsureRoleConcept are typed as IAppointedConceptData, the element type of the
        // position-14 collection.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[13] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Сопоставленная концепция"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleAppointedConceptData(IConceptData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleAppointedConceptData {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[14] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Переопределенная сопоставленная концепция"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleCustomizedAppointedConcept(IAppointedConceptData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleCustomizedAppointedConcept {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[15] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "На пересечении сопоставленных концепций"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleOverlappedAppointedConceptData {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[16] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Формулы"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleFormulaTargetQualifier {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[17] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Сопоставленная формула"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleAppointedFormulaData(IFormulaTargetQualifierData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleAppointedFormulaData {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[18] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Attribute "Код иконки"
    /// </summary>
    /// <value>IRunTimeAttribute</value>
    public static IRunTimeAttribute AttributeIconCode {
      get {
        // Position 19 backs IconCode, which is read as an int.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[19] as IRunTimeAttribute;
      }
    }

    /// <summary>
    /// Role "Ссылка выбранной статьи"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleEntryReference(IReferenceData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleEntryReference {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[20] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Фрагменты ссылок"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleReferenceEntryItemData {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[21] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Защита"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleSecurity(IGroupSecurityStorableData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleSecurity {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[22] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Таблица настроек"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleTableSettings(IInheritableTableSettingsData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleTableSettings {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[23] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Пользователь"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleUser {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[24] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Таблица настроек для пользователя"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleUserTableSettingsData(IUserData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleUserTableSettingsData {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[25] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Attribute "Идентификатор класса"
    /// </summary>
    /// <value>IRunTimeAttribute</value>
    public static IRunTimeAttribute AttributeClassId {
      get {
        // Position 26 backs ClassId, the only string-valued wrapper property here.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[26] as IRunTimeAttribute;
      }
    }
    /// <summary>
    /// Role "Данные разветвленной группы"
    /// </summary>
    /// <value>IRunTimeRole</value>
    public static IRunTimeRole RoleMultiCatalogedElement {
      get {
        // Position 27 is the role behind MultiCatalogedElement and its Ensure, Get and Remove
        // helpers. It is a different member from RoleChildElements at 29.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[27] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Role "Строка данных разветвленной группы"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleMultiCatalogedItemData(IGroupPropertyOwnerData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleMultiCatalogedItemData {
      get {
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[28] as IRunTimeRole;
      }
    }
    /// <summary>
    /// Role "Дочерние элементы"
    /// </summary>
    /// <value>IRunTimeRole</value>
    /// <remarks>Method EnsureRoleChildElements(IGroupPropertyOwnerData) of property-container must be used for storing connections with this role</remarks>
    public static IRunTimeRole RoleChildElements {
      get {
        // Position 29 is the last member this wrapper indexes. The classifier must expose at least
        // 30 members, or every accessor from here down throws ArgumentOutOfRangeException.
        return ((IRunTimeClassifier)RunTimeClass()).AllMembers[29] as IRunTimeRole;
      }
    }

    /// <summary>
    /// Property "Обратная иерархия"
    /// </summary>
    public bool ReverseHierarchy {
      get {
        // Unboxing to bool throws if the store returns null. The attribute must always hold a
        // value for any object read through this getter.
        return (bool)GetMemberValue(AttributeReverseHierarchy);
      }

      set {
        SetMemberValue(AttributeReverseHierarchy, value);
      }
    }

    /// <summary>
    /// Property "Код иконки"
    /// </summary>
    public int IconCode {
      get {
        // Same unboxing rule as ReverseHierarchy. A null stored value throws instead of reading as
        // zero.
        return (int)GetMemberValue(AttributeIconCode);
      }

      set {
        SetMemberValue(AttributeIconCode, value);
      }
    }

    /// <summary>
    /// Property "Идентификатор класса"
    /// </summary>
    public string ClassId {
      get {
        // A reference cast, so a missing value comes back as null rather than throwing.
        return (string)GetMemberValue(AttributeClassId);
      }

      set {
        SetMemberValue(AttributeClassId, value);
      }
    }
    /// <summary>
    /// Property-collection object for working with role-method "Сопоставленная концепция"
    /// </summary>
    public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData {
      get {
        // The collection is cast directly, not with "as". A store value of another collection type
        // throws InvalidCastException, and a null value is returned as null.
        return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleAppointedConceptData);
      }
    }

    /// <summary>
    /// Property-collection object for working with role-method "Сопоставленная формула"
    /// </summary>
    public ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData {
      get {
        return (ICoreObjectWrapperCollection<IAppointedFormulaData>)GetMemberValue(RoleAppointedFormulaData);
      }
    }

    /// <summary>
    /// Property-collection object for working with role-method "Дочерние элементы"
    /// </summary>
    public ICoreObjectWrapperCollection<IGroupPropertyOwnerData> ChildElements {
      get {
        return (ICoreObjectWrapperCollection<IGroupPropertyOwnerData>)GetMemberValue(RoleChildElements);
      }
    }

    /// <summary>
    /// Property-collection object for working with role-method "Концепции"
    /// </summary>
    public ICoreObjectWrapperCollection<IConceptData> Concept {
      get {
        return (ICoreObjectWrapperCollection<IConceptData>)GetMemberValue(RoleConcept);
      }
    }

    /// <summary>
    /// Method ensures existence of connection with role-method "Концепции"
    /// </summary>
    public IAppointedConceptData EnsureRoleConcept(IConceptData obj) {
      // Returns the link object created or found for obj, not obj itself. The direct cast throws
      // if the role yields a link of any type other than IAppointedConceptData.
      return (IAppointedConceptData)EnsureByRole(RoleConcept, obj);
    }

    /// <summary>
    /// Method finds connection for role-method "Концепции"
    /// </summary>
    public IAppointedConceptData GetRoleConcept(IConceptData obj) {
      // Returns null when no link to obj exists. Casting null does not throw, so callers must
      // check for null.
      return (IAppointedConceptData)GetByRole(RoleConcept, obj);
    }
    /// <summary>
    /// Method deletes connection for role-method "Концепции "
    /// </summary>
    public bool RemoveRoleConcept(IConceptData obj) {
      // A null result from the lookup is the "nothing to remove" case, so the method returns false
      // instead of throwing.
      IAppointedConceptData connection = (IAppointedConceptData)GetByRole(RoleConcept, obj);
      if (connection == null) {
        return false;
      }
      // Only the link object is deleted. The IConceptData passed in is left in place.
      connection.PrivateDelete();
      return true;
    }

    /// <summary>
    /// Property-collection object for working with role-method "Переопределенная сопоставленная концепция"
    /// </summary>
    public ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept {
      get {
        return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleCustomizedAppointedConcept);
      }
    }

    /// <summary>
    /// Method ensures existence of connection with role-method "Переопределенная сопоставленная концепция"
    /// </summary>
    public IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj) {
      // For this role the argument is an IAppointedConceptData, and the link returned is an
      // IOverlappedAppointedConceptData.
      return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj);
    }

    /// <summary>
    /// Method finds connection for role-method "Переопределенная сопоставленная концепция"
    /// </summary>
    public IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj) {
      return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
    }
    /// <summary>
    /// Method deletes connection for role-method "Переопределенная сопоставленная концепция "
    /// </summary>
    public bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj) {
      IOverlappedAppointedConceptData connection = (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
      if (connection == null) {
        return false;
      }
      connection.PrivateDelete();
      return true;
    }

    /// <summary>
    /// Property-collection object for working with role-method "Ссылка выбранной статьи"
    /// </summary>
    public ICoreObjectWrapperCollection<IReferenceData> EntryReference {
      get {
        return (ICoreObjectWrapperCollection<IReferenceData>)GetMemberValue(RoleEntryReference);
      }
    }

    /// <summary>
    /// Method ensures existence of connection with role-method "Ссылка выбранной статьи"
    /// </summary>
    public IReferenceEntryItemData EnsureRoleEntryReference(IReferenceData obj) {
      // The link is typed IReferenceEntryItemData, the element type of ReferenceEntryItemData at
      // position 21.
      return (IReferenceEntryItemData)EnsureByRole(RoleEntryReference, obj);
    }

    /// <summary>
    /// Method finds connection for role-method "Ссылка выбранной статьи"
    /// </summary>
    public IReferenceEntryItemData GetRoleEntryReference(IReferenceData obj) {
      return (IReferenceEntryItemData)GetByRole(RoleEntryReference, obj);
    }
    /// <summary>
    /// Method deletes connection for role-method "Ссылка выбранной статьи "
    /// </summary>
    public bool RemoveRoleEntryReference(IReferenceData obj) {
      // The same lookup-then-delete pattern as RemoveRoleConcept. It returns false only when no
      // link to obj was found.
      IReferenceEntryItemData connection = (IReferenceEntryItemData)GetByRole(RoleEntryReference, obj);
      if (connection == null) {
        return false;
      }
      connection.PrivateDelete();
      return true;
    }

    /// <summary>
    /// Property-collection object for working with role-method "Формулы"
    /// </summary>
    public ICoreObjectWrapperCollection<IFormulaTargetQualifierData> FormulaTargetQualifier {
      get {
        return (ICoreObjectWrapperCollection<IFormulaTargetQualifierData>)GetMemberValue(RoleFormulaTargetQualifier);
      }
    }

    /// <summary>
    /// Method ensures existence of connection with role-method "Формулы"
    /// </summary>
    public IAppointedFormulaData EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj) {
      // The link is typed IAppointedFormulaData, the element type of AppointedFormulaData at
      // position 18.
      return (IAppointedFormulaData)EnsureByRole(RoleFormulaTargetQualifier, obj);
    }

    /// <summary>
    /// Method finds connection for role-method "Формулы"
    /// </summary>
    public IAppointedFormulaData GetRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj) {
      return (IAppointedFormulaData)GetByRole(RoleFormulaTargetQualifier, obj);
    }
    /// <summary>
    /// Method deletes connection for role-method "Формулы "
    /// </summary>
    public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj) {
      IAppointedFormulaData connection = (IAppointedFormulaData)GetByRole(RoleFormulaTargetQualifier, obj);
      if (connection == null) {
        return false;
      }
      connection.PrivateDelete();
      return true;
    }

    /// <summary>
    /// Property-collection object for working with role-method "Дочерние элементы"
    /// </summary>
    public ICoreObjectWrapperCollection<IGroupPropertyOwnerData> MultiCatalogedElement {
      get {
        // This reads RoleMultiCatalogedElement at position 27, not RoleChildElements at 29, even
        // though both collections hold IGroupPropertyOwnerData.
        return (ICoreObjectWrapperCollection<IGroupPropertyOwnerData>)GetMemberValue(RoleMultiCatalogedElement);
      }
    }

    /// <summary>
    /// Method ensures existence of connection with role-method "Дочерние элементы"
    /// </summary>
    public IMultiCatalogedItemData EnsureRoleMultiCatalogedElement(IGroupPropertyOwnerData obj) {
      // The link is typed IMultiCatalogedItemData, the element type of the MultiCatalogedItemData
      // collection at position 28.
      return (IMultiCatalogedItemData)EnsureByRole(RoleMultiCatalogedElement, obj);
    }

    /// <summary>
    /// Method finds connection for role-method "Дочерние элементы"
    /// </summary>
    public IMultiCatalogedItemData GetRoleMultiCatalogedElement(IGroupPropertyOwnerData obj) {
      return (IMultiCatalogedItemData)GetByRole(RoleMultiCatalogedElement, obj);
    }
    /// <summary>
    /// Method deletes connection for role-method "Дочерние элементы "
    /// </summary>
    public bool RemoveRoleMultiCatalogedElement(IGroupPropertyOwnerData obj) {
      // The lookup and delete go through the position-27 role. Links held under RoleChildElements
      // are not touched by this method.
      IMultiCatalogedItemData connection = (IMultiCatalogedItemData)GetByRole(RoleMultiCatalogedElement, obj);
      if (connection == null) {
        return false;
      }
      connection.PrivateDelete();
      return true;
    }

    /// <summary>
    /// Property-collection object for working with role-method "Строка данных разветвленной группы"
    /// </summary>
    public ICoreObjectWrapperCollection<IMultiCatalogedItemData> MultiCatalogedItemData {
      get {
        return (ICoreObjectWrapperCollection<IMultiCatalogedItemData>)GetMemberValue(RoleMultiCatalogedItemData);
      }
    }

    /// <summary>
    /// Property-collection object for working with role-method "На пересечении сопоставленных концепций"
    /// </summary>
    public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData {
      get {
        return (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)GetMemberValue(RoleOverlappedAppointedConceptData);
      }
    }

    /// <summary>
    /// Property-collection object for working with role-method "Фрагменты ссылок"
    /// </summary>
    public ICoreObjectWrapperCollection<IReferenceEntryItemData> ReferenceEntryItemData {
      get {
        return (ICoreObjectWrapperCollection<IReferenceEntryItemData>)GetMemberValue(RoleReferenceEntryItemData);
      }
    }

    /// <summary>
    /// Property "Защита"
    /// </summary>
    public IGroupSecurityStorableData Security {
      get {
        // A single-valued role, read as one object rather than a collection. With no linked
        // security object the cast returns null.
        return (IGroupSecurityStorableData)GetMemberValue(RoleSecurity);
      }

      set {
        // Assigning replaces the one link for this role. What happens to the previous target is
        // decided by SetMemberValue.
        SetMemberValue(RoleSecurity, value);
      }
    }

    /// <summary>
    /// Property "Таблица настроек"
    /// </summary>
    public IInheritableTableSettingsData TableSettings {
      get {
        // A single-valued role like Security. A missing link reads as null.
        return (IInheritableTableSettingsData)GetMemberValue(RoleTableSettings);
      }

      set {
        SetMemberValue(RoleTableSettings, value);
      }
    }

    /// <summary>
    /// Property-collection object for working with role-method "Пользователь"
    /// </summary>
    public ICoreObjectWrapperCollection<IUserData> User {
      get {
        return (ICoreObjectWrapperCollection<IUserData>)GetMemberValue(RoleUser);
      }
    }

    /// <summary>
    /// Method ensures existence of connection with role-method "Пользователь"
    /// </summary>
    public IUserTableSettingsData EnsureRoleUser(IUserData obj) {
      // Per-user links are IUserTableSettingsData, one per user per call result. The argument is
      // the user, and the returned object holds that user's table settings.
      return (IUserTableSettingsData)EnsureByRole(RoleUser, obj);
    }

    /// <summary>
    /// Method finds connection for role-method "Пользователь"
    /// </summary>
    public IUserTableSettingsData GetRoleUser(IUserData obj) {
      return (IUserTableSettingsData)GetByRole(RoleUser, obj);
    }
    /// <summary>
    /// Method deletes connection for role-method "Пользователь "
    /// </summary>
    public bool RemoveRoleUser(IUserData obj) {
      // Removing deletes the user's settings link only. The IUserData passed in is not deleted.
      IUserTableSettingsData connection = (IUserTableSettingsData)GetByRole(RoleUser, obj);
      if (connection == null) {
        return false;
      }
      connection.PrivateDelete();
      return true;
    }

    /// <summary>
    /// Property-collection object for working with role-method "Таблица настроек для пользователя"
    /// </summary>
    public ICoreObjectWrapperCollection<IUserTableSettingsData> UserTableSettingsData {
      get {
        return (ICoreObjectWrapperCollection<IUserTableSettingsData>)GetMemberValue(RoleUserTableSettingsData);
      }
    }
  }
}
