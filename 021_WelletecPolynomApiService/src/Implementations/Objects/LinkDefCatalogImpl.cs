/*
 * Exposes a catalog of link-definition groups to API clients: it creates new top-level groups and
 * serves the catalog's group collection, both by matching a byte member index against metadata.
 * Each override defers to the base class first and handles catalog members only after that. The
 * one wrapped catalog object is also published through BaseGroupOwner and LinkDefGroupOwner, so
 * callers that need either owner view get the same instance.
 */
using System;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;

using FullMdmWrapper = Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class LinkDefCatalogImpl : BaseCatalogImpl, ILinkDefCatalogImpl
    {
        #region .ctor
        internal LinkDefCatalogImpl(Internal.ObjectManager objectManager, FullMdmWrapper.ILinkDefCatalog fullMdmLinkDefCatalog)
            : base(objectManager, Metadata.Meta.Meta.LinkDefCatalog, fullMdmLinkDefCatalog)
        {
            LinkDefCatalog = fullMdmLinkDefCatalog;
        }
        #endregion

        #region ILinkDefCatalog
        public FullMdmWrapper.ILinkDefCatalog LinkDefCatalog { get; }
        #endregion

        #region IBaseGroupOwner
        public FullMdmWrapper.IBaseGroupOwner BaseGroupOwner => LinkDefCatalog;
        #endregion

        #region ILinkDefGroupOwner
        public FullMdmWrapper.ILinkDefGroupOwner LinkDefGroupOwner => LinkDefCatalog;
        #endregion

        #region override

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index)) return true;

            #region ILinkDefCatalog
            // Parameters are read by position: name, optional id, then storage type.
            if (Metadata.Meta.Meta.LinkDefCatalog.CreateLinkDefGroupByNameAndIdAndStorageType.Match(index))
            {
                string name = operationImpl.GetParam<string>(0);
                Guid? guid = operationImpl.GetParam<Guid?>(1);
                byte storageType = operationImpl.GetParam<byte>(2);

                // The storage type arrives as a byte and is cast to ObjectStorageType with no
                // range check here, so any byte value reaches CreateLinkDefGroup. A null guid is
                // passed through as well.
                var groupImpl = ObjectManager.GetApiObjectData(LinkDefCatalog.CreateLinkDefGroup(name, guid, (ObjectStorageType)storageType));
                return operationImpl.ReturnResult(groupImpl);
            }
            #endregion ILinkDefCatalog

            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;

            #region ILinkDefGroupOwner
            if (Metadata.Meta.Meta.IntfLinkDefGroupOwner.LinkDefGroups.Match(index))
            {
                // LinkDefGroups is read through the LinkDefGroupOwner view, which is the same
                // catalog object.
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefGroupOwner.LinkDefGroups, collectionId).IsAlive();
            }
            #endregion ILinkDefGroupOwner

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            // The catalog adds no readable or writable properties of its own. GetValue, SetValue
            // and ProcessPropertyChangedEvent only delegate to the base and report false for
            // anything the base does not handle.
            if (base.GetValue(index, out value)) return true;

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);
        }
        #endregion override
    }
}
