/*
 * Exposes a Viewpoint's data as properties, each read or written through a metadata descriptor and
 * a private backing field passed by reference. Scalar and reference values go through RequestData
 * and SendData. Collections go through EnsureManagedCollection. The SetValue and GetValue
 * overrides map a byte index to those same backing fields, so the fields the properties pass by
 * reference are the same ones the index-based path fills and reads. Members that come from
 * interface metas are identified by pairing the Intf* descriptor with Meta.Viewpoint. OwnerGroup
 * is addressed directly as Meta.Viewpoint.OwnerGroup.
 */
using System;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Objects
{
    partial class Viewpoint : ApiObject, IViewpoint
    {
        string _uniqueId;
        string _name;
        IViewpointGroup _ownerGroup;
        IBaseGroup _ownerBaseGroup;
        IImagePropertyValue _tileImage;
        RtfString _description;
        /// <summary>
        /// The ManagedApiCollection fields are filled only through EnsureManagedCollection in the
        /// collection getters; SetValue and GetValue never touch them.
        /// </summary>
        ManagedApiCollection _elements;
        ManagedApiCollection _realizedContracts;
        ManagedApiCollection _allContracts;
        ManagedApiCollection _inheritedConcepts;
        ManagedApiCollection _autoAppointedConcepts;
        ManagedApiCollection _properties;
        ManagedApiCollection _scopes;
        /// <summary>
        /// TileImage, SerialNumbers, IsInFavorites and Id have getters only, so within this class
        /// their fields are written solely by SetValue or by RequestData through the ref argument.
        /// </summary>
        ISerialNumbers _serialNumbers;
        bool _isInFavorites;
        Guid _id;
        
        /// <summary>
        /// Creates the RtfString up front, bound to this object and the Description descriptor, so
        /// the Description getter, SetValue and GetValue always have an instance whose InnerValue
        /// they can use.
        /// </summary>
        public Viewpoint(Welletec.Polynom.Api.Metadata.Metas.ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
        {
            _description = new RtfString(this, Meta.Viewpoint, Meta.IntfAbleToHaveDescription.Description);
        }
        
        public string UniqueId
        {
            get
            {
                return RequestData<string>(Meta.Viewpoint, Meta.IntfAbleToHaveUniqueId.UniqueId, ref _uniqueId);
            }
            set
            {
                SendData<string>(Meta.Viewpoint, Meta.IntfAbleToHaveUniqueId.UniqueId, ref _uniqueId, value);
            }
        }
        
        public string Name
        {
            get
            {
                return RequestData<string>(Meta.Viewpoint, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            }
            set
            {
                SendData<string>(Meta.Viewpoint, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
            }
        }
        
        public IViewpointGroup OwnerGroup
        {
            get
            {
                // OwnerGroup is declared on Meta.Viewpoint itself, so this uses the one-descriptor
                // overload, unlike the interface-derived members that also pass Meta.Viewpoint.
                return RequestData<IViewpointGroup>(Meta.Viewpoint.OwnerGroup, ref _ownerGroup);
            }
            set
            {
                SendData<IViewpointGroup>(Meta.Viewpoint.OwnerGroup, ref _ownerGroup, value);
            }
        }
        
        public IBaseGroup OwnerBaseGroup
        {
            get
            {
                return RequestData<IBaseGroup>(Meta.Viewpoint, Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup);
            }
            set
            {
                SendData<IBaseGroup>(Meta.Viewpoint, Meta.IntfBaseGroupMember.OwnerBaseGroup, ref _ownerBaseGroup, value);
            }
        }
        
        public IImagePropertyValue TileImage
        {
            get
            {
                return RequestData<IImagePropertyValue>(Meta.Viewpoint, Meta.IntfPropertyOwner.TileImage, ref _tileImage);
            }
        }
        
        public IRtfString Description
        {
            get
            {
                // Only the inner string is requested; the result is written into
                // _description.InnerValue and the wrapper object built in the constructor is
                // returned rather than a new one.
                RequestData<string>(Meta.Viewpoint, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }
        
        public IApiReadOnlyCollection<IElement> Elements
        {
            get
            {
                // The field is passed by ref so EnsureManagedCollection can store the collection
                // it produces; later reads reuse whatever it leaves in _elements.
                return EnsureManagedCollection<IElement>(Meta.Viewpoint.Elements, ref _elements);
            }
        }
        
        public IApiReadOnlyCollection<IContract> RealizedContracts
        {
            get
            {
                return EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts);
            }
        }
        
        public IApiReadOnlyCollection<IContract> AllContracts
        {
            get
            {
                return EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts);
            }
        }
        
        public IApiReadOnlyCollection<IConcept> InheritedConcepts
        {
            get
            {
                return EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts);
            }
        }
        
        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts
        {
            get
            {
                return EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts);
            }
        }
        
        public IApiReadOnlyCollection<IProperty> Properties
        {
            get
            {
                return EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties);
            }
        }
        
        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes
        {
            get
            {
                return EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes);
            }
        }
        
        public ISerialNumbers SerialNumbers
        {
            get
            {
                return RequestData<ISerialNumbers>(Meta.Viewpoint, Meta.IntfSerialNumberOwner.SerialNumbers, ref _serialNumbers);
            }
        }
        
        public bool IsInFavorites
        {
            get
            {
                return RequestData<bool>(Meta.Viewpoint, Meta.IntfAbleToBeFavorite.IsInFavorites, ref _isInFavorites);
            }
        }
        
        public Guid Id
        {
            get
            {
                return RequestData<Guid>(Meta.Viewpoint, Meta.IntfAbleToHaveId.Id, ref _id);
            }
        }
        
        /// <summary>
        /// Lets the base class claim the index first, then tests each descriptor in turn and stores
        /// into the first match, returning false when none match. The casts are unchecked beyond
        /// the cast itself: a wrong type throws InvalidCastException, and a null value for the bool
        /// or Guid members throws NullReferenceException when unboxed.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
            {
                return true;
            }
            
            if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Viewpoint, index))
            {
                _uniqueId = (string)value;
                return true;
            }
            
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Viewpoint, index))
            {
                _name = (string)value;
                return true;
            }
            
            if (Meta.Viewpoint.OwnerGroup.Match(index))
            {
                _ownerGroup = (IViewpointGroup)value;
                return true;
            }
            
            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Viewpoint, index))
            {
                _ownerBaseGroup = (IBaseGroup)value;
                return true;
            }
            
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Viewpoint, index))
            {
                _tileImage = (IImagePropertyValue)value;
                return true;
            }
            
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Viewpoint, index))
            {
                // The string goes into the existing RtfString wrapper rather than replacing it, so
                // a wrapper already handed out by Description reflects the new text.
                _description.InnerValue = (string)value;
                return true;
            }
            
            if (Meta.IntfSerialNumberOwner.SerialNumbers.Match(Meta.Viewpoint, index))
            {
                _serialNumbers = (ISerialNumbers)value;
                return true;
            }
            
            if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(Meta.Viewpoint, index))
            {
                _isInFavorites = (bool)value;
                return true;
            }
            
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Viewpoint, index))
            {
                _id = (Guid)value;
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Mirrors SetValue for UniqueId, Name, OwnerGroup, OwnerBaseGroup and Description only;
        /// any other index that the base does not claim returns false with value as the base left
        /// it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
            {
                return true;
            }
            
            if (Meta.IntfAbleToHaveUniqueId.UniqueId.Match(Meta.Viewpoint, index))
            {
                value = _uniqueId;
                return true;
            }
            
            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Viewpoint, index))
            {
                value = _name;
                return true;
            }
            
            if (Meta.Viewpoint.OwnerGroup.Match(index))
            {
                // Owner references are passed through GetStrongApiEntity instead of being returned
                // as the raw field.
                value = GetStrongApiEntity(_ownerGroup);
                return true;
            }
            
            if (Meta.IntfBaseGroupMember.OwnerBaseGroup.Match(Meta.Viewpoint, index))
            {
                value = GetStrongApiEntity(_ownerBaseGroup);
                return true;
            }
            
            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Viewpoint, index))
            {
                value = _description.InnerValue;
                return true;
            }
            
            return false;
        }
    }
}
