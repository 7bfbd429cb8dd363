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
    /// Каталог определений свойств
    /// </summary>
    public class PropDefCatalogData : DefinitionCatalogData, IPropDefCatalogData
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        protected PropDefCatalogData(ICoreObjectManager objectManager, IRunTimeClass cls, Engine.Common.Identificable.CoreObjectIdentifier identifier,
            CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Persistent)
            : base(objectManager, cls, identifier, storageType, state)
        {
        }

        /// <summary>
        /// Метод доступа к информации о runtime-классе
        /// </summary>
        public new static IRunTimeClass RunTimeClass()
        {
            // Resolves the classifier for PropDefCatalogData itself. The 'new' hides the base
            // method, so the indices in this class count only this class's runtime members. The
            // direct cast throws if the classifier is not an IRunTimeClass.
            return (IRunTimeClass)Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PropDefCatalogData));
        }

        #region Описание runtime свойств класса

        /// <summary>
        /// Наименование
        /// </summary>
        public static IRunTimeAttribute AttributeName
        {
            get
            {
                // Name is index 0 here but 13 in PropertyDefinitionData and 1 in PropDefGroupData.
                // Each index is valid only against this class's member order.
                return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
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
                return RunTimeClass().AllMembers[1] as IRunTimeAttribute;
            }
        }

        /// <summary>
        /// Корневые узлы каталога
        /// </summary>
        /// <remarks> Это свойство является агрегированным.</remarks>
        public static IRunTimeRole RoleRootNodes
        {
            get
            {
                // Because of 'as', a non-role member at index 2 makes this property return null
                // rather than throw.
                return RunTimeClass().AllMembers[2] as IRunTimeRole;
            }
        }

        /// <summary>
        /// Все узлы каталога
        /// </summary>
        /// <remarks> Это свойство является вычисляемым.</remarks>
        public static IRunTimeRole RoleAllCatalogNodes
        {
            get
            {
                // Inserting a member before index 3 would shift this role and RoleSerialNumbers,
                // which follow by position.
                return RunTimeClass().AllMembers[3] as IRunTimeRole;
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
                return RunTimeClass().AllMembers[4] as IRunTimeRole;
            }
        }

        #endregion
    }
}
