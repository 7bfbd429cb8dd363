/*
 * Describes an API object type. The constructor registers one collection, two attributes and two
 * operations with the base ApiObjectMeta and keeps each returned descriptor in a get-only property
 * for callers.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;
public class ReferenceSecurityMeta : ApiObjectMeta
{
    public ReferenceSecurityMeta(ObjectType objectType) : base(objectType)
    {
        Rights = RegisterCollectionMeta("Rights");
        Reference = RegisterAttributeMeta("Reference", MemberTypes.Role);
        // Registered as a DerivedAttribute, unlike Reference just above, which is registered with
        // MemberTypes.Role.
        CurrentUserCanEditReferenceStructure = RegisterAttributeMeta("CurrentUserCanEditReferenceStructure", MemberTypes.DerivedAttribute);
        AddRightAsyncBySubject = RegisterOperationMeta("AddRightAsyncBySubject", OperationOptions.None);
        RemoveRightAsyncBySubject = RegisterOperationMeta("RemoveRightAsyncBySubject", OperationOptions.None);
    }
    public CollectionMeta Rights { get; }
    public AttributeMeta Reference { get; }
    public AttributeMeta CurrentUserCanEditReferenceStructure { get; }
    public OperationMeta AddRightAsyncBySubject { get; }
    public OperationMeta RemoveRightAsyncBySubject { get; }
}
