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

namespace Welletec.Polynom.Wrapper.Properties
{
    /// <summary>
    /// Данные значения свойства типа перечисление.
    /// </summary>
    public class EnumPropertyValueData : SimpleRowPropertyValueData, IEnumPropertyValueData
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="objectManager"></param>
        /// <param name="cls"> The class (type of object) instance. </param>
        /// <param name="identifier"> Object identifier. </param>
        /// <param name="storageType"> Object value / set values storage type. </param>
        /// <param name="state"> Object state. </param>
        protected EnumPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = 0, ObjectState state = ObjectState.NotInitialized)
        : base(objectManager, cls, identifier, storageType, state)
        {
        }


        #region Meta and classes

        /// <summary>
        /// Возвращает описание класса (данные метамодели).
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            // This layout has only five members, unlike the definition classes, so RoleValue sits
            // at position 4 rather than 19. The fixed indices below must follow the member order
            // the runtime model gives this type. RunTimeClass() is called again on every access of
            // each static member property.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumPropertyValueData));
        }

        /// <summary>
        /// Описание атрибута hash.
        /// </summary>
        public static IRunTimeAttribute AttributeHash => (IRunTimeAttribute)RunTimeClass().AllMembers[0];

        /// <summary>
        /// Описание класса определения свойства данного значения.
        /// </summary>
        public static IRunTimeRole RolePropDef => (IRunTimeRole)RunTimeClass().AllMembers[1];

        /// <summary>
        /// Описание класса владельца, непосредственно использующего значения свойства.
        /// </summary>
        public static IRunTimeRole RoleDirectPropValues => (IRunTimeRole)RunTimeClass().AllMembers[2];

        /// <summary>
        /// Описание класса владельца, использующего данные о контракте свойства.
        /// </summary>
        public static IRunTimeRole RoleContractPropValues => (IRunTimeRole)RunTimeClass().AllMembers[3];

        /// <summary>
        /// Описание роли Value.
        /// </summary>
        public static IRunTimeRole RoleValue => (IRunTimeRole)RunTimeClass().AllMembers[4];
        #endregion


        #region Wrapper properties code
        /// <summary>
        /// Значение.
        /// </summary>
        public IEnumPropertyDefinitionItemData Value
        {
            // A null member value passes the cast and comes back as null. Any stored type other
            // than IEnumPropertyDefinitionItemData throws InvalidCastException here.
            get => (IEnumPropertyDefinitionItemData)GetMemberValue(RoleValue);
            // The item goes to SetMemberValue under RoleValue as given. This setter itself checks
            // neither for null nor whether the item is one of the Items of the matching
            // EnumPropertyDefinitionData.
            set => SetMemberValue(RoleValue, value);
        }
        #endregion
    }
}
