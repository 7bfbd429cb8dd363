/*
 * Describes the role object type on top of SecurityAccessSubjectMeta. Of the seven interface
 * descriptors it receives, four go to the base constructor and three are registered here, after
 * the base chain has run. It then registers collections for users, all users and positions, plus
 * add and remove operations for users and positions.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RoleMeta : SecurityAccessSubjectMeta
{
    public RoleMeta(
        ObjectType objectType, 
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, 
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, 
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, 
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, 
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta, 
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, 
        IntfAbleToHaveExternalIdMeta intfAbleToHaveExternalIdMeta) : base(objectType, intfAbleToHaveIdMeta, intfAbleToHaveDescriptionMeta, intfCodeableApiObjectMeta, intfAbleToHaveExternalIdMeta)
    {
        // The registration order is as follows: SecurityElementMeta registers the description,
        // codeable and external-id interfaces plus SecurityManager, SecurityAccessSubjectMeta then
        // adds the id interface, and only after that do these three run.
        this.RegisterInterface(intfAbleToHaveChangeableNameMeta);
        this.RegisterInterface(intfAbleToHaveNameMeta);
        this.RegisterInterface(intfDeleteableApiObjectMeta);

        Users = RegisterCollectionMeta("Users");
        AllUsers = RegisterCollectionMeta("AllUsers");
        Positions = RegisterCollectionMeta("Positions");
        // The user operations use OperationOptions.Unsafe, while the position operations below use
        // None.
        AddUserByUser = RegisterOperationMeta("AddUserByUser", OperationOptions.Unsafe);
        RemoveUserByUser = RegisterOperationMeta("RemoveUserByUser", OperationOptions.Unsafe);
        AddPositionByPosition = RegisterOperationMeta("AddPositionByPosition", OperationOptions.None);
        RemovePositionByPosition = RegisterOperationMeta("RemovePositionByPosition", OperationOptions.None);
    }
    public CollectionMeta Users { get; }
    public CollectionMeta AllUsers { get; }
    public CollectionMeta Positions { get; }
    public OperationMeta AddUserByUser { get; }
    public OperationMeta RemoveUserByUser { get; }
    public OperationMeta AddPositionByPosition { get; }
    public OperationMeta RemovePositionByPosition { get; }
}
