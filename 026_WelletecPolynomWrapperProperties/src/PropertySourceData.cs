/*
 * Wraps a PropertySource runtime-model object, exposing its hashes, state, absolute code and Id as
 * typed values. It also exposes links to a contract, a property definition, a link-definition end,
 * a concept property source, and publisher and subscription collections. Static accessors fetch
 * the classifier registered for PropertySourceData and select descriptors from AllMembers at fixed
 * positions 0 to 11. Instance properties hand those descriptors to the inherited GetMemberValue
 * and SetMemberValue. For one IPersistentPublisherData, Ensure, Get and Remove find a linked
 * IPersistentSubscriptionData through the base EnsureByRole and GetByRole, and Remove deletes that
 * linked object.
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
    // ClassWrapper : PropertySourceData


        public class PropertySourceData : Welletec.Polynom.Engine.Core.Entity.Object.CoreObject, IPropertySourceData
        {
            /// <summary>
            /// Protected; arguments go unchanged to CoreObject, and storage and state default to
            /// Persistent and Loaded.
            /// </summary>
            protected PropertySourceData(ICoreObjectManager objectManager,
            IRunTimeClass cls, CoreObjectIdentifier identifier, CoreObjectStorageType storageType = CoreObjectStorageType.Persistent, Welletec.Polynom.Engine.Common.Interfaces.ObjectState state = Welletec.Polynom.Engine.Common.Interfaces.ObjectState.Loaded)
                : base(objectManager, cls, identifier, storageType, state) { }
            /// <summary>
            /// A public wrapper over the base PrivateDelete, the same call
            /// RemoveRolePersistentPublishers makes on a linked subscription object.
            /// </summary>
            public void Delete()
            {
                 base.PrivateDelete();
            }
        /// <summary>
        /// Runtime Class for RunTimeClassifier PropertySourceData
        /// </summary>
        public static IRunTimeClass RunTimeClass()
        {
            // Every accessor below repeats this lookup; a result that is not an IRunTimeClass
            // becomes null, and the .AllMembers access then throws.
            return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeClassifier(typeof(PropertySourceData)) as IRunTimeClass;
        }
        /// <summary>
        /// Member AbsoluteCode
        /// </summary>
        public static IRunTimeAttribute AttributeAbsoluteCode
        {
            get
            {
                // Descriptor positions follow the model's member order, not the order of the
                // instance properties further down: AbsoluteCode is position 0, yet its property
                // comes after Hash and PropertyState.
                return RunTimeClass().AllMembers[0] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member PersistentPublishers
        /// </summary>
        public static IRunTimeRole RolePersistentPublishers
        {
            get
            {
                // Attributes and roles are interleaved in the member list, with roles at 1 and 2
                // between attributes at 0 and 3, so a shifted index that lands on the other kind
                // gets null from `as`.
                return RunTimeClass().AllMembers[1] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member PersistentSubscriptionData
        /// </summary>
        public static IRunTimeRole RolePersistentSubscriptionData
        {
            get
            {
                return RunTimeClass().AllMembers[2] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member Id
        /// </summary>
        public static IRunTimeAttribute AttributeId
        {
            get
            {
                return RunTimeClass().AllMembers[3] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member BigHash
        /// </summary>
        public static IRunTimeAttribute AttributeBigHash
        {
            get
            {
                return RunTimeClass().AllMembers[4] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member Hash
        /// </summary>
        public static IRunTimeAttribute AttributeHash
        {
            get
            {
                return RunTimeClass().AllMembers[5] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member PropertyState
        /// </summary>
        public static IRunTimeAttribute AttributePropertyState
        {
            get
            {
                return RunTimeClass().AllMembers[6] as IRunTimeAttribute;
            }
        }
        /// <summary>
        /// Member ContractPropertySources
        /// </summary>
        public static IRunTimeRole RoleContractPropertySources
        {
            get
            {
                return RunTimeClass().AllMembers[7] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member OwnerContract
        /// </summary>
        public static IRunTimeRole RoleOwnerContract
        {
            get
            {
                return RunTimeClass().AllMembers[8] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member PropertyDefinition
        /// </summary>
        public static IRunTimeRole RolePropertyDefinition
        {
            get
            {
                return RunTimeClass().AllMembers[9] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member LinkDefinitionEnd
        /// </summary>
        public static IRunTimeRole RoleLinkDefinitionEnd
        {
            get
            {
                return RunTimeClass().AllMembers[10] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member LinkedConceptPropertySource
        /// </summary>
        public static IRunTimeRole RoleLinkedConceptPropertySource
        {
            get
            {
                return RunTimeClass().AllMembers[11] as IRunTimeRole;
            }
        }
        /// <summary>
        /// Member BigHash
        /// </summary>
        public System.Guid BigHash
        {
            get
            {
                // BigHash (a Guid) and Hash (an int) are two separate stored attributes; neither
                // property computes anything, they only read and write what the model holds.
                return (System.Guid)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributeBigHash));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributeBigHash, value);
            }
        }

        /// <summary>
        /// Member Hash
        /// </summary>
        public int Hash
        {
            get
            {
                // Unboxes directly to int, so the stored object must be a boxed int; a boxed long
                // throws InvalidCastException and null throws NullReferenceException.
                return (int)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributeHash));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributeHash, value);
            }
        }

        /// <summary>
        /// Member PropertyState
        /// </summary>
        public Welletec.Polynom.Wrapper.Properties.PropertySourceState PropertyState
        {
            get
            {
                // The state is stored as a boxed int: it is unboxed to int, reinterpreted as uint
                // in the default unchecked context, then converted to the enum, so a stored -1
                // becomes the uint 4294967295 before the enum conversion.
                return (Welletec.Polynom.Wrapper.Properties.PropertySourceState)(uint)(int)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributePropertyState));
            }
            set
            {
                // Mirrors the getter, going enum to uint to int, so 4294967295 is written as -1
                // and a round trip keeps the same bits.
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributePropertyState, (int)(uint)value);
            }
        }

        /// <summary>
        /// Member AbsoluteCode
        /// </summary>
        public string AbsoluteCode
        {
            get
            {
                // A string cast lets a null stored value through as null, unlike the value-typed
                // properties above, which throw on null.
                return (string)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributeAbsoluteCode));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributeAbsoluteCode, value);
            }
        }

        /// <summary>
        /// Member Id
        /// </summary>
        public System.Guid Id
        {
            get
            {
                return (System.Guid)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributeId));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.AttributeId, value);
            }
        }

        /// <summary>
        /// Member ContractPropertySources
        /// </summary>
        public ICoreObjectWrapperCollection<IContractPropertySourceData> ContractPropertySources
        {
            get
            {
                // Only a getter is present, so this wrapper offers no way to assign the
                // ContractPropertySources role; the collection object itself is returned.
                return (ICoreObjectWrapperCollection<IContractPropertySourceData>)this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RoleContractPropertySources);
            }
        }
        /// <summary>
        /// Member LinkDefinitionEnd
        /// </summary>
        public ILinkDefinitionEndData LinkDefinitionEnd
        {
            get
            {
                // Interface casts let null through and throw InvalidCastException for any non-null
                // object of the wrong type; the other reference properties below behave the same
                // way.
                return (ILinkDefinitionEndData)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RoleLinkDefinitionEnd));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RoleLinkDefinitionEnd, value);
            }
        }

        /// <summary>
        /// Member LinkedConceptPropertySource
        /// </summary>
        public IConceptPropertySourceData LinkedConceptPropertySource
        {
            get
            {
                return (IConceptPropertySourceData)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RoleLinkedConceptPropertySource));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RoleLinkedConceptPropertySource, value);
            }
        }

        /// <summary>
        /// Member OwnerContract
        /// </summary>
        public IContractData OwnerContract
        {
            get
            {
                return (IContractData)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RoleOwnerContract));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RoleOwnerContract, value);
            }
        }

        /// <summary>
        /// Member PersistentPublishers
        /// </summary>
        public ICoreObjectWrapperCollection<IPersistentPublisherData> PersistentPublishers
        {
            get
            {
                // Elements here are IPersistentPublisherData, while the per-publisher methods
                // below return IPersistentSubscriptionData, the element type of
                // PersistentSubscriptionData.
                return (ICoreObjectWrapperCollection<IPersistentPublisherData>)this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RolePersistentPublishers);
            }
        }

        /// <summary>
        /// Creates linked sub entity for role PersistentPublishers with owner entity PropertySourceData
        /// </summary>
        /// <param name="obj">Own side of linking</param>
        /// <returns></returns>
        public IPersistentSubscriptionData EnsureRolePersistentPublishers(IPersistentPublisherData obj)
        {
            // Passes the PersistentPublishers descriptor and the publisher to EnsureByRole; `as`
            // returns null if the resulting object does not implement IPersistentSubscriptionData.
            return base.EnsureByRole(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RolePersistentPublishers, obj) as IPersistentSubscriptionData;
        }

        /// <summary>
        /// Finds linked sub entity for role PersistentPublishers with owner entity PropertySourceData
        /// </summary>
        /// <param name="obj">Own side of linking</param>
        /// <returns></returns>
        public IPersistentSubscriptionData GetRolePersistentPublishers(IPersistentPublisherData obj)
        {
            // Uses the same role and publisher as the key, but through GetByRole, so it returns
            // the object Remove would delete for this publisher, or null.
            return base.GetByRole(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RolePersistentPublishers, obj) as IPersistentSubscriptionData;
        }

        /// <summary>
        /// Removes linked sub entity for role PersistentPublishers with owner entity PropertySourceData
        /// </summary>
        /// <param name="obj">Own side of linking</param>
        public bool RemoveRolePersistentPublishers(IPersistentPublisherData obj)
        {
            // Same lookup as GetRolePersistentPublishers, so Get and Remove agree on which object
            // belongs to a publisher.
            var item = base.GetByRole(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RolePersistentPublishers, obj) as IPersistentSubscriptionData;
            // A missing link, or one that is not an IPersistentSubscriptionData, returns false
            // without deleting anything.
            if (item == null)
            {
                return false;
            }
            // Deletes the linked subscription object found by the lookup; the publisher passed in
            // serves only as the lookup key.
            item.PrivateDelete();
            return true;
        }
        /// <summary>
        /// Member PersistentSubscriptionData
        /// </summary>
        public ICoreObjectWrapperCollection<IPersistentSubscriptionData> PersistentSubscriptionData
        {
            get
            {
                // The unqualified RolePersistentSubscriptionData resolves to this class's own
                // static accessor at position 2.
                return (ICoreObjectWrapperCollection<IPersistentSubscriptionData>)this.GetMemberValue(RolePersistentSubscriptionData);
            }
        }

        /// <summary>
        /// Member PropertyDefinition
        /// </summary>
        public IPropertyDefinitionData PropertyDefinition
        {
            get
            {
                return (IPropertyDefinitionData)(this.GetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RolePropertyDefinition));
            }
            set
            {
                this.SetMemberValue(Welletec.Polynom.Wrapper.Properties.PropertySourceData.RolePropertyDefinition, value);
            }
        }

    }
}
