/*
 * Models one link instance that joins two linked items through a source link and a destination
 * link, and acts as a property and contract owner. Almost all property, contract and formula work
 * is forwarded to one behavior object built in the constructor with this instance as its owner. A
 * few collections are computed on demand: each is recomputed from a derive function and refreshed
 * when its subscribed publishers change. The access right is derived from the two links: each
 * calculation first re-subscribes to the links' liveness and aggregation flags, and a change to
 * any of them resets the stored right and raises a right-changed event.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    /// <summary>
    /// The link ends are held in the underlying data as SrcLink and DstLink and are wrapped into
    /// link objects each time they are read; the rest of the state sits in the data object, the
    /// behavior object, or lazily built members.
    /// </summary>
    public class LinkInstance : ModelObject, ILinkInstance
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every forwarded call in this
        /// class uses the same behavior instance, bound to this owner.
        /// </summary>
        private readonly IPropertyValueOwnerBehavior _propertyValueOwnerBehavior;
        private readonly IPropertiesModelRegistry _registry;

        /// <summary>
        /// Cached member for ClonedPropertyImpl, held only weakly so that this class does not keep
        /// the member alive; the ensure call gets the field by ref so it can fill or replace it.
        /// </summary>
        private System.WeakReference<IStoredCollectionMember<IPropertyImplementation>> _clonedPropertyImplMember;
        /// <summary>
        /// Created on the first right calculation and reused afterwards; only its publisher list
        /// changes between calculations.
        /// </summary>
        private MemberEventHandler _subscriber;

        /// <summary>
        /// Weakly held calculated members, passed by ref to the members factory in the same way as
        /// _clonedPropertyImplMember.
        /// </summary>
        private System.WeakReference<ICalculatedCollectionMember<IConcept>> _autoAppointedConceptsMember;
        private System.WeakReference<ICalculatedCollectionMember<IOwnerScope>> _scopesMember;

        /// <summary>
        /// Read from the registry on every access instead of being cached in a field.
        /// </summary>
        private IMembersFactory MembersFactory
        {
            get
            {
                return _registry.CommonModelRegistry.MembersFactory;
            }
        }

        /// <summary>
        /// _registry must be assigned before the behavior is created, because that line reads the
        /// ownership factory from it; the behavior receives this instance while the constructor is
        /// still running.
        /// </summary>
        public LinkInstance(ILinkInstanceData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            _propertyValueOwnerBehavior = _registry.OwnershipPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnerBehavior(this);
        }

		#region ILinkInstance

        /// <summary>
        /// Hides the base Data with a typed view of the same object, so the cast holds only if the
        /// constructor was given an ILinkInstanceData.
        /// </summary>
        public new ILinkInstanceData Data
        {
            get
            {
                return (ILinkInstanceData)base.Data;
            }
        }

        /// <summary>
        /// Explicit interface implementations here and for IPropertyValueOwner.Data both return the
        /// same data object, just typed for that interface.
        /// </summary>
        IPropertyValueOwnerData IPropertyOwner.Data
        {
            get
            {
                return Data;
            }
        }

        /// <summary>
        /// Stored in the data object; a change there comes back through ProcessMemberChangedEvent
        /// as a "Hash" notification.
        /// </summary>
        public int Hash
        {
            get
            {
                return Data.Hash;
            }
            set
            {
                Data.Hash = value;
            }
        }

        #region IContractOwner (IPropertyValueOwner)

        public IModelCollection<IContract> AllContracts
        {
            get
            {
                return _propertyValueOwnerBehavior.AllContracts;
            }
        }
		
		
		public IModelCollection<IContract> RealizedContract
        {
            get
            {
                return _propertyValueOwnerBehavior.RealizedContract;
            }
        }

		
		public IContractRealization EnsureRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);
        }

		
		public IContractRealization GetRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);
        }
		
		public bool RemoveRoleRealizedContract(IContract obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);
        }

		public IModelCollection<IContract> RealizedContracts
        {
            get
            {
                return _propertyValueOwnerBehavior.RealizedContracts;
            }
        }

        #endregion

        #region IConceptOwner

        /// <summary>
        /// Computed from the source link's definition concepts and recomputed when that concepts
        /// collection publishes a change; reading it requires SourceLink and its LinkDefinitionEnd
        /// to be present, since the derive function dereferences both.
        /// </summary>
        public IModelCollection<IConcept> AutoAppointedConcepts
        {
            get
            {
                return MembersFactory.EnsureCalculatedCollectionMember(ref _autoAppointedConceptsMember, this, DeriveAutoAppointedConcepts, SubscribeAutoAppointedConcepts, "AutoAppointedConcepts").Collection;
            }
        }

        /// <summary>
        /// A link instance has no auto-appointed formulas, so an empty collection is returned on
        /// every read.
        /// </summary>
        public IModelCollection<IAppointedFormula> AutoAppointedFormulas
        {
            get
            {
                return GetEmptyCollection<IAppointedFormula>();
            }
        }

        #endregion

        /// <summary>
        /// Unlike the calculated members, this collection is stored: it wraps
        /// Data.ClonedPropertyImpl, and PrepareDelete passes it to the behavior to remove linked
        /// property values.
        /// </summary>
        public IModelCollection<IPropertyImplementation> ClonedPropertyImpl
        {
            get
            {
                return MembersFactory.EnsureStoredCollectionMember<IPropertyImplementationData, IPropertyImplementation>(ref _clonedPropertyImplMember, Data.ClonedPropertyImpl, this, "ClonedPropertyImpl").Collection;
            }
        }

        #region IContractPropValueOwner

        #region IContractFormulaSourceOwner

        public IModelCollection<IContractRealization> ContractRealization
        {
            get
            {
                return _propertyValueOwnerBehavior.ContractRealization;
            }
        }

        #endregion

        #region IContractPropertyValueSourceOwner

        public IModelCollection<IContractPropertySource> ContractPropertySource
        {
            get
            {
                return _propertyValueOwnerBehavior.ContractPropertySource;
            }
        }
        
        public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);
        }
        
        public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);
        }

        public bool RemoveRoleContractPropertySource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);
        }

        #endregion

        public IModelCollection<IContractPropValue> ContractPropValueData
        {
            get
            {
                return _propertyValueOwnerBehavior.ContractPropValueData;
            }
        }
        #endregion

        /// <summary>
        /// Both linked items are found the same way, through the SourceLinkedItem of their own
        /// link, so the destination item is the SourceLinkedItem of DestinationLink; null when
        /// DestinationLink is null.
        /// </summary>
        public ILinkable DestinationLinkableItem
        {
            get
            {
                return DestinationLink?.SourceLinkedItem;
            }
        }

        #region IWithDirectFormulaSourceOwner

        public IModelCollection<IContractPropertySource> DirectFormulaSource
        {
            get
            {
                return _propertyValueOwnerBehavior.DirectFormulaSource;
            }
        }
        
        public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);
        }
        
        public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);
        }

        public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj)
        {
            return _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);
        }

        #endregion

        public IModelCollection<IDirectPropValue> DirectPropValueData
        {
            get
            {
                return _propertyValueOwnerBehavior.DirectPropValueData;
            }
        }

        /// <summary>
        /// Each read builds a link object from Data.DstLink through the links factory; setting null
        /// clears DstLink, otherwise the link's data is stored.
        /// </summary>
        public ILink DestinationLink
        {
            get
            {
                return _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLink(Data.DstLink);
            }
            set
            {
                Data.DstLink = value != null ? value.Data : null;
            }
        }

        #region IConceptOwner

        public IModelCollection<IConcept> InheritedConcepts
        {
            get
            {
                return _propertyValueOwnerBehavior.InheritedConcepts;
            }
        }

        public IModelCollection<IOwnerFormula> OwnerFormulaData
        {
            get
            {
                return _propertyValueOwnerBehavior.OwnerFormulaData;
            }
        }

        public IModelCollection<IPropertyDefinition> PropDef
        {
            get
            {
                return _propertyValueOwnerBehavior.PropDef;
            }
        }

        public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj)
        {
            return _propertyValueOwnerBehavior.EnsureRolePropDef(obj);
        }

        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj)
        {
            return _propertyValueOwnerBehavior.GetRolePropDef(obj);
        }

        public bool RemoveRolePropDef(IPropertyDefinition obj)
        {
            return _propertyValueOwnerBehavior.RemoveRolePropDef(obj);
        }

        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy)
        {
            return _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);
        }

        #endregion

        #region IPropertyOwner

        public IModelCollection<IPropertyImplementation> PropertyImplementationData
        {
            get
            {
                return _propertyValueOwnerBehavior.PropertyImplementationData;
            }
        }

        public IModelCollection<IPropertyQualifier> PropertyQualifier
        {
            get
            {
                return _propertyValueOwnerBehavior.PropertyQualifier;
            }
        }

        public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);
        }

        public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);
        }

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj)
        {
            return _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);
        }

        public IOwnerProperties GetOwnerProperties(bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);
        }
        public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);
        }

        public IPropertyValue GetPropertyValue(string propDefCode)
        {
            return _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);
        }
        public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);
        }
        public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents)
        {
            return _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);
        }
        public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options)
        {
            return _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);
        }

        #endregion

        #region IScopeOwner

        /// <summary>
        /// Recomputed from DeriveScopes whenever RealizedContracts publishes a change, as listed by
        /// SubscribeScopes.
        /// </summary>
        public IModelCollection<IOwnerScope> Scopes
        {
            get
            {
                return MembersFactory.EnsureCalculatedCollectionMember(ref _scopesMember, this, DeriveScopes, SubscribeScopes, "Scopes").Collection;
            }
        }

        /// <summary>
        /// Copies the behavior's realized contracts and all their concept ancestors into a new
        /// list, so callers never hold the behavior's own sequence.
        /// </summary>
        protected IEnumerable<IOwnerScope> DeriveScopes()
        {
            var result = new List<IOwnerScope>();
            result.AddRange(_propertyValueOwnerBehavior.GetRealizedContractsAndAllAncestorsForConcepts());
            return result;
        }

        /// <summary>
        /// Only RealizedContracts is watched; a change in ancestors that does not touch that
        /// collection does not recompute Scopes.
        /// </summary>
        protected IList<IPublisher> SubscribeScopes()
        {
            return new List<IPublisher>() { RealizedContracts };
        }

        #endregion

        public List<IProperty> Properties
        {
            get
            {
                return _propertyValueOwnerBehavior.Properties;
            }
        }

        /// <summary>
        /// Mirrors DestinationLinkableItem: null when SourceLink is null, otherwise the item on the
        /// source end.
        /// </summary>
        public ILinkable SourceLinkableItem
        {
            get
            {
                return SourceLink?.SourceLinkedItem;
            }
        }

        public ILink SourceLink
        {
            get
            {
                return _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLink(Data.SrcLink);
            }
            set
            {
                Data.SrcLink = value != null ? value.Data : null;
            }
        }

        /// <summary>
        /// Marks the linked items as modified before the linked property values are deleted, while
        /// both links can still be read, then deletes the values held under ClonedPropertyImpl.
        /// </summary>
        public void PrepareDelete()
        {
            UpdateModifiedDateOfSources();
            _propertyValueOwnerBehavior.DeleteLinkedPropertyValues(ClonedPropertyImpl);
        }

        #region IHaveTileImage

        /// <summary>
        /// A link instance has no tile image, so this is always null.
        /// </summary>
        public IProperty TileImage
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IContractPropertySourceOwner

        public IContractRealization RealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.RealizeContract(contract);
        }

        public bool CanRealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.CanRealizeContract(contract);
        }

        public bool CanDerealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.CanDerealizeContract(contract);
        }

        ICustomPropertyValueOwnerData IPropertyValueOwner.Data
        {
            get
            {
                return Data;
            }
        }

        #region IWithRealizedContractPropSourceOwner

        /// <summary>
        /// Every property value change, whatever the property or contract, only marks the linked
        /// items as modified; the old and new values are not used.
        /// </summary>
        public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
        {
            UpdateModifiedDateOfSources();
        }

        #endregion

        public bool DerealizeContract(IContract contract)
        {
            return _propertyValueOwnerBehavior.DerealizeContract(contract);
        }

        #endregion
        #endregion

		#region Additional methods

        /// <summary>
        /// Registers the linked items on the ends that are not aggregated as auto-modified, and
        /// does nothing unless both links are present.
        /// </summary>
        public void UpdateModifiedDateOfSources()
        {
            var src = SourceLink;
            var dst = DestinationLink;
			if (src == null || dst == null)
	        {
				return;
	        }
			// The source end is checked first, so when both ends aggregate only the destination
			// item is registered. Example: source end Aggregate=false and destination end
			// Aggregate=true registers only the source item.
			if (src.LinkDefinitionEnd.Aggregate)
            {
                _registry.RegisterAutoModifiedObject(dst.SourceLinkedItem, false);
                return;
            }
            if (dst.LinkDefinitionEnd.Aggregate)
            {
                _registry.RegisterAutoModifiedObject(src.SourceLinkedItem, false);
                return;
            }
            // With neither end aggregating, both linked items are registered.
            _registry.RegisterAutoModifiedObject(src.SourceLinkedItem, false);
            _registry.RegisterAutoModifiedObject(dst.SourceLinkedItem, false);
        }

        /// <summary>
        /// Picks the linked item on the other end of this link relative to the given item.
        /// </summary>
        public ILinkable GetOtherLinkedItem(ILinkable linkable)
        {
            if (SourceLink == null)
            {
                return null;
            }
            // Returns the destination item only when the argument equals the source item. Any
            // other argument, even one that is not on this link, returns the source item. A null
            // SourceLink returns null, and a null DestinationLink gives null for the destination item.
            return SourceLink.SourceLinkedItem != linkable ? SourceLink.SourceLinkedItem : DestinationLink?.SourceLinkedItem;
        }

        /// <summary>
        /// Returns DestinationLink when the argument equals SourceLink, and SourceLink for any
        /// other argument, including a link that is not on this instance.
        /// </summary>
        public ILink GetOtherLink(ILink link)
        {
            return SourceLink.Equals(link) ? DestinationLink : SourceLink;
        }

        public void SetProtection(byte protection)
        {
            _propertyValueOwnerBehavior.SetProtection(protection);
        }

        public bool TryGetProtection(out byte protection)
        {
            return _propertyValueOwnerBehavior.TryGetProtection(out protection);
        }

        public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null)
        {
            return _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);
        }

        public void ClonePropertyValue(IConceptPropertySource conceptPropertySource)
        {
            _propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);
        }

        public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier)
        {
            return _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);
        }

        public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null)
        {
            _propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);
        }

        public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit)
        {
            return _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);
        }

        public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource)
        {
            return _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);
        }

        public void ClonePropertyValues(IContract contract)
        {
            _propertyValueOwnerBehavior.ClonePropertyValues(contract);
        }

        public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null)
        {
            _propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);
        }

        public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier)
        {
            return _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);
        }

        public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier)
        {
            return _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);
        }

        public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner)
        {
            _propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);
        }

        public void CopyPropertyValues(IPropertyOwner dstOwner)
        {
            _propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);
        }

        public void AddDynamicProperty(IContractPropertySource contractPropertySource)
        {
            _propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);
        }

        /// <summary>
        /// Forwards to the behavior's manual realization lookup, so realizations obtained in other
        /// ways are not returned here.
        /// </summary>
        public IContractRealization GetContractRealization(IContract contract)
        {
            return _propertyValueOwnerBehavior.GetManualContractRealization(contract);
        }

        public byte GetProtection()
        {
            return _propertyValueOwnerBehavior.GetProtection();
        }

        public ISet<IContract> GetRealizedContracts()
        {
            return _propertyValueOwnerBehavior.GetRealizedContracts();
        }

        public void StaticDeleteLinked(IContractPropertySource conceptPropertySource)
        {
            _propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);
        }

        public bool Realizes(IContract contract)
        {
            return _propertyValueOwnerBehavior.Realizes(contract);
        }

        public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null)
        {
            return _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);
        }

        public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts()
        {
            return _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();
        }

        /// <summary>
        /// The argument is ignored: every property gets the link instance's own right, which is why
        /// the matching publisher list below holds only Data.
        /// </summary>
        public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource)
        {
            return ((IAccessControlObject)Data).Right;
        }

        /// <summary>
        /// Data is the only publisher, matching GetRightForPropertyByContractPropertySource, which
        /// reads the right from Data for every contract property source.
        /// </summary>
        public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource)
        {
            return new List<IPublisher> { Data };
        }

        public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default)
        {
            return _propertyValueOwnerBehavior.GetProperties(options);
        }

        /// <summary>
        /// Plain in-memory flag, not stored in the data object.
        /// </summary>
        public bool Prefetched
        {
            get;
            set;
        }

        /// <summary>
        /// Deletion goes through the data object; PrepareDelete is a separate call and is not made
        /// here.
        /// </summary>
        public void Delete()
        {
            Data.PrivateDelete();
        }

        /// <summary>
        /// Derives the right from the two links: all-false when either link or link end is missing
        /// or dead, otherwise the right of the non-aggregating side or the lower of both.
        /// </summary>
        public Right? CalculateRight()
        {
            // Subscriptions are refreshed before any early return, so a denied link is still
            // recalculated when a link's IsAlive or an end's Aggregate flag changes later.
            ResubscribeForRightMustBeChanged();

            var src = SourceLink;
            // Any missing piece yields the same all-false right, so callers cannot tell which
            // check failed.
            if (src == null || !src.IsAlive)
            {
                return new Right(false, false, false);
            }
            var dst = DestinationLink;
            if (dst == null || !dst.IsAlive)
            {
                return new Right(false, false, false);
            }

            var srcLinkDefEnd = src.LinkDefinitionEnd;
            if(srcLinkDefEnd == null)
	        {
				return new Right(false, false, false);
	        }
            var srcLinkDef = srcLinkDefEnd.Definition;
            var dstLinkDefEnd = dst.LinkDefinitionEnd;
            if(dstLinkDefEnd == null)
	        {
				return new Right(false, false, false);
	        }
            var dstLinkDef = dstLinkDefEnd.Definition;
            // The link is denied when either definition is null.
            if(srcLinkDef == null || dstLinkDef == null)
	        {
				return new Right(false, false, false);
	        }

            // Both flags are read before the branches so their order decides ties: the destination
            // flag is checked first, so when both ends aggregate the source right is returned, the
            // reverse of UpdateModifiedDateOfSources.
            var srcLinkAggregate = srcLinkDefEnd.Aggregate;
            var dstLinkAggregate = dstLinkDefEnd.Aggregate;

            var srcRight = ((IAccessControlObject)src.Data).Right;
            // An aggregating destination end means the source link's right alone decides; the
            // destination right is not read in that case.
            if (dstLinkAggregate)
            {
                return srcRight;
            }

            var dstRight = ((IAccessControlObject)dst.Data).Right;
            // An aggregating source end means the destination link's right alone decides.
            if (srcLinkAggregate)
            {
                return dstRight;
            }

            // Without aggregation the more restrictive right by Value wins. Example: source Value
            // 3 and destination Value 5 return the source right; equal values return the
            // destination right.
            return srcRight.Value < dstRight.Value ? srcRight : dstRight;
        }

        /// <summary>
        /// Uses the concepts of the source end's link definition only; the destination end's
        /// definition does not contribute.
        /// </summary>
        private IEnumerable<IConcept> DeriveAutoAppointedConcepts()
        {
            return SourceLink.LinkDefinitionEnd.Definition.Concepts;
        }

        /// <summary>
        /// Returns the same concepts collection as the derive function, so any change to it
        /// triggers a recomputation of AutoAppointedConcepts.
        /// </summary>
        private IPublisher SubscribeAutoAppointedConcepts()
        {
            return SourceLink.LinkDefinitionEnd.Definition.Concepts;
        }

        /// <summary>
        /// Translates data member names into this class's property names, so DstLink and SrcLink
        /// changes are raised as DestinationLink and SourceLink.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case "Hash":
                    OnPropertyChanged("Hash");
                    break;
                case "DstLink":
                    OnPropertyChanged("DestinationLink");
                    break;
                case "SrcLink":
                    OnPropertyChanged("SourceLink");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the set of publishers whose changes can alter the right computed by
        /// CalculateRight.
        /// </summary>
        private void ResubscribeForRightMustBeChanged()
        {
            // The handler runs at high priority and calls OnRightMustBeUpdated for any change of
            // the publishers below.
            if (_subscriber == null)
            {
                _subscriber = new MemberEventHandler(SubscriptionsManager, new SubscriptionInfo(SubscriptionPriority.High), OnRightMustBeUpdated);
            }
            // Built fresh on each call from the links as they are now, so a link or end that is
            // missing contributes nothing and is watched only after a later calculation adds it.
            var publishers = new List<IPublisher>();
            var src = SourceLink;
            if (null != src)
            {
                publishers.Add(new MemberProxy(src, "IsAlive"));
                var srcLinkDefEnd = src.LinkDefinitionEnd;
                if (null != srcLinkDefEnd)
                {
                    publishers.Add(new MemberProxy(srcLinkDefEnd, "Aggregate"));
                }
            }
            var dst = DestinationLink;
            if (null != dst)
            {
                publishers.Add(new MemberProxy(dst, "IsAlive"));
                var dstLinkDefEnd = dst.LinkDefinitionEnd;
                if (null != dstLinkDefEnd)
                {
                    publishers.Add(new MemberProxy(dstLinkDefEnd, "Aggregate"));
                }
            }
            // The new publisher list is handed over in a single call on the one subscriber kept in
            // _subscriber.
            _subscriber.SetPublishers(publishers);
        }

        /// <summary>
        /// The old right must be read before ResetRight, because after the reset the data yields
        /// the new value; both are then passed to the right-changed event.
        /// </summary>
        private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            Right oldRight = ((IAccessControlObject)Data).Right;
            ((IAccessControlObject)Data).ResetRight();
            Right newRight = ((IAccessControlObject)Data).Right;
            ((IAccessControlObject)Data).NotifyRightChangedEvent(oldRight, newRight);
        }
        #endregion
		#region IAbleToHaveId

        /// <summary>
        /// Stored in the data object, read and written through its IAbleToHaveIdData view.
        /// </summary>
        public Guid Id
        {
            get
            {
                return ((IAbleToHaveIdData)Data).Id;
            }
            set
            {
                ((IAbleToHaveIdData)Data).Id = value;
            }
        }

        #endregion


	}
}
