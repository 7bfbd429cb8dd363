/*
 * Declares the asynchronous contract for links between organisational units, posts, roles and
 * users, and for attribute values attached to entities. Most read methods come in pairs: one
 * returns full model objects and the other returns only Guid identifiers, so callers that only
 * compare or filter ids can skip loading whole records. The link, unlink and ReadLink methods take
 * the same id pair, so a caller can test for a link before creating or removing it. Every method
 * takes a CancellationToken.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface IOrgStructureRepository
{
    // Read
    Task<List<Post>> ReadAllUnitPostsAsync(Guid id, CancellationToken cancellationToken);
    Task<List<User>> ReadAllUnitUsersAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// The unit id and the post id together narrow the users to one post inside one unit; the next
    /// method takes the same pair but returns bare Guids instead of User objects.
    /// </summary>
    Task<List<User>> ReadAllUnitPostUsersAsync(Guid id, Guid postId, CancellationToken cancellationToken);
    Task<List<Guid>> ReadAllUnitPostUsersIdsAsync(Guid id, Guid postId, CancellationToken cancellationToken);

    // Link/unlink
    Task LinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken);
    Task UnlinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken);

    Task LinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken);
    Task UnlinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken);
    /// <summary>
    /// Takes no deputy id, unlike the single-pair unlink above, so it removes the post's deputy
    /// links in one call.
    /// </summary>
    Task UnlinkPostWithAllDeputyPostsAsync(Guid postId, CancellationToken cancellationToken);

    Task LinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken);
    Task UnlinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken);

    /// <summary>
    /// asPrimary decides whether the new user-post link is also marked as the user's primary post;
    /// SetUserPrimaryPostAsync takes the same user and post pair to set that mark separately.
    /// </summary>
    Task LinkUserWithPostAsync(Guid userId, Guid postId, bool asPrimary, CancellationToken cancellationToken);
    Task UnlinkUserWithPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken);

    Task<bool> ReadLinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken);
    Task<bool> ReadLinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken);
    Task<bool> ReadLinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken);
    Task<bool> ReadLinkUserWithPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken);

    Task<List<Role>> ReadAllPostRolesAsync(Guid postId, CancellationToken cancellationToken);
    Task<List<Guid>> ReadAllPostRolesIdsAsync(Guid postId, CancellationToken cancellationToken);
    Task<List<Post>> ReadAllPostDeputiesAsync(Guid postId, CancellationToken cancellationToken);
    Task<List<Guid>> ReadAllPostDeputiesIdsAsync(Guid postId, CancellationToken cancellationToken);
    Task<List<Post>> ReadAllRolePostsAsync(Guid roleId, CancellationToken cancellationToken);
    Task<List<User>> ReadAllRoleUsersAsync(Guid roleId, CancellationToken cancellationToken);
    Task<List<Post>> ReadAllUserPostsAsync(Guid userId, CancellationToken cancellationToken);
    Task<List<Guid>> ReadAllUserPostsIdsAsync(Guid userId, CancellationToken cancellationToken);
    Task<Post> ReadUserPrimaryPostAsync(Guid userId, CancellationToken cancellationToken);
    /// <summary>
    /// Returns Guid? so the absence of a primary post can be expressed as null instead of an empty
    /// Guid.
    /// </summary>
    Task<Guid?> ReadUserPrimaryPostIdAsync(Guid userId, CancellationToken cancellationToken);
    Task<List<Role>> ReadAllUserRolesAsync(Guid userId, CancellationToken cancellationToken);
    Task<List<Guid>> ReadAllUserRolesIdsAsync(Guid userId, CancellationToken cancellationToken);
    /// <summary>
    /// Sits beside ReadAllUserRolesAsync, which returns the user's directly linked roles; this pair
    /// returns the inherited roles as objects or as ids.
    /// </summary>
    Task<List<Role>> ReadAllUserInheritedRolesAsync(Guid userId, CancellationToken cancellationToken);
    Task<List<Guid>> ReadAllUserInheritedRolesIdsAsync(Guid userId, CancellationToken cancellationToken);

    Task<List<AttributeValue>> ReadAllEntityAttributesValues(Guid entityId, CancellationToken cancellationToken);

    Task SetUserPrimaryPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken);

    /// <summary>
    /// Takes the whole list of attribute values for one entity in one call, whereas
    /// DeleteAllEntitiesAttributeValues below selects by EntityType and attribute name rather than
    /// by a single entity id.
    /// </summary>
    Task SetEntityAttributesValues(Guid entityId, List<AttributeValue> attributes, CancellationToken cancellationToken);

    Task DeleteAllEntitiesAttributeValues(EntityType entityType, string name, CancellationToken cancellationToken);
}
