/*
 * Typed access to a runtime-model object for an enumeration item that carries a description. The
 * static members look up this class's runtime descriptor and pick attribute descriptors from its
 * member list by position. The instance properties then read and write values through those
 * descriptors, using the inherited GetMemberValue and SetMemberValue.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using System;

namespace Welletec.Polynom.Wrapper.Properties
{
    public abstract class EnumWithDescriptionItemData : RowPropertyDefinitionItemData, IEnumWithDescriptionItemData
    {
        /// <summary>
        /// Passes every argument to the base constructor; by default the object is persistent and
        /// in the default state.
        /// </summary>
        protected EnumWithDescriptionItemData(ICoreObjectManager objectManager, IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Engine.Common.Interfaces.ObjectState state = Engine.Common.Interfaces.ObjectState.Default)
            : base(objectManager, cls, identifier, storageType, state)
        {
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeClass RunTimeClass()
        {
            // The lookup key is always this abstract type, never the runtime type of a derived
            // instance, so every subclass resolves this class's member list.
            return (IRunTimeClass)RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(EnumWithDescriptionItemData));
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeId
        {
            get
            {
                // Members are chosen by position, so index 0 must hold the identifier attribute.
                // If another kind of member sits there, the as-cast yields null rather than
                // throwing. Each access resolves the class again.
                return RunTimeClass().AllMembers[0] as Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
            }
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDescription
        {
            get
            {
                return RunTimeClass().AllMembers[1] as Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
            }
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHash
        {
            get
            {
                return RunTimeClass().AllMembers[2] as Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
            }
        }

        public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBigHash
        {
            get
            {
                return RunTimeClass().AllMembers[3] as Engine.Runtimemodel.Interfaces.IRunTimeAttribute;
            }
        }

        public System.Guid BigHash
        {
            get
            {
                // The boxed value is unboxed straight to Guid, so a null member value throws a
                // NullReferenceException rather than giving Guid.Empty.
                return (System.Guid)GetMemberValue(AttributeBigHash);
            }

            set
            {
                SetMemberValue(AttributeBigHash, value);
            }
        }

        public string Description
        {
            get
            {
                // A string cast lets a null member value through unchanged.
                return (string)GetMemberValue(AttributeDescription);
            }

            set
            {
                SetMemberValue(AttributeDescription, value);
            }
        }

        public int Hash
        {
            get
            {
                // As with BigHash, a null value throws here, because it is unboxed to int.
                return (int)GetMemberValue(AttributeHash);
            }

            set
            {
                SetMemberValue(AttributeHash, value);
            }
        }
    }
}
