/*
 * PropDefCatalog is a catalog that lists its property definition groups as a managed read-only
 * collection and creates new groups through a remote call on ProxyClient.
 */
using Meta = Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;
using System;
using Welletec.Polynom.Api.Metadata.Metas;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Api.DataContract.Objects;


namespace Welletec.Polynom.Api.Objects
{    
    internal class PropDefCatalog : BaseCatalog, IPropDefCatalog
    {
        
        private ManagedApiCollection _propDefGroups;
        
        public PropDefCatalog(ApiObjectMeta apiObjectMeta, int objectId) : 
                base(apiObjectMeta, objectId)
        {
        }
        
        public IApiReadOnlyCollection<IPropDefGroup> PropDefGroups
        {
            get
            {
                // The key comes from the IntfPropDefGroupOwner metadata rather than a
                // PropDefCatalog entry, and _propDefGroups is passed by ref to
                // EnsureManagedCollection.
                return EnsureManagedCollection<IPropDefGroup>(Meta.Meta.IntfPropDefGroupOwner.PropDefGroups, ref this._propDefGroups);
            }
        }
        
        public IPropDefGroup CreatePropDefGroup(string name, Guid? id = null, ObjectStorageType storageType = ObjectStorageType.Persistent)
        {
            // The storage type travels as a byte. id may stay null, and storageType defaults to
            // Persistent when omitted.
            return ProxyClient.Execute<IPropDefGroup, IPropDefCatalog>(this, Meta.Meta.PropDefCatalog.CreatePropDefGroupByNameAndIdAndStorageType, name, id, ((byte)(storageType)));
        }
    }
}
