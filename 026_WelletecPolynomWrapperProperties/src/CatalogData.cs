namespace Welletec.Polynom.Wrapper.Properties
{
    using Welletec.Polynom.Engine.Core;
    using Welletec.Polynom.Engine.Core.Entity;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Common;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using Welletec.Polynom.Engine.Orm;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using Welletec.Polynom.Engine.Sequences;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.DataLayer;
    using Welletec.Polynom.Engine.Runtimemodel.Classes;

    /// <summary>
    /// Каталог.
    /// </summary>
    public class CatalogData : MultiCatalogData, ICatalogData
    {
        /// <summary>
        /// Storage type defaults to Persistent and state to Undefined. All arguments go to
        /// MultiCatalogData unchanged.
        /// </summary>
        protected CatalogData(
            ICoreObjectManager objectManager,
            IRunTimeClass cls,
            CoreObjectIdentifier identifier,
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent,
            ObjectState state = ObjectState.Undefined) : base(objectManager, cls, identifier, storageType, state)
        {   
        }

        public static IRunTimeClass RunTimeClass()
        {
            // The classifier is looked up again on every call. The lookup is keyed by
            // typeof(CatalogData), so a subclass calling this method still gets the CatalogData
            // classifier, not its own.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(CatalogData));
        }

        /// <summary>
        /// Возвращает мета-информацию атрибута 'Название'.
        /// </summary>
        public static IRunTimeAttribute AttributeName
        {
            get
            {
                // Each metadata property picks its member by position in AllMembers, so indexes 0
                // to 26 must follow the classifier's member order exactly. Inserting or reordering
                // a member there shifts every later index, and these casts then either throw
                // InvalidCastException or quietly return the wrong member.
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[0];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию атрибута 'Ид'.
        /// </summary>
        public static IRunTimeAttribute AttributeId
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[1];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Корневые узлы каталога'.
        /// </summary>
        public static IRunTimeRole RoleRootNodes
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[2];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Связанные узлы каталога'.
        /// </summary>
        public static IRunTimeRole RoleAllCatalogNodes
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[3];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Серийные номера'.
        /// </summary>
        public static IRunTimeRole RoleSerialNumbers
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[4];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Информация о безопасности каталога'.
        /// </summary>
        public static IRunTimeRole RoleSecurity
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[5];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Настройки отображения таблиц'.
        /// </summary>
        public static IRunTimeRole RoleTableSettings
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[6];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Пользовательские настройки каталога'.
        /// </summary>
        public static IRunTimeRole RoleUser
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[7];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Запись с пользовательской конфигурацией каталога'.
        /// </summary>
        public static IRunTimeRole RoleUserTableSettingsData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[8];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Элемент формулы'.
        /// </summary>
        public static IRunTimeRole RoleFormulaTargetQualifier
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[9];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Элемент рамки формул'.
        /// </summary>
        public static IRunTimeRole RoleAppointedFormulaData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[10];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию атрибута 'Код класса элемента'.
        /// </summary>
        public static IRunTimeAttribute AttributeClassId
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[11];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию атрибута 'Сортировка дерева обратная алфавитная'.
        /// </summary>
        public static IRunTimeAttribute AttributeReverseHierarchy
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[12];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Элемент рамки обозначений'.
        /// </summary>
        public static IRunTimeRole RoleConcept
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[13];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Элемент рамки обозначений (от рамки до рамки)'.
        /// </summary>
        public static IRunTimeRole RoleAppointedConceptData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[14];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Рамка обозначений с пользовательской конфигурацией'.
        /// </summary>
        public static IRunTimeRole RoleCustomizedAppointedConcept
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[15];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Пересекающиеся элементы рамки'.
        /// </summary>
        public static IRunTimeRole RoleOverlappedAppointedConceptData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[16];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Элемент, обеспечивающий непосредственные взаимосвязи между обозначениями'.
        /// </summary>
        public static IRunTimeRole RoleEntryReference
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[17];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Элемент рамки перекрестных ссылок'.
        /// </summary>
        public static IRunTimeRole RoleReferenceEntryItemData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[18];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Сохраненные условия области'.
        /// </summary>
        public static IRunTimeRole RoleScopeStoredCondition
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[19];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Концы связи'.
        /// </summary>
        public static IRunTimeRole RoleLinkDefinitionEnds
        {
            get
            {
                // Index 20 backs LinkDefinitionEnds and the Ensure, Get and Remove methods. Index
                // 21 backs LinkDefinitionEndScopeData. A shift in either one breaks all of these
                // members together.
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[20];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Элементы данных метамодели'.
        /// </summary>
        public static IRunTimeRole RoleLinkDefinitionEndScopeData
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[21];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию атрибута 'Описание'.
        /// </summary>
        public static IRunTimeAttribute AttributeDescription
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[22];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию атрибута 'Код иконки'.
        /// </summary>
        public static IRunTimeAttribute AttributeIconCode
        {
            get
            {
                return (IRunTimeAttribute)((IRunTimeClassifier)RunTimeClass()).AllMembers[23];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Участник, от которого получают информацию'.
        /// </summary>
        public static IRunTimeRole RoleUsersSource
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[24];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Участник, в которого получают информацию'.
        /// </summary>
        public static IRunTimeRole RoleUsersInfoStorage
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[25];
            }
        }

        /// <summary>
        /// Возвращает мета-информацию роли 'Ссылка на стандарт'.
        /// </summary>
        public static IRunTimeRole RoleStandardReference
        {
            get
            {
                return (IRunTimeRole)((IRunTimeClassifier)RunTimeClass()).AllMembers[26];
            }
        }

        public string Description
        {
            get
            {
                // A null member value passes through this cast as a null string, so callers must
                // allow for a missing description.
                return (string)GetMemberValue(AttributeDescription);
            }
            
            set
            {
                SetMemberValue(AttributeDescription, value);
            }
        }

        public int IconCode
        {
            get
            {
                // The unboxing cast needs a boxed int. A null member value throws
                // NullReferenceException, and a boxed value of another numeric type, such as long,
                // throws InvalidCastException.
                return (int)GetMemberValue(AttributeIconCode);
            }
            
            set
            {
                SetMemberValue(AttributeIconCode, value);
            }
        }

        public ICoreObjectWrapperCollection<ILinkDefinitionEndData> LinkDefinitionEnds
        {
            get
            {
                // There is no setter. Links to ends are added and removed one at a time through
                // EnsureRoleLinkDefinitionEnds and RemoveRoleLinkDefinitionEnds.
                return (ICoreObjectWrapperCollection<ILinkDefinitionEndData>)GetMemberValue(RoleLinkDefinitionEnds);
            }
        }

        public ILinkDefinitionEndScopeData EnsureRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
        {
            // Returns the link object that joins this catalog to obj, not the end itself. The cast
            // throws InvalidCastException if the role yields an object of another type.
            return (ILinkDefinitionEndScopeData)EnsureByRole(RoleLinkDefinitionEnds, obj);
        }

        public ILinkDefinitionEndScopeData GetRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
        {
            // Yields null when obj has no link through this role. RemoveRoleLinkDefinitionEnds
            // relies on that null to report false.
            return (ILinkDefinitionEndScopeData)GetByRole(RoleLinkDefinitionEnds, obj);
        }

        public bool RemoveRoleLinkDefinitionEnds(ILinkDefinitionEndData obj)
        {
            // The object deleted is the link found through RoleLinkDefinitionEnds, typed as scope
            // data, not obj. When obj has no such link, GetByRole gives null and the method
            // returns false without deleting anything.
            ILinkDefinitionEndScopeData linkToDelete = (ILinkDefinitionEndScopeData)GetByRole(RoleLinkDefinitionEnds, obj);

            if (linkToDelete == null)
            {
                return false;
            }

            ((ICoreObject)linkToDelete).PrivateDelete();
            return true;
        }

        public ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData> LinkDefinitionEndScopeData
        {
            get
            {
                return (ICoreObjectWrapperCollection<ILinkDefinitionEndScopeData>)GetMemberValue(RoleLinkDefinitionEndScopeData);
            }
        }

        public IStoredConditionData ScopeStoredCondition
        {
            get
            {
                // A null value passes the cast as null. A value of any other type throws
                // InvalidCastException.
                return (IStoredConditionData)GetMemberValue(RoleScopeStoredCondition);
            }
            
            set
            {
                SetMemberValue(RoleScopeStoredCondition, value);
            }
        }

        public IReferenceData StandardReference
        {
            get
            {
                // A null value passes the cast as null. A value of any other type throws
                // InvalidCastException.
                return (IReferenceData)GetMemberValue(RoleStandardReference);
            }
            
            set
            {
                SetMemberValue(RoleStandardReference, value);
            }
        }
    }
}
