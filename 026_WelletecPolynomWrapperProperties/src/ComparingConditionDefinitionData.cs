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
	/// Определение условия сравнения 
	/// </summary>
	public class ComparingConditionDefinitionData : CoreObject, IComparingConditionDefinitionData
	{
		// Model member names, for rules set by member name.
		public const string ComparingConditionRTEName = "ComparingCondition";

        /// <summary>Code, read and written by the member name (the class has no positional Code attribute).</summary>
        public string Code { get => (string)GetMemberValue("Code"); set => SetMemberValue("Code", value); }
		/// <summary>
		/// Protected, so instances cannot be created with new outside this class hierarchy. The
		/// defaults go to the base constructor unchanged.
		/// </summary>
		protected ComparingConditionDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = (CoreObjectStorageType)0, ObjectState state = (ObjectState)2)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Явное удаление объекта 
		/// </summary>
		public void Delete()
		{
			// This is the public entry point to deleting the object.
			PrivateDelete();
		}
		/// <summary>
		/// Описание класса данных 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Надкласс: CoreObject
		/// </para>
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ComparingConditionDefinitionData));
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Атрибут: Name
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeName
		{
			get
			{
				// These indices fix the member order of the runtime class: 0 Name, 1 AbsoluteCode,
				// 2 Operation, 3 Options, 4 IsMandatory, 5 LinkDefinition, 6 Source, 7
				// Destination, 8 ComparingCondition. A member of the wrong kind at an index makes
				// the accessor return null.
				return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Атрибут: AbsoluteCode
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeAbsoluteCode
		{
			get
			{
				return RunTimeClass().AllMembers[1] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Атрибут: Operation
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeOperation
		{
			get
			{
				return RunTimeClass().AllMembers[2] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Атрибут: Options
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeOptions
		{
			get
			{
				return RunTimeClass().AllMembers[3] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание атрибута 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Атрибут: IsMandatory
		/// </para>
		/// </summary>
		public static IRunTimeAttribute AttributeIsMandatory
		{
			get
			{
				return RunTimeClass().AllMembers[4] as IRunTimeAttribute;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Роль: LinkDefinition
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleLinkDefinition
		{
			get
			{
				return RunTimeClass().AllMembers[5] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Роль: Source
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleSource
		{
			get
			{
				// Source (6) and Destination (7) share the same role type. Swapping these two
				// indices would still pass the as cast and would silently exchange the ends
				// instead of failing.
				return RunTimeClass().AllMembers[6] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Роль: Destination
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleDestination
		{
			get
			{
				return RunTimeClass().AllMembers[7] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: ComparingConditionDefinitionData
		/// </para>
		/// <para>
		/// Роль: ComparingCondition
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleComparingCondition
		{
			get
			{
				return RunTimeClass().AllMembers[8] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public Boolean IsMandatory
		{
			get
			{
				// Unboxing throws if no Boolean is stored, so an unset IsMandatory cannot be read
				// as false.
				return (Boolean)GetMemberValue(AttributeIsMandatory);
			}
			set
			{
				SetMemberValue(AttributeIsMandatory, value);
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public Int32 Operation
		{
			get
			{
				// Operation and Options are stored as plain Int32 values, and nothing here checks
				// their range.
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
		/// Значение атрибута
		/// </summary>
		public String Name
		{
			get
			{
				return (String)GetMemberValue(AttributeName);
			}
			set
			{
				SetMemberValue(AttributeName, value);
			}
		}
		/// <summary>
		/// Значение атрибута
		/// </summary>
		public String AbsoluteCode
		{
			get
			{
				// AbsoluteCode and Name are independent strings, and no format or uniqueness is
				// checked here.
				return (String)GetMemberValue(AttributeAbsoluteCode);
			}
			set
			{
				SetMemberValue(AttributeAbsoluteCode, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public ICoreObjectWrapperCollection<IComparingConditionData> ComparingCondition
		{
			get
			{
				// This is read-only, so comparing conditions are added or removed through the
				// returned collection.
				return (ICoreObjectWrapperCollection<IComparingConditionData>)GetMemberValue(RoleComparingCondition);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public IComparingConditionDefinitionEndData Destination
		{
			get
			{
				return (IComparingConditionDefinitionEndData)GetMemberValue(RoleDestination);
			}
			set
			{
				SetMemberValue(RoleDestination, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public ILinkDefinitionData LinkDefinition
		{
			get
			{
				return (ILinkDefinitionData)GetMemberValue(RoleLinkDefinition);
			}
			set
			{
				SetMemberValue(RoleLinkDefinition, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public IComparingConditionDefinitionEndData Source
		{
			get
			{
				// Source and Destination may be assigned the same end object, since nothing here
				// prevents it.
				return (IComparingConditionDefinitionEndData)GetMemberValue(RoleSource);
			}
			set
			{
				SetMemberValue(RoleSource, value);
			}
		}
	}
}
