/*
 * Wraps one item of a string-valued enumeration, linking its string value with the definition it
 * belongs to and the property values that refer to it. Static accessors resolve this type's
 * runtime class and select attributes and roles from AllMembers by position. The instance
 * properties read and write through the base GetMemberValue and SetMemberValue, using those
 * accessors.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Properties
{
    public class EnumStringItemData : EnumWithDescriptionItemData, IEnumStringItemData
    {
        protected EnumStringItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Original) 
            : base(objectManager, cls, identifier, storageType, state){}
        public new static IRunTimeClass RunTimeClass()
        {
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumStringItemData));
        }
        public new static IRunTimeAttribute AttributeId
        {
            // Indices 0 to 6 follow the runtime class's member order, with the five attributes
            // first and the two roles after them. Reordering that model without updating these
            // indices makes the casts fail or return the wrong member.
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[0]; }
        }
        public new static IRunTimeAttribute AttributeDescription
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[1]; }
        }
        public new static IRunTimeAttribute AttributeHash
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[2]; }
        }
        public new static IRunTimeAttribute AttributeBigHash
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[3]; }
        }
        public new static IRunTimeAttribute AttributeValue
        {
            get { return (IRunTimeAttribute)RunTimeClass().AllMembers[4]; }
        }
        public new static IRunTimeRole RolePropertyDefinition
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[5]; }
        }
        public new static IRunTimeRole RolePropValueEnum
        {
            get { return (IRunTimeRole)RunTimeClass().AllMembers[6]; }
        }
        /// <summary>
        /// Value is stored as an attribute, so it comes back as a plain string. PropertyDefinition
        /// and PropValueEnum, by contrast, go through roles to related objects.
        /// </summary>
        public new string Value
        {
            get { return (string)base.GetMemberValue(AttributeValue); }
            set { base.SetMemberValue(AttributeValue, value); }
        }
        public new IEnumStringPropertyDefinitionData PropertyDefinition
        {
            get { return (IEnumStringPropertyDefinitionData)base.GetMemberValue(RolePropertyDefinition); }
            set { base.SetMemberValue(RolePropertyDefinition, value); }
        }
        /// <summary>
        /// There is no setter, so the collection of enum property values referring to this item is
        /// only read here.
        /// </summary>
        public new ICoreObjectWrapperCollection<IEnumStringPropertyValueData> PropValueEnum
        {
            get { return (ICoreObjectWrapperCollection<IEnumStringPropertyValueData>)base.GetMemberValue(RolePropValueEnum); }
        }
    }
}
