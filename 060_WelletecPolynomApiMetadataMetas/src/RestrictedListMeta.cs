/*
 * Describes the restricted-list object type. The constructor first registers five interface
 * descriptors supplied by the caller, then its own two collections, one attribute and three
 * operations. Each returned descriptor is kept in a get-only property, so only the constructor can
 * set it.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RestrictedListMeta : ApiObjectMeta
{
    public RestrictedListMeta(
        ObjectType objectType, 
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, 
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, 
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, 
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, 
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta) : base(objectType)
    {
        // The interface descriptors come from the caller rather than being built here, and they
        // are registered before any of this type's own members.
        this.RegisterInterface(intfAbleToHaveChangeableNameMeta);
        this.RegisterInterface(intfAbleToHaveNameMeta);
        this.RegisterInterface(intfAbleToHaveDescriptionMeta);
        this.RegisterInterface(intfCodeableApiObjectMeta);
        this.RegisterInterface(intfDeleteableApiObjectMeta);

        RestrictedListRoleItems = RegisterCollectionMeta("RestrictedListRoleItems");
        IsMandatory = RegisterAttributeMeta("IsMandatory", MemberTypes.Attribute);
        Owners = RegisterCollectionMeta("Owners");
        Statistic = RegisterOperationMeta("Statistic", OperationOptions.None);
        // The owner add and remove operations carry OperationOptions.Unsafe, while Statistic above
        // uses None.
        AddOwnerByOwner = RegisterOperationMeta("AddOwnerByOwner", OperationOptions.Unsafe);
        RemoveOwnerByOwner = RegisterOperationMeta("RemoveOwnerByOwner", OperationOptions.Unsafe);
    }
    public CollectionMeta RestrictedListRoleItems { get; }
    public AttributeMeta IsMandatory { get; }
    public CollectionMeta Owners { get; }
    public OperationMeta Statistic { get; }
    public OperationMeta AddOwnerByOwner { get; }
    public OperationMeta RemoveOwnerByOwner { get; }
}
