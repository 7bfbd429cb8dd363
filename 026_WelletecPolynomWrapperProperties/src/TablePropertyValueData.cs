using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using System;

// CODEGEN_USINGS - Не удалять этот комментарий - в него встраиваются using из других сборок

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Same layout as TablePropertyDefinitionData, but the indices belong to this class's own
	/// member list. Id is index 4 here and 0 there, so indices cannot be copied between wrappers.
	/// </summary>
	public class TablePropertyValueData : PropValueData, ITablePropertyValueData
	{
/// <summary>
/// Основной конструктор - доступен другим сборкам, создает новый объект
/// </summary>
/// <param name="objectManager">Менеджер объектов</param>
/// <param name="cls">Мета-информация о классе</param>
/// <param name="identifier">Идентификатор объекта</param>
/// <param name="storageType">Тип хранения объекта на сервере</param>
/// <param name="state">Состояние создаваемого объекта</param>
		protected TablePropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : 
		                base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		
		/// <summary>
		/// Looks up this class's classifier on every call, as the definition wrapper does.
		/// </summary>
		public static IRunTimeClass RunTimeClass() { return (IRunTimeClass)(RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(TablePropertyValueData))); }
/// <summary>
/// Mетамодельный атрибут Hash
/// </summary>
		public static IRunTimeAttribute AttributeHash {
			// Indices 0 to 10 must match this classifier's AllMembers order. A kind mismatch gives
			// null through `as`.
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[0] as IRunTimeAttribute;  }
		}

/// <summary>
/// Mетамодельная роль PropDef
/// </summary>
		public static IRunTimeRole RolePropDef {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[1] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль DirectPropValues
/// </summary>
		public static IRunTimeRole RoleDirectPropValues {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[2] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль ContractPropValues
/// </summary>
		public static IRunTimeRole RoleContractPropValues {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[3] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельный атрибут Id
/// </summary>
		public static IRunTimeAttribute AttributeId {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[4] as IRunTimeAttribute;  }
		}


		public static IRunTimeRole RoleFormulaTargetQualifier {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[5] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль AppointedFormulaData
/// </summary>
		public static IRunTimeRole RoleAppointedFormulaData {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[6] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль UniqueValues
/// </summary>
		public static IRunTimeRole RoleUniqueValues {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[7] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль Rows
/// </summary>
		public static IRunTimeRole RoleRows {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[8] as IRunTimeRole; }
		}


		public static IRunTimeRole RoleTablePropertyDefinitionColumn {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[9] as IRunTimeRole; }
		}

/// <summary>
/// Mетамодельная роль TablePropertyValueColumnData
/// </summary>
		public static IRunTimeRole RoleTablePropertyValueColumnData {
			get { return ((IRunTimeClassifier)(TablePropertyValueData.RunTimeClass())).AllMembers[10] as IRunTimeRole; }
		}


		/// <summary>
		/// Возвращает или устанавливает элемент атрибута Id
		/// </summary>
		/// <value>Может менять значение</value>
		public Guid Id {
			// This is an unboxing cast. A null member value throws NullReferenceException, and a
			// value of any other type throws InvalidCastException.
			get { return ((Guid)(base.GetMemberValue(TablePropertyValueData.AttributeId)));}
			set { base.SetMemberValue(TablePropertyValueData.AttributeId, value); }
		}

	

		/// <summary>
		/// Возвращает коллекцию элементов роли AppointedFormulaData
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData {
			// Lists the link instances created by EnsureRoleFormulaTargetQualifier, while
			// FormulaTargetQualifier lists their targets.
			get { return ((ICoreObjectWrapperCollection<IAppointedFormulaData>)(base.GetMemberValue(TablePropertyValueData.RoleAppointedFormulaData)));}
		}


		/// <summary>
		/// Возвращает коллекцию элементов роли FormulaTargetQualifier
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<IFormulaTargetQualifierData> FormulaTargetQualifier {
			get { return ((ICoreObjectWrapperCollection<IFormulaTargetQualifierData>)(base.GetMemberValue(TablePropertyValueData.RoleFormulaTargetQualifier)));}
		}


		/// <summary>
		/// Выполняет обеспечение связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает экземпляр связи</returns>
		public IAppointedFormulaData EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj)
		{
			// Returns the IAppointedFormulaData link to obj, not obj itself.
			return (IAppointedFormulaData)(base.EnsureByRole(TablePropertyValueData.RoleFormulaTargetQualifier, obj));
		}


		/// <summary>
		/// Выполняет получение экземпляра связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает экземпляр связи или null, если связь не определена</returns>
		public IAppointedFormulaData GetRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj)
		{
			// Lookup only: returns null when no link exists and never creates one.
			return (IAppointedFormulaData)(base.GetByRole(TablePropertyValueData.RoleFormulaTargetQualifier, obj));
		}


		/// <summary>
		/// Выполняет удаление экземпляра связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает true, если связь существует и была удалена</returns>
		public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj)
		{
			// The lookup must come first so that a missing link returns false instead of calling
			// PrivateDelete on null.
			var relation = (IAppointedFormulaData)(base.GetByRole(TablePropertyValueData.RoleFormulaTargetQualifier, obj));
			
			if (relation == null)
				return false;

			// Deletes only the link; the IFormulaTargetQualifierData object remains.
			relation.PrivateDelete();
			return true;
		}

	

		/// <summary>
		/// Возвращает коллекцию элементов роли Rows
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<ITablePropertyRowData> Rows {
			get { return ((ICoreObjectWrapperCollection<ITablePropertyRowData>)(base.GetMemberValue(TablePropertyValueData.RoleRows)));}
		}


		/// <summary>
		/// Возвращает коллекцию элементов роли TablePropertyDefinitionColumn
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<ITablePropertyDefinitionColumnData> TablePropertyDefinitionColumn {
			get { return ((ICoreObjectWrapperCollection<ITablePropertyDefinitionColumnData>)(base.GetMemberValue(TablePropertyValueData.RoleTablePropertyDefinitionColumn)));}
		}


		/// <summary>
		/// Выполняет обеспечение связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает экземпляр связи</returns>
		public ITablePropertyValueColumnData EnsureRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData obj)
		{
			// For columns the link type is ITablePropertyValueColumnData and the target is
			// ITablePropertyDefinitionColumnData. TablePropertyValueColumnData below lists these
			// links.
			return (ITablePropertyValueColumnData)(base.EnsureByRole(TablePropertyValueData.RoleTablePropertyDefinitionColumn, obj));
		}


		/// <summary>
		/// Выполняет получение экземпляра связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает экземпляр связи или null, если связь не определена</returns>
		public ITablePropertyValueColumnData GetRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData obj)
		{
			return (ITablePropertyValueColumnData)(base.GetByRole(TablePropertyValueData.RoleTablePropertyDefinitionColumn, obj));
		}


		/// <summary>
		/// Выполняет удаление экземпляра связи с объектом через заданную роль
		/// </summary>
		/// <returns>Возвращает true, если связь существует и была удалена</returns>
		public bool RemoveRoleTablePropertyDefinitionColumn(ITablePropertyDefinitionColumnData obj)
		{
			var relation = (ITablePropertyValueColumnData)(base.GetByRole(TablePropertyValueData.RoleTablePropertyDefinitionColumn, obj));
			
			if (relation == null)
				return false;

			// Removes the column link only; the definition column passed in is not deleted.
			relation.PrivateDelete();
			return true;
		}

	
		/// <summary>
		/// Возвращает коллекцию элементов роли TablePropertyValueColumnData
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<ITablePropertyValueColumnData> TablePropertyValueColumnData {
			get { return ((ICoreObjectWrapperCollection<ITablePropertyValueColumnData>)(base.GetMemberValue(TablePropertyValueData.RoleTablePropertyValueColumnData)));}
		}


		/// <summary>
		/// Возвращает коллекцию элементов роли UniqueValues
		/// </summary>
		/// <value>Может менять значение</value>
		public ICoreObjectWrapperCollection<IUniqueContractPropertyValueData> UniqueValues {
			get { return ((ICoreObjectWrapperCollection<IUniqueContractPropertyValueData>)(base.GetMemberValue(TablePropertyValueData.RoleUniqueValues)));}
		}
	}
}
