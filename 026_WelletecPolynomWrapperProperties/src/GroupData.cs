using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Группа.
	/// </summary>
	public class GroupData : MultiGroupData, IGroupData
	{
/// <summary>
/// Only derived classes can call this constructor directly. Without explicit arguments, the object
/// gets the default storage type and starts in ObjectState.Changed, so pass the state explicitly
/// when another one is needed.
/// </summary>
protected 	GroupData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Changed) :
            base(objectManager, cls, identifier, storageType, state)
        {
        }
        /// <summary>
        /// Возвращает класс в RunTimeModel.
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            // The lookup key is the fixed type GroupData, not the runtime type of an instance. A
            // derived class calling this static method therefore gets GroupData's classifier, and
            // the indexes below refer to that classifier's members.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(GroupData));
        }
		/// <summary>
		/// Возвращает атрибут ${scope.attribute.description} в RunTimeModel.
		/// </summary>
		public static IRunTimeAttribute AttributeDescription 
		{
            get {
 			    // Members are resolved by position, not by name. Indexes 0 to 50 in this class
 			    // must match the order of AllMembers in the classifier returned for GroupData. If
 			    // that order shifts, a getter either throws InvalidCastException (an attribute
 			    // where a role is expected, or the reverse) or silently returns a different member
 			    // of the same kind. Each access calls RunTimeClass() again, because nothing is
 			    // cached in this class.
 			    return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
			}
		}
		/// <summary>
		/// Возвращает атрибут ${scope.attribute.name} в RunTimeModel.
		/// </summary>
		public static IRunTimeAttribute AttributeName 
		{
            get {
 			    return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
			}
		}
		/// <summary>
		/// Возвращает атрибут ${scope.attribute.id} в RunTimeModel.
		/// </summary>
		public static IRunTimeAttribute AttributeId 
		{
            get {
 			    return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
			}
		}
		/// <summary>
		/// Возвращает роль ChildNodes в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleChildNodes 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
			}
		}
		/// <summary>
		/// Возвращает роль ParentNode в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleParentNode 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
			}
		}
		/// <summary>
		/// Возвращает роль WhereRootNode в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleWhereRootNode 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
			}
		}
		/// <summary>
		/// Возвращает роль AllParentNodes в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleAllParentNodes 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
			}
		}
		/// <summary>
		/// Возвращает роль AllChildNodes в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleAllChildNodes 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];
			}
		}
		/// <summary>
		/// Возвращает роль CatalogNodeToCatalogNodeData_AllChildNodes в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];
			}
		}
		/// <summary>
		/// Возвращает роль CatalogNodeToCatalogNodeData_AllParentNodes в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[9];
			}
		}
		/// <summary>
		/// Возвращает роль Catalog в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleCatalog 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10];
			}
		}
		/// <summary>
		/// Возвращает роль SerialNumbers в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleSerialNumbers 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[11];
			}
		}
		/// <summary>
		/// Возвращает атрибут ${scope.attribute.reverse-hierarchy} в RunTimeModel.
		/// </summary>
		public static IRunTimeAttribute AttributeReverseHierarchy 
		{
            get {
 			    return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[12];
			}
		}
		/// <summary>
		/// Возвращает роль Concept в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleConcept 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[13];
			}
		}
		/// <summary>
		/// Возвращает роль AppointedConceptData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleAppointedConceptData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[14];
			}
		}
		/// <summary>
		/// Возвращает роль CustomizedAppointedConcept в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleCustomizedAppointedConcept 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[15];
			}
		}
		/// <summary>
		/// Возвращает роль OverlappedAppointedConceptData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleOverlappedAppointedConceptData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[16];
			}
		}
		/// <summary>
		/// Возвращает роль Target Qualifier в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleFormulaTargetQualifier 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[17];
			}
		}
		/// <summary>
		/// Возвращает роль AppointedFormulaData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleAppointedFormulaData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[18];
			}
		}
		/// <summary>
		/// Возвращает атрибут ${scope.attribute.icon-code} в RunTimeModel.
		/// </summary>
		public static IRunTimeAttribute AttributeIconCode 
		{
            get {
 			    return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[19];
			}
		}
		/// <summary>
		/// Возвращает роль EntryReference в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleEntryReference 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[20];
			}
		}
		/// <summary>
		/// Возвращает роль ReferenceEntryItemData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleReferenceEntryItemData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[21];
			}
		}
		/// <summary>
		/// Возвращает роль Security в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleSecurity 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[22];
			}
		}
		/// <summary>
		/// Возвращает роль TableSettings в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleTableSettings 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[23];
			}
		}
		/// <summary>
		/// Возвращает роль User в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleUser 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[24];
			}
		}
		/// <summary>
		/// Возвращает роль UserTableSettingsData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleUserTableSettingsData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[25];
			}
		}
		/// <summary>
		/// Возвращает атрибут ${scope.attribute.class-id} в RunTimeModel.
		/// </summary>
		public static IRunTimeAttribute AttributeClassId 
		{
            get {
 			    return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[26];
			}
		}
		/// <summary>
		/// Возвращает роль MultiCatalogedElement в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleMultiCatalogedElement 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[27];
			}
		}
		/// <summary>
		/// Возвращает роль MultiCatalogedItemData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleMultiCatalogedItemData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[28];
			}
		}
		/// <summary>
		/// Возвращает роль ChildElements в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleChildElements 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[29];
			}
		}
		/// <summary>
		/// Возвращает роль Condition в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleScopeStoredCondition 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[30];
			}
		}
		/// <summary>
		/// Возвращает роль LinkDefinitionEnds в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleLinkDefinitionEnds 
		{
            get {
 			    // RoleLinkDefinitionEnds works together with RoleLinkDefinitionEndScopeData at
 			    // index 32. Links made through it are cast to ILinkDefinitionEndScopeData.
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[31];
			}
		}
		/// <summary>
		/// Возвращает роль LinkDefinitionEndScopeData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleLinkDefinitionEndScopeData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[32];
			}
		}
		/// <summary>
		/// Возвращает роль PropDef в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RolePropDef 
		{
            get {
 			    // RolePropDef works together with RoleDirectPropValueData at index 34.
 			    // EnsureRolePropDef returns IDirectPropValueData, which is the element type of the
 			    // DirectPropValueData collection.
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[33];
			}
		}
		/// <summary>
		/// Возвращает роль DirectPropValueData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleDirectPropValueData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[34];
			}
		}
		/// <summary>
		/// Возвращает атрибут ${scope.attribute.Hash} в RunTimeModel.
		/// </summary>
		public static IRunTimeAttribute AttributeHash 
		{
            get {
 			    return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[35];
			}
		}
		/// <summary>
		/// Возвращает роль RealizedContract в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleRealizedContract 
		{
            get {
 			    // RoleRealizedContract works together with RoleContractRealizationData at index
 			    // 37. Links made through it are cast to IContractRealizationData.
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[36];
			}
		}
		/// <summary>
		/// Возвращает роль ContractRealizationData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleContractRealizationData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[37];
			}
		}
		/// <summary>
		/// Возвращает роль CompatibilityConditions в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleCompatibilityConditions 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[38];
			}
		}
		/// <summary>
		/// Возвращает роль ContractPropertySource в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleContractPropertySource 
		{
            get {
 			    // RoleContractPropertySource works together with RoleContractPropValueData at
 			    // index 40. Links made through it are cast to IContractPropValueData.
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[39];
			}
		}
		/// <summary>
		/// Возвращает роль ContractPropValueData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleContractPropValueData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[40];
			}
		}
		/// <summary>
		/// Возвращает роль PropertyQualifier в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RolePropertyQualifier 
		{
            get {
 			    // RolePropertyQualifier works together with RolePropertyImplementationData at
 			    // index 42. Links made through it are cast to IPropertyImplementationData.
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[41];
			}
		}
		/// <summary>
		/// Возвращает роль PropertyImplementationData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RolePropertyImplementationData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[42];
			}
		}
		/// <summary>
		/// Возвращает роль DirectFormulaSource в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleDirectFormulaSource 
		{
            get {
 			    // RoleDirectFormulaSource works together with RoleOwnerFormulaData at index 44.
 			    // Links made through it are cast to IOwnerFormulaData.
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[43];
			}
		}
		/// <summary>
		/// Возвращает роль OwnerFormulaData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleOwnerFormulaData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[44];
			}
		}
		/// <summary>
		/// Возвращает роль Document в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleDocument 
		{
            get {
 			    // RoleDocument works together with RoleOwnedDocumentData at index 46. Links made
 			    // through it are cast to IOwnedDocumentData.
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[45];
			}
		}
		/// <summary>
		/// Возвращает роль OwnedDocumentData в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleOwnedDocumentData 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[46];
			}
		}
		/// <summary>
		/// Возвращает атрибут ${scope.attribute.Applicability} в RunTimeModel.
		/// </summary>
		public static IRunTimeAttribute AttributeApplicability 
		{
            get {
 			    return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[47];
			}
		}
		/// <summary>
		/// Возвращает роль UsersSource в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleUsersSource 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[48];
			}
		}
		/// <summary>
		/// Возвращает роль UsersInfoStorage в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleUsersInfoStorage 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[49];
			}
		}
		/// <summary>
		/// Возвращает роль ElementFactory в RunTimeModel.
		/// </summary>
		public static IRunTimeRole RoleElementFactory 
		{
            get {
 			    return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[50];
			}
		}



 

		/// <summary>
		/// Значение атрибута Hash
		/// </summary>
		public int Hash
        {
			
			get
            {
                // Unboxing needs a boxed int exactly. If GetMemberValue returns null, this throws
                // NullReferenceException instead of yielding 0, and a boxed long or short throws
                // InvalidCastException.
                return (int)GetMemberValue(AttributeHash);
            }			
			set
            {
                SetMemberValue(AttributeHash, value);
            }
		}

		/// <summary>
		/// Значение атрибута Applicability
		/// </summary>
		public ApplicabilityKind Applicability
        {
			
			get
            {
                // The stored value is unboxed as int first, so the member must hold a boxed int. A
                // boxed uint, long or ApplicabilityKind throws InvalidCastException, and null
                // throws NullReferenceException. The int is then reinterpreted as uint, which
                // keeps all 32 bits in the default unchecked context. For example, a stored -1
                // becomes 4294967295, and -2147483648 becomes 2147483648, before the enum cast.
                return (ApplicabilityKind)(uint)(int)GetMemberValue(AttributeApplicability);
            }			
			set
            {
                // This mirrors the getter: the enum goes through uint to int, so storage always
                // receives a boxed int. A value of 2147483648 (0x80000000) is stored as
                // -2147483648 and reads back as the same enum value. Change both casts together or
                // the round trip breaks. Under checked arithmetic, values above int.MaxValue would
                // throw OverflowException here instead of wrapping.
                SetMemberValue(AttributeApplicability, (int)(uint)value);
            }
		}

		/// <summary>
		/// Коллекция объектов сущности <see cref="CompatibilityConditionForPropertyOwnerData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли CompatibilityConditions (Conditions, которые назначаются PropertyOwnerData)
		/// </summary>
		public ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData> CompatibilityConditions
        {
            get
            {
				// GetMemberValue is called on every read, and the property has no setter. To
				// change membership, go through the returned collection or through the Ensure and
				// Remove methods where they exist.
				return (ICoreObjectWrapperCollection<ICompatibilityConditionForPropertyOwnerData>)GetMemberValue(RoleCompatibilityConditions);
            }			
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="ContractPropertySourceData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли ContractPropertySource (Свойство в контракте)
		/// </summary>
		public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySource
        {
            get
            {
				return (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleContractPropertySource);
            }			
		}
		/// <summary>
		/// Обеспечивает наличие в роли RoleContractPropertySource объекта сущности <see cref="ContractPropertySourceData"/>.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractPropertySourceData"/>, наличие которого необходимо обеспечить.</param>
		public IContractPropValueData EnsureRoleContractPropertySource(IContractPropertySourceData obj)
		{
			// This returns the link object for obj, not obj. The cast requires EnsureByRole to
			// produce an IContractPropValueData for this role, so passing a different role here
			// would end in InvalidCastException.
			return (IContractPropValueData)EnsureByRole(RoleContractPropertySource, obj);
		}
		/// <summary>
		/// Возвращает объект сущности <see cref="ContractPropertySourceData"/> со связью через роль RoleContractPropertySource.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractPropertySourceData"/> обратной роли. </param>
		/// <returns>Объект сущности <see cref="ContractPropertySourceData"/> в роли RoleContractPropertySource или <c>null</c> в случае отсутствия объекта в данной роли.</returns>
		public IContractPropValueData GetRoleContractPropertySource(IContractPropertySourceData obj)
		{
			// The result is null when obj has no link through this role; casting null passes it
			// through unchanged.
			return (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
		}
		/// <summary>
		/// Удаляет объект сущности <see cref="ContractPropertySourceData"/> из роли RoleContractPropertySource, если он там есть.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractPropertySourceData"/>, который необходимо удалить из роли RoleContractPropertySource.</param>
		/// <returns><c>true</c>, объект есть в роли и его нужно удалить. <c>false</c>, объекта нет в роли, и его не нужно удалять.</returns>
		public bool RemoveRoleContractPropertySource(IContractPropertySourceData obj)
		{
			// The object looked up is the link between this group and obj, typed
			// IContractPropValueData, not obj itself. Ensure and Get in this group of methods
			// return the same kind of link object.
			var relation = (IContractPropValueData)GetByRole(RoleContractPropertySource, obj);
			// A null link means obj has no relation through this role. Nothing is deleted and the
			// call returns false, so removing an absent object is not an error.
			if (relation == null) return false;
			// Only the link found for obj is deleted here. True is returned only after
			// PrivateDelete completes; if it throws, the exception reaches the caller and no
			// result is returned.
			relation.PrivateDelete();
			return true;
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="ContractPropValueData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли ContractPropValueData (Контрактно-определяемое значение свойства)
		/// </summary>
		public ICoreObjectWrapperCollection<IContractPropValueData> ContractPropValueData
        {
            get
            {
				// This collection holds link objects of the type returned by
				// EnsureRoleContractPropertySource, not the ContractPropertySourceData objects
				// themselves.
				return (ICoreObjectWrapperCollection<IContractPropValueData>)GetMemberValue(RoleContractPropValueData);
            }			
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="ContractRealizationData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли ContractRealizationData (Реализация контракта)
		/// </summary>
		public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData
        {
            get
            {
				return (ICoreObjectWrapperCollection<IContractRealizationData>)GetMemberValue(RoleContractRealizationData);
            }			
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="ContractPropertySourceData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли DirectFormulaSource (Источник значения свойства)
		/// </summary>
		public ICoreObjectWrapperCollection<IContractPropertySourceData> DirectFormulaSource
        {
            get
            {
				return (ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleDirectFormulaSource);
            }			
		}
		/// <summary>
		/// Обеспечивает наличие в роли RoleDirectFormulaSource объекта сущности <see cref="ContractPropertySourceData"/>.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractPropertySourceData"/>, наличие которого необходимо обеспечить.</param>
		public IOwnerFormulaData EnsureRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			// RoleDirectFormulaSource takes the same IContractPropertySourceData type as
			// RoleContractPropertySource but its links are cast to IOwnerFormulaData. The two
			// roles are not interchangeable, because swapping them makes these casts fail.
			return (IOwnerFormulaData)EnsureByRole(RoleDirectFormulaSource, obj);
		}
		/// <summary>
		/// Возвращает объект сущности <see cref="ContractPropertySourceData"/> со связью через роль RoleDirectFormulaSource.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractPropertySourceData"/> обратной роли. </param>
		/// <returns>Объект сущности <see cref="ContractPropertySourceData"/> в роли RoleDirectFormulaSource или <c>null</c> в случае отсутствия объекта в данной роли.</returns>
		public IOwnerFormulaData GetRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			return (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
		}
		/// <summary>
		/// Удаляет объект сущности <see cref="ContractPropertySourceData"/> из роли RoleDirectFormulaSource, если он там есть.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractPropertySourceData"/>, который необходимо удалить из роли RoleDirectFormulaSource.</param>
		/// <returns><c>true</c>, объект есть в роли и его нужно удалить. <c>false</c>, объекта нет в роли, и его не нужно удалять.</returns>
		public bool RemoveRoleDirectFormulaSource(IContractPropertySourceData obj)
		{
			// This uses the same lookup-then-delete sequence as RemoveRoleContractPropertySource.
			// Here the deleted object is the IOwnerFormulaData link for obj.
			var relation = (IOwnerFormulaData)GetByRole(RoleDirectFormulaSource, obj);
			if (relation == null) return false;
			relation.PrivateDelete();
			return true;
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="DirectPropValueData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли DirectPropValueData (Назначение свойства)
		/// </summary>
		public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData
        {
            get
            {
				return (ICoreObjectWrapperCollection<IDirectPropValueData>)GetMemberValue(RoleDirectPropValueData);
            }			
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="DocumentData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли Document (Информация о присоединении отчета либо справочной информации)
		/// </summary>
		public ICoreObjectWrapperCollection<IDocumentData> Document
        {
            get
            {
				return (ICoreObjectWrapperCollection<IDocumentData>)GetMemberValue(RoleDocument);
            }			
		}
		/// <summary>
		/// Обеспечивает наличие в роли RoleDocument объекта сущности <see cref="DocumentData"/>.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="DocumentData"/>, наличие которого необходимо обеспечить.</param>
		public IOwnedDocumentData EnsureRoleDocument(IDocumentData obj)
		{
			return (IOwnedDocumentData)EnsureByRole(RoleDocument, obj);
		}
		/// <summary>
		/// Возвращает объект сущности <see cref="DocumentData"/> со связью через роль RoleDocument.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="DocumentData"/> обратной роли. </param>
		/// <returns>Объект сущности <see cref="DocumentData"/> в роли RoleDocument или <c>null</c> в случае отсутствия объекта в данной роли.</returns>
		public IOwnedDocumentData GetRoleDocument(IDocumentData obj)
		{
			return (IOwnedDocumentData)GetByRole(RoleDocument, obj);
		}
		/// <summary>
		/// Удаляет объект сущности <see cref="DocumentData"/> из роли RoleDocument, если он там есть.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="DocumentData"/>, который необходимо удалить из роли RoleDocument.</param>
		/// <returns><c>true</c>, объект есть в роли и его нужно удалить. <c>false</c>, объекта нет в роли, и его не нужно удалять.</returns>
		public bool RemoveRoleDocument(IDocumentData obj)
		{
			// The deleted object is the IOwnedDocumentData link for obj. The document wrapper
			// passed in is only used as the lookup key.
			var relation = (IOwnedDocumentData)GetByRole(RoleDocument, obj);
			if (relation == null) return false;
			relation.PrivateDelete();
			return true;
		}
		/// <summary>
		/// Значение атрибута ElementFactory
		/// </summary>
		public IElementFactoryData ElementFactory
        {
			
			get
            {
                // The value is stored through the role RoleElementFactory (index 50), so it is a
                // related object, not a plain attribute value. The getter casts whatever the role
                // holds to IElementFactoryData.
                return (IElementFactoryData)GetMemberValue(RoleElementFactory);
            }			
			set
            {
                // The value goes through the same role that the getter reads, so the assigned
                // object must satisfy IElementFactoryData for later reads to cast cleanly.
                SetMemberValue(RoleElementFactory, value);
            }
		}

		/// <summary>
		/// Коллекция объектов сущности <see cref="LinkDefinitionEndData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли LinkDefinitionEnds (Концы связи)
		/// </summary>
		public ICoreObjectWrapperCollection<ILinkDefinitionEndData> LinkDefinitionEnds
        {
            get
            {
				return (ICoreObjectWrapperCollection<ILinkDefinitionEndData>)GetMemberValue(RoleLinkDefinitionEnds);
            }			
		}
		/// <summary>
		/// Обеспечивает наличие в роли RoleLinkDefinitionEnds объекта сущности <see cref="LinkDefinitionEndData"/>.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="LinkDefinitionEndData"/>, наличие которого необходимо обеспечить.</param>
		public ILinkDefinitionEndScopeData EnsureRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
		{
			return (ILinkDefinitionEndScopeData)EnsureByRole(RoleLinkDefinitionEnds, obj);
		}
		/// <summary>
		/// Возвращает объект сущности <see cref="LinkDefinitionEndData"/> со связью через роль RoleLinkDefinitionEnds.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="LinkDefinitionEndData"/> обратной роли. </param>
		/// <returns>Объект сущности <see cref="LinkDefinitionEndData"/> в роли RoleLinkDefinitionEnds или <c>null</c> в случае отсутствия объекта в данной роли.</returns>
		public ILinkDefinitionEndScopeData GetRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
		{
			return (ILinkDefinitionEndScopeData)GetByRole(RoleLinkDefinitionEnds, obj);
		}
		/// <summary>
		/// Удаляет объект сущности <see cref="LinkDefinitionEndData"/> из роли RoleLinkDefinitionEnds, если он там есть.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="LinkDefinitionEndData"/>, который необходимо удалить из роли RoleLinkDefinitionEnds.</param>
		/// <returns><c>true</c>, объект есть в роли и его нужно удалить. <c>false</c>, объекта нет в роли, и его не нужно удалять.</returns>
		public bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
		{
			// The deleted object is the ILinkDefinitionEndScopeData link, and obj serves only as
			// the lookup key.
			var relation = (ILinkDefinitionEndScopeData)GetByRole(RoleLinkDefinitionEnds, obj);
			if (relation == null) return false;
			relation.PrivateDelete();
			return true;
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="LinkDefinitionEndScopeData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли LinkDefinitionEndScopeData (Область концов связи)
		/// </summary>
		public ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData> LinkDefinitionEndScopeData
        {
            get
            {
				// This collection holds link objects of the type returned by
				// EnsureRoleLinkDefinitionEnds.
				return (ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData>)GetMemberValue(RoleLinkDefinitionEndScopeData);
            }			
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="OwnedDocumentData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли OwnedDocumentData (Информация о документе, принадлежащем объекту)
		/// </summary>
		public ICoreObjectWrapperCollection<IOwnedDocumentData> OwnedDocumentData
        {
            get
            {
				// This collection holds link objects of the type returned by EnsureRoleDocument.
				return (ICoreObjectWrapperCollection<IOwnedDocumentData>)GetMemberValue(RoleOwnedDocumentData);
            }			
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="OwnerFormulaData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли OwnerFormulaData (Информация о формуле, назначенной объекту)
		/// </summary>
		public ICoreObjectWrapperCollection<IOwnerFormulaData> OwnerFormulaData
        {
            get
            {
				// This collection holds link objects of the type returned by
				// EnsureRoleDirectFormulaSource.
				return (ICoreObjectWrapperCollection<IOwnerFormulaData>)GetMemberValue(RoleOwnerFormulaData);
            }			
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="PropertyDefinitionData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли PropDef (Определение свойства)
		/// </summary>
		public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef
        {
            get
            {
				return (ICoreObjectWrapperCollection<IPropertyDefinitionData>)GetMemberValue(RolePropDef);
            }			
		}
		/// <summary>
		/// Обеспечивает наличие в роли RolePropDef объекта сущности <see cref="PropertyDefinitionData"/>.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="PropertyDefinitionData"/>, наличие которого необходимо обеспечить.</param>
		public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj)
		{
			return (IDirectPropValueData)EnsureByRole(RolePropDef, obj);
		}
		/// <summary>
		/// Возвращает объект сущности <see cref="PropertyDefinitionData"/> со связью через роль RolePropDef.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="PropertyDefinitionData"/> обратной роли. </param>
		/// <returns>Объект сущности <see cref="PropertyDefinitionData"/> в роли RolePropDef или <c>null</c> в случае отсутствия объекта в данной роли.</returns>
		public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj)
		{
			return (IDirectPropValueData)GetByRole(RolePropDef, obj);
		}
		/// <summary>
		/// Удаляет объект сущности <see cref="PropertyDefinitionData"/> из роли RolePropDef, если он там есть.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="PropertyDefinitionData"/>, который необходимо удалить из роли RolePropDef.</param>
		/// <returns><c>true</c>, объект есть в роли и его нужно удалить. <c>false</c>, объекта нет в роли, и его не нужно удалять.</returns>
		public bool RemoveRolePropDef(IPropertyDefinitionData obj)
		{
			// The deleted object is the IDirectPropValueData link for obj, of the type listed in
			// the DirectPropValueData collection.
			var relation = (IDirectPropValueData)GetByRole(RolePropDef, obj);
			if (relation == null) return false;
			relation.PrivateDelete();
			return true;
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="PropertyImplementationData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли PropertyImplementationData (Свойство, которое имело отношения с данным объектом)
		/// </summary>
		public ICoreObjectWrapperCollection<IPropertyImplementationData> PropertyImplementationData
        {
            get
            {
				// This collection holds link objects of the type returned by
				// EnsureRolePropertyQualifier.
				return (ICoreObjectWrapperCollection<IPropertyImplementationData>)GetMemberValue(RolePropertyImplementationData);
            }			
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="PropertyQualifierData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли PropertyQualifier (Источник значения данного свойства)
		/// </summary>
		public ICoreObjectWrapperCollection<IPropertyQualifierData> PropertyQualifier
        {
            get
            {
				return (ICoreObjectWrapperCollection<IPropertyQualifierData>)GetMemberValue(RolePropertyQualifier);
            }			
		}
		/// <summary>
		/// Обеспечивает наличие в роли RolePropertyQualifier объекта сущности <see cref="PropertyQualifierData"/>.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="PropertyQualifierData"/>, наличие которого необходимо обеспечить.</param>
		public IPropertyImplementationData EnsureRolePropertyQualifier(IPropertyQualifierData obj)
		{
			return (IPropertyImplementationData)EnsureByRole(RolePropertyQualifier, obj);
		}
		/// <summary>
		/// Возвращает объект сущности <see cref="PropertyQualifierData"/> со связью через роль RolePropertyQualifier.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="PropertyQualifierData"/> обратной роли. </param>
		/// <returns>Объект сущности <see cref="PropertyQualifierData"/> в роли RolePropertyQualifier или <c>null</c> в случае отсутствия объекта в данной роли.</returns>
		public IPropertyImplementationData GetRolePropertyQualifier(IPropertyQualifierData obj)
		{
			return (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
		}
		/// <summary>
		/// Удаляет объект сущности <see cref="PropertyQualifierData"/> из роли RolePropertyQualifier, если он там есть.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="PropertyQualifierData"/>, который необходимо удалить из роли RolePropertyQualifier.</param>
		/// <returns><c>true</c>, объект есть в роли и его нужно удалить. <c>false</c>, объекта нет в роли, и его не нужно удалять.</returns>
		public bool RemoveRolePropertyQualifier(IPropertyQualifierData obj)
		{
			// The deleted object is the IPropertyImplementationData link for obj, and obj serves
			// only as the lookup key.
			var relation = (IPropertyImplementationData)GetByRole(RolePropertyQualifier, obj);
			if (relation == null) return false;
			relation.PrivateDelete();
			return true;
		}
		/// <summary>
		/// Коллекция объектов сущности <see cref="ContractData"/>, которые НАЗНАЧАЮТСЯ текущему объекту при реализации роли RealizedContract (Реализованный контракт)
		/// </summary>
		public ICoreObjectWrapperCollection<IContractData> RealizedContract
        {
            get
            {
				return (ICoreObjectWrapperCollection<IContractData>)GetMemberValue(RoleRealizedContract);
            }			
		}
		/// <summary>
		/// Обеспечивает наличие в роли RoleRealizedContract объекта сущности <see cref="ContractData"/>.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractData"/>, наличие которого необходимо обеспечить.</param>
		public IContractRealizationData EnsureRoleRealizedContract(IContractData obj)
		{
			return (IContractRealizationData)EnsureByRole(RoleRealizedContract, obj);
		}
		/// <summary>
		/// Возвращает объект сущности <see cref="ContractData"/> со связью через роль RoleRealizedContract.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractData"/> обратной роли. </param>
		/// <returns>Объект сущности <see cref="ContractData"/> в роли RoleRealizedContract или <c>null</c> в случае отсутствия объекта в данной роли.</returns>
		public IContractRealizationData GetRoleRealizedContract(IContractData obj)
		{
			return (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
		}
		/// <summary>
		/// Удаляет объект сущности <see cref="ContractData"/> из роли RoleRealizedContract, если он там есть.
		/// </summary>
		/// <param name="obj">Объект сущности <see cref="ContractData"/>, который необходимо удалить из роли RoleRealizedContract.</param>
		/// <returns><c>true</c>, объект есть в роли и его нужно удалить. <c>false</c>, объекта нет в роли, и его не нужно удалять.</returns>
		public bool RemoveRoleRealizedContract(IContractData obj)
		{
			// The deleted object is the IContractRealizationData link for obj, and obj serves only
			// as the lookup key.
			var relation = (IContractRealizationData)GetByRole(RoleRealizedContract, obj);
			if (relation == null) return false;
			relation.PrivateDelete();
			return true;
		}
		/// <summary>
		/// Значение атрибута ScopeStoredCondition
		/// </summary>
		public IStoredConditionData ScopeStoredCondition
        {
			
			get
            {
                // The value is stored through the role at index 30, so it is a related object cast
                // to IStoredConditionData, not a plain attribute value.
                return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition);
            }			
			set
            {
                // Reads go through the same role with an IStoredConditionData cast, so the getter
                // and setter must keep using one role.
                SetMemberValue(RoleScopeStoredCondition, value);
            }
		}


    }
}
