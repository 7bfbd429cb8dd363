using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Группа определений свойства
    /// </summary>
    public class PropDefGroupData : DefinitionGroupData, IPropDefGroupData
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        protected PropDefGroupData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier,
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Persistent)
            : base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Метод доступа к информации о runtime-классе
        /// </summary>
        public new static IRunTimeClass RunTimeClass()
        {
            // Resolves the classifier for PropDefGroupData itself, so indices 0 to 12 below count
            // this class's runtime members only. The cast throws InvalidCastException if the
            // classifier is not an IRunTimeClass.
            return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PropDefGroupData));
        }

        #region Описание runtime свойств класса

        /// <summary>
        /// Описание
        /// </summary>
        public static IRunTimeAttribute AttributeDescription
        {
            get
            {
                return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public static IRunTimeAttribute AttributeName
        {
            get
            {
                // Name is index 1 here but 0 in PropDefCatalogData. Reordering this runtime
                // class's members changes which member every accessor below returns.
                return RunTimeClass().AllMembers[1] as IRunTimeAttribute;
            }
        }

        /// <summary>
        /// Код
        /// </summary>
        /// <remarks> Это свойство является вычисляемым.</remarks>
        public static IRunTimeAttribute AttributeId
        {
            get
            {
                return RunTimeClass().AllMembers[2] as IRunTimeAttribute;
            }
        }

        /// <summary>
        /// Дочерние узлы
        /// </summary>
        /// <remarks> Это свойство является агрегированным.</remarks>
        public static IRunTimeRole RoleChildNodes
        {
            get
            {
                return RunTimeClass().AllMembers[3] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Родительский узел
        /// </summary>
        public static IRunTimeRole RoleParentNode
        {
            get
            {
                return RunTimeClass().AllMembers[4] as IRunTimeRole;
            }
        }

        /// <summary>
        /// В каком каталоге корневым узлом
        /// </summary>
        public static IRunTimeRole RoleWhereRootNode
        {
            get
            {
                return RunTimeClass().AllMembers[5] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Все родительские узлы
        /// </summary>
        /// <remarks> Это свойство является вычисляемым.</remarks>
        public static IRunTimeRole RoleAllParentNodes
        {
            get
            {
                // RoleAllParentNodes (6) and RoleCatalogNodeToCatalogNodeData_AllParentNodes (9)
                // are separate members. Both are roles, so swapping their indices would go
                // unnoticed by the 'as' cast and silently swap what the two properties return.
                return RunTimeClass().AllMembers[6] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Все дочерние узлы
        /// </summary>
        /// <remarks> Это свойство является вычисляемым.</remarks>
        public static IRunTimeRole RoleAllChildNodes
        {
            get
            {
                // The same applies to RoleAllChildNodes (7) and
                // RoleCatalogNodeToCatalogNodeData_AllChildNodes (8): these are distinct roles of
                // the same kind, so a wrong index still yields a non-null role.
                return RunTimeClass().AllMembers[7] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Все дочерние узлы - Вычисляемый
        /// </summary>
        /// <remarks> Это свойство является вычисляемым.</remarks>
        public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllChildNodes
        {
            get
            {
                return RunTimeClass().AllMembers[8] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Все родительские узлы - Вычисляемый
        /// </summary>
        /// <remarks> Это свойство является вычисляемым.</remarks>
        public static IRunTimeRole RoleCatalogNodeToCatalogNodeData_AllParentNodes
        {
            get
            {
                return RunTimeClass().AllMembers[9] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Каталог-владелец
        /// </summary>
        /// <remarks> Это свойство является вычисляемым.</remarks>
        public static IRunTimeRole RoleCatalog
        {
            get
            {
                // Any member added before index 10 also shifts RoleSerialNumbers (11) and
                // RoleDefinitions (12), which follow by position.
                return RunTimeClass().AllMembers[10] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Регистрационные номера
        /// </summary>
        /// <remarks> Это свойство является агрегированным.</remarks>
        public static IRunTimeRole RoleSerialNumbers
        {
            get
            {
                return RunTimeClass().AllMembers[11] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Определения в группе
        /// </summary>
        /// <remarks> Это свойство является агрегированным.</remarks>
        public static IRunTimeRole RoleDefinitions
        {
            get
            {
                // Index 12 is the highest used in this class.
                return RunTimeClass().AllMembers[12] as IRunTimeRole;
            }
        }

        #endregion
    }
}
