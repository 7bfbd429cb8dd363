using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Runtimemodel;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Sequences;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Security;

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Данные определения свойства типа последовательность.
    /// </summary>
    public class SetPropertyDefinitionData : SimpleRowPropertyDefinitionData, ISetPropertyDefinitionData
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="objectManager"></param>
        /// <param name="cls"> The class (type of object) instance. </param>
        /// <param name="identifier"> Object identifier. </param>
        /// <param name="storageType"> Object value / set values storage type. </param>
        /// <param name="state"> Object state. </param>
        protected SetPropertyDefinitionData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, ObjectState state = ObjectState.NotInitialized)
        : base(objectManager, cls, identifier, storageType, state)
        {
        }


        #region Meta and classes

        /// <summary>
        /// Возвращает описание класса (данные метамодели).
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            // Every static Attribute and Role property below calls this method again on each
            // access, and each one reads AllMembers at a fixed position, 0 to 19. These positions
            // must match the member order the runtime model produces for this type. If a member is
            // added to or reordered in the model, every later index shifts. A shift onto a member
            // of the other kind fails at the cast with InvalidCastException. A shift onto a member
            // of the same kind quietly returns the wrong attribute or role. The cast here also
            // throws if the classifier found for this type is not an IRunTimeClass. The layout
            // matches EnumPropertyDefinitionData position for position, including Items at 19, so
            // a change to one layout usually means checking the other.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(SetPropertyDefinitionData));
        }

        /// <summary>
        /// Описание атрибута id.
        /// </summary>
        public static IRunTimeAttribute AttributeId => (IRunTimeAttribute)RunTimeClass().AllMembers[0];

        /// <summary>
        /// Описание атрибута absoluteCode.
        /// </summary>
        public static IRunTimeAttribute AttributeAbsoluteCode => (IRunTimeAttribute)RunTimeClass().AllMembers[1];

        /// <summary>
        /// Описание класса персистентных подписчиков.
        /// </summary>
        public static IRunTimeRole RolePersistentSubscribers => (IRunTimeRole)RunTimeClass().AllMembers[2];

        /// <summary>
        /// Описание класса данных о персистентных подписках.
        /// </summary>
        public static IRunTimeRole RolePersistentSubscriptionData => (IRunTimeRole)RunTimeClass().AllMembers[3];

        /// <summary>
        /// Описание атрибута description.
        /// </summary>
        public static IRunTimeAttribute AttributeDescription => (IRunTimeAttribute)RunTimeClass().AllMembers[4];

        /// <summary>
        /// Описание класса StringAttributes 
        /// </summary>
        public static IRunTimeRole RoleStringAttributes => (IRunTimeRole)RunTimeClass().AllMembers[5];

        /// <summary>
        /// Описание класса OwnerNode 
        /// </summary>
        public static IRunTimeRole RoleOwnerNode => (IRunTimeRole)RunTimeClass().AllMembers[6];

        /// <summary>
        /// Описание класса сравниваемого члена из условия сравнения
        /// </summary>
        public static IRunTimeRole RoleComparingConditionDefinitionEnd => (IRunTimeRole)RunTimeClass().AllMembers[7];

        /// <summary>
        /// Описание класса сравниваемого квалификатора из условия сравнения
        /// </summary>
        public static IRunTimeRole RoleComparingConditionDefinitionPropertyQualifier => (IRunTimeRole)RunTimeClass().AllMembers[8];

        /// <summary>
        ///  Описание класса значения свойства
        /// </summary>
        public static IRunTimeRole RolePropValueOwnerImpl => (IRunTimeRole)RunTimeClass().AllMembers[9];

        /// <summary>
        ///  Описание класса ответственного за данные свойства
        /// </summary>
        public static IRunTimeRole RolePropertyImplementationData => (IRunTimeRole)RunTimeClass().AllMembers[10];

        /// <summary>
        /// Описание класса настроек таблицы для данного квалификатора
        /// </summary>
        public static IRunTimeRole RoleStructureItemTableSettings => (IRunTimeRole)RunTimeClass().AllMembers[11];

        /// <summary>
        /// Описание класса определения столбца таблицы всех элементов структуры
        /// </summary>
        public static IRunTimeRole RoleTableColumnDefinitionData => (IRunTimeRole)RunTimeClass().AllMembers[12];

        /// <summary>
        /// Описание атрибута name.
        /// </summary>
        public static IRunTimeAttribute AttributeName => (IRunTimeAttribute)RunTimeClass().AllMembers[13];

        /// <summary>
        /// Описание роли PropVaues.
        /// </summary>
        public static IRunTimeRole RolePropValues => (IRunTimeRole)RunTimeClass().AllMembers[14];

        /// <summary>
        /// Описание роли InPropretySources.
        /// </summary>
        public static IRunTimeRole RoleInPropertySources => (IRunTimeRole)RunTimeClass().AllMembers[15];

        /// <summary>
        /// Описание роли InSearchConditions.
        /// </summary>
        public static IRunTimeRole RoleInSearchConditions => (IRunTimeRole)RunTimeClass().AllMembers[16];

        /// <summary>
        ///  Описание класса владельца, непосредственно использующего значения свойства.
        /// </summary>
        public static IRunTimeRole RoleDirectOwner => (IRunTimeRole)RunTimeClass().AllMembers[17];

        /// <summary>
        /// Описание класса данных о непосредственно используемых значениях свойства.
        /// </summary>
        public static IRunTimeRole RoleDirectPropValueData => (IRunTimeRole)RunTimeClass().AllMembers[18];

        /// <summary>
        ///  Описание класса значения свойства
        /// </summary>
        public static IRunTimeRole RoleItems => (IRunTimeRole)RunTimeClass().AllMembers[19];
        #endregion


        #region Wrapper properties code
        /// <summary> Элементы определения свойства.</summary>
        public ICoreObjectWrapperCollection<ISetPropertyDefinitionItemData> Items
        {
            // Items has no setter, so callers change the allowed items through the returned
            // collection rather than by replacing it. The value comes from the member at position
            // 19 through RoleItems. If the model holds anything other than a collection of
            // ISetPropertyDefinitionItemData there, the cast throws InvalidCastException. This
            // includes a collection of IEnumPropertyDefinitionItemData, because the two item types
            // are separate interfaces. A null result passes the cast and reaches the caller as
            // null.
            get => (ICoreObjectWrapperCollection<ISetPropertyDefinitionItemData>)GetMemberValue(RoleItems);
        }
        #endregion
    }
}
