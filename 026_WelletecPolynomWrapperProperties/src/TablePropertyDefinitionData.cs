using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

// CODEGEN_USINGS - Не удалять этот комментарий - в него встраиваются using из других сборок

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Typed wrapper over a runtime-model class. Every member below is read and written through
	/// metamodel descriptors rather than through fields of its own.
	/// </summary>
	public class TablePropertyDefinitionData : PropertyDefinitionData, ITablePropertyDefinitionData
	{
/// <summary>
/// Основной конструктор - доступен другим сборкам, создает новый объект
/// </summary>
/// <param name="objectManager">Менеджер объектов</param>
/// <param name="cls">Мета-информация о классе</param>
/// <param name="identifier">Идентификатор объекта</param>
/// <param name="storageType">Тип хранения объекта на сервере</param>
/// <param name="state">Состояние создаваемого объекта</param>
		protected TablePropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : 
		                base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		
		/// <summary>
		/// The classifier is resolved through the factory on every call and is not cached here.
		/// Each static descriptor below repeats this lookup.
		/// </summary>
		public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)(RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TablePropertyDefinitionData))); }
/// <summary>
/// Mетамодельный атрибут Id
/// </summary>
		public static IRunTimeAttribute AttributeId {
			// The index is the member's position in this class's AllMembers, so indices 0 to 26
			// must follow that order exactly. Because of `as`, a slot holding a role where an
			// attribute is expected yields null rather than throwing. A shifted order can also
			// silently return another member of the same kind.
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[0] as IRunTimeAttribute;  }
		}

/// <summary>
/// Mетамодельный атрибут AbsoluteCode
/// </summary>
		public static IRunTimeAttribute AttributeAbsoluteCode {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[1] as IRunTimeAttribute;  }
		}

/// <summary>
/// Mетамодельная роль PersistentSubscribers
/// </summary>
		public static IRunTimeRole RolePersistentSubscribers {
			// Roles and attributes share one index sequence: positions 2 and 3 are roles lying
			// between attributes 1 and 4.
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[2] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль PersistentSubscriptionData
/// </summary>
		public static IRunTimeRole RolePersistentSubscriptionData {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[3] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельный атрибут Description
/// </summary>
		public static IRunTimeAttribute AttributeDescription {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[4] as IRunTimeAttribute;  }
		}

/// <summary>
/// Mетамодельная роль StringAttributes
/// </summary>
		public static IRunTimeRole RoleStringAttributes {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[5] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль OwnerNode
/// </summary>
		public static IRunTimeRole RoleOwnerNode {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[6] as IRunTimeRole; }
		}


		/// <summary>
		/// The same ordering rule applies without a summary: index 7 must match the classifier's
		/// member order.
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionEnd {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[7] as IRunTimeRole; }
		}


		public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[8] as IRunTimeRole; }
		}


		public static IRunTimeRole RolePropValueOwnerImpl {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[9] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль PropertyImplementationData
/// </summary>
		public static IRunTimeRole RolePropertyImplementationData {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[10] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль StructureItemTableSettings
/// </summary>
		public static IRunTimeRole RoleStructureItemTableSettings {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[11] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль TableColumnDefinitionData
/// </summary>
		public static IRunTimeRole RoleTableColumnDefinitionData {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[12] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельный атрибут Name
/// </summary>
		public static IRunTimeAttribute AttributeName {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[13] as IRunTimeAttribute;  }
		}

/// <summary>
/// Mетамодельная роль PropValues
/// </summary>
		public static IRunTimeRole RolePropValues {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[14] as IRunTimeRole; }
		}


		public static IRunTimeRole RoleInPropertySources {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[15] as IRunTimeRole; }
		}


		/// <summary>
		/// Index 16 (InSearchConditions) and index 26 (InSearchCondition) are separate members. The
		/// InSearchCondition collection below reads index 26.
		/// </summary>
		public static IRunTimeRole RoleInSearchConditions {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[16] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль DirectOwner
/// </summary>
		public static IRunTimeRole RoleDirectOwner {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[17] as IRunTimeRole; }
		}


		public static IRunTimeRole RoleDirectPropValueData {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[18] as IRunTimeRole; }
		}


		public static IRunTimeRole RoleScopeStoredCondition {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[19] as IRunTimeRole; }
		}


		public static IRunTimeRole RoleLinkDefinitionEnds {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[20] as IRunTimeRole; }
		}


		public static IRunTimeRole RoleLinkDefinitionEndScopeData {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[21] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль ContractPropertySources
/// </summary>
		public static IRunTimeRole RoleContractPropertySources {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[22] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль ContractRealizer
/// </summary>
		public static IRunTimeRole RoleContractRealizer {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[23] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль ContractRealizationData
/// </summary>
		public static IRunTimeRole RoleContractRealizationData {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[24] as IRunTimeRole; }
		}


		public static IRunTimeRole RolePropertySources {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[25] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль InSearchCondition
/// </summary>
		public static IRunTimeRole RoleInSearchCondition {
			get { return ((IRunTimeClassifier)(TablePropertyDefinitionData.RunTimeClass())).AllMembers[26] as IRunTimeRole; }
		}




		/// <summary>
		/// Возвращает коллекцию элементов роли ContractPropertySources
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySources {
			// This is a direct cast, unlike the `as` in the descriptors. If GetMemberValue returns
			// another type, the getter throws InvalidCastException, while null passes through as
			// null.
			get { return ((ICoreObjectWrapperCollection<IContractPropertySourceData>)(base.GetMemberValue(TablePropertyDefinitionData.RoleContractPropertySources)));}
		}


		/// <summary>
		/// Возвращает коллекцию элементов роли ContractRealizationData
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<IContractRealizationData> ContractRealizationData {
			get { return ((ICoreObjectWrapperCollection<IContractRealizationData>)(base.GetMemberValue(TablePropertyDefinitionData.RoleContractRealizationData)));}
		}


		/// <summary>
		/// Возвращает коллекцию элементов роли ContractRealizer
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<IPropertyValueOwnerData> ContractRealizer {
			// ContractRealizer yields the objects at the far end, while ContractRealizationData
			// yields the link instances that connect them.
			get { return ((ICoreObjectWrapperCollection<IPropertyValueOwnerData>)(base.GetMemberValue(TablePropertyDefinitionData.RoleContractRealizer)));}
		}


		/// <summary>
		/// Выполняет обеспечение связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает экземпляр связи</returns>
		public IContractRealizationData EnsureRoleContractRealizer(IPropertyValueOwnerData obj)
		{
			// Returns the link instance, not obj. For role ContractRealizer the result is an
			// IContractRealizationData, while obj is the IPropertyValueOwnerData at the other end.
			return (IContractRealizationData)(base.EnsureByRole(TablePropertyDefinitionData.RoleContractRealizer, obj));
		}


		/// <summary>
		/// Выполняет получение экземпляра связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает экземпляр связи или null, если связь не определена</returns>
		public IContractRealizationData GetRoleContractRealizer(IPropertyValueOwnerData obj)
		{
			return (IContractRealizationData)(base.GetByRole(TablePropertyDefinitionData.RoleContractRealizer, obj));
		}


		/// <summary>
		/// Выполняет удаление экземпляра связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает true, если связь существует и была удалена</returns>
		public bool RemoveRoleContractRealizer(IPropertyValueOwnerData obj)
		{
			// Only looks up an existing link; unlike EnsureRoleContractRealizer it never creates
			// one.
			var relation = (IContractRealizationData)(base.GetByRole(TablePropertyDefinitionData.RoleContractRealizer, obj));
			
			if (relation == null)
				return false;

			// Deletes the link object; obj itself is not deleted by this call.
			relation.PrivateDelete();
			return true;
		}

	
		/// <summary>
		/// Возвращает коллекцию элементов роли InSearchCondition
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<ISimpleConditionData> InSearchCondition {
			get { return ((ICoreObjectWrapperCollection<ISimpleConditionData>)(base.GetMemberValue(TablePropertyDefinitionData.RoleInSearchCondition)));}
		}


		/// <summary>
		/// Возвращает коллекцию элементов роли LinkDefinitionEnds
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<ILinkDefinitionEndData> LinkDefinitionEnds {
			get { return ((ICoreObjectWrapperCollection<ILinkDefinitionEndData>)(base.GetMemberValue(TablePropertyDefinitionData.RoleLinkDefinitionEnds)));}
		}


		/// <summary>
		/// Выполняет обеспечение связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает экземпляр связи</returns>
		public ILinkDefinitionEndScopeData EnsureRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
		{
			// Same pattern as EnsureRoleContractRealizer: the link type is
			// ILinkDefinitionEndScopeData and the target is ILinkDefinitionEndData.
			return (ILinkDefinitionEndScopeData)(base.EnsureByRole(TablePropertyDefinitionData.RoleLinkDefinitionEnds, obj));
		}


		/// <summary>
		/// Выполняет получение экземпляра связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает экземпляр связи или null, если связь не определена</returns>
		public ILinkDefinitionEndScopeData GetRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
		{
			// Returns null when no link to obj exists and creates nothing.
			return (ILinkDefinitionEndScopeData)(base.GetByRole(TablePropertyDefinitionData.RoleLinkDefinitionEnds, obj));
		}


		/// <summary>
		/// Выполняет удаление экземпляра связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает true, если связь существует и была удалена</returns>
		public bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
		{
			var relation = (ILinkDefinitionEndScopeData)(base.GetByRole(TablePropertyDefinitionData.RoleLinkDefinitionEnds, obj));
			
			if (relation == null)
				return false;

			// Only the link is deleted and obj remains; a missing link returns false before any
			// deletion.
			relation.PrivateDelete();
			return true;
		}

	
		/// <summary>
		/// Возвращает коллекцию элементов роли LinkDefinitionEndScopeData
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData> LinkDefinitionEndScopeData {
			// Lists the link instances that EnsureRoleLinkDefinitionEnds creates, while
			// LinkDefinitionEnds lists their targets.
			get { return ((ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData>)(base.GetMemberValue(TablePropertyDefinitionData.RoleLinkDefinitionEndScopeData)));}
		}


		/// <summary>
		/// Возвращает коллекцию элементов роли PropertySources
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<IPropertySourceData> PropertySources {
			get { return ((ICoreObjectWrapperCollection<IPropertySourceData>)(base.GetMemberValue(TablePropertyDefinitionData.RolePropertySources)));}
		}


		/// <summary>
		/// Возвращает или устанавливает элемент роли ScopeStoredCondition
		/// </summary>
		/// <value>Может менять значение</value>
		public IStoredConditionData ScopeStoredCondition {
			// Single-valued role, unlike the collection roles above. The cast lets a null value
			// through.
			get { return ((IStoredConditionData)(base.GetMemberValue(TablePropertyDefinitionData.RoleScopeStoredCondition)));}
			// Assigns through the descriptor at index 19. If that slot does not hold a role, the
			// descriptor is null and SetMemberValue receives null as the member.
			set { base.SetMemberValue(TablePropertyDefinitionData.RoleScopeStoredCondition, value); }
		}
	}
}
