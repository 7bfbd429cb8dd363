/*
 * Declares the asynchronous store of relations between org units, posts, roles and users. Paired
 * Link and Unlink methods add and remove associations, ReadLink methods test a single association,
 * and ReadAll methods list one side of a relation. Those lists come either as full data models or
 * as Guid lists. The store also holds each user's primary post and attribute values attached to
 * any entity by Guid. Every member takes a CancellationToken.
 */
using DataModels = Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories
{
    public interface IOrgStructureRepository
    {
        /// <summary>
        /// Unit queries take the org unit's Guid as id; the post-scoped variants narrow the users
        /// to one post inside that unit.
        /// </summary>
        Task<List<DataModels.Post>> ReadAllUnitPostsAsync(Guid id, CancellationToken cancellationToken);
        Task<List<DataModels.User>> ReadAllUnitUsersAsync(Guid id, CancellationToken cancellationToken);
        Task<List<DataModels.User>> ReadAllUnitPostUsersAsync(Guid id, Guid postId, CancellationToken cancellationToken);
        /// <summary>
        /// The Ids variants here and below mirror the model-returning method beside them but yield
        /// only Guids.
        /// </summary>
        Task<List<Guid>> ReadAllUnitPostUsersIdsAsync(Guid id, Guid postId, CancellationToken cancellationToken);
        Task LinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken);
        Task UnlinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken);
        Task LinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken);
        Task UnlinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken);
        /// <summary>
        /// Removes every deputy link of one post in a single call, unlike the pairwise unlink
        /// above.
        /// </summary>
        Task UnlinkPostWithAllDeputyPostsAsync(Guid postId, CancellationToken cancellationToken);
        Task LinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken);
        Task UnlinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken);
        /// <summary>
        /// asPrimary sets the primary flag as part of linking; SetUserPrimaryPostAsync changes the
        /// primary post separately.
        /// </summary>
        Task LinkUserWithPostAsync(Guid userId, Guid postId, bool asPrimary, CancellationToken cancellationToken);
        Task UnlinkUserWithPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken);
        Task<bool> ReadLinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken);
        Task<bool> ReadLinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken);
        Task<bool> ReadLinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken);
        Task<bool> ReadLinkUserWithPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken);
        Task<List<DataModels.Role>> ReadAllPostRolesAsync(Guid postId, CancellationToken cancellationToken);
        Task<List<Guid>> ReadAllPostRolesIdsAsync(Guid postId, CancellationToken cancellationToken);
        Task<List<DataModels.Post>> ReadAllPostDeputiesAsync(Guid postId, CancellationToken cancellationToken);
        Task<List<Guid>> ReadAllPostDeputiesIdsAsync(Guid postId, CancellationToken cancellationToken);
        Task<List<DataModels.Post>> ReadAllRolePostsAsync(Guid roleId, CancellationToken cancellationToken);
        Task<List<DataModels.User>> ReadAllRoleUsersAsync(Guid roleId, CancellationToken cancellationToken);
        Task<List<DataModels.Post>> ReadAllUserPostsAsync(Guid userId, CancellationToken cancellationToken);
        Task<List<Guid>> ReadAllUserPostsIdsAsync(Guid userId, CancellationToken cancellationToken);
        /// <summary>
        /// The model form returns a Post, while the id form below returns a nullable Guid, which
        /// leaves room for a user with no primary post.
        /// </summary>
        Task<DataModels.Post> ReadUserPrimaryPostAsync(Guid userId, CancellationToken cancellationToken);
        Task<Guid?> ReadUserPrimaryPostIdAsync(Guid userId, CancellationToken cancellationToken);
        Task<List<DataModels.Role>> ReadAllUserRolesAsync(Guid userId, CancellationToken cancellationToken);
        Task<List<Guid>> ReadAllUserRolesIdsAsync(Guid userId, CancellationToken cancellationToken);
        /// <summary>
        /// Inherited roles are a separate query from the direct roles returned by
        /// ReadAllUserRolesAsync.
        /// </summary>
        Task<List<DataModels.Role>> ReadAllUserInheritedRolesAsync(Guid userId, CancellationToken cancellationToken);
        Task<List<Guid>> ReadAllUserInheritedRolesIdsAsync(Guid userId, CancellationToken cancellationToken);
        /// <summary>
        /// Attribute values are keyed by a bare entity Guid rather than a user or post id, so these
        /// methods serve any entity kind.
        /// </summary>
        Task<List<DataModels.AttributeValue>> ReadAllEntityAttributesValues(Guid entityId, CancellationToken cancellationToken);
        Task SetUserPrimaryPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken);
        Task SetEntityAttributesValues(Guid entityId, List<DataModels.AttributeValue> attributes, CancellationToken cancellationToken);
        /// <summary>
        /// Removes the named attribute's values across all entities of one EntityType. That type
        /// comes from Welletec.Common.Web.DataModels, not from the repository data models.
        /// </summary>
        Task DeleteAllEntitiesAttributeValues(Welletec.Common.Web.DataModels.EntityType entityType, string name, CancellationToken cancellationToken);
    }
}
