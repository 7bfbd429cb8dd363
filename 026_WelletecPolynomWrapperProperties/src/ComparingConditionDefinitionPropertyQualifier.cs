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
	/// Определение квалификатора свойства условия сравнения 
	/// </summary>
	public class ComparingConditionDefinitionPropertyQualifier : CoreObject, IComparingConditionDefinitionPropertyQualifier
	{
		/// <summary>
		/// Protected, so instances cannot be created with new outside this class hierarchy. The
		/// defaults go to the base constructor unchanged.
		/// </summary>
		protected ComparingConditionDefinitionPropertyQualifier(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = (CoreObjectStorageType)0, ObjectState state = (ObjectState)2)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Явное удаление объекта 
		/// </summary>
		public void Delete()
		{
			// This is the public entry point to deleting this qualifier object.
			PrivateDelete();
		}
		/// <summary>
		/// Описание класса данных 
		/// <para> 
		/// Класс: ComparingConditionDefinitionPropertyQualifier
		/// </para>
		/// <para>
		/// Надкласс: CoreObject
		/// </para>
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ComparingConditionDefinitionPropertyQualifier));
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: ComparingConditionDefinitionPropertyQualifier
		/// </para>
		/// <para>
		/// Роль: PropertyQualifier
		/// </para>
		/// </summary>
		public static IRunTimeRole RolePropertyQualifier
		{
			get
			{
				// Index 0 is PropertyQualifier and index 1 is ComparingConditionDefinitionEnd.
				// Both must match the member order of the runtime class, and a member of the wrong
				// kind yields null.
				return RunTimeClass().AllMembers[0] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Описание роли 
		/// <para> 
		/// Класс: ComparingConditionDefinitionPropertyQualifier
		/// </para>
		/// <para>
		/// Роль: ComparingConditionDefinitionEnd
		/// </para>
		/// </summary>
		public static IRunTimeRole RoleComparingConditionDefinitionEnd
		{
			get
			{
				return RunTimeClass().AllMembers[1] as IRunTimeRole;
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public IComparingConditionDefinitionEndData ComparingConditionDefinitionEnd
		{
			get
			{
				// Each role holds a single reference. A null value passes through the cast, while
				// an object of another type throws.
				return (IComparingConditionDefinitionEndData)GetMemberValue(RoleComparingConditionDefinitionEnd);
			}
			set
			{
				SetMemberValue(RoleComparingConditionDefinitionEnd, value);
			}
		}
		/// <summary>
		/// Значение роли
		/// </summary>
		public IPropertyQualifierData PropertyQualifier
		{
			get
			{
				return (IPropertyQualifierData)GetMemberValue(RolePropertyQualifier);
			}
			set
			{
				SetMemberValue(RolePropertyQualifier, value);
			}
		}
	}
}
