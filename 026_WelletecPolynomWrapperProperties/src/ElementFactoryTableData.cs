using System;

using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
	/// <summary>
	/// Typed wrapper over a runtime-model object of the element factory table class. Every member
	/// value is read and written through the base CoreObject by attribute or role descriptor, so
	/// this class keeps no state of its own.
	/// </summary>
	public class ElementFactoryTableData : CoreObject, IElementFactoryTableData
	{
		 /// <summary>
		 /// Protected, so instances are built by the object manager rather than by callers. Without
		 /// explicit arguments the object uses the default storage type and starts in the formed
		 /// state.
		 /// </summary>
		 protected ElementFactoryTableData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, ObjectState state = ObjectState.ObjectStateFormed)
			: base(objectManager, cls, identifier, storageType, state)
		{

		}

        /// <summary>
        /// Удаление объекта 
        /// </summary>
        public  void Delete()
        {
            // Deletes this object itself through the base class, while the Remove methods below
            // delete linked role objects instead.
            PrivateDelete();
        }


		/// <summary>Атрибут: {RunTimeClass}</summary>
		public static IRunTimeClass RunTimeClass()
		{
			// Resolves the classifier for this type on every call, and each static descriptor
			// property below goes through it again, so none of them is cached here.
			return
				(IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ElementFactoryTableData));
		}


		
		/// <summary>Атрибут: идентификатор объекта</summary>
		 public static IRunTimeAttribute AttributeId
		 {
			 // Every descriptor is taken by position in AllMembers, numbered 0 to 16 in this
			 // class. The positions must match the member order of the runtime class; if members
			 // are added, removed or reordered there, these properties return the wrong member or
			 // the cast throws InvalidCastException.
			 get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0]; }
		 }

		/// <summary>Атрибут: Обратное прохождение иерархии</summary>
		 public static IRunTimeAttribute AttributeReverseHierarchy
		 {
			 get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1]; }
		 }

		/// <summary>Элемент роли: Описание</summary>
		 public static IRunTimeRole RoleConcept
		 {
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2]; }
		 }

		/// <summary>Элемент роли: Назначенное описание данных</summary>
		 public static IRunTimeRole RoleAppointedConceptData
		 {
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3]; }
		 }

		/// <summary>Элемент роли: Назначенное описание данных</summary>
		 public static IRunTimeRole RoleCustomizedAppointedConcept
		 {
			 // Shares the summary of index 3 but is a separate role, and the methods below type
			 // its link objects as overlapped appointed concept data.
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4]; }
		 }

		/// <summary>Элемент роли: Назначенное описание данных с перекрытием</summary>
		 public static IRunTimeRole RoleOverlappedAppointedConceptData
		 {
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5]; }
		 }

		/// <summary>Атрибут: Название</summary>
		 public static IRunTimeAttribute AttributeName
		 {
			 get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[6]; }
		 }

		/// <summary>Атрибут: Абсолютный код</summary>
		 public static IRunTimeAttribute AttributeAbsoluteCode
		 {
			 get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[7]; }
		 }

		/// <summary>Элемент роли: Условие выборки на основе сохранённого фильтра</summary>
		 public static IRunTimeRole RoleScopeStoredCondition
		 {
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8]; }
		 }

		/// <summary>Элемент роли: Настройки таблицы</summary>
		 public static IRunTimeRole RoleTableSettings
		 {
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[9]; }
		 }

		/// <summary>Элемент роли: Пользователь (core)</summary>
		 public static IRunTimeRole RoleUser
		 {
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10]; }
		 }

		/// <summary>Элемент роли: Настройки таблицы для пользователя</summary>
		 public static IRunTimeRole RoleUserTableSettingsData
		 {
			 get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[11]; }
		 }


		/// <summary>Атрибут: Префикс</summary>
		public static IRunTimeAttribute AttributePrefix
		{
			get { return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[12]; }
		}


		/// <summary>Элемент роли: Фабрика элементов</summary>
		public static IRunTimeRole RoleElementFactory
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[13]; }
		}

		/// <summary>Элемент роли: Строки таблицы фабрики элементов</summary>
		public static IRunTimeRole RoleElementFactoryTableRows
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[14]; }
		}

		/// <summary>Элемент роли: Источник свойств контракта</summary>
		public static IRunTimeRole RoleCoreContractPropertySource
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[15]; }
		}

		/// <summary>Элемент роли: Источник свойств контракта в таблицах фабрики</summary>
		public static IRunTimeRole RoleElementFactoryTableContractPropertySource
		{
			get { return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[16]; }
		}

		
		
		/// <summary>Атрибут: Префикс</summary>
		public string Prefix
		{
			// A missing value comes back as null from this cast, whereas the bool and Guid
			// properties below unbox and throw when the stored value is null.
			get { return (string)GetMemberValue(AttributePrefix); }
			set { SetMemberValue(AttributePrefix, value); }
		}


		/// <summary>Атрибут: Обратное прохождение иерархии</summary>
		public bool ReverseHierarchy
		{
			// Unboxing throws NullReferenceException if the member holds no value.
			get { return (bool)GetMemberValue(AttributeReverseHierarchy); }
			set { SetMemberValue(AttributeReverseHierarchy, value); }
		}

		/// <summary>Атрибут: Название</summary>
		public string Name
		{
			get { return (string)GetMemberValue(AttributeName); }
			set { SetMemberValue(AttributeName, value); }
		}

		/// <summary>Атрибут: Абсолютный код</summary>
		public string AbsoluteCode
		{
			get { return (string)GetMemberValue(AttributeAbsoluteCode); }
			set { SetMemberValue(AttributeAbsoluteCode, value); }
		}

		/// <summary>Атрибут: идентификатор объекта</summary>
		public System.Guid Id
		{
			get { return (System.Guid)GetMemberValue(AttributeId); }
			set { SetMemberValue(AttributeId, value); }
		}


		/// <summary>Элемент роли: Назначенное описание данных</summary>
		public ICoreObjectWrapperCollection<IAppointedConceptData>
			AppointedConceptData
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleAppointedConceptData);
			}
		}
		
		/// <summary>Элемент роли: Описание</summary>
		public ICoreObjectWrapperCollection<IConceptData>
			Concept
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<IConceptData>)GetMemberValue(RoleConcept);
			}
		}

		/// <summary>Создает (если его не было) и возвращает объект: Назначенное описание данных</summary>
		public IAppointedConceptData 
			EnsureRoleConcept(IConceptData obj)
		{
			// Returns the link object that ties this table to obj through the Concept role,
			// creating it if none exists yet. The result is the link of type
			// IAppointedConceptData, not obj itself.
			return
				(IAppointedConceptData)EnsureByRole(RoleConcept, obj);
		}

		/// <summary>Возвращает объект: Назначенное описание данных</summary>
		public IAppointedConceptData
			GetRoleConcept(IConceptData obj)
		{
			// Returns null when obj is not linked, which RemoveRoleConcept relies on.
			return
				(IAppointedConceptData)GetByRole(RoleConcept, obj);
		}

		/// <summary>Удаляет объект: Назначенное описание данных</summary>
		public bool
			RemoveRoleConcept(IConceptData obj)
		{
			// Returns false and changes nothing when obj has no link through this role.
			var roleObj =
				(IAppointedConceptData)GetByRole(RoleConcept, obj);
			if (roleObj == null)
				return false;
			// Only the link object is deleted, and obj itself stays in place.
			roleObj.PrivateDelete();
			return true;
		}
		
		/// <summary>Элемент роли: Источник свойств контракта</summary>
		public ICoreObjectWrapperCollection<IContractPropertySourceData>
			CoreContractPropertySource
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<IContractPropertySourceData>)GetMemberValue(RoleCoreContractPropertySource);
			}
		}

		/// <summary>Создает (если его не было) и возвращает объект: Источник свойств контракта в таблицах фабрики</summary>
		public IElementFactoryTableContractPropertySource 
			EnsureRoleCoreContractPropertySource(IContractPropertySourceData obj)
		{
			// Same pattern as EnsureRoleConcept: the result is the link object for obj in this
			// role, created if absent.
			return
				(IElementFactoryTableContractPropertySource)EnsureByRole(RoleCoreContractPropertySource, obj);
		}

		/// <summary>Возвращает объект: Источник свойств контракта в таблицах фабрики</summary>
		public IElementFactoryTableContractPropertySource
			GetRoleCoreContractPropertySource(IContractPropertySourceData obj)
		{
			return
				(IElementFactoryTableContractPropertySource)GetByRole(RoleCoreContractPropertySource, obj);
		}

		/// <summary>Удаляет объект: Источник свойств контракта в таблицах фабрики</summary>
		public bool
			RemoveRoleCoreContractPropertySource(IContractPropertySourceData obj)
		{
			var roleObj =
				(IElementFactoryTableContractPropertySource)GetByRole(RoleCoreContractPropertySource, obj);
			if (roleObj == null)
				return false;
			roleObj.PrivateDelete();
			return true;
		}
		
		/// <summary>Элемент роли: Назначенное описание данных</summary>
		public ICoreObjectWrapperCollection<IAppointedConceptData>
			CustomizedAppointedConcept
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<IAppointedConceptData>)GetMemberValue(RoleCustomizedAppointedConcept);
			}
		}

		/// <summary>Создает (если его не было) и возвращает объект: Назначенное описание данных с перекрытием</summary>
		public IOverlappedAppointedConceptData 
			EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj)
		{
			// Links an already appointed concept data object to this table, and the returned link
			// is the overlapped variant.
			return
				(IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj);
		}

		/// <summary>Возвращает объект: Назначенное описание данных с перекрытием</summary>
		public IOverlappedAppointedConceptData
			GetRoleCustomizedAppointedConcept(IAppointedConceptData obj)
		{
			return
				(IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
		}

		/// <summary>Удаляет объект: Назначенное описание данных с перекрытием</summary>
		public bool
			RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj)
		{
			var roleObj =
				(IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
			if (roleObj == null)
				return false;
			roleObj.PrivateDelete();
			return true;
		}
		
		/// <summary>Элемент роли: Фабрика элементов</summary>
		public IElementFactoryData ElementFactory
		{
			get 
			{ 
				// Single-valued role, so the getter yields one object rather than a collection.
				return (IElementFactoryData)GetMemberValue(RoleElementFactory); 
			}
			set
			{ 
				SetMemberValue(RoleElementFactory, value); 
			}
		}

		/// <summary>Элемент роли: Источник свойств контракта в таблицах фабрики</summary>
		public ICoreObjectWrapperCollection<IElementFactoryTableContractPropertySource>
			ElementFactoryTableContractPropertySource
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<IElementFactoryTableContractPropertySource>)GetMemberValue(RoleElementFactoryTableContractPropertySource);
			}
		}

		/// <summary>Элемент роли: Строки таблицы фабрики элементов</summary>
		public ICoreObjectWrapperCollection<IElementFactoryTableRowData>
			ElementFactoryTableRows
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<IElementFactoryTableRowData>)GetMemberValue(RoleElementFactoryTableRows);
			}
		}
		
		/// <summary>Элемент роли: Назначенное описание данных с перекрытием</summary>
		public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>
			OverlappedAppointedConceptData
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)GetMemberValue(RoleOverlappedAppointedConceptData);
			}
		}

		/// <summary>Элемент роли: Условие выборки на основе сохранённого фильтра</summary>
		public IStoredConditionData ScopeStoredCondition
		{
			get 
			{ 
				return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition); 
			}
			set
			{ 
				SetMemberValue(RoleScopeStoredCondition, value); 
			}
		}

		/// <summary>Элемент роли: Настройки таблицы</summary>
		public IInheritableTableSettingsData TableSettings
		{
			get 
			{ 
				return (IInheritableTableSettingsData)GetMemberValue(RoleTableSettings); 
			}
			set
			{ 
				SetMemberValue(RoleTableSettings, value); 
			}
		}

		/// <summary>Элемент роли: Пользователь (core)</summary>
		public ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Security.IUserData>
			User
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<Welletec.Polynom.Wrapper.Security.IUserData>)GetMemberValue(RoleUser);
			}
		}

		/// <summary>Создает (если его не было) и возвращает объект: Настройки таблицы для пользователя</summary>
		public IUserTableSettingsData 
			EnsureRoleUser(Welletec.Polynom.Wrapper.Security.IUserData obj)
		{
			// One settings object per user: Ensure returns the existing one for that user or
			// creates it, so repeated calls for the same user do not add more.
			return
				(IUserTableSettingsData)EnsureByRole(RoleUser, obj);
		}

		/// <summary>Возвращает объект: Настройки таблицы для пользователя</summary>
		public IUserTableSettingsData
			GetRoleUser(Welletec.Polynom.Wrapper.Security.IUserData obj)
		{
			return
				(IUserTableSettingsData)GetByRole(RoleUser, obj);
		}

		/// <summary>Удаляет объект: Настройки таблицы для пользователя</summary>
		public bool
			RemoveRoleUser(Welletec.Polynom.Wrapper.Security.IUserData obj)
		{
			var roleObj =
				(IUserTableSettingsData)GetByRole(RoleUser, obj);
			if (roleObj == null)
				return false;
			roleObj.PrivateDelete();
			return true;
		}
		
		/// <summary>Элемент роли: Настройки таблицы для пользователя</summary>
		public ICoreObjectWrapperCollection<IUserTableSettingsData>
			UserTableSettingsData
		{
			get
			{
				return
					(ICoreObjectWrapperCollection<IUserTableSettingsData>)GetMemberValue(RoleUserTableSettingsData);
			}
		}

	}
}
