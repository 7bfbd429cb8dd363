using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Wrapper.Common
{
	/// Класс для сущности
	/// атрибут строкового типа
	public class StringAttributeData : CoreObject, IStringAttributeData
	{

		protected StringAttributeData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Unchanged) : base(objectManager, cls, identifier, storageType, state)
		{ }


		/// Удалить объект
		public void Delete()
		{
			base.PrivateDelete();
		}


		/// Получить время выполнения класс для типа данных
		public static IRunTimeClass RunTimeClass ()
		{
			// Every Attribute and Role accessor calls this and indexes AllMembers by position:
			// Hash 0, BigHash 1, Value 2, AttributeName 3, StringAttributeOwner 4. Reordering the
			// classifier's members would map properties to the wrong slots or fail the casts.
			return (IRunTimeClass) RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(StringAttributeData));
		}


		/// Мета-атрибут для свойства Hash
		public static IRunTimeAttribute AttributeHash { get => (IRunTimeAttribute) ((IRunTimeClassifier) RunTimeClass()).AllMembers[0]; }

		/// Мета-атрибут для свойства BigHash
		public static IRunTimeAttribute AttributeBigHash { get => (IRunTimeAttribute) ((IRunTimeClassifier) RunTimeClass()).AllMembers[1]; }

		/// Мета-атрибут для свойства Value
		public static IRunTimeAttribute AttributeValue { get => (IRunTimeAttribute) ((IRunTimeClassifier) RunTimeClass()).AllMembers[2]; }

		/// Мета-атрибут для свойства AttributeName
		public static IRunTimeAttribute AttributeAttributeName { get => (IRunTimeAttribute) ((IRunTimeClassifier) RunTimeClass()).AllMembers[3]; }

		/// Мета-роль для роли StringAttributeOwner
		public static IRunTimeRole RoleStringAttributeOwner { get => (IRunTimeRole) ((IRunTimeClassifier) RunTimeClass()).AllMembers[4]; }


		#region свойство AttributeName
		/// Title of attribute
		public string AttributeName 
		{ 
			get => (string) GetMemberValue(AttributeAttributeName);
			set => SetMemberValue(AttributeAttributeName, value);
		}
		#endregion

		#region свойство BigHash
		/// Big hash of the string value, used to find
		/// string attribute in big string table by 32 bit hash
		public Guid BigHash 
		{ 
			// Only a boxed Guid unboxes here, and null throws NullReferenceException.
			get => (Guid) GetMemberValue(AttributeBigHash);
			set => SetMemberValue(AttributeBigHash, value);
		}
		#endregion

		#region свойство Hash
		/// Hash of the string value, used to find
		/// string attribute in big string table
		public int Hash 
		{ 
			// Unboxing needs exactly a boxed int. A boxed long or a null stored value throws
			// instead of converting.
			get => (int) GetMemberValue(AttributeHash);
			set => SetMemberValue(AttributeHash, value);
		}
		#endregion

		#region свойство Value
		/// The string attribute value (3 first bits are auxilary: IsUnicode, IsOverflow)
		/// and ( if ( IsOverflow ) then Value = Value mod MaxUserStringAttribLength else StringAttributeData.Value = null
		public string Value 
		{ 
			// The string cast passes null through, so a missing value reads as null. Other stored
			// types throw.
			get => (string) GetMemberValue(AttributeValue);
			set => SetMemberValue(AttributeValue, value);
		}
		#endregion

		#region Роль StringAttributeOwner
		/// Владелец строкового атрибута


		public IStringAttributeOwnerData StringAttributeOwner 
	    { 
			// A missing owner reads as null.
			get => (IStringAttributeOwnerData) GetMemberValue(RoleStringAttributeOwner);
			set => SetMemberValue(RoleStringAttributeOwner, value);
		}
		#endregion

	}
}
