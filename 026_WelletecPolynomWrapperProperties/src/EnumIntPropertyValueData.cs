/*
 * Wraps an integer enum property value whose selected item is held through a role rather than an
 * attribute. The static accessors resolve this type's runtime class and index its AllMembers list.
 * Value reads and writes the selected item through the base GetMemberValue and SetMemberValue,
 * using RoleValue.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class EnumIntPropertyValueData : EnumWithDescriptionPropertyValueData, IEnumIntPropertyValueData
    {
        protected EnumIntPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Original) 
            : base(objectManager, cls, identifier, storageType, state){}
        public new static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumIntPropertyValueData));
        }
        public new static IRunTimeAttribute AttributeHash
        {
            // Positions 0 to 4 must follow the runtime class's member order. The Value property
            // depends on position 4 being the value role.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
        }
        public new static IRunTimeRole RolePropDef
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[1]; }
        }
        public new static IRunTimeRole RoleDirectPropValues
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[2]; }
        }
        public new static IRunTimeRole RoleContractPropValues
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[3]; }
        }
        public new static IRunTimeRole RoleValue
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[4]; }
        }
        /// <summary>
        /// The setter passes the item straight to SetMemberValue, while the getter casts whatever
        /// is stored to IEnumIntItemData.
        /// </summary>
        public new IEnumIntItemData Value
        {
            get { return (IEnumIntItemData)base.GetMemberValue(RoleValue); }
            set { base.SetMemberValue(RoleValue, value); }
        }
    }
}
