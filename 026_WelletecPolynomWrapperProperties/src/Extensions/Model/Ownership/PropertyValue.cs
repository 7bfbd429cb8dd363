/*
 * Abstract base for property values stored in the model. It wraps IPropValueData and keeps the
 * hash and the property definition reference in that data. GetHashCode returns the stored Hash,
 * while Equals delegates to the abstract Equal. AsString and GetSignature both go through the
 * abstract ToProxy. The contract and direct value collections are created on demand by the members
 * factory and held through weak references. Changes to the data's Hash and PropDef members are
 * raised as changes to Hash and Definition.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using System;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
    public abstract class PropertyValue : ModelObject, IPropertyValue
    {
        #region constructors

        protected readonly IPropertiesModelRegistry Registry;

        protected PropertyValue(IPropValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            Registry = registry;
        }
        #endregion

        #region Data properties

        /// <summary>
        /// A typed view of base.Data. The constructor's parameter type ensures the cast succeeds.
        /// </summary>
        public new IPropValueData Data => (IPropValueData)base.Data;

        public int Hash 
        {
            get => Data.Hash;
            private set => Data.Hash = value;
        }

        /// <summary>
        /// Read through the registry on each use rather than cached in a field.
        /// </summary>
        protected IMembersFactory MembersFactory => Registry.CommonModelRegistry.MembersFactory;

        /// <summary>
        /// The field is passed by ref, so the factory can reuse the member it stored there. The
        /// collection is backed by Data.ContractPropValues.
        /// </summary>
        public IModelCollection<IContractPropValue> ContractPropValues => 
                MembersFactory.EnsureStoredCollectionMember
                    <IContractPropValueData, IContractPropValue>
                        (ref _conceptPropValuesMember, Data.ContractPropValues, this, nameof(ContractPropValues))
                            .Collection;  

        public IModelCollection<IDirectPropValue> DirectPropValues => 
                MembersFactory.EnsureStoredCollectionMember
                    <IDirectPropValueData, IDirectPropValue>
                        (ref _directPropValuesMember, Data.DirectPropValues, this, nameof(DirectPropValues))
                            .Collection;
        #endregion

        #region object properties
        /// <summary>
        /// Each read resolves the definition again through the registry.
        /// </summary>
        public bool IsReferenceType => Definition.IsReferenceType;
        public IPropertyDefinition Definition
        {
            // The definition is looked up from the stored PropDef data on every read.
            get => Registry.PropertyDefinitionsPackageRegistry.GetPropertyDefinition(Data.PropDef);
            private set => Data.PropDef = value?.Data;
        }
        #endregion

        public abstract PropertyDefinitionType GetPropertyValueType();

        public virtual string AsString(IPropertyDefinitionMetadata meta)
        {
            // A null meta yields an empty string. Any other meta produces the proxy's text, and
            // its contents are not read here.
            return meta == null ? string.Empty : ToProxy().AsString();
        }

        public virtual IPropertyValue MakeCopy()
        {
            // Returns the same instance, not a copy. A subclass that needs a separate object must
            // override this method.
            return this;
        }

        public abstract bool Suited(int operation, int options, IPropertyValueCommon pattern);

        public abstract int CompareTo(IPropertyValueCommon otherValue);

        public override bool Equals(object? obj)
        {
            // Null or any object that is not an IPropertyValueCommon compares unequal, and Equal
            // is never called in that case.
            return (obj is not IPropertyValueCommon otherPropValue) ? false : Equal(otherPropValue);
        }

        /// <summary>
        /// Uses the stored Hash. Values that Equal treats as equal must carry the same Hash, or
        /// hash-based collections will fail to find them.
        /// </summary>
        public override int GetHashCode() => Data.Hash;

        public abstract bool Equal(IPropertyValueCommon otherValue);

        public virtual System.Guid GetSignature()
        {
            return ToProxy().GetSignature();
        }

        public abstract PropertyValueProxy ToProxy();

        public abstract byte[] ToBytes();

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            switch (memberName)
            {
                // Maps data member names to wrapper property names: "PropDef" is raised as
                // Definition, and "Hash" keeps its name.
                case "Hash":
                    OnPropertyChanged(nameof(Hash));
                    break;
                case "PropDef":
                    OnPropertyChanged(nameof(Definition));
                    break;
            }
        }

        #region private fields

        /// <summary>
        /// Weak references let the collection members be collected, and the members factory
        /// rebuilds them on the next access.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IContractPropValue>>? _conceptPropValuesMember;
        private WeakReference<IStoredCollectionMember<IDirectPropValue>>? _directPropValuesMember;
        #endregion
    }
}
