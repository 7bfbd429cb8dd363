/*
 * Gives typed access to an optic property value held in the runtime object model: static accessors
 * fetch this class's runtime classifier and pick members out of its AllMembers list by fixed
 * position, and the six Double properties read and write storage through GetMemberValue and
 * SetMemberValue keyed by those attribute accessors. No state is cached; every property access
 * resolves the classifier and member again. The positions are an ordering contract with the
 * runtime model: if members are reordered, an accessor returns a different member, or its cast
 * throws InvalidCastException when an attribute and a role swap places.
 */
using System;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.Subscriptions;



namespace Welletec.Polynom.Wrapper.Properties 
{
	public class OpticPropertyValueData : PropValueData, IOpticPropertyValueData
	{
		/// <summary>
		/// Protected, so instances come from the object manager or subclasses; unless told
		/// otherwise an object starts Persistent and Alive, and all arguments go straight to the
		/// PropValueData base.
		/// </summary>
		protected OpticPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Alive) 
			: base(objectManager, cls, identifier, storageType, state)
		{
		}

		/// <summary>
		/// The typeof is fixed, so a call through any subclass still returns the classifier of this
		/// class, not of the subclass.
		/// </summary>
		public static IRunTimeClass RunTimeClass()
		{
			return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(OpticPropertyValueData));
		}

		/// <summary>
		/// Хэш значения
		/// </summary>
		public static IRunTimeAttribute AttributeHash
		{ 
			get 
			{
				// Position 0 must hold an attribute; for example, if the model placed a role
				// there, this cast would throw rather than return null.
				return (IRunTimeAttribute)OpticPropertyValueData.RunTimeClass().AllMembers[0];
			}
		}

		/// <summary>
		/// Определение свойства
		/// </summary>
		public static IRunTimeRole RolePropDef
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyValueData.RunTimeClass().AllMembers[1];
			}
		}

		/// <summary>
		/// Прямые значения
		/// </summary>
		public static IRunTimeRole RoleDirectPropValues
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyValueData.RunTimeClass().AllMembers[2];
			}
		}

		/// <summary>
		/// Контракты
		/// </summary>
		public static IRunTimeRole RoleContractPropValues
		{ 
			get 
			{
				return (IRunTimeRole)OpticPropertyValueData.RunTimeClass().AllMembers[3];
			}
		}

		/// <summary>
		/// Фоновый свет
		/// </summary>
		public static IRunTimeAttribute AttributeAmbient
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyValueData.RunTimeClass().AllMembers[4];
			}
		}

		/// <summary>
		/// Диффузный свет
		/// </summary>
		public static IRunTimeAttribute AttributeDiffuse
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyValueData.RunTimeClass().AllMembers[5];
			}
		}

		/// <summary>
		/// Отражённый свет
		/// </summary>
		public static IRunTimeAttribute AttributeSpecularity
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyValueData.RunTimeClass().AllMembers[6];
			}
		}

		/// <summary>
		/// Блеск
		/// </summary>
		public static IRunTimeAttribute AttributeShininess
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyValueData.RunTimeClass().AllMembers[7];
			}
		}

		/// <summary>
		/// Прозрачность
		/// </summary>
		public static IRunTimeAttribute AttributeTransparency
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyValueData.RunTimeClass().AllMembers[8];
			}
		}

		/// <summary>
		/// Самосвечение
		/// </summary>
		public static IRunTimeAttribute AttributeEmission
		{ 
			get 
			{
				return (IRunTimeAttribute)OpticPropertyValueData.RunTimeClass().AllMembers[9];
			}
		}

		/// <summary>
		/// Фоновый свет
		/// </summary>
		public Double Ambient
		{
			get
			{
				// The stored value is unboxed directly, so it must be a boxed Double: a null value
				// throws NullReferenceException and a boxed int or float throws
				// InvalidCastException.
				return (Double)GetMemberValue(AttributeAmbient);
			}
			set
			{
				// The Double is boxed and handed to the runtime object; the attribute is looked up
				// again on every set.
				SetMemberValue(AttributeAmbient, value);
			}
		}

		/// <summary>
		/// Диффузный свет
		/// </summary>
		public Double Diffuse
		{
			get
			{
				return (Double)GetMemberValue(AttributeDiffuse);
			}
			set
			{
				SetMemberValue(AttributeDiffuse, value);
			}
		}

		/// <summary>
		/// Самосвечение
		/// </summary>
		public Double Emission
		{
			get
			{
				return (Double)GetMemberValue(AttributeEmission);
			}
			set
			{
				SetMemberValue(AttributeEmission, value);
			}
		}

		/// <summary>
		/// Блеск
		/// </summary>
		public Double Shininess
		{
			get
			{
				return (Double)GetMemberValue(AttributeShininess);
			}
			set
			{
				SetMemberValue(AttributeShininess, value);
			}
		}

		/// <summary>
		/// Отражённый свет
		/// </summary>
		public Double Specularity
		{
			get
			{
				return (Double)GetMemberValue(AttributeSpecularity);
			}
			set
			{
				SetMemberValue(AttributeSpecularity, value);
			}
		}

		/// <summary>
		/// Прозрачность
		/// </summary>
		public Double Transparency
		{
			get
			{
				return (Double)GetMemberValue(AttributeTransparency);
			}
			set
			{
				SetMemberValue(AttributeTransparency, value);
			}
		}
	}
}
