/*
 * Wraps a runtime-model object that holds a characteristic value stored as an int. It uses the
 * same five-member layout as the boolean value wrapper, with Hash, PropDef, two value roles and
 * Value at indices 0 to 4. Value reads and writes through the base class's GetMemberValue and
 * SetMemberValue, using the descriptor at index 4, which is fetched anew on each access.
 */
namespace Welletec.Polynom.Wrapper.Properties
{
	using Welletec.Polynom.Engine.Common;
	using Welletec.Polynom.Engine.Common.Identificable;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Engine.Core.Entity;
	using Welletec.Polynom.Engine.Core.Interfaces;
	using Welletec.Polynom.Engine.Runtimemodel.Classes;
	using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
	using Welletec.Polynom.Wrapper.Common;
	using Welletec.Polynom.Wrapper.Measurements;
	using Welletec.Polynom.Wrapper.Properties;
	using Welletec.Polynom.Wrapper.Storage;

	public class ColorPropertyValueData : PropValueData, IColorPropertyValueData
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		protected ColorPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Existent)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		public static IRunTimeClass RunTimeClass()
		{
			// The typeof is hard-coded, so a subclass still resolves this class's classifier
			// rather than its own.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.ColorPropertyValueData));
		}
		
		#region Runtime model info

		/// <summary>
		/// Хэш
		/// </summary>
		public static IRunTimeAttribute AttributeHash
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[0];
			}
		}
		
		/// <summary>
		/// Определение характеристики
		/// </summary>
		public static IRunTimeRole RolePropDef
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[1];
			}
		}
		
		/// <summary>
		/// Значения характеристики
		/// </summary>
		public static IRunTimeRole RoleDirectPropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[2];
			}
		}
		
		/// <summary>
		/// Значения характеристики
		/// </summary>
		public static IRunTimeRole RoleContractPropValues
		{
			get
			{
				return (IRunTimeRole)RunTimeClass().AllMembers[3];
			}
		}
		
		/// <summary>
		/// Значение
		/// </summary>
		public static IRunTimeAttribute AttributeValue
		{
			get
			{
				return (IRunTimeAttribute)RunTimeClass().AllMembers[4];
			}
		}
		
		#endregion

		#region Getters and Setters

		/// <summary>
		/// Свойство для работы с атрибутом «Значение»
		/// </summary>
		public int Value
		{
			get
			{
				var result = GetMemberValue((IRunTimeClassifierMember)AttributeValue);
				// Unboxing must match the stored type exactly. A boxed long or other numeric type
				// throws InvalidCastException even if the number would fit, and a null member
				// value throws NullReferenceException.
				return (int)result;
			}
			set
			{
				// The setter passes the int as an object. The getter's unboxing works only if
				// GetMemberValue later returns that value as a boxed int.
				SetMemberValue((IRunTimeClassifierMember)AttributeValue, value);
			}
		}

		#endregion

	}
	
	
}
