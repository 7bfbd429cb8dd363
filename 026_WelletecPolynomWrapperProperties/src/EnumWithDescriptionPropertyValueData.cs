/*
 * Descriptor lookups for a runtime-model object that holds the value of an
 * enumeration-with-description property. The class stores no instance data of its own. It only
 * offers static accessors that resolve this class's runtime descriptor and return its hash
 * attribute and three role descriptors by their position in the member list.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;

namespace Welletec.Polynom.Wrapper.Properties
{
    public abstract class EnumWithDescriptionPropertyValueData : RowPropertyValueData, IEnumWithDescriptionPropertyValueData
    {        
        protected EnumWithDescriptionPropertyValueData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier,  CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Default)
            :base(objectManager, cls, identifier, storageType, state)
        {
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // The type is fixed, so derived classes get this class's descriptor, not their own.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumWithDescriptionPropertyValueData));
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash
        {
            get
            {
                // Positions belong to each class: the hash attribute is at index 0 here but at
                // index 2 in the item-data class, so indexes cannot be shared between the two.
                return RunTimeClass().AllMembers[0] as Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
            }
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RolePropDef
        {
            get
            {
                // Roles are read with an as-cast to IRunTimeRole. If the member order shifts and
                // an attribute lands at index 1, 2 or 3, these accessors return null.
                return RunTimeClass().AllMembers[1] as Engine.Runtimemodel.Interfaces.IRunTimeRole;
            }
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleDirectPropValues
        {
            get
            {
                return RunTimeClass().AllMembers[2] as Engine.Runtimemodel.Interfaces.IRunTimeRole;
            }
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleContractPropValues
        {
            get
            {
                return RunTimeClass().AllMembers[3] as Engine.Runtimemodel.Interfaces.IRunTimeRole;
            }
        }
    }
}
