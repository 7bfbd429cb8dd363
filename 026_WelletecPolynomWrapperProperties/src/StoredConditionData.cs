using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary> 
	/// Хранимое условие 
	/// </summary>
	public class StoredConditionData : CoreObject, IStoredConditionData
	{
		/// <summary>
		/// Protected, so instances cannot be created with new outside this class hierarchy. The
		/// defaults go to the base constructor unchanged.
		/// </summary>
		protected StoredConditionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = (CoreObjectStorageType)0, ObjectState state = (ObjectState)2)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Явное удаление объекта 
		/// </summary>
		public void Delete()
		{
			// This exposes deletion of the object through a public method.
			PrivateDelete();
		}
		/// <summary>
		/// Описание класса данных 
		/// <para> 
		/// Класс: StoredConditionData
		/// </para>
		/// <para>
		/// Надкласс: CoreObject
		/// </para>
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(StoredConditionData));
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: StoredConditionData
		/// </para>
		/// <para>
		/// Атрибут: Name
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeName
		{
			get
			{
				// Members are taken by position: 0 Name, 1 UserOptions, 2 Id, 3 Hash, 4 BigHash, 5
				// CustomCondition, 6 OwnerScope. Reordering the runtime class members breaks these
				// accessors, and a member of the wrong kind at an index yields null.
				return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: StoredConditionData
		/// </para>
		/// <para>
		/// Роль: UserOptions
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleUserOptions
		{
			get
			{
				return RunTimeClass().AllMembers[1] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: StoredConditionData
		/// </para>
		/// <para>
		/// Атрибут: Id
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeId
		{
			get
			{
				return RunTimeClass().AllMembers[2] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: StoredConditionData
		/// </para>
		/// <para>
		/// Атрибут: Hash
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeHash
		{
			get
			{
				return RunTimeClass().AllMembers[3] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: StoredConditionData
		/// </para>
		/// <para>
		/// Атрибут: BigHash
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeBigHash
		{
			get
			{
				return RunTimeClass().AllMembers[4] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: StoredConditionData
		/// </para>
		/// <para>
		/// Роль: CustomCondition
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleCustomCondition
		{
			get
			{
				return RunTimeClass().AllMembers[5] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: StoredConditionData
		/// </para>
		/// <para>
		/// Роль: OwnerScope
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleOwnerScope
		{
			get
			{
				return RunTimeClass().AllMembers[6] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public Guid BigHash
		{
			get
			{
				// Unboxing throws if no Guid is stored. Hash and BigHash are separate attributes
				// of different types, Int32 and Guid, and each is set independently.
				return (Guid)GetMemberValue(AttributeBigHash);
			}
			set
			{
				SetMemberValue(AttributeBigHash, value);
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public Int32 Hash
		{
			get
			{
				return (Int32)GetMemberValue(AttributeHash);
			}
			set
			{
				SetMemberValue(AttributeHash, value);
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public Guid Id
		{
			get
			{
				// Id is read and written like any other attribute, and nothing here keeps it fixed
				// after creation.
				return (Guid)GetMemberValue(AttributeId);
			}
			set
			{
				SetMemberValue(AttributeId, value);
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public String Name
		{
			get
			{
				// A null stored name passes through the String cast as null.
				return (String)GetMemberValue(AttributeName);
			}
			set
			{
				SetMemberValue(AttributeName, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public ICustomConditionData CustomCondition
		{
			get
			{
				// A null role value passes through the cast, while an object of another type
				// throws.
				return (ICustomConditionData)GetMemberValue(RoleCustomCondition);
			}
			set
			{
				SetMemberValue(RoleCustomCondition, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public IOwnerScopeData OwnerScope
		{
			get
			{
				return (IOwnerScopeData)GetMemberValue(RoleOwnerScope);
			}
			set
			{
				SetMemberValue(RoleOwnerScope, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public IUserOptionsData UserOptions
		{
			get
			{
				return (IUserOptionsData)GetMemberValue(RoleUserOptions);
			}
			set
			{
				SetMemberValue(RoleUserOptions, value);
			}
		}
	}
}
