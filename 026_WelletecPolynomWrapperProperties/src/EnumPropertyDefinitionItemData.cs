using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Properties;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Элемент перечислимого определения свойства
	/// </summary>
	public class EnumPropertyDefinitionItemData : SimpleRowPropertyDefinitionItemData, IEnumPropertyDefinitionItemData
	{
		/// <summary>
		/// The constructor is protected although the class is concrete, so only this type and
		/// derived types can create instances.
		/// </summary>
		protected EnumPropertyDefinitionItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Actual)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		/// <summary>
		/// Resolves this class's own runtime class. The accessors here read its member list at
		/// positions 0 to 3, apart from the base class's list.
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumPropertyDefinitionItemData));
		}

		/// <summary>
		/// Идентификатор класса строки св-ва или элемента структуры таблицы
		/// </summary>
		public static IRunTimeAttribute AttributeId { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; } }
		/// <summary>
		/// Значение элемента перечислимого типа
		/// </summary>
		public static IRunTimeAttribute AttributeValue { get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; } }
		/// <summary>
		/// Определение свойства, в котором содержится данный элемент
		/// </summary>
		public static IRunTimeRole RolePropertyDefinition { get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; } }
		/// <summary>
		/// Значения свойства, выбранные в качестве этого элемента
		/// </summary>
		public static IRunTimeRole RoleEnumPropertyValue { get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; } }
		/// <summary>
		/// Значения свойства, выбранные в качестве этого элемента
		/// </summary>
		public ICoreObjectWrapperCollection<IEnumPropertyValueData> EnumPropertyValue
		{
			// Read-only: the role value is cast to a typed collection of the enumeration values
			// that selected this item. No setter replaces it.
			get { return (ICoreObjectWrapperCollection<IEnumPropertyValueData>)base.GetMemberValue(RoleEnumPropertyValue); }
		}
		/// <summary>
		/// Определение свойства, в котором содержится данный элемент
		/// </summary>
		public IEnumPropertyDefinitionData PropertyDefinition
		{
			// The explicit cast throws if the role holds an object of another type.
			get { return (IEnumPropertyDefinitionData)base.GetMemberValue(RolePropertyDefinition); }
			// Assigns this item to a definition through the same role the getter reads.
			set { base.SetMemberValue(RolePropertyDefinition, value); }
		}
	}
}
