/*
 * Answers org-structure queries from a single user and that user's roles, both held by the
 * injected Repository; every other query returns an empty list, false or null. Only the
 * role-to-user and user-to-role lookups read _Repository: a role id found in UserRoles yields that
 * one user, and that user's id yields its roles or role ids. Returned users and roles are copies
 * made with `with`, so callers that change them do not alter what _Repository holds.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;
using Welletec.Common.Web.Server.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Server.Repositories.Stub;

internal partial class OrgStructureRepository : IOrgStructureRepository
{
    private readonly Repository _Repository;

    public OrgStructureRepository(Repository repository)
    {
        // Null is rejected here, so later methods read _Repository without a null check.
        _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public Task<List<Post>> ReadAllUnitPostsAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Post>());
    }

    public Task<List<User>> ReadAllUnitUsersAsync(Guid id, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<User>());
    }

    public Task<List<User>> ReadAllUnitPostUsersAsync(Guid id, Guid postId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<User>());
    }

    public Task<List<Guid>> ReadAllUnitPostUsersIdsAsync(Guid id, Guid postId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Guid>());
    }

    public Task<bool> ReadLinkPostWithRoleAsync(Guid postId, Guid roleId, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }

    public Task<bool> ReadLinkPostWithDeputyPostAsync(Guid postId, Guid deputyPostId, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }

    /// <summary>
    /// Returns false for every pair, even when userId is _Repository.User.Id and roleId is among
    /// UserRoles; only the list queries below consult those roles.
    /// </summary>
    public Task<bool> ReadLinkUserWithRoleAsync(Guid userId, Guid roleId, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }

    public Task<bool> ReadLinkUserWithPostAsync(Guid userId, Guid postId, CancellationToken cancellationToken)
    {
        return Task.FromResult(false);
    }

    public Task<List<Role>> ReadAllPostRolesAsync(Guid postId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Role>());
    }

    public Task<List<Guid>> ReadAllPostRolesIdsAsync(Guid postId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Guid>());
    }

    public Task<List<Post>> ReadAllPostDeputiesAsync(Guid postId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Post>());
    }

    public Task<List<Guid>> ReadAllPostDeputiesIdsAsync(Guid postId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Guid>());
    }

    public Task<List<Post>> ReadAllRolePostsAsync(Guid roleId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Post>());
    }

    public Task<List<User>> ReadAllRoleUsersAsync(Guid roleId, CancellationToken cancellationToken)
    {
        // Any role in UserRoles with a matching Id makes the single stored user the whole answer;
        // if UserRoles holds roles A and B, asking for B gives a one-item list with a copy of
        // User, and asking for C gives an empty list.
        if (_Repository.UserRoles.Any(item => item.Id == roleId))
        {
            return Task.FromResult(new List<User>() { _Repository.User with { } });
        }
        return Task.FromResult(new List<User>());
    }

    public Task<List<Post>> ReadAllUserPostsAsync(Guid userId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Post>());
    }

    public Task<List<Guid>> ReadAllUserPostsIdsAsync(Guid userId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Guid>());
    }

    /// <summary>
    /// No primary post exists for any user, the stored one included.
    /// </summary>
    public Task<Post?> ReadUserPrimaryPostAsync(Guid userId, CancellationToken cancellationToken)
    {
        return Task.FromResult<Post?>(null);
    }

    public Task<Guid?> ReadUserPrimaryPostIdAsync(Guid userId, CancellationToken cancellationToken)
    {
        return Task.FromResult<Guid?>(null);
    }

    public Task<List<Role>> ReadAllUserRolesAsync(Guid userId, CancellationToken cancellationToken)
    {
        // Only the stored user's id has roles; each role is copied, and any other id gets an empty
        // list.
        if (_Repository.User.Id == userId)
        {
            return Task.FromResult(_Repository.UserRoles.Select(item => item with { }).ToList());
        }
        return Task.FromResult(new List<Role>());
    }

    public Task<List<Guid>> ReadAllUserRolesIdsAsync(Guid userId, CancellationToken cancellationToken)
    {
        if (_Repository.User.Id == userId)
        {
            // Ids come in UserRoles order and need no copying, since Guid is a value type.
            return Task.FromResult(_Repository.UserRoles.Select(item => item.Id).ToList());
        }
        return Task.FromResult(new List<Guid>());
    }

    /// <summary>
    /// Inherited roles are always empty, even for the stored user, whose roles appear only in
    /// ReadAllUserRolesAsync.
    /// </summary>
    public Task<List<Role>> ReadAllUserInheritedRolesAsync(Guid userId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Role>());
    }

    public Task<List<Guid>> ReadAllUserInheritedRolesIdsAsync(Guid userId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<Guid>());
    }

    public Task<List<AttributeValue>> ReadAllEntityAttributesValues(Guid entityId, CancellationToken cancellationToken)
    {
        return Task.FromResult(new List<AttributeValue>());
    }
}
