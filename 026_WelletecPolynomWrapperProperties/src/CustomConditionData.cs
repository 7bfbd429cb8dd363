/*
 * Abstract base for condition wrappers that exposes a CoreObject's Id, Enabled flag and three
 * references (ComplexCondition, ScopeStoredCondition, StoredCondition) as typed properties. The
 * static accessors resolve the classifier registered for CustomConditionData and select
 * descriptors from AllMembers at fixed positions 0 to 4. Each instance property forwards its
 * descriptor to GetMemberValue or SetMemberValue. ComplexConditionData keeps these five members
 * first and hides the accessors with `new`. The instance properties here still name this base
 * class's descriptors.
 */
using System;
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
    // AbstractClass : CustomConditionData

        public abstract class CustomConditionData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, ICustomConditionData
        {
            /// <summary>
            /// Protected, as the class is abstract; arguments pass unchanged to CoreObject, with
            /// Persistent storage and Loaded state as defaults.
            /// </summary>
            protected CustomConditionData(ICoreObjectManager objectManager,
            IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Loaded)
                : base(objectManager, cls, identifier, storageType, state) { }
            public void Delete()
            {
                 // Forwards to the base PrivateDelete and returns nothing, so a caller cannot tell
                 // from this method whether anything was deleted.
                 base.PrivateDelete();
            }
        /// <summary>
        /// Runtime Class for RunTimeClassifier CustomConditionData
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            // Keyed by typeof(CustomConditionData), so the descriptors below come from the base
            // classifier; ComplexConditionData hides this method with a lookup on its own type.
            return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(CustomConditionData)) as IRunTimeClass;
        }
        /// <summary>
        /// Member Id
        /// </summary>
        public static IRunTimeAttribute AttributeId
        {
            get
            {
                // A member's position in AllMembers is the only link between this accessor and the
                // model member, so positions 0 to 4 must match the classifier's member order; a
                // kind mismatch makes `as` return null.
                return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member ScopeStoredCondition
        /// </summary>
        public static IRunTimeRole RoleScopeStoredCondition
        {
            get
            {
                return RunTimeClass().AllMembers[1] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member Enabled
        /// </summary>
        public static IRunTimeAttribute AttributeEnabled
        {
            get
            {
                return RunTimeClass().AllMembers[2] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member ComplexCondition
        /// </summary>
        public static IRunTimeRole RoleComplexCondition
        {
            get
            {
                return RunTimeClass().AllMembers[3] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member StoredCondition
        /// </summary>
        public static IRunTimeRole RoleStoredCondition
        {
            get
            {
                return RunTimeClass().AllMembers[4] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Names CustomConditionData.AttributeEnabled explicitly, so even on a
                // ComplexConditionData instance this uses the base descriptor; unboxing throws if
                // the stored value is null.
                return (bool)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.AttributeEnabled));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.AttributeEnabled, value);
            }
        }

        /// <summary>
        /// Member Id
        /// </summary>
        public System.Guid Id
        {
            get
            {
                // Unboxes to Guid, so a null stored value throws NullReferenceException and does
                // not yield Guid.Empty.
                return (System.Guid)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.AttributeId));
            }
            set
            {
                // The Guid is boxed before it reaches SetMemberValue.
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.AttributeId, value);
            }
        }

        /// <summary>
        /// Member ComplexCondition
        /// </summary>
        public IComplexConditionData ComplexCondition
        {
            get
            {
                // The type is the interface that ComplexConditionData implements, so any
                // condition, a complex one included, can refer to a complex condition through this
                // role.
                return (IComplexConditionData)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.RoleComplexCondition));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.RoleComplexCondition, value);
            }
        }

        /// <summary>
        /// Member ScopeStoredCondition
        /// </summary>
        public IStoredConditionData ScopeStoredCondition
        {
            get
            {
                // ScopeStoredCondition and StoredCondition share the type IStoredConditionData but
                // use separate descriptors at positions 1 and 4, so each keeps its own value.
                return (IStoredConditionData)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.RoleScopeStoredCondition));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.RoleScopeStoredCondition, value);
            }
        }

        /// <summary>
        /// Member StoredCondition
        /// </summary>
        public IStoredConditionData StoredCondition
        {
            get
            {
                return (IStoredConditionData)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.RoleStoredCondition));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.CustomConditionData.RoleStoredCondition, value);
            }
        }

    }
}
