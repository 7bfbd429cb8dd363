/*
 * Exposes a group of link definitions to API clients. Clients can create child groups and link
 * definitions, check and perform a move to another owner, delete or rename the group, and read its
 * parent and child collections. Each request carries a byte member index that is matched against
 * metadata for the group and the interfaces it implements, only after the base class has declined
 * it. The wrapped group is published through the BaseGroupOwner, DeleteableApiObject and
 * LinkDefGroupOwner views, so each handler reaches the same object in the shape it needs. Created
 * objects are returned as API object data from ObjectManager.
 */
using System;
using Welletec.Polynom.Api.Metadata;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Api;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

using FullMdmWrapper = Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    internal class LinkDefGroupImpl : BaseGroupImpl, ILinkDefGroupImpl
    {
        #region .ctor
        internal LinkDefGroupImpl(Internal.ObjectManager objectManager, FullMdmWrapper.ILinkDefGroup fullMdmLinkDefGroup)
            : base(objectManager, Metadata.Meta.Meta.LinkDefGroup, fullMdmLinkDefGroup)
        {
            LinkDefGroup = fullMdmLinkDefGroup;
        }
        #endregion

        #region ILinkDefGroup
        public FullMdmWrapper.ILinkDefGroup LinkDefGroup { get; }
        #endregion

        #region IBaseGroupOwner
        public FullMdmWrapper.IBaseGroupOwner BaseGroupOwner => LinkDefGroup;
        #endregion

        #region IDeleteableApiObject
        public FullMdmWrapper.IDeleteableApiObject DeleteableApiObject => LinkDefGroup;
        #endregion

        #region ILinkDefGroupOwner
        public FullMdmWrapper.ILinkDefGroupOwner LinkDefGroupOwner => LinkDefGroup;
        #endregion

        #region override

        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index)) return true;

            #region ILinkDefGroup
            // Takes the same positional parameters as the catalog's group creation: name, optional
            // id, then a storage type byte cast to ObjectStorageType without a range check.
            if (Metadata.Meta.Meta.LinkDefGroup.CreateLinkDefGroupByNameAndIdAndStorageType.Match(index))
            {
                string name = operationImpl.GetParam<string>(0);
                Guid? guid = operationImpl.GetParam<Guid?>(1);
                byte storageType = operationImpl.GetParam<byte>(2);

                var groupImpl = ObjectManager.GetApiObjectData(LinkDefGroup.CreateLinkDefGroup(name, guid, (ObjectStorageType)storageType));
                return operationImpl.ReturnResult(groupImpl);
            }
            if (Metadata.Meta.Meta.LinkDefGroup.CanMoveToByDestinationGroupOwner.Match(index))
            {
                // The destination may be null. It is unwrapped to its LinkDefGroupOwner view and
                // only then checked or moved to.
                var destinationGroupOwnerImpl = operationImpl.GetParamImpl<ILinkDefGroupOwnerImpl>(0);

                // Исключение в случае если один из переданных параметров некорректен.
                destinationGroupOwnerImpl.EnsureValidOrNull("destinationGroupOwner");

                // CanMoveTo's answer is returned as the operation result, while MoveTo below
                // returns nothing, so a client can test a destination before committing.
                var canMoveResult = LinkDefGroup.CanMoveTo(destinationGroupOwnerImpl?.LinkDefGroupOwner);
                return operationImpl.ReturnResult(canMoveResult);
            }
            if (Metadata.Meta.Meta.LinkDefGroup.MoveToByDestinationGroupOwner.Match(index))
            {
                var destinationGroupOwnerImpl = operationImpl.GetParamImpl<ILinkDefGroupOwnerImpl>(0);

                // Исключение в случае если один из переданных параметров некорректен.
                destinationGroupOwnerImpl.EnsureValidOrNull("destinationGroupOwner");

                LinkDefGroup.MoveTo(destinationGroupOwnerImpl?.LinkDefGroupOwner);
                return operationImpl.ReturnVoid();
            }
            if (Metadata.Meta.Meta.LinkDefGroup.CreateLinkDefinitionBySourceNameAndDestinationNameAndSourceMultiplicityAndDestinationMultiplicityAndIdAndStorageTypeAndSourceEndIdAndDestinationEndId.Match(index))
            {
                // Eight parameters are read by position, in the same order as the operation's
                // name: source name, destination name, the two multiplicities, id, storage type,
                // then the source and destination end ids.
                string sourceName = operationImpl.GetParam<string>(0);
                string destinationName = operationImpl.GetParam<string>(1);
                // The multiplicities arrive as nullable ints and are cast to LinkEndMultiplicity?
                // below. Null stays null, and a value such as 2 becomes (LinkEndMultiplicity)2
                // with no range check at this layer.
                int? sourceMultiplicity = operationImpl.GetParam<int?>(2);
                int? destinationMultiplicity = operationImpl.GetParam<int?>(3);
                Guid? guid = operationImpl.GetParam<Guid?>(4);
                byte storageType = operationImpl.GetParam<byte>(5);
                Guid? startEndGuid = operationImpl.GetParam<Guid?>(6);
                Guid? endEndGuid = operationImpl.GetParam<Guid?>(7);

                var linkDefinitionImpl = ObjectManager.GetApiObjectData(LinkDefGroup.CreateLinkDefinition(
                   sourceName, destinationName, (LinkEndMultiplicity?)sourceMultiplicity, (LinkEndMultiplicity?)destinationMultiplicity,
                   guid, (ObjectStorageType)storageType, startEndGuid, endEndGuid));
                return operationImpl.ReturnResult(linkDefinitionImpl);
            }
            #endregion ILinkDefGroup

            #region IDeleteableApiObject
            if (Metadata.Meta.Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Deletion goes through the IDeleteableApiObject view, which is the same group
                // object.
                DeleteableApiObject.Delete();
                return operationImpl.ReturnVoid();
            }
            #endregion IDeleteableApiObject
            return false;
        }

        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;

            #region ILinkDefGroupOwner
            // LinkDefGroups comes from the owner view and LinkDefinitions from the group itself.
            // Each request builds a new CollectionImpl with this group as owner.
            if (Metadata.Meta.Meta.IntfLinkDefGroupOwner.LinkDefGroups.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefGroupOwner.LinkDefGroups, collectionId).IsAlive();
            }
            #endregion ILinkDefGroupOwner
            #region ILinkDefGroup
            if (Metadata.Meta.Meta.LinkDefGroup.LinkDefinitions.Match(index))
            {
                return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, LinkDefGroup.LinkDefinitions, collectionId).IsAlive();
            }
            #endregion ILinkDefGroup

            return false;
        }

        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value)) return true;

            #region ILinkDefGroup
            if (Metadata.Meta.Meta.LinkDefGroup.ParentGroup.Match(index))
            {
                value = ObjectManager.GetApiObjectData(LinkDefGroup.ParentGroup);
                return true;
            }
            #endregion ILinkDefGroup

            return false;
        }

        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value)) return true;

            #region IAbleToHaveChangeableName
            // This overload of Match ties the shared Name member to the group's metadata, so the
            // check applies only when this object is a link-definition group.
            if (Metadata.Meta.Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Meta.LinkDefGroup, index))
            {
                var currentValue = ((FullMdmWrapper.IAbleToHaveChangeableName)this.LinkDefGroup).Name;
                var newValue = (string)value;
                // Name is written only when it differs, and a null value is cast without error and
                // compared like any other string. True is returned whether or not the name
                // changed.
                if (currentValue != newValue)
                {
                    ((FullMdmWrapper.IAbleToHaveChangeableName)this.LinkDefGroup).Name = newValue;
                }
                return true;
            }
            #endregion IAbleToHaveChangeableName

            return false;
        }

        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            // Only ParentGroup changes are queued here. Every other name falls to the default case
            // after the base has seen it.
            switch (propertyName)
            {
                #region ILinkDefGroup
                case nameof(LinkDefGroup.ParentGroup):
                    EnqueuePropertyEvent(Metadata.Meta.Meta.LinkDefGroup.ParentGroup);
                    break;
                #endregion
                default:
                    break;
            }
        }
        #endregion override
    }
}
