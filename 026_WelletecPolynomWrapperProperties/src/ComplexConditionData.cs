/*
 * Wraps a ComplexCondition runtime-model object as a typed condition built on CustomConditionData.
 * It adds a boolean Intersection flag, a Conditions collection of ICustomConditionData and a
 * LinkDefinitionEnd reference. Each static accessor asks RunTimeModelManagerFactory for the
 * classifier registered for ComplexConditionData and picks an entry of its AllMembers list by
 * fixed position. Each instance property passes that descriptor to the inherited GetMemberValue or
 * SetMemberValue. Positions 0 to 4 repeat the base class's member order, so the hiding accessors
 * use the same layout on a different classifier.
 */
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Runtimemodel.Classes;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Engine.Orm;
namespace Welletec.Polynom.Wrapper.Properties
{
    // ClassWrapper : ComplexConditionData


        public class ComplexConditionData : Welletec.Polynom.Wrapper.Properties.CustomConditionData, IComplexConditionData
        {
            /// <summary>
            /// Protected, so only this class or a subclass can call it; every argument goes
            /// unchanged to the CustomConditionData constructor, with Persistent storage and Loaded
            /// state as defaults.
            /// </summary>
            protected ComplexConditionData(ICoreObjectManager objectManager,
            IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Loaded)
                : base(objectManager, cls, identifier, storageType, state) { }
        /// <summary>
        /// Runtime Class for RunTimeClassifier ComplexCondition
        /// </summary>
        public static new IRunTimeClass RunTimeClass()
        {
            // The classifier is looked up again on every call and not cached; `as` turns a result
            // that is not an IRunTimeClass into null, and the accessors below would then throw on
            // .AllMembers.
            return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(ComplexConditionData)) as IRunTimeClass;
        }
        /// <summary>
        /// Member Id
        /// </summary>
        public new static IRunTimeAttribute AttributeId
        {
            get
            {
                // Positions 0 to 4 hold the inherited members in the order CustomConditionData's
                // own accessors use; if the model's member list is reordered, these indexes return
                // another member, or null from `as` when the kind differs.
                return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member ScopeStoredCondition
        /// </summary>
        public new static IRunTimeRole RoleScopeStoredCondition
        {
            get
            {
                return RunTimeClass().AllMembers[1] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member Enabled
        /// </summary>
        public new static IRunTimeAttribute AttributeEnabled
        {
            get
            {
                return RunTimeClass().AllMembers[2] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member ComplexCondition
        /// </summary>
        public new static IRunTimeRole RoleComplexCondition
        {
            get
            {
                return RunTimeClass().AllMembers[3] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member StoredCondition
        /// </summary>
        public new static IRunTimeRole RoleStoredCondition
        {
            get
            {
                return RunTimeClass().AllMembers[4] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member Intersection
        /// </summary>
        public static IRunTimeAttribute AttributeIntersection
        {
            get
            {
                // Members declared by ComplexCondition itself start at position 5, after the five
                // inherited ones.
                return RunTimeClass().AllMembers[5] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member Conditions
        /// </summary>
        public static IRunTimeRole RoleConditions
        {
            get
            {
                return RunTimeClass().AllMembers[6] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member LinkDefinitionEnd
        /// </summary>
        public static IRunTimeRole RoleLinkDefinitionEnd
        {
            get
            {
                return RunTimeClass().AllMembers[7] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member Intersection
        /// </summary>
        public bool Intersection
        {
            get
            {
                // Unboxes the stored object straight to bool, so a null stored value throws
                // instead of reading as false.
                return (bool)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.ComplexConditionData.AttributeIntersection));
            }
            set
            {
                // The bool is boxed and handed to SetMemberValue under the descriptor at position
                // 5 of this class's member list.
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.ComplexConditionData.AttributeIntersection, value);
            }
        }
        /// <summary>
        /// Member Conditions
        /// </summary>
        public ICoreObjectWrapperCollection<ICustomConditionData> Conditions
        {
            get
            {
                // There is only a getter, so this wrapper cannot replace the Conditions role; a
                // non-null stored value of another type makes the cast throw InvalidCastException.
                return (ICoreObjectWrapperCollection<ICustomConditionData>)this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.ComplexConditionData.RoleConditions);
            }
        }
        /// <summary>
        /// Member LinkDefinitionEnd
        /// </summary>
        public ILinkDefinitionEndData LinkDefinitionEnd
        {
            get
            {
                // A direct interface cast: null passes through as null, while a value that does
                // not implement ILinkDefinitionEndData throws InvalidCastException.
                return (ILinkDefinitionEndData)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.ComplexConditionData.RoleLinkDefinitionEnd));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.ComplexConditionData.RoleLinkDefinitionEnd, value);
            }
        }
    }
}
