/*
 * Describes a property-definition type that adds one collection, Items, on top of
 * PropertyDefinitionMeta. All nine interface descriptors it receives are forwarded to the base
 * constructor in the same order, and none is registered here. Adding an interface therefore means
 * changing both the parameter list and the base call.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class RowPropertyDefinitionMeta : PropertyDefinitionMeta
{
    public RowPropertyDefinitionMeta(
        ObjectType objectType, 
        IntfDeleteableApiObjectMeta intfDeleteableApiObjectMeta, 
        IntfCodeableApiObjectMeta intfCodeableApiObjectMeta, 
        IntfAbsoluteCodeableApiObjectMeta intfAbsoluteCodeableApiObjectMeta, 
        IntfBaseGroupMemberMeta intfBaseGroupMemberMeta, 
        IntfPropertyQualifierMeta intfPropertyQualifierMeta, 
        IntfAbleToHaveIdMeta intfAbleToHaveIdMeta, 
        IntfAbleToHaveChangeableNameMeta intfAbleToHaveChangeableNameMeta, 
        IntfAbleToHaveNameMeta intfAbleToHaveNameMeta, 
        IntfAbleToHaveDescriptionMeta intfAbleToHaveDescriptionMeta) : base(objectType, intfDeleteableApiObjectMeta, intfCodeableApiObjectMeta, intfAbsoluteCodeableApiObjectMeta, intfBaseGroupMemberMeta, intfPropertyQualifierMeta, intfAbleToHaveIdMeta, intfAbleToHaveChangeableNameMeta, intfAbleToHaveNameMeta, intfAbleToHaveDescriptionMeta)
    {
        // Runs only after the base constructor has finished its own work, so Items follows every
        // registration made by the base chain.
        Items = RegisterCollectionMeta("Items");
    }
    public CollectionMeta Items { get; }
}
