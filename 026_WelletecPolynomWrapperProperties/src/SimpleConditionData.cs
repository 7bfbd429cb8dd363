using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary> 
	/// Простое условие 
	/// </summary>
	public class SimpleConditionData : CustomConditionData, ISimpleConditionData, ISinglePropertyValueOwnerData
	{
		/// <summary>
		/// Protected, so code outside this class and its subclasses cannot create an instance with
		/// new. Both defaults are cast from plain numbers and passed to the base constructor
		/// unchanged.
		/// </summary>
		protected SimpleConditionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = (CoreObjectStorageType)0, ObjectState state = (ObjectState)2)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Описание класса данных 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Надкласс: CustomConditionData
		/// </para>
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			// The runtime class is looked up again on every call, and each static member accessor
			// below calls this first.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SimpleConditionData));
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Атрибут: Id
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{
			get
			{
				// Each accessor picks its member by position in AllMembers, so indices 0 to 11
				// must match the member order of the runtime class. An index past the end throws.
				// A member of the other kind, such as a role where an attribute is expected, comes
				// back as null through the as cast.
				return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Роль: ScopeStoredCondition
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleScopeStoredCondition
		{
			get
			{
				return RunTimeClass().AllMembers[1] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Атрибут: Enabled
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeEnabled
		{
			get
			{
				return RunTimeClass().AllMembers[2] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Роль: ComplexCondition
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleComplexCondition
		{
			get
			{
				return RunTimeClass().AllMembers[3] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Роль: StoredCondition
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleStoredCondition
		{
			get
			{
				return RunTimeClass().AllMembers[4] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Роль: PropDef
		/// </para>
		/// </summary>
		public static IRunTimeRole RolePropDef
		{
			get
			{
				// PropDef at 5 and PropertyDefinition at 10 are separate roles. The first is a
				// collection and the second is a single reference.
				return RunTimeClass().AllMembers[5] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Роль: DirectPropValueData
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleDirectPropValueData
		{
			get
			{
				return RunTimeClass().AllMembers[6] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Атрибут: Operation
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeOperation
		{
			get
			{
				return RunTimeClass().AllMembers[7] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Атрибут: Options
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeOptions
		{
			get
			{
				return RunTimeClass().AllMembers[8] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Роль: SearchConditionTarget
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleSearchConditionTarget
		{
			get
			{
				return RunTimeClass().AllMembers[9] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Роль: PropertyDefinition
		/// </para>
		/// </summary>
		public static IRunTimeRole RolePropertyDefinition
		{
			get
			{
				return RunTimeClass().AllMembers[10] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: SimpleConditionData
		/// </para>
		/// <para>
		/// Роль: Contract
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleContract
		{
			get
			{
				return RunTimeClass().AllMembers[11] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public Int32 Operation
		{
			get
			{
				// Unboxing to Int32 throws if the stored value is null or boxed as another type.
				return (Int32)GetMemberValue(AttributeOperation);
			}
			set
			{
				SetMemberValue(AttributeOperation, value);
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public Int32 Options
		{
			get
			{
				return (Int32)GetMemberValue(AttributeOptions);
			}
			set
			{
				SetMemberValue(AttributeOptions, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public IContractData Contract
		{
			get
			{
				return (IContractData)GetMemberValue(RoleContract);
			}
			set
			{
				SetMemberValue(RoleContract, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public ICoreObjectWrapperCollection<IDirectPropValueData> DirectPropValueData
		{
			get
			{
				// There is no setter, so the collection is changed through the object returned
				// here.
				return (ICoreObjectWrapperCollection<IDirectPropValueData>)GetMemberValue(RoleDirectPropValueData);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public ICoreObjectWrapperCollection<IPropertyDefinitionData> PropDef
		{
			get
			{
				return (ICoreObjectWrapperCollection<IPropertyDefinitionData>)GetMemberValue(RolePropDef);
			}
		}
		/// <summary>
		/// Добавление значения в множество
		/// </summary>
		public IDirectPropValueData EnsureRolePropDef(IPropertyDefinitionData obj)
		{
			// The result is cast to IDirectPropValueData, so EnsureByRole must return an object of
			// that type for this role, not the property definition passed in.
			return (IDirectPropValueData)EnsureByRole(RolePropDef, obj);
		}
		/// <summary>
		/// Получение значения из множества
		/// </summary>
		public IDirectPropValueData GetRolePropDef(IPropertyDefinitionData obj)
		{
			return (IDirectPropValueData)GetByRole(RolePropDef, obj);
		}
		/// <summary>
		/// Удаление значения из множества
		/// </summary>
		public bool RemoveRolePropDef(IPropertyDefinitionData obj)
		{
			// Removal deletes the IDirectPropValueData found for obj. The obj argument itself is
			// not deleted here.
			IDirectPropValueData val = (IDirectPropValueData)GetByRole(RolePropDef, obj);
			if (val == null)
			{
				// Nothing is linked for obj, so nothing is deleted.
				return false;
			}
			((ICoreObject)val).PrivateDelete();
			return true;
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public IPropertyDefinitionData PropertyDefinition
		{
			get
			{
				return (IPropertyDefinitionData)GetMemberValue(RolePropertyDefinition);
			}
			set
			{
				SetMemberValue(RolePropertyDefinition, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public ISearchConditionTargetQualifierData SearchConditionTarget
		{
			get
			{
				return (ISearchConditionTargetQualifierData)GetMemberValue(RoleSearchConditionTarget);
			}
			set
			{
				SetMemberValue(RoleSearchConditionTarget, value);
			}
		}
	}
}
