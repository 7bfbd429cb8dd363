/*
 * Describes the metadata shape of a document object type. The constructor takes one meta object
 * per supported interface and registers each with the ApiObjectMeta base. It then registers the
 * document's own attributes, collections and operations, and keeps the returned handles in
 * get-only properties. Because those properties have no setters, the registered member set cannot
 * change once construction finishes.
 */
using Welletec.Polynom.Api.Metadata.Base;
using System;

namespace Welletec.Polynom.Api.Metadata.Metas
{
    public class DocumentMeta : ApiObjectMeta
    {
        /// <summary>
        /// Sixteen interface metas come in and each is registered under an explicitly named
        /// interface type. Adding an interface therefore means extending both this parameter list
        /// and the registration block below.
        /// </summary>
        public DocumentMeta(ObjectType objectType, IntfGroupPropertyOwnerMeta intfGroupPropertyOwnerMeta, IntfPropertyOwnerMeta intfPropertyOwnerMeta, IntfPropertyValueOwnerMeta intfPropertyValueOwnerMeta, IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, IntfLocateableApiObjectMeta intfLocateableApiObjectMeta, IntfSerialNumberOwnerMeta intfSerialNumberOwnerMeta, IntfApplicableApiObjectMeta intfApplicableApiObjectMeta, IntfAbleToHaveUniqueIdMeta intfAbleToHaveUniqueIdMeta, IntfAbleToBeFavoriteMeta intfAbleToBeFavoriteMeta, IntfFilesOwnerMeta intfFilesOwnerMeta, IntfAbleToBeRecentMeta intfAbleToBeRecentMeta) : base(objectType)
        {
            this.RegisterInterface<IntfGroupPropertyOwnerMeta>(intfGroupPropertyOwnerMeta);
            this.RegisterInterface<IntfPropertyOwnerMeta>(intfPropertyOwnerMeta);
            this.RegisterInterface<IntfPropertyValueOwnerMeta>(intfPropertyValueOwnerMeta);
            this.RegisterInterface<IntfAbleToHaveIdMeta>(intfAbleToHaveIdMeta);
            this.RegisterInterface<IntfBaseGroupMemberMeta>(intfBaseGroupMemberMeta);
            this.RegisterInterface<IntfAbleToHaveChangeableNameMeta>(intfAbleToHaveChangeableNameMeta);
            this.RegisterInterface<IntfAbleToHaveNameMeta>(intfAbleToHaveNameMeta);
            this.RegisterInterface<IntfAbleToHaveDescriptionMeta>(intfAbleToHaveDescriptionMeta);
            this.RegisterInterface<IntfDeleteableApiObjectMeta>(intfDeleteableApiObjectMeta);
            this.RegisterInterface<IntfLocateableApiObjectMeta>(intfLocateableApiObjectMeta);
            this.RegisterInterface<IntfSerialNumberOwnerMeta>(intfSerialNumberOwnerMeta);
            this.RegisterInterface<IntfApplicableApiObjectMeta>(intfApplicableApiObjectMeta);
            this.RegisterInterface<IntfAbleToHaveUniqueIdMeta>(intfAbleToHaveUniqueIdMeta);
            this.RegisterInterface<IntfAbleToBeFavoriteMeta>(intfAbleToBeFavoriteMeta);
            this.RegisterInterface<IntfFilesOwnerMeta>(intfFilesOwnerMeta);
            this.RegisterInterface<IntfAbleToBeRecentMeta>(intfAbleToBeRecentMeta);
            // Each registration string equals the name of the property it fills, so a rename must
            // change both or the registered name and the property drift apart. Designation and
            // OwnerGroup use MemberTypes.Role, while CreationDate uses MemberTypes.Attribute.
            this.Designation = this.RegisterAttributeMeta("Designation", MemberTypes.Role);
            this.CreationDate = this.RegisterAttributeMeta("CreationDate", MemberTypes.Attribute);
            // Elements and DocumentOwners are registered as collections, whose registration takes
            // no MemberTypes argument.
            this.Elements = this.RegisterCollectionMeta("Elements");
            this.DocumentOwners = this.RegisterCollectionMeta("DocumentOwners");
            this.OwnerGroup = this.RegisterAttributeMeta("OwnerGroup", MemberTypes.Role);
            // The copy, link, unlink and move operations are all registered with
            // OperationOptions.Unsafe.
            this.CopyToByDestinationGroupAndNameOfTheCopyAndOptions = this.RegisterOperationMeta("CopyToByDestinationGroupAndNameOfTheCopyAndOptions", OperationOptions.Unsafe);
            this.LinkDocumentOwnerByDocumentOwner = this.RegisterOperationMeta("LinkDocumentOwnerByDocumentOwner", OperationOptions.Unsafe);
            this.UnlinkDocumentOwnerByDocumentOwner = this.RegisterOperationMeta("UnlinkDocumentOwnerByDocumentOwner", OperationOptions.Unsafe);
            this.MoveToByDestinationGroup = this.RegisterOperationMeta("MoveToByDestinationGroup", OperationOptions.Unsafe);
            // This is registered without an options argument, unlike the four operations just
            // above it.
            this.CanMoveToByDestinationGroup = this.RegisterOperationMeta("CanMoveToByDestinationGroup");
        }

        /// <summary>
        /// Assigned only in the constructor; like every handle here, it has no setter and cannot be
        /// replaced later.
        /// </summary>
        public AttributeMeta Designation { get; }

        public AttributeMeta CreationDate { get; }

        public CollectionMeta Elements { get; }

        public CollectionMeta DocumentOwners { get; }

        public AttributeMeta OwnerGroup { get; }

        public OperationMeta CopyToByDestinationGroupAndNameOfTheCopyAndOptions { get; }

        public OperationMeta LinkDocumentOwnerByDocumentOwner { get; }

        public OperationMeta UnlinkDocumentOwnerByDocumentOwner { get; }

        public OperationMeta MoveToByDestinationGroup { get; }

        public OperationMeta CanMoveToByDestinationGroup { get; }
    }
}
