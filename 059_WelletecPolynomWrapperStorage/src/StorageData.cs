using System;
using Welletec.Polynom.Common.Subscriptions; using Welletec.Polynom.Engine.Core.Entity; using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Metamodel.StandardStereotypes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Storage
{
	/// <summary>Класс StorageData</summary>
	[IsSingleton]
	public class StorageData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, IStorageData
	{
		/// <summary>Создает представление StorageData в памяти по идентификатору. Заполнить данные можно при помощи метода LoadObject. 
		/// Представление соответствует состоянию объекта в базе данных или где бы он ни сохранялся на момент вызова. Представление является уникальным на 
		/// все соединения с базой данных.
		/// Конкретный способ создания этого объекта сгенерирован руководством
		/// </summary>
		/// <param name="objectManager">Настройки подключения и состояния соединения.</param>
		/// <param name="cls">Метакласс объекта</param>
		/// <param name="identifier">Идентификатор StorageData</param>
		/// <param name="storageType">Тип хранения объекта</param> 
		/// <param name="state">Состояние объекта</param>
		protected StorageData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.Original) : base(objectManager, cls, identifier, storageType, state)
        {
        }


	#region Классификатор
		
		/// <summary>
		/// Возвращает метакласс для текущего класса.
		/// </summary>
        public static new IRunTimeClass RunTimeClass()
		{
			// StorageData is also IsSingleton and holds store-wide settings. Its AllMembers[0] is
			// Id, so settings start at index 1, matching IStorageDataProxy.
			return (IRunTimeClass)Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(StorageData));
		}
		/// <summary>Создает runtime объект для атрибута Id</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeId { get => (IRunTimeAttribute)StorageData.RunTimeClass().AllMembers[0]; }
		/// <summary>Создает runtime объект для атрибута ProductModelLibrary</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeProductModelLibrary { get => (IRunTimeAttribute)StorageData.RunTimeClass().AllMembers[1]; }
		/// <summary>Создает runtime объект для атрибута CanCreateClassificationItemDuplicate</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeCanCreateClassificationItemDuplicate { get => (IRunTimeAttribute)StorageData.RunTimeClass().AllMembers[2]; }
		/// <summary>Создает runtime объект для атрибута CanCreatePropertyDefinitionDuplicate</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeCanCreatePropertyDefinitionDuplicate { get => (IRunTimeAttribute)StorageData.RunTimeClass().AllMembers[3]; }
		/// <summary>Создает runtime объект для атрибута DoRecalculateDoubleAfterMeasureUnitChanged</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeDoRecalculateDoubleAfterMeasureUnitChanged { get => (IRunTimeAttribute)StorageData.RunTimeClass().AllMembers[4]; }
		/// <summary>Создает runtime объект для атрибута DoAutoCreatePart</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeDoAutoCreatePart { get => (IRunTimeAttribute)StorageData.RunTimeClass().AllMembers[5]; }
		/// <summary>Создает runtime объект для атрибута ElementFactoryConnectionSettings</summary>
		/// <returns>IRunTimeAttribute</returns>
		public static new IRunTimeAttribute AttributeElementFactoryConnectionSettings { get => (IRunTimeAttribute)StorageData.RunTimeClass().AllMembers[6]; }
	#endregion

	#region Members

		/// <summary>
		/// Могут ли дублироваться классы
		/// </summary>
		/// <value>CanDoEnum</value>
		public CanDoEnum CanCreateClassificationItemDuplicate
		{ 
			get 
			{ 
				// The enum is stored as int. The value is unboxed as int first, because unboxing
				// straight to an enum or uint would throw, then widened through uint to CanDoEnum.
				// For example, a stored int 1 reads back as the CanDoEnum member with value 1.
				return (CanDoEnum)(uint)(int)GetMemberValue(AttributeCanCreateClassificationItemDuplicate);
			} 
			set 
			{ 
				// Written as int so the stored type matches what the getter unboxes. Passing the
				// enum itself would store a boxed CanDoEnum, and the (int) unbox in the getter
				// would then fail.
				SetMemberValue(AttributeCanCreateClassificationItemDuplicate, (int)value);
			} 
		}
		/// <summary>
		/// Могут ли дублироваться свойства
		/// </summary>
		/// <value>CanDoEnum</value>
		public CanDoEnum CanCreatePropertyDefinitionDuplicate
		{ 
			get 
			{ 
				// Same int-to-enum round trip as the class duplicate rule. Keep the getter and
				// setter types in step.
				return (CanDoEnum)(uint)(int)GetMemberValue(AttributeCanCreatePropertyDefinitionDuplicate);
			} 
			set 
			{ 
				SetMemberValue(AttributeCanCreatePropertyDefinitionDuplicate, (int)value);
			} 
		}
		/// <summary>
		/// Создавать ли компонент
		/// </summary>
		/// <value>CanDoEnum</value>
		public CanDoEnum DoAutoCreatePart
		{ 
			get 
			{ 
				// DoAutoCreatePart is AllMembers[5] while DoRecalculate is [4], although they are
				// declared in the opposite order here. The getter depends on the index, not on the
				// order in this file.
				return (CanDoEnum)(uint)(int)GetMemberValue(AttributeDoAutoCreatePart);
			} 
			set 
			{ 
				SetMemberValue(AttributeDoAutoCreatePart, (int)value);
			} 
		}
		/// <summary>
		/// Пересчитывать ли двойственный параметр после смены единицы измерения
		/// </summary>
		/// <value>bool</value>
		public bool DoRecalculateDoubleAfterMeasureUnitChanged
		{ 
			get 
			{ 
				// This is a plain bool, unlike the CanDoEnum settings, so it has only two states
				// and no int conversion.
				return (bool)GetMemberValue(AttributeDoRecalculateDoubleAfterMeasureUnitChanged);
			} 
			set 
			{ 
				SetMemberValue(AttributeDoRecalculateDoubleAfterMeasureUnitChanged, value);
			} 
		}
		/// <summary>
		/// Параметры ElementFactoryConnectionSettings
		/// </summary>
		/// <value>string</value>
		public string ElementFactoryConnectionSettings
		{ 
			get 
			{ 
				// The connection settings are held as one opaque string. Its format is not checked
				// here.
				return (string)GetMemberValue(AttributeElementFactoryConnectionSettings);
			} 
			set 
			{ 
				SetMemberValue(AttributeElementFactoryConnectionSettings, value);
			} 
		}
		/// <summary>
		/// Приложение IPolynom (библиотека объектов модели)
		/// </summary>
		/// <value>string</value>
		public string ProductModelLibrary
		{ 
			get 
			{ 
				return (string)GetMemberValue(AttributeProductModelLibrary);
			} 
			set 
			{ 
				SetMemberValue(AttributeProductModelLibrary, value);
			} 
		}
		/// <summary>
		/// Идентификатор
		/// </summary>
		/// <value>Guid</value>
		public Guid Id
		{ 
			get 
			{ 
				// The Id is read from the singleton's AllMembers[0]. The interface proxy starts at
				// index 1 and exposes no Id.
				return (Guid)GetMemberValue(AttributeId);
			} 
			set 
			{ 
				SetMemberValue(AttributeId, value);
			} 
		}
	#endregion
	}
}
