using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Таблица с иерархией и многозначной привязкой
    /// </summary>
	/// <remarks>
	/// Родители: 
	/// <see cref="BaseCatalogData"/>,
	/// <see cref="ICatalogWithSecurityData"/>,
	/// <see cref="IStructureItemWithTableSettingsData"/>,
	/// <see cref="IFormulaAppointerData"/>,
	/// <see cref="IAbleToHaveClassIdData"/>,
	/// <see cref="IConceptAppointerData"/>,
	/// <see cref="IReferenceEntryData"/>.
	/// Подклассы: 
	/// <see cref="QualifierData"/>,
	/// <see cref="UnitData"/>,
	/// <see cref="StructureData"/>,
	/// <see cref="PtzData"/>,
	/// <see cref="ReadingData"/>,
	/// <see cref="GroupData"/>,
	/// <see cref="ConceptData"/>,
	/// <see cref="RangeData"/>,
	/// <see cref="UnitCatalogData"/>,
	/// <see cref="FormulaTargetQualifierData"/>,
	/// <see cref="PlaceSchemeData"/>.
    /// </remarks>
    public abstract class MultiCatalogData
    : BaseCatalogData, IMultiCatalogData
    {
        /// <summary>
        /// Конструктор для создания нового экземпляра
        /// </summary>
        /// <param name="objectManager">
        /// Менеджер объектов, в котором создается данный экземпляр
        /// </param>
        /// <param name="cls">Метакласс создаваемого экземпляра</param>
        /// <param name="identifier">Идентификатор экземпляра</param>
        /// <param name="storageType">Тип хранения экземпляра</param>
        /// <param name="state">Состояние экземпляра</param>
        protected MultiCatalogData(
            ICoreObjectManager objectManager, 
            IRunTimeClass cls, 
            Engine.Common.Identificable.CoreObjectIdentifier identifier, 
            Engine.Core.Entity.CoreObjectStorageType storageType = Engine.Core.Entity.CoreObjectStorageType.Persistent, 
            Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Normal) 
            : base(objectManager, cls, identifier, storageType, state)
        {
        }

		#region Статические ссылки на элементы метамодели

		/// <summary>
        /// Возвращает метакласс, которому (или одному из подклассов которого) принадлежит экземпляр данного класса
        /// </summary>
        /// <returns>
        /// Метакласс, которому (или одному из подклассов которого) принадлежит экземпляр данного класса
        /// </returns>
        public static IRunTimeClass RunTimeClass()
        {
            // The lookup uses typeof(MultiCatalogData) rather than GetType(). A subclass calling
            // this still gets this class's classifier, and the indices below always resolve
            // against it. Every static accessor repeats this lookup on each read, because nothing
            // here caches it. The cast throws InvalidCastException if the factory returns a
            // classifier that is not an IRunTimeClass.
            return (IRunTimeClass)(RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(MultiCatalogData)));
        }

        /// <summary>
        /// Возвращает атрибут Name
        /// </summary>
        /// <remarks>
        /// Псевдоним атрибута в метамодели: name (CM__MULTI_CATALOG.STR_NAME)
        /// </remarks>
        public static IRunTimeAttribute AttributeName
        {
            get
            {
				// Members are picked only by their position in AllMembers, so every accessor in
				// this region depends on the metamodel keeping this member order for
				// MultiCatalogData. Inserting or reordering a member shifts every index after it,
				// and the cast throws InvalidCastException wherever an attribute and a role trade
				// places.
				return (IRunTimeAttribute)(RunTimeClass().AllMembers[0]);
            }
        }

        /// <summary>
        /// Возвращает атрибут Id
        /// </summary>
        /// <remarks>
        /// Псевдоним атрибута в метамодели: Id (CM__MULTI_CATALOG.STR_CODE)
        /// </remarks>
        public static IRunTimeAttribute AttributeId
        {
            get
            {
				return (IRunTimeAttribute)(RunTimeClass().AllMembers[1]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// RootNodes
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 2
        /// </remarks>
        public static IRunTimeRole RoleRootNodes
        {
            get
            {
				// Roles start at position 2, right after the two attributes Name and Id at 0 and
				// 1.
				return (IRunTimeRole)(RunTimeClass().AllMembers[2]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// AllCatalogNodes
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 3
        /// </remarks>
        public static IRunTimeRole RoleAllCatalogNodes
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[3]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// SerialNumbers
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 4
        /// </remarks>
        public static IRunTimeRole RoleSerialNumbers
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[4]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// Security
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 5
        /// </remarks>
        public static IRunTimeRole RoleSecurity
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[5]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// TableSettings
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 6
        /// </remarks>
        public static IRunTimeRole RoleTableSettings
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[6]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// User
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 7
        /// </remarks>
        public static IRunTimeRole RoleUser
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[7]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// UserTableSettingsData
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 8
        /// </remarks>
        public static IRunTimeRole RoleUserTableSettingsData
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[8]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// FormulaTargetQualifier
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 9
        /// </remarks>
        public static IRunTimeRole RoleFormulaTargetQualifier
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[9]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// AppointedFormulaData
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 10
        /// </remarks>
        public static IRunTimeRole RoleAppointedFormulaData
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[10]);
            }
        }

        /// <summary>
        /// Возвращает атрибут ClassId
        /// </summary>
        /// <remarks>
        /// Псевдоним атрибута в метамодели: ClassId (CM__HIERARCHY_CATALOG.OBJ_CLASS)
        /// </remarks>
        public static IRunTimeAttribute AttributeClassId
        {
            get
            {
				// Position 11 in AllMembers. ClassId and ReverseHierarchy follow the ten roles at
				// positions 2 to 10 and come before the concept and entry roles at 13 to 18.
				return (IRunTimeAttribute)(RunTimeClass().AllMembers[11]);
            }
        }

        /// <summary>
        /// Возвращает атрибут ReverseHierarchy
        /// </summary>
        /// <remarks>
        /// Псевдоним атрибута в метамодели: LATEST_HIERARCHY_HANDLING_METHOD (CM__HIERARCHY_CATALOG.num_reverse_lov)
        /// </remarks>
        public static IRunTimeAttribute AttributeReverseHierarchy
        {
            get
            {
				return (IRunTimeAttribute)(RunTimeClass().AllMembers[12]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// Concept
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 14
        /// </remarks>
        public static IRunTimeRole RoleConcept
        {
            get
            {
				// This role is selected only by its position, 13, in AllMembers. The two
				// attributes at 11 and 12 sit between the role blocks, so roles and attributes are
				// interleaved in the list rather than grouped.
				return (IRunTimeRole)(RunTimeClass().AllMembers[13]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// AppointedConceptData
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 15
        /// </remarks>
        public static IRunTimeRole RoleAppointedConceptData
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[14]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// CustomizedAppointedConcept
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 16
        /// </remarks>
        public static IRunTimeRole RoleCustomizedAppointedConcept
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[15]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// OverlappedAppointedConceptData
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 17
        /// </remarks>
        public static IRunTimeRole RoleOverlappedAppointedConceptData
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[16]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// EntryReference
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 18
        /// </remarks>
        public static IRunTimeRole RoleEntryReference
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[17]);
            }
        }

        /// <summary>
        /// Возвращает роль между классом, к которому принадлежит объект этой роли данного класса,
        /// и классом, который имеет значения роли данного класса.
        /// Используется в роли:
        /// ReferenceEntryItemData
        /// </summary>
        /// <remarks>
        /// Номер контейнереа: 1
        /// Номер в контейнере: 19
        /// </remarks>
        public static IRunTimeRole RoleReferenceEntryItemData
        {
            get
            {
				return (IRunTimeRole)(RunTimeClass().AllMembers[18]);
            }
        }

		#endregion

		
		#region Методы и свойства, соответствующие атрибутам

        /// <summary>
        /// Gets or sets значение атрибута ClassId.
        /// </summary>
        /// <remarks>
        /// Псевдоним атрибута в метамодели: ClassId (CM__HIERARCHY_CATALOG.OBJ_CLASS)
        /// </remarks>
        public string ClassId
        {
            // This is a reference cast, so a null stored value comes back as null instead of
            // throwing. A non-string value throws InvalidCastException.
            get { return (string)(GetMemberValue(AttributeClassId));}
            set { SetMemberValue(AttributeClassId, value); }
        }

        /// <summary>
        /// Gets or sets значение атрибута ReverseHierarchy.
        /// </summary>
        /// <remarks>
        /// Псевдоним атрибута в метамодели: LATEST_HIERARCHY_HANDLING_METHOD (CM__HIERARCHY_CATALOG.num_reverse_lov)
        /// </remarks>
        public bool ReverseHierarchy
        {
            // Unboxing to bool needs a stored value. A null from GetMemberValue makes the cast
            // throw NullReferenceException, and a boxed value of any other type throws
            // InvalidCastException.
            get { return (bool)(GetMemberValue(AttributeReverseHierarchy));}
            set { SetMemberValue(AttributeReverseHierarchy, value); }
        }

		#endregion

		#region Методы и свойства, соответствующие ролям

        /// <summary>
        /// Возвращает коллекцию объектов роли AppointedConceptData.
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedConceptData> AppointedConceptData
        {
            // Holds the link objects of the Concept role. EnsureRoleConcept returns entries of
            // this type, while Concept lists the concepts on the far side of those links.
            get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)(GetMemberValue(RoleAppointedConceptData));}
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли AppointedFormulaData.
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedFormulaData> AppointedFormulaData
        {
            // Lists the same IAppointedFormulaData link type that EnsureRoleFormulaTargetQualifier
            // returns.
            get { return (ICoreObjectWrapperCollection<IAppointedFormulaData>)(GetMemberValue(RoleAppointedFormulaData));}
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли Concept.
        /// </summary>
        public ICoreObjectWrapperCollection<IConceptData> Concept
        {
            // Lists the target concepts, not the links. To reach the link for one concept, use
            // GetRoleConcept.
            get { return (ICoreObjectWrapperCollection<IConceptData>)(GetMemberValue(RoleConcept));}
        }

        /// <summary>
        /// Добавляет объект новой роли Concept.
        /// </summary>
        public IAppointedConceptData EnsureRoleConcept(IConceptData obj)
        {
            // Returns the IAppointedConceptData link that joins this catalog to obj, not obj
            // itself. The cast throws InvalidCastException if the role yields any other type,
            // while a null result passes through as null.
            return (IAppointedConceptData)EnsureByRole(RoleConcept, obj);
        }

        /// <summary>
        /// Получает роль Concept по переданному объекту
        /// </summary>
        public IAppointedConceptData GetRoleConcept(IConceptData obj)
        {
            // A null result means there is no link to obj. RemoveRoleConcept relies on that null
            // to return false.
            return (IAppointedConceptData)GetByRole(RoleConcept, obj);
        }

        ///<summary>
        /// Удаляет роль по переданному декларативному объекту. Возвращает true, если роль была найдена.
        ///</summary>
        ///<param name="obj">Объект для удаления роли</param>
        public bool RemoveRoleConcept(IConceptData obj)
        {
            // The cast happens before the null check. A null passes through, but a non-null object
            // of another type throws InvalidCastException before anything is deleted.
            IAppointedConceptData role = (IAppointedConceptData)GetByRole(RoleConcept, obj);
            if (role == null)
            {
                // No link exists for obj, so nothing is deleted and the caller gets false.
                return false;
            }
            // PrivateDelete is called on the link object found for obj, never on obj itself.
            role.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли CustomizedAppointedConcept.
        /// </summary>
        public ICoreObjectWrapperCollection<IAppointedConceptData> CustomizedAppointedConcept
        {
            get { return (ICoreObjectWrapperCollection<IAppointedConceptData>)(GetMemberValue(RoleCustomizedAppointedConcept));}
        }

        /// <summary>
        /// Добавляет объект новой роли CustomizedAppointedConcept.
        /// </summary>
        public IOverlappedAppointedConceptData EnsureRoleCustomizedAppointedConcept(IAppointedConceptData obj)
        {
            // The link objects here are IOverlappedAppointedConceptData, the type
            // OverlappedAppointedConceptData lists. The targets are themselves
            // IAppointedConceptData links, the type AppointedConceptData lists.
            return (IOverlappedAppointedConceptData)EnsureByRole(RoleCustomizedAppointedConcept, obj);
        }

        /// <summary>
        /// Получает роль CustomizedAppointedConcept по переданному объекту
        /// </summary>
        public IOverlappedAppointedConceptData GetRoleCustomizedAppointedConcept(IAppointedConceptData obj)
        {
            return (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
        }

        ///<summary>
        /// Удаляет роль по переданному декларативному объекту. Возвращает true, если роль была найдена.
        ///</summary>
        ///<param name="obj">Объект для удаления роли</param>
        public bool RemoveRoleCustomizedAppointedConcept(IAppointedConceptData obj)
        {
            // Same rule as RemoveRoleConcept: false when there is no link, otherwise only the
            // IOverlappedAppointedConceptData link is deleted.
            IOverlappedAppointedConceptData role = (IOverlappedAppointedConceptData)GetByRole(RoleCustomizedAppointedConcept, obj);
            if (role == null)
            {
                return false;
            }
            role.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли EntryReference.
        /// </summary>
        public ICoreObjectWrapperCollection<IReferenceData> EntryReference
        {
            get { return (ICoreObjectWrapperCollection<IReferenceData>)(GetMemberValue(RoleEntryReference));}
        }

        /// <summary>
        /// Добавляет объект новой роли EntryReference.
        /// </summary>
        public IReferenceEntryItemData EnsureRoleEntryReference(IReferenceData obj)
        {
            // Returns the IReferenceEntryItemData link, the type ReferenceEntryItemData lists, not
            // the IReferenceData passed in.
            return (IReferenceEntryItemData)EnsureByRole(RoleEntryReference, obj);
        }

        /// <summary>
        /// Получает роль EntryReference по переданному объекту
        /// </summary>
        public IReferenceEntryItemData GetRoleEntryReference(IReferenceData obj)
        {
            return (IReferenceEntryItemData)GetByRole(RoleEntryReference, obj);
        }

        ///<summary>
        /// Удаляет роль по переданному декларативному объекту. Возвращает true, если роль была найдена.
        ///</summary>
        ///<param name="obj">Объект для удаления роли</param>
        public bool RemoveRoleEntryReference(IReferenceData obj)
        {
            // False when there is no link for obj. Otherwise only the IReferenceEntryItemData link
            // is deleted.
            IReferenceEntryItemData role = (IReferenceEntryItemData)GetByRole(RoleEntryReference, obj);
            if (role == null)
            {
                return false;
            }
            role.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли FormulaTargetQualifier.
        /// </summary>
        public ICoreObjectWrapperCollection<IFormulaTargetQualifierData> FormulaTargetQualifier
        {
            get { return (ICoreObjectWrapperCollection<IFormulaTargetQualifierData>)(GetMemberValue(RoleFormulaTargetQualifier));}
        }

        /// <summary>
        /// Добавляет объект новой роли FormulaTargetQualifier.
        /// </summary>
        public IAppointedFormulaData EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj)
        {
            // FormulaTargetQualifier targets are joined through IAppointedFormulaData links, the
            // type AppointedFormulaData lists, so the returned object has a different type from
            // obj.
            return (IAppointedFormulaData)EnsureByRole(RoleFormulaTargetQualifier, obj);
        }

        /// <summary>
        /// Получает роль FormulaTargetQualifier по переданному объекту
        /// </summary>
        public IAppointedFormulaData GetRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj)
        {
            return (IAppointedFormulaData)GetByRole(RoleFormulaTargetQualifier, obj);
        }

        ///<summary>
        /// Удаляет роль по переданному декларативному объекту. Возвращает true, если роль была найдена.
        ///</summary>
        ///<param name="obj">Объект для удаления роли</param>
        public bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifierData obj)
        {
            // False when there is no link for obj. Otherwise only the IAppointedFormulaData link
            // is deleted.
            IAppointedFormulaData role = (IAppointedFormulaData)GetByRole(RoleFormulaTargetQualifier, obj);
            if (role == null)
            {
                return false;
            }
            role.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли OverlappedAppointedConceptData.
        /// </summary>
        public ICoreObjectWrapperCollection<IOverlappedAppointedConceptData> OverlappedAppointedConceptData
        {
            // Lists the same IOverlappedAppointedConceptData link type that
            // EnsureRoleCustomizedAppointedConcept returns.
            get { return (ICoreObjectWrapperCollection<IOverlappedAppointedConceptData>)(GetMemberValue(RoleOverlappedAppointedConceptData));}
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли ReferenceEntryItemData.
        /// </summary>
        public ICoreObjectWrapperCollection<IReferenceEntryItemData> ReferenceEntryItemData
        {
            // Lists the same IReferenceEntryItemData link type that EnsureRoleEntryReference
            // returns.
            get { return (ICoreObjectWrapperCollection<IReferenceEntryItemData>)(GetMemberValue(RoleReferenceEntryItemData));}
        }

        /// <summary>
        /// Gets or sets объект, хранимый в роли Security.
        /// </summary>
        public ICatalogSecurityStorableData Security
        {
            // Security is single-valued, unlike the collection roles. A null stored value comes
            // back as null, and any other type throws InvalidCastException.
            get { return (ICatalogSecurityStorableData)(GetMemberValue(RoleSecurity));}
            // Replaces the stored object as a whole. This role has no Ensure, Get or Remove
            // helpers.
            set { SetMemberValue(RoleSecurity, value);}
        }

        /// <summary>
        /// Gets or sets объект, хранимый в роли TableSettings.
        /// </summary>
        public IInheritableTableSettingsData TableSettings
        {
            // TableSettings is single-valued as well. A null stored value comes back as null from
            // this reference cast.
            get { return (IInheritableTableSettingsData)(GetMemberValue(RoleTableSettings));}
            set { SetMemberValue(RoleTableSettings, value);}
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли User.
        /// </summary>
        public ICoreObjectWrapperCollection<IUserData> User
        {
            get { return (ICoreObjectWrapperCollection<IUserData>)(GetMemberValue(RoleUser));}
        }

        /// <summary>
        /// Добавляет объект новой роли User.
        /// </summary>
        public IUserTableSettingsData EnsureRoleUser(IUserData obj)
        {
            // Per-user settings are the link objects. Each IUserData is joined through an
            // IUserTableSettingsData, the type UserTableSettingsData lists, so this is the way to
            // reach one user's settings.
            return (IUserTableSettingsData)EnsureByRole(RoleUser, obj);
        }

        /// <summary>
        /// Получает роль User по переданному объекту
        /// </summary>
        public IUserTableSettingsData GetRoleUser(IUserData obj)
        {
            return (IUserTableSettingsData)GetByRole(RoleUser, obj);
        }

        ///<summary>
        /// Удаляет роль по переданному декларативному объекту. Возвращает true, если роль была найдена.
        ///</summary>
        ///<param name="obj">Объект для удаления роли</param>
        public bool RemoveRoleUser(IUserData obj)
        {
            // False when there is no link for obj. Otherwise only that user's
            // IUserTableSettingsData link is deleted.
            IUserTableSettingsData role = (IUserTableSettingsData)GetByRole(RoleUser, obj);
            if (role == null)
            {
                return false;
            }
            role.PrivateDelete();
            return true;
        }

        /// <summary>
        /// Возвращает коллекцию объектов роли UserTableSettingsData.
        /// </summary>
        public ICoreObjectWrapperCollection<IUserTableSettingsData> UserTableSettingsData
        {
            // Lists the link objects of the User role, one for each linked user, and not the users
            // themselves.
            get { return (ICoreObjectWrapperCollection<IUserTableSettingsData>)(GetMemberValue(RoleUserTableSettingsData));}
        }

		#endregion
    }
}
