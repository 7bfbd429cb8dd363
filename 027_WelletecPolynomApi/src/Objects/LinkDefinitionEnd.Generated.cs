/*
 * Exposes one end of a link definition as a proxy object. Each property getter goes through
 * RequestData or EnsureManagedCollection with a metadata descriptor and a by-ref backing field,
 * and each setter goes through SendData. Each method forwards its arguments to ProxyClient under
 * its own operation descriptor. The backing fields are state shared between the accessors and the
 * SetValue/GetValue overrides, which move values in and out of those fields by a byte index
 * matched against the same descriptors.
 */
namespace Welletec.Polynom.Api.Objects
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Welletec.Polynom.Api.Collections;
    using Welletec.Polynom.Api.Metadata.Meta;
    
    internal class LinkDefinitionEnd : ApiObject, ILinkDefinitionEnd
    {
        /// <summary>
        /// There is one backing field per scalar or reference property. Each is passed by ref to
        /// RequestData or SendData and written directly by SetValue, so a field, its descriptor and
        /// its SetValue case must stay paired.
        /// </summary>
        private string _name;
        private LinkEndMultiplicity _multiplicity;
        private string _code;
        private RtfString _description;
        private string _fullName;
        private string _shortName;
        private bool _isMultiple;
        private ILinkDefinition _definition;
        /// <summary>
        /// _scopes and _links hold managed collections created through EnsureManagedCollection;
        /// neither SetValue nor GetValue reads or writes them.
        /// </summary>
        private ManagedApiCollection _scopes;
        private ILinkDefinitionEnd _otherEnd;
        private ManagedApiCollection _links;
        private bool _aggregate;
        private string _refersAs;
        private IJoinPointsCount _joinPointsCount;
        private string _absoluteCode;
        private IComplexCondition _complexConditionForScopesRestriction;
        private IPropertyOwnerScope _finalScope;
        private Guid _id;
        public LinkDefinitionEnd(Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) 
                : base(apiObjectMeta, objectId)
        {
            // The description wrapper is built once here with this object as owner and its
            // descriptor. Later reads and SetValue only replace its InnerValue, so a caller
            // holding the IRtfString keeps seeing the same instance.
            this._description = new RtfString(this, Meta.LinkDefinitionEnd, Meta.IntfAbleToHaveDescription.Description);
        }
        
        public string Name
        {
            get
            {
                // Name comes from an inherited interface, so its interface descriptor is qualified
                // with Meta.LinkDefinitionEnd. Own-type properties such as Multiplicity pass a
                // single descriptor instead, and SetValue/GetValue use the matching Match
                // overloads.
                return this.RequestData<string>(Meta.LinkDefinitionEnd, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            }
            set
            {
                this.SendData<string>(Meta.LinkDefinitionEnd, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
            }
        }
        
        public LinkEndMultiplicity Multiplicity
        {
            get
            {
                return this.RequestData<LinkEndMultiplicity>(Meta.LinkDefinitionEnd.Multiplicity, ref _multiplicity);
            }
            set
            {
                this.SendData<LinkEndMultiplicity>(Meta.LinkDefinitionEnd.Multiplicity, ref _multiplicity, value);
            }
        }
        
        public string Code
        {
            get
            {
                return this.RequestData<string>(Meta.LinkDefinitionEnd, Meta.IntfCodeableApiObject.Code, ref _code);
            }
            set
            {
                this.SendData<string>(Meta.LinkDefinitionEnd, Meta.IntfCodeableApiObject.Code, ref _code, value);
            }
        }
        
        public IRtfString Description
        {
            get
            {
                // The return value of RequestData is discarded here; the call fills the wrapper's
                // InnerValue by ref, and the getter returns the wrapper made in the constructor.
                this.RequestData<string>(Meta.LinkDefinitionEnd, Meta.IntfAbleToHaveDescription.Description, ref this._description.InnerValue);
                return this._description;
            }
        }
        
        /// <summary>
        /// FullName and the other getter-only scalar or reference properties after it have no
        /// SendData call and no GetValue case, yet SetValue can still store them by index.
        /// </summary>
        public string FullName
        {
            get
            {
                return this.RequestData<string>(Meta.LinkDefinitionEnd.FullName, ref _fullName);
            }
        }
        
        public string ShortName
        {
            get
            {
                return this.RequestData<string>(Meta.LinkDefinitionEnd.ShortName, ref _shortName);
            }
        }
        
        public bool IsMultiple
        {
            get
            {
                return this.RequestData<bool>(Meta.LinkDefinitionEnd.IsMultiple, ref _isMultiple);
            }
        }
        
        public ILinkDefinition Definition
        {
            get
            {
                return this.RequestData<ILinkDefinition>(Meta.LinkDefinitionEnd.Definition, ref _definition);
            }
        }
        
        public IApiReadOnlyCollection<ILinkScope> Scopes
        {
            get
            {
                // The collection is read-only to callers; scopes change through AddScope and
                // RemoveScope, which call ProxyClient and do not touch _scopes here.
                return this.EnsureManagedCollection<ILinkScope>(Meta.LinkDefinitionEnd.Scopes, ref _scopes);
            }
        }
        
        public ILinkDefinitionEnd OtherEnd
        {
            get
            {
                return this.RequestData<ILinkDefinitionEnd>(Meta.LinkDefinitionEnd.OtherEnd, ref _otherEnd);
            }
        }
        
        public IApiReadOnlyCollection<ILink> Links
        {
            get
            {
                return this.EnsureManagedCollection<ILink>(Meta.LinkDefinitionEnd.Links, ref _links);
            }
        }
        
        public bool Aggregate
        {
            get
            {
                return this.RequestData<bool>(Meta.LinkDefinitionEnd.Aggregate, ref _aggregate);
            }
            set
            {
                this.SendData<bool>(Meta.LinkDefinitionEnd.Aggregate, ref _aggregate, value);
            }
        }
        
        public string RefersAs
        {
            get
            {
                return this.RequestData<string>(Meta.LinkDefinitionEnd.RefersAs, ref _refersAs);
            }
            set
            {
                this.SendData<string>(Meta.LinkDefinitionEnd.RefersAs, ref _refersAs, value);
            }
        }
        
        public IJoinPointsCount JoinPointsCount
        {
            get
            {
                return this.RequestData<IJoinPointsCount>(Meta.LinkDefinitionEnd.JoinPointsCount, ref _joinPointsCount);
            }
        }
        
        public string AbsoluteCode
        {
            get
            {
                return this.RequestData<string>(Meta.LinkDefinitionEnd, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode, ref _absoluteCode);
            }
        }
        
        public IComplexCondition ComplexConditionForScopesRestriction
        {
            get
            {
                return this.RequestData<IComplexCondition>(Meta.LinkDefinitionEnd.ComplexConditionForScopesRestriction, ref _complexConditionForScopesRestriction);
            }
        }
        
        public IPropertyOwnerScope FinalScope
        {
            get
            {
                return this.RequestData<IPropertyOwnerScope>(Meta.LinkDefinitionEnd.FinalScope, ref _finalScope);
            }
        }
        
        public Guid Id
        {
            get
            {
                return this.RequestData<Guid>(Meta.LinkDefinitionEnd, Meta.IntfAbleToHaveId.Id, ref _id);
            }
        }
        
        /// <summary>
        /// Arguments are packed as other end first, then this end, matching the descriptor's name;
        /// swapping them hands each item to the wrong end.
        /// </summary>
        public ILinkInstance CreateLink(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem)
        {
            return ProxyClient.Execute<ILinkInstance, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.CreateLinkByOtherEndLinkableItemAndThisEndLinkableItem, new object[] { otherEndLinkableItem, thisEndLinkableItem});
        }
        
        /// <summary>
        /// The collection overload goes through ExecuteWithCollection with ILinkable as the element
        /// type and returns nothing, while the single-item overload returns the created
        /// ILinkInstance.
        /// </summary>
        public void CreateLink(ILinkable otherEndLinkableItem, IEnumerable<ILinkable> thisEndLinkableItems)
        {
            ProxyClient.ExecuteWithCollection<ILinkDefinitionEnd, ILinkable>(this, Meta.LinkDefinitionEnd.CreateLinkByOtherEndLinkableItemAndThisEndLinkableItems, new object[] { otherEndLinkableItem, thisEndLinkableItems});
        }
        
        public void DeleteLink(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem)
        {
            ProxyClient.Execute<ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.DeleteLinkByOtherEndLinkableItemAndThisEndLinkableItem, new object[] { otherEndLinkableItem, thisEndLinkableItem});
        }
        
        /// <summary>
        /// Only the other end's item is passed, with no item for this end, under a descriptor
        /// separate from DeleteLink's.
        /// </summary>
        public void DeleteLinks(ILinkable otherEndLinkableItem)
        {
            ProxyClient.Execute<ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.DeleteLinksByOtherEndLinkableItem, new object[] { otherEndLinkableItem});
        }
        
        public ILink GetLink(ILinkable linkableItem)
        {
            return ProxyClient.Execute<ILink, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.GetLinkByLinkableItem, new object[] { linkableItem});
        }
        
        public bool AddScope(ILinkScope linkScope)
        {
            return ProxyClient.Execute<bool, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.AddScopeByLinkScope, new object[] { linkScope});
        }
        
        public bool RemoveScope(ILinkScope linkScope)
        {
            return ProxyClient.Execute<bool, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.RemoveScopeByLinkScope, new object[] { linkScope});
        }
        
        /// <summary>
        /// The Can… checks return the proxy's bool answer and change no local state, so they can be
        /// called before the matching create or scope call.
        /// </summary>
        public bool CanCreateLinkInstance(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem)
        {
            return ProxyClient.Execute<bool, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.CanCreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem, new object[] { otherEndLinkableItem, thisEndLinkableItem});
        }
        
        public bool CanCreateLinkInstances(ILinkable otherEndLinkableItem, IEnumerable<ILinkable> thisEndLinkableItems)
        {
            // Unlike CreateLinkInstances, this collection check uses plain Execute, with the
            // enumerable packed as an ordinary argument.
            return ProxyClient.Execute<bool, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.CanCreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems, new object[] { otherEndLinkableItem, thisEndLinkableItems});
        }
        
        /// <summary>
        /// CreateLinkInstance takes the same arguments as CreateLink but uses a different operation
        /// descriptor.
        /// </summary>
        public ILinkInstance CreateLinkInstance(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem)
        {
            return ProxyClient.Execute<ILinkInstance, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.CreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem, new object[] { otherEndLinkableItem, thisEndLinkableItem});
        }
        
        public void CreateLinkInstances(ILinkable otherEndLinkableItem, IEnumerable<ILinkable> thisEndLinkableItems)
        {
            ProxyClient.ExecuteWithCollection<ILinkDefinitionEnd, ILinkable>(this, Meta.LinkDefinitionEnd.CreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems, new object[] { otherEndLinkableItem, thisEndLinkableItems});
        }
        
        public void DeleteLinkInstance(ILinkable otherEndLinkableItem, ILinkable thisEndLinkableItem)
        {
            ProxyClient.Execute<ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.DeleteLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem, new object[] { otherEndLinkableItem, thisEndLinkableItem});
        }
        
        public void DeleteLinkInstances(ILinkable otherEndLinkableItem)
        {
            ProxyClient.Execute<ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.DeleteLinkInstancesByOtherEndLinkableItem, new object[] { otherEndLinkableItem});
        }
        
        public bool Contains(IConcept concept)
        {
            return ProxyClient.Execute<bool, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.ContainsByConcept, new object[] { concept});
        }
        
        public bool CanAddScope(ILinkScope linkScope)
        {
            return ProxyClient.Execute<bool, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.CanAddScopeByLinkScope, new object[] { linkScope});
        }
        
        public bool CanRemoveScope(ILinkScope linkScope)
        {
            return ProxyClient.Execute<bool, ILinkDefinitionEnd>(this, Meta.LinkDefinitionEnd.CanRemoveScopeByLinkScope, new object[] { linkScope});
        }
        
        /// <summary>
        /// The base class gets the first chance at the index. After that, each descriptor is tested
        /// in turn, and the first match casts the value into its backing field and returns true. It
        /// returns false when nothing matches, so the caller learns that the index was not handled
        /// by this type.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            if ((Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.LinkDefinitionEnd, index)))
            {
                this._name = ((string)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.Multiplicity.Match(index)))
            {
                // The enum unbox accepts either a boxed LinkEndMultiplicity or a boxed int, which
                // is the form GetValue produces for this property.
                this._multiplicity = ((LinkEndMultiplicity)(value));
                return true;
            }
            if ((Meta.IntfCodeableApiObject.Code.Match(Meta.LinkDefinitionEnd, index)))
            {
                this._code = ((string)(value));
                return true;
            }
            if ((Meta.IntfAbleToHaveDescription.Description.Match(Meta.LinkDefinitionEnd, index)))
            {
                // The value is written into the existing wrapper rather than replacing
                // _description, keeping the instance that Description returns.
                this._description.InnerValue = ((string)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.FullName.Match(index)))
            {
                this._fullName = ((string)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.ShortName.Match(index)))
            {
                this._shortName = ((string)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.IsMultiple.Match(index)))
            {
                // Unboxing to bool, and below to Guid, throws NullReferenceException for a null
                // value and InvalidCastException for another type; the reference-type casts accept
                // null.
                this._isMultiple = ((bool)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.Definition.Match(index)))
            {
                this._definition = ((ILinkDefinition)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.OtherEnd.Match(index)))
            {
                this._otherEnd = ((ILinkDefinitionEnd)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.Aggregate.Match(index)))
            {
                this._aggregate = ((bool)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.RefersAs.Match(index)))
            {
                this._refersAs = ((string)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.JoinPointsCount.Match(index)))
            {
                this._joinPointsCount = ((IJoinPointsCount)(value));
                return true;
            }
            if ((Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.LinkDefinitionEnd, index)))
            {
                this._absoluteCode = ((string)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.ComplexConditionForScopesRestriction.Match(index)))
            {
                this._complexConditionForScopesRestriction = ((IComplexCondition)(value));
                return true;
            }
            if ((Meta.LinkDefinitionEnd.FinalScope.Match(index)))
            {
                this._finalScope = ((IPropertyOwnerScope)(value));
                return true;
            }
            if ((Meta.IntfAbleToHaveId.Id.Match(Meta.LinkDefinitionEnd, index)))
            {
                this._id = ((Guid)(value));
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Mirrors SetValue but answers only for Name, Multiplicity, Code, Description, Aggregate
        /// and RefersAs. Any other index, including the getter-only ones SetValue accepts, returns
        /// false with value as the base call left it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            if ((Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.LinkDefinitionEnd, index)))
            {
                value = this._name;
                return true;
            }
            if ((Meta.LinkDefinitionEnd.Multiplicity.Match(index)))
            {
                // Multiplicity is handed out as its underlying int rather than as the enum.
                value = ((int)(this._multiplicity));
                return true;
            }
            if ((Meta.IntfCodeableApiObject.Code.Match(Meta.LinkDefinitionEnd, index)))
            {
                value = this._code;
                return true;
            }
            if ((Meta.IntfAbleToHaveDescription.Description.Match(Meta.LinkDefinitionEnd, index)))
            {
                // The raw string is read out of the wrapper, not the IRtfString object itself.
                value = this._description.InnerValue;
                return true;
            }
            if ((Meta.LinkDefinitionEnd.Aggregate.Match(index)))
            {
                value = this._aggregate;
                return true;
            }
            if ((Meta.LinkDefinitionEnd.RefersAs.Match(index)))
            {
                value = this._refersAs;
                return true;
            }
            return false;
        }
    }
}
