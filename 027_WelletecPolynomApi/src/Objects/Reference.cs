/*
 * Client-side proxy for a reference object. Values pushed from the other side arrive through
 * SetValue and are kept in private fields, getters read them via RequestData, and setters write
 * through SendData, all keyed by metadata entries. Interface-level entries such as name, icon,
 * description and id are matched together with Meta.Reference so that the shared entry resolves
 * for this type. Scope set operations, enumeration, catalog creation, copying and entry changes
 * are forwarded to ProxyClient as remote calls named by metadata entries.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Api.Objects
{
    internal class Reference : ApiObject, IReference, IAbleToHaveId
    {
        #region Members

        private string _name;
        private int _iconCode;
        /// <summary>
        /// Created once in the constructor and returned as the same instance on every read;
        /// SetValue, GetValue and RequestData all work on its InnerValue.
        /// </summary>
        private RtfString _description;
        /// <summary>
        /// These fields are never assigned in this class; they are only handed by reference to
        /// EnsureManagedCollection from Entries and Catalogs.
        /// </summary>
        private ManagedApiCollection _entries;
        private ManagedApiCollection _catalogs;
        private IDocumentCatalog _documentCatalog;
        private IReferenceSecurity _security;
        private IViewpointCatalog _viewpointCatalog;
        private System.Guid _id;
        #endregion

        #region Ctor

        public Reference(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
            _description = new RtfString(this, Meta.Reference, Meta.IntfAbleToHaveDescription.Description);
        }

        #endregion

        /// <summary>
        /// Base handling runs first; then the indexes are tried in order, and the first match
        /// stores the value and returns true. Interface-wide entries are matched together with
        /// Meta.Reference, while type-specific ones are matched by index alone. An unknown index
        /// returns false. Unboxing null into _iconCode or _id throws.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
			if (base.SetValue(index, value))
				return true;

			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Reference, index)) 
	        { 
				_name = (String)value; 
				return true;
	        } 

			if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.Reference, index)) 
	        { 
				_iconCode = (Int32)value; 
				return true;
	        } 

			if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Reference, index)) 
	        { 
                // The text goes into the existing RtfString instead of replacing it, so any
                // instance already handed out by Description is the same object that now holds the
                // new value.
                _description.InnerValue = (String)value;
				return true;
	        } 

			if (Meta.Reference.DocumentCatalog.Match(index)) 
	        { 
				_documentCatalog = (IDocumentCatalog)value; 
				return true;
	        } 

			if (Meta.Reference.Security.Match(index)) 
	        { 
				_security = (IReferenceSecurity)value; 
				return true;
	        } 

			if (Meta.Reference.ViewpointCatalog.Match(index)) 
	        { 
				_viewpointCatalog = (IViewpointCatalog)value; 
				return true;
	        } 

			if (Meta.IntfAbleToHaveId.Id.Match(Meta.Reference, index)) 
	        { 
				_id = (System.Guid)value; 
				return true;
	        } 

            return false;
        }

        /// <summary>
        /// Mirrors SetValue but serves only the name, the icon code and the description. The
        /// document catalog, security, viewpoint and id indexes fall through to false.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
			if (base.GetValue(index, out value))
				return true;

			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Reference, index)) 
	        { 
				value = _name; 
				return true;
	        } 

			if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.Reference, index)) 
	        { 
				value = _iconCode; 
				return true;
	        } 

			if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Reference, index)) 
	        { 
				value = _description.InnerValue; 
				return true;
	        } 

            return false;
        }

        #region Propeties

        public String Name
        {
            get { return RequestData(Meta.Reference, Meta.IntfAbleToHaveChangeableName.Name, ref _name); }
            set { SendData(Meta.Reference, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value); }
        }

        public Int32 IconCode
        {
            get { return RequestData(Meta.Reference, Meta.IntfAbleToHaveIcon.IconCode, ref _iconCode); }
            set { SendData(Meta.Reference, Meta.IntfAbleToHaveIcon.IconCode, ref _iconCode, value); }
        }

        public IRtfString Description
        {
            get
            {
                // InnerValue is passed by ref, which C# allows only for a field, so RequestData
                // writes straight into the RtfString's storage before the wrapper is returned.
                RequestData(Meta.Reference, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }

        public IApiReadOnlyCollection<IReferenceEntry> Entries
        {
            // The field is passed by reference, which lets EnsureManagedCollection assign the
            // collection it returns.
            get { return EnsureManagedCollection<IReferenceEntry>(Meta.Reference.Entries, ref _entries); }
        }

        public IApiReadOnlyCollection<ICatalog> Catalogs
        {
            get { return EnsureManagedCollection<ICatalog>(Meta.Reference.Catalogs, ref _catalogs); }
        }

        public IDocumentCatalog DocumentCatalog
        {
            get { return RequestData(Meta.Reference.DocumentCatalog, ref _documentCatalog); }
        }

        public IReferenceSecurity Security
        {
            get { return RequestData(Meta.Reference.Security, ref _security); }
        }

        public IViewpointCatalog ViewpointCatalog
        {
            get { return RequestData(Meta.Reference.ViewpointCatalog, ref _viewpointCatalog); }
        }

        public System.Guid Id
        {
            get { return RequestData(Meta.Reference, Meta.IntfAbleToHaveId.Id, ref _id); }
        }

        #endregion

        #region Methods

        #region public

        #region IPropertyOwnerScope implementation

        /// <summary>
        /// Except, Intersect and Union build a scope that combines this reference with scope by the
        /// named set operation, and they always pass LinkedWithOptions.Any. Only LinkedWith
        /// forwards the caller's options.
        /// </summary>
        public IPropertyOwnerScope Except(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.ExceptPropertyOwnerScope, LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope Intersect(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.IntersectPropertyOwnerScope, LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope Union(IPropertyOwnerScope scope)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.UnionPropertyOwnerScope, LinkedWithOptions.Any);
        }

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope scope, LinkedWithOptions options)
        {
            return DynamicPropertyOwnerScope.Create(ProxyClient, this, scope, Meta.LinkedWithPropertyOwnerScope, options);
        }

        /// <summary>
        /// The object type is resolved from T as soon as GetEnumerable is called. The server call
        /// sits inside the lambda, though, so no enumeration data is requested until
        /// DirectEnumerable invokes the factory.
        /// </summary>
        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            var objectType = (Int32)ProxyClient.GetApiObjectType(typeof(T));
            return new Enumerators.DirectEnumerable<T>(() =>
                new Enumerators.DirectEnumerator<T>(ProxyClient, ProxyClient.ExecuteApiDataCollection<T, IReference>(this, Meta.IntfPropertyOwnerScope.GetEnumerableWithTypesT,
                                                                                                               objectType)));
        }

        /// <summary>
        /// Unlike GetEnumerable, this runs the remote call at once and returns the resulting
        /// collection.
        /// </summary>
        public IApiReadOnlyCollection<T> ToCollection<T>() where T : class, IPropertyOwner
        {
            var objectType = (Int32)ProxyClient.GetApiObjectType(typeof(T));
            return ProxyClient.ExecuteCollection<T, IReference>(this, Meta.IntfPropertyOwnerScope.ToCollectionWithTypesT, objectType);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false) where T : class, IPropertyOwner
        {
            // Here the resolved type is passed as is, without the Int32 cast used by the two
            // methods above.
            var objectType = ProxyClient.GetApiObjectType(typeof(T));
            return new Enumerators.DirectEnumerable<IPropertyOwnerScopeItem>(() => 
                new Enumerators.DirectEnumerator<IPropertyOwnerScopeItem>(ProxyClient, ProxyClient.CreatePropertyOwnerScopeItemsEnumerator<IPropertyOwnerScopeItem>(this, simplify, objectType)));
        }

        #endregion

        public void AddEntry(IReferenceEntry entry)
        {
            ProxyClient.Execute<IReference>(this, Meta.Reference.AddEntryByEntry, entry);
        }

        public void RemoveEntry(IReferenceEntry entry)
        {
            ProxyClient.Execute<IReference>(this, Meta.Reference.RemoveEntryByEntry, entry);
        }

        /// <summary>
        /// Null optional arguments are forwarded as null. storageType defaults to Persistent and is
        /// narrowed to byte before it is sent.
        /// </summary>
        public ICatalog CreateCatalog(string name, int? iconCode = null, bool? isEntry = null, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
        {
            return ProxyClient.Execute<ICatalog, IReference>(this, Meta.Reference.CreateCatalogByNameAndIconCodeAndIsEntryAndIdAndStorageType,
                                                     name, iconCode, isEntry, id, (byte) storageType);
        }

        #region IClassification implementation

        /// <summary>
        /// The options enum is sent as its Int32 value, and the copy is returned as an IReference.
        /// </summary>
        public IReference Copy(String nameOfTheCopy, ClassificationCopyingOptions options)
        {
            return ProxyClient.Execute<IReference, IReference>(this, Meta.Reference.CopyByNameOfTheCopyAndOptions, nameOfTheCopy, (Int32)options);
        }

        #endregion

        #region IDeleteableApiObject implementation

        public void Delete()
        {
            DeleteThis();
        }

        #endregion

        #region IPropertyOwnerScope implementation

        /// <summary>
        /// Membership is decided by the remote ContainsByPropertyOwner call, not by reading the
        /// Entries collection.
        /// </summary>
        public Boolean Contains(IPropertyOwner propertyOwner)
        {
            return ProxyClient.Execute<Boolean, IReference>(this, Meta.IntfPropertyOwnerScope.ContainsByPropertyOwner,
                                                    propertyOwner);
        }

        #endregion

        #region ILocateableApiObject implementation

        public String GetDefaultLocation()
        {
            return ProxyClient.Execute<String, IReference>(this, Meta.IntfLocateableApiObject.GetDefaultLocation);
        }

        #endregion
        #endregion
        #endregion
    }
}
