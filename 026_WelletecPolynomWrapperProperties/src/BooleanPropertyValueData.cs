/*
 * Wraps a runtime-model object that holds one logical characteristic value. Static properties
 * fetch this class's members from the runtime classifier by their position. The instance Value
 * property reads and writes the stored attribute through the base class's member access. No
 * descriptor is cached, so every lookup goes back through RunTimeClass().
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

	public class BooleanPropertyValueData : PropValueData, IBooleanPropertyValueData
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		protected BooleanPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Existent)
			: base(objectManager, cls, identifier, storageType, state)
		{
		}
		
		public static IRunTimeClass RunTimeClass()
		{
			// Looks the classifier up by this CLR type on every call. The cast assumes the
			// registered classifier is a class; any other kind of classifier throws
			// InvalidCastException here.
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(Welletec.Polynom.Wrapper.Properties.BooleanPropertyValueData));
		}
		
		#region Runtime model info

		/// <summary>
		/// Хэш
		/// </summary>
		public static IRunTimeAttribute AttributeHash
		{
			get
			{
				// Indices 0 to 4 must follow the order of AllMembers in the runtime model.
				// AttributeValue at index 4 is the descriptor that Value depends on, so a shifted
				// order would make Value read a different member.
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
		public bool Value
		{
			get
			{
				var result = GetMemberValue((IRunTimeClassifierMember)AttributeValue);
				// Unboxing needs a boxed bool. A null member value throws NullReferenceException,
				// and any other boxed type throws InvalidCastException.
				return (bool)result;
			}
			set
			{
				SetMemberValue((IRunTimeClassifierMember)AttributeValue, value);
			}
		}

		#endregion

	}
	
	
}
