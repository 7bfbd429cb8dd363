using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Properties {
    /// <summary>
    /// Таблица факторов вида
    /// </summary>
    public abstract class ViewpointFactoryTableData : CoreObject, IViewpointFactoryTableData {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="objectManager"></param>
        /// <param name="cls"></param>
        /// <param name="identifier"></param>
        /// <param name="storageType"></param>
        /// <param name="state"></param>
        protected ViewpointFactoryTableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Permanent, ObjectState state = ObjectState.Created)
            : base(objectManager, cls, identifier, storageType, state) {
        }

        #region .NET wrapper members
        /// <summary>
        /// Делает объект удаленным
        /// </summary>
        public void Delete() {
            // This only marks the object deleted through the base object. Links held by other
            // objects are not removed here.
            PrivateDelete();
        }
        #endregion
        #region .NET wrapper extra-class part
        /// <summary>
        /// Returns classifier wrapped by .NET class
        /// </summary>
        /// <returns>Run-time classifier description</returns>
        public static IRunTimeClass RunTimeClass() {
            // The lookup always uses the base type, even for a subclass instance, so the members
            // come from the classifier registered for this type. Each static member accessor calls
            // this again, so every property read goes back through the factory.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ViewpointFactoryTableData));
        }
        #endregion
        #region .NET wrapper stereotype members
        /// <summary>
        /// Returns the attribute "Идентификатор" wrapper static object
        /// </summary>
        public static IRunTimeAttribute AttributeId {
            // The index is the member's position in the run-time classifier's member list, so the
            // numbering from 0 to 7 must follow the model's order. If a member is added, removed
            // or reordered in the model, every accessor after it points at the wrong member. A
            // swap between an attribute and a role then makes the cast throw.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
        }

        /// <summary>
        /// Returns the attribute "Реверсная иерархия" wrapper static object
        /// </summary>
        public static IRunTimeAttribute AttributeReverseHierarchy {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
        }

        /// <summary>
        /// Returns the role "Концепция" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleConcept {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
        }

        /// <summary>
        /// Returns the role "Назначенная концепция" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleAppointedConceptData {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
        }

        /// <summary>
        /// Returns the role "Настроенная назначенная концепция" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleCustomizedAppointedConcept {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
        }

        /// <summary>
        /// Returns the role "Наложенная назначенная концепция" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleOverlappedAppointedConceptData {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
        }

        /// <summary>
        /// Returns the role "Ограничение области видимости по умолчанию" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleScopeStoredCondition {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
        }

        /// <summary>
        /// Returns the role "Строки таблицы факторов вида" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleViewpointFactoryTableRows {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; }
        }
        #endregion
        #region .NET wrapper attribute members
        /// <summary>
        /// Gets/sets the attribute "Идентификатор" value
        /// </summary>
        public Guid Id {
            // The cast unboxes, so a null stored value throws here rather than coming back as an
            // empty Guid.
            get { return (Guid)GetMemberValue(AttributeId); }
            set { SetMemberValue(AttributeId, value); }
        }

        /// <summary>
        /// Gets/sets the attribute "Реверсная иерархия" value
        /// </summary>
        public bool ReverseHierarchy {
            // The cast unboxes, so a null stored value throws here rather than reading as false.
            get { return (bool)GetMemberValue(AttributeReverseHierarchy); }
            set { SetMemberValue(AttributeReverseHierarchy, value); }
        }
        #endregion
        #region .NET wrapper role members
        /// <summary>
        /// Gets the role "Назначенная концепция" value
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData {
            // This lists the link objects of the "Концепция" role, while Concept lists the
            // concepts they point to. A concept joined through EnsureRoleConcept therefore shows
            // up in both.
            get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleAppointedConceptData); }
        }

        /// <summary>
        /// Gets the role "Концепция" value
        /// </summary>
        public ICoreObjectWrapperCollection<IConceptData> Concept {
            // This lists target concepts. Use AppointedConceptData or GetRoleConcept to reach the
            // link object that carries the relation.
            get { return (ICoreObjectWrapperCollection<IConceptData>)GetMemberValue(RoleConcept); }
        }

        /// <summary>
        /// Ensures the relation "Концепция" value. One call operation.
        /// </summary>
        public IAppointedConceptData EnsureRoleConcept(IConceptData obj) {
            // The result is the link object between this table and the concept, not the concept
            // itself. The cast throws if the role produces any other link type.
            return (IAppointedConceptData)EnsureByRole(RoleConcept, obj);
        }

        /// <summary>
        /// Gets the relation "Концепция" value. One call operation, but VERY time-consuming
        /// </summary>
        public IAppointedConceptData GetRoleConcept(IConceptData obj) {
            // The result is null when no link to this concept exists, which the Remove methods
            // depend on.
            return (IAppointedConceptData)GetByRole(RoleConcept, obj);
        }

        /// <summary>
        /// Removes the relation "Концепция" value
        /// </summary>
        /// <returns> false if relation has already been removed</returns>
        public bool RemoveRoleConcept(IConceptData obj) {
            // The relation is held by a separate link object of type IAppointedConceptData.
            // Removing it deletes that link and leaves the concept passed in untouched. The lookup
            // is the slow GetByRole call, so removal costs as much as a get.
            IAppointedConceptData footer = (IAppointedConceptData)GetByRole(RoleConcept, obj);
            // A missing link returns false instead of throwing, so calling this twice for the same
            // concept is harmless.
            if (footer == null) return false;
            footer.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Gets the role "Настроенная назначенная концепция" value
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept {
            get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleCustomizedAppointedConcept); }
        }

        /// <summary>
        /// Ensures the relation "Настроенная назначенная концепция" value. One call operation.
        /// </summary>
        public IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj) {
            // For this role the link type is IOverlappedAppointedConceptData, the same type listed
            // in OverlappedAppointedConceptData.
            return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj);
        }

        /// <summary>
        /// Gets the relation "Настроенная назначенная концепция" value. One call operation, but VERY time-consuming
        /// </summary>
        public IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj) {
            return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
        }

        /// <summary>
        /// Removes the relation "Настроенная назначенная концепция" value
        /// </summary>
        /// <returns> false if relation has already been removed</returns>
        public bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj) {
            // This deletes the overlapped link and leaves the appointed concept passed in
            // untouched. It returns false when no link exists.
            IOverlappedAppointedConceptData footer = (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
            if (footer == null) return false;
            footer.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Gets the role "Наложенная назначенная концепция" value
        /// </summary>
        public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData {
            get { return (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)GetMemberValue(RoleOverlappedAppointedConceptData); }
        }

        /// <summary>
        /// Gets/sets the relation "Ограничение области видимости по умолчанию" value
        /// </summary>
        public IStoredConditionData ScopeStoredCondition {
            // This is a single-valued relation and is set directly, unlike the collection roles,
            // which change only through the Ensure and Remove methods.
            get { return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition); }
            set { SetMemberValue(RoleScopeStoredCondition, value); }
        }

        /// <summary>
        /// Gets the role "Строки таблицы факторов вида" value
        /// </summary>
        public ICoreObjectWrapperCollection<IViewpointFactoryTableRowData> ViewpointFactoryTableRows {
            // This is a read-only collection, so rows are attached from the row side through
            // ViewpointFactoryTable.
            get { return (ICoreObjectWrapperCollection<IViewpointFactoryTableRowData>)GetMemberValue(RoleViewpointFactoryTableRows); }
        }
        #endregion
    }

    /// <summary>
    /// Строка таблицы факторов вида
    /// </summary>
    public class ViewpointFactoryTableRowData : CoreObject, IViewpointFactoryTableRowData {
        /// <summary>Code, read and written by the member name (the class has no positional Code attribute).</summary>
        public string Code { get => (string)GetMemberValue("Code"); set => SetMemberValue("Code", value); }
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="objectManager"></param>
        /// <param name="cls"></param>
        /// <param name="identifier"></param>
        /// <param name="storageType"></param>
        /// <param name="state"></param>
        protected ViewpointFactoryTableRowData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Permanent, ObjectState state = ObjectState.Created)
            : base(objectManager, cls, identifier, storageType, state) {
        }

        #region .NET wrapper members
        /// <summary>
        /// Делает объект удаленным
        /// </summary>
        public void Delete() {
            // This only marks the row deleted through the base object. Its link objects are not
            // removed here.
            PrivateDelete();
        }
        #endregion
        #region .NET wrapper extra-class part
        /// <summary>
        /// Returns classifier wrapped by .NET class
        /// </summary>
        /// <returns>Run-time classifier description</returns>
        public static IRunTimeClass RunTimeClass() {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ViewpointFactoryTableRowData));
        }
        #endregion
        #region .NET wrapper stereotype members
        /// <summary>
        /// Returns the role "Карта характеристик" wrapper static object
        /// </summary>
        public static IRunTimeRole RolePropDef {
            // Here the numbering runs from 0 to 15 over the row classifier's own member list and
            // mixes roles with attributes. Position 0 is a role and position 2 an attribute, so
            // each cast depends on the model's order just as it does in the table class.
            get { return (IRunTimeRole)RunTimeClass().AllMembers[0]; }
        }

        /// <summary>
        /// Returns the role "Непосредственное значение характеристики" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleDirectPropValueData {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; }
        }

        /// <summary>
        /// Returns the attribute "Идентификатор" wrapper static object
        /// </summary>
        public static IRunTimeAttribute AttributeId {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; }
        }

        /// <summary>
        /// Returns the attribute "Хэш" wrapper static object
        /// </summary>
        public static IRunTimeAttribute AttributeHash {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[3]; }
        }

        /// <summary>
        /// Returns the role "Реализуемый контракт" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleRealizedContract {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
        }

        /// <summary>
        /// Returns the role "Реализация контракта" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleContractRealizationData {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
        }

        /// <summary>
        /// Returns the role "Условия совместимости" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleCompatibilityConditions {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
        }

        /// <summary>
        /// Returns the role "Назначенный источник" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleContractPropertySource {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[7]; }
        }

        /// <summary>
        ///  Returns the role "Контрактное значение характеристики" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleContractPropValueData {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[8]; }
        }

        /// <summary>
        /// Returns the role "Квалификатор характеристики" wrapper static object
        /// </summary>
        public static IRunTimeRole RolePropertyQualifier {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[9]; }
        }

        /// <summary>
        /// Returns the role "Реализация характеристики" wrapper static object
        /// </summary>
        public static IRunTimeRole RolePropertyImplementationData {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[10]; }
        }

        /// <summary>
        /// Returns the role "Непосредственный источник формулы владельца" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleDirectFormulaSource {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[11]; }
        }

        /// <summary>
        /// Returns the role "Формула владельца" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleOwnerFormulaData {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[12]; }
        }

        /// <summary>
        /// Returns the attribute "Абсолютный код" wrapper static object
        /// </summary>
        public static IRunTimeAttribute AttributeAbsoluteCode {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[13]; }
        }

        /// <summary>
        /// Returns the attribute "Внутренний код" wrapper static object
        /// </summary>
        public static IRunTimeAttribute AttributeInnerCode {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[14]; }
        }

        /// <summary>
        /// Returns the role "Таблица факторов вида" wrapper static object
        /// </summary>
        public static IRunTimeRole RoleViewpointFactoryTable {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[15]; }
        }
        #endregion
        #region .NET wrapper attribute members
        /// <summary>
        /// Gets/sets the attribute "Внутренний код" value
        /// </summary>
        public string InnerCode {
            // The string casts pass null through, so an unset code reads as null here and in
            // AbsoluteCode.
            get { return (string)GetMemberValue(AttributeInnerCode); }
            set { SetMemberValue(AttributeInnerCode, value); }
        }

        /// <summary>
        /// Gets/sets the attribute "Хэш" value
        /// </summary>
        public int Hash {
            // The cast unboxes, so a null stored value throws here rather than reading as zero.
            get { return (int)GetMemberValue(AttributeHash); }
            set { SetMemberValue(AttributeHash, value); }
        }

        /// <summary>
        /// Gets/sets the attribute "Идентификатор" value
        /// </summary>
        public Guid Id {
            // The cast unboxes, so a null stored value throws here rather than coming back as an
            // empty Guid.
            get { return (Guid)GetMemberValue(AttributeId); }
            set { SetMemberValue(AttributeId, value); }
        }

        /// <summary>
        /// Gets/sets the attribute "Абсолютный код" value
        /// </summary>
        public string AbsoluteCode {
            get { return (string)GetMemberValue(AttributeAbsoluteCode); }
            set { SetMemberValue(AttributeAbsoluteCode, value); }
        }
        #endregion
        #region .NET wrapper role members
        /// <summary>
        /// Gets the role "Условия совместимости" value
        /// </summary>
        public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions {
            // This role has no Ensure, Get or Remove methods in this class, so its contents cannot
            // be changed through this wrapper.
            get { return (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>)GetMemberValue(RoleCompatibilityConditions); }
        }

        /// <summary>
        /// Gets the role "Назначенный источник" value
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource {
            // DirectFormulaSource has the same target type, IContractPropertySourceData, but a
            // different link type. A source can therefore be linked to one row through both roles,
            // and each link is found and removed separately.
            get { return (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleContractPropertySource); }
        }

        /// <summary>
        /// Ensures the relation "Назначенный источник" value. One call operation.
        /// </summary>
        public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj) {
            // The link type for this role is IContractPropValueData, the same type listed in
            // ContractPropValueData. The cast throws if the role produces another type.
            return (IContractPropValueData)EnsureByRole(RoleContractPropertySource, obj);
        }

        /// <summary>
        /// Gets the relation "Назначенный источник" value. One call operation, but VERY time-consuming
        /// </summary>
        public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj) {
            return (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
        }

        /// <summary>
        /// Removes the relation "Назначенный источник" value
        /// </summary>
        /// <returns> false if relation has already been removed</returns>
        public bool RemoveRoleContractPropertySource(IContractPropertySourceData obj) {
            // This deletes only the contract-value link. An owner-formula link to the same source
            // is left in place.
            IContractPropValueData footer = (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
            if (footer == null) return false;
            footer.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Gets the role "Контрактное значение характеристики" value
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData {
            get { return (ICoreObjectWrapperCollection<IContractPropValueData>)GetMemberValue(RoleContractPropValueData); }
        }

        /// <summary>
        /// Gets the role "Реализация контракта" value
        /// </summary>
        public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData {
            get { return (ICoreObjectWrapperCollection<IContractRealizationData>)GetMemberValue(RoleContractRealizationData); }
        }

        /// <summary>
        /// Gets the role "Непосредственный источник формулы владельца" value
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource {
            get { return (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleDirectFormulaSource); }
        }

        /// <summary>
        /// Ensures the relation "Непосредственный источник формулы владельца" value. One call operation.
        /// </summary>
        public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj) {
            // The link type here is IOwnerFormulaData, not IContractPropValueData, even though the
            // target type is the same as for "Назначенный источник".
            return (IOwnerFormulaData)EnsureByRole(RoleDirectFormulaSource, obj);
        }

        /// <summary>
        /// Gets the relation "Непосредственный источник формулы владельца" value. One call operation, but VERY time-consuming
        /// </summary>
        public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj) {
            return (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
        }

        /// <summary>
        /// Removes the relation "Непосредственный источник формулы владельца" value
        /// </summary>
        /// <returns> false if relation has already been removed</returns>
        public bool RemoveRoleDirectFormulaSource(IContractPropertySourceData obj) {
            // This deletes only the owner-formula link. A "Назначенный источник" link to the same
            // source is left in place.
            IOwnerFormulaData footer = (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
            if (footer == null) return false;
            footer.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Gets the role "Непосредственное значение характеристики" value
        /// </summary>
        public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData {
            get { return (ICoreObjectWrapperCollection<IDirectPropValueData>)GetMemberValue(RoleDirectPropValueData); }
        }

        /// <summary>
        /// Gets the role "Формула владельца" value
        /// </summary>
        public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData {
            get { return (ICoreObjectWrapperCollection<IOwnerFormulaData>)GetMemberValue(RoleOwnerFormulaData); }
        }

        /// <summary>
        /// Gets the role "Карта характеристик" value
        /// </summary>
        public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef {
            get { return (ICoreObjectWrapperCollection<IPropertyDefinitionData>)GetMemberValue(RolePropDef); }
        }

        /// <summary>
        /// Ensures the relation "Карта характеристик" value. One call operation.
        /// </summary>
        public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj) {
            // The link type for this role is IDirectPropValueData, the same type listed in
            // DirectPropValueData.
            return (IDirectPropValueData)EnsureByRole(RolePropDef, obj);
        }

        /// <summary>
        /// Gets the relation "Карта характеристик" value. One call operation, but VERY time-consuming
        /// </summary>
        public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj) {
            return (IDirectPropValueData)GetByRole(RolePropDef, obj);
        }

        /// <summary>
        /// Removes the relation "Карта характеристик" value
        /// </summary>
        /// <returns> false if relation has already been removed</returns>
        public bool RemoveRolePropDef(IPropertyDefinitionData obj) {
            // This deletes the direct value link and leaves the property definition untouched. It
            // returns false when no link exists.
            IDirectPropValueData footer = (IDirectPropValueData)GetByRole(RolePropDef, obj);
            if (footer == null) return false;
            footer.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Gets the role "Реализация характеристики" value
        /// </summary>
        public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData {
            get { return (ICoreObjectWrapperCollection<IPropertyImplementationData>)GetMemberValue(RolePropertyImplementationData); }
        }

        /// <summary>
        /// Gets the role "Квалификатор характеристики" value
        /// </summary>
        public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier {
            get { return (ICoreObjectWrapperCollection<IPropertyQualifierData>)GetMemberValue(RolePropertyQualifier); }
        }

        /// <summary>
        /// Ensures the relation "Квалификатор характеристики" value. One call operation.
        /// </summary>
        public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj) {
            // The link type for this role is IPropertyImplementationData, the same type listed in
            // PropertyImplementationData.
            return (IPropertyImplementationData)EnsureByRole(RolePropertyQualifier, obj);
        }

        /// <summary>
        /// Gets the relation "Квалификатор характеристики" value. One call operation, but VERY time-consuming
        /// </summary>
        public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj) {
            return (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
        }

        /// <summary>
        /// Removes the relation "Квалификатор характеристики" value
        /// </summary>
        /// <returns> false if relation has already been removed</returns>
        public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj) {
            // This deletes the implementation link and leaves the qualifier untouched. It returns
            // false when no link exists.
            IPropertyImplementationData footer = (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
            if (footer == null) return false;
            footer.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Gets the role "Реализуемый контракт" value
        /// </summary>
        public ICoreObjectWrapperCollection<IContractData> RealizedContract {
            get { return (ICoreObjectWrapperCollection<IContractData>)GetMemberValue(RoleRealizedContract); }
        }

        /// <summary>
        /// Ensures the relation "Реализуемый контракт" value. One call operation.
        /// </summary>
        public IContractRealizationData EnsureRoleRealizedContract(IContractData obj) {
            // The link type for this role is IContractRealizationData, the same type listed in
            // ContractRealizationData.
            return (IContractRealizationData)EnsureByRole(RoleRealizedContract, obj);
        }

        /// <summary>
        /// Gets the relation "Реализуемый контракт" value. One call operation, but VERY time-consuming
        /// </summary>
        public IContractRealizationData GetRoleRealizedContract(IContractData obj) {
            return (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
        }

        /// <summary>
        /// Removes the relation "Реализуемый контракт" value
        /// </summary>
        /// <returns> false if relation has already been removed</returns>
        public bool RemoveRoleRealizedContract(IContractData obj) {
            // This deletes the realization link and leaves the contract untouched. It returns
            // false when no link exists.
            IContractRealizationData footer = (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
            if (footer == null) return false;
            footer.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Gets/sets the relation "Таблица факторов вида" value
        /// </summary>
        public IViewpointFactoryTableData ViewpointFactoryTable {
            // This is a single-valued relation, so a row is attached to at most one table through
            // this property.
            get { return (IViewpointFactoryTableData)GetMemberValue(RoleViewpointFactoryTable); }
            set { SetMemberValue(RoleViewpointFactoryTable, value); }
        }
        #endregion
    }
}
