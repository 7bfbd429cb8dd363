/*
 * Serves organization posts over HTTP: reading one post with its attribute values and unit path,
 * searching, creating, updating, deleting, moving and copying posts between units, and managing a
 * post's users, attribute values, roles and deputy posts. Every action is a POST. Ids arrive in
 * the route or as a bare plain-text body value. Actions that address an existing post first ask
 * the repository whether it exists and answer with a ProblemDetails 404 if not. Create and update
 * run IDataIntegrityValidator on the post and on its attribute values before any write, so a
 * rejected request stores nothing.
 */
using System.Net.Mime;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.DataModels;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OpenApi.Any;

namespace Welletec.Common.Web.Server;

/// <summary>
/// All routes hang off /api/organization/posts, and route ids must parse as guids. Write actions
/// carry a second Authorize attribute, and ASP.NET Core requires every Authorize attribute to pass,
/// so those callers need both the User and Admin roles.
/// </summary>
[Route("/api/organization/posts")]
[ApiController]
[Authorize(Roles = Role.User)]
[UserSession]
[SwaggerTag("Organization posts")]
internal class PostsController : ControllerBase
{
    /// <summary>
    /// Upper bound on a post name's length. It is used only when a timestamp suffix is appended
    /// after a name clash in MoveUnitTo and CopyUnitTo.
    /// </summary>
    private const int MaxNameLength = 255;

    /// <summary>
    /// Repository facade whose Posts, Units, OrgStructure and Attributes sections are shared by all
    /// actions.
    /// </summary>
    private readonly IRepository _Repository;
    /// <summary>
    /// Validates a post DTO, given the stored post on update or null on create, and validates
    /// attribute values against the attributes applicable to posts.
    /// </summary>
    private readonly IDataIntegrityValidator _DataIntegrityValidator;

    public PostsController(IRepository repository, IDataIntegrityValidator dataIntegrityValidator)
    {
        _Repository = repository;
        _DataIntegrityValidator = dataIntegrityValidator;
    }

    /// <summary>
    /// Reads a post by an id sent as the plain-text body. It then fills the DTO with the post's
    /// stored attribute values and the path of its unit, which takes three repository reads.
    /// </summary>
    [HttpPost("get-by-id")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<PostDto>> GetPost([FromBody] Guid id, CancellationToken cancellationToken)
    {
        var post = await _Repository.Posts.ReadAsync(id, cancellationToken);

        if (post == null)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var postDto = post.ToDto();

        // Only stored values come back here. GetPostAttributes also lists applicable attributes
        // that have no value.
        var commonAttrsValues = await _Repository.OrgStructure.ReadAllEntityAttributesValues(id, cancellationToken);
        postDto.Attributes = commonAttrsValues.ToDtoList();

        var path = await _Repository.Units.ReadPathAsync(postDto.UnitId, cancellationToken);

        postDto.Path = path.ToDtoList();

        return Ok(postDto);
    }

    /// <summary>
    /// Searches posts by text filter, by explicit ids, or both, and returns an empty list rather
    /// than 404 when nothing matches.
    /// </summary>
    [HttpPost("find")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    public async Task<ActionResult<List<PostDto>>> FindPosts([FromBody] FindPostsRequestDto request, CancellationToken cancellationToken)
    {
        // A missing Ids list becomes empty, so the search options never carry null ids.
        request.Ids ??= new();
        if (request.Ids.Count == 0)
        {
            // Without ids the filter is the only criterion and must be at least three characters:
            // "ab" gets 400 and "abc" is searched. When any id is given, the filter is not checked
            // and is passed on as sent, even if null.
            if (string.IsNullOrEmpty(request.Filter) || request.Filter.Length < 3)
            {
                return Problem(detail: Resources.FilterMustContainMoreThanTwoCharacters, statusCode: StatusCodes.Status400BadRequest);
            }
        }

        var filter = new Repositories.DataModels.SearchOptions() { Filter = request.Filter, Ids = request.Ids };

        var posts = await _Repository.Posts.SearchAllAsync(filter, cancellationToken);
        return Ok(posts.ToDtoList());
    }

    /// <summary>
    /// Creates a post under an existing unit with a server-made id and returns that id as plain
    /// text.
    /// </summary>
    [HttpPost("create")]
    [Consumes(MediaTypeNames.Application.Json)]
    [Produces(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = Role.Admin)]
    [ValidateModel]
    [Action(ActionType.AddUnitPost)]
    public async Task<ActionResult<Guid>> AddPost([FromBody] PostDto post, CancellationToken cancellationToken)
    {
        var unitExists = await _Repository.Units.ExistsAsync(post.UnitId, cancellationToken);
        if (!unitExists)
        {
            return Problem(detail: Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        // Any id in the request body is overwritten, so clients cannot choose the id.
        post.Id = Guid.NewGuid();

        // A stored post already holding the freshly made id makes this throw instead of returning
        // a problem response.
        var postExists = await _Repository.Posts.ExistsAsync(post.Id, cancellationToken);
        if (postExists)
        {
            throw new InvalidOperationException(Resources.IdentifierAlreadyExists);
        }

        // Passes null where UpdatePost passes the stored post.
        var validationResult = await _DataIntegrityValidator.ValidateAsync(post, null, cancellationToken);
        if (!validationResult.IsValid)
        {
            return ValidationProblem(validationResult);
        }

        // Attributes are optional. When null, no attribute values are validated or written.
        if (!(post.Attributes is null))
        {
            var attributesValuesValidationMessages = await _DataIntegrityValidator.ValidateAttributesValues(post.Attributes, Repositories.DataModels.ApplicabilityOptions.Post, cancellationToken);
            if (attributesValuesValidationMessages.Count > 0)
            {
                // Every rejected attribute message is joined with commas into a single 400 detail.
                return Problem(detail: string.Format(Resources.Attributes_CannotBeAssignedToPost, string.Join(",", attributesValuesValidationMessages)), statusCode: StatusCodes.Status400BadRequest);
            }
        }

        // The post row is written first, and only then are attribute values written under post.Id.
        await _Repository.Posts.CreateAsync(post.ToEntity(), cancellationToken);

        if (!(post.Attributes is null))
        {
            // Entries with a null or empty Value are dropped. For example, values {A:"x", B:""}
            // write only A.
            await _Repository.OrgStructure.SetEntityAttributesValues(
                post.Id,
                post.Attributes
                    .Where(item => !string.IsNullOrEmpty(item.Value))
                    .Select(item => item.ToEntity(post.Id))
                    .ToList(),
                cancellationToken);
        }

        return Ok(post.Id);
    }

    /// <summary>
    /// Replaces a stored post with the body's fields and returns 204. The stored copy is read
    /// first, both to return 404 on a missing id and to compare old and new settings.
    /// </summary>
    [HttpPost("update")]
    [Consumes(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = Role.Admin)]
    [ValidateModel]
    [Action(ActionType.UpdateUnitPost)]
    public async Task<ActionResult> UpdatePost([FromBody] PostDto post, CancellationToken cancellationToken)
    {
        var currentPost = await _Repository.Posts.ReadAsync(post.Id, cancellationToken);
        if (currentPost is null)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        // The validator receives both the incoming and the stored post, unlike AddPost, which
        // passes null.
        var validationResult = await _DataIntegrityValidator.ValidateAsync(post, currentPost, cancellationToken);
        if (!validationResult.IsValid)
        {
            return ValidationProblem(validationResult);
        }

        if (!(post.Attributes is null))
        {
            var attributesValuesValidationMessages = await _DataIntegrityValidator.ValidateAttributesValues(post.Attributes, Repositories.DataModels.ApplicabilityOptions.Post, cancellationToken);
            if (attributesValuesValidationMessages.Count > 0)
            {
                return Problem(detail: string.Format(Resources.Attributes_CannotBeAssignedToPost, string.Join(",", attributesValuesValidationMessages)), statusCode: StatusCodes.Status400BadRequest);
            }
        }

        await _Repository.Posts.UpdateAsync(post.ToEntity(), cancellationToken);

        if (!(post.Attributes is null))
        {
            // Same empty-value filtering as in AddPost.
            await _Repository.OrgStructure.SetEntityAttributesValues(
                post.Id,
                post.Attributes
                    .Where(item => !string.IsNullOrEmpty(item.Value))
                    .Select(item => item.ToEntity(post.Id))
                    .ToList(),
                cancellationToken);
        }

        // Remove all deputy posts if the post can no longer have them
        if (!post.CanHaveDeputies && currentPost.CanHaveDeputies)
        {
            // Links are removed only when the flag changes from true to false. Turning it on, or
            // leaving it off, touches no deputy links.
            await _Repository.OrgStructure.UnlinkPostWithAllDeputyPostsAsync(post.Id, cancellationToken);
        }

        return NoContent();
    }

    /// <summary>
    /// Deletes by an id sent as the plain-text body after an existence check. This action itself
    /// removes none of the post's user, role, attribute or deputy links.
    /// </summary>
    [HttpPost("delete")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.DeleteUnitPost)]
    public async Task<ActionResult> DeletePost([FromBody] Guid id, CancellationToken cancellationToken)
    {
        var exists = await _Repository.Posts.ExistsAsync(id, cancellationToken);

        if (!exists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        await _Repository.Posts.DeleteAsync(id, cancellationToken);

        return NoContent();
    }

    /// <summary>
    /// Returns the unit that holds the post, with that unit's path. A missing post and a missing
    /// unit both give 404 but with different detail messages.
    /// </summary>
    [HttpPost("{id:guid}/get-unit")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<UnitDto>> GetPostUnit(Guid id, CancellationToken cancellationToken)
    {
        var post = await _Repository.Posts.ReadAsync(id, cancellationToken);
        if (post == null)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        // Uses the entity's OrgUnitId, whereas GetPost reads UnitId from the DTO.
        var unit = await _Repository.Units.ReadAsync(post.OrgUnitId, cancellationToken);
        if (unit == null)
        {
            return Problem(detail: Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var unitDto = unit.ToDto();

        var path = await _Repository.Units.ReadPathAsync(unitDto.Id, cancellationToken);

        unitDto.Path = path.ToDtoList();

        return Ok(unitDto);
    }

    /// <summary>
    /// Moves a post to the unit whose id is the plain-text body by changing OrgUnitId in place, so
    /// the post keeps its id, unlike CopyUnitTo. It returns the saved post.
    /// </summary>
    [HttpPost("{id:guid}/move-to")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.MoveUnitPost)]
    public async Task<ActionResult<PostDto>> MoveUnitTo(Guid id, [FromBody] Guid unitId, CancellationToken cancellationToken)
    {
        var post = await _Repository.Posts.ReadAsync(id, cancellationToken);
        if (post == null)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        // A post with the same name already in the target unit triggers a suffix: a space plus the
        // UTC time as " MM-dd-yyyy HH-mm-ss", which is always 20 characters.
        var nameConflict = await _Repository.Posts.ExistsByNameAndOrgUnitIdAsync(post.Name, unitId, cancellationToken);
        if (nameConflict)
        {
            var nameAddition = $" {DateTime.UtcNow:MM-dd-yyyy HH-mm-ss}";
            // A 30-character name becomes 50 characters. Only names longer than 235 take the
            // trimming branch. There, the slice length works out to MaxNameLength minus the suffix
            // length, 255 − 20 = 235, so a 250-character name keeps its first 235 characters plus
            // the suffix, exactly 255 in total.
            if (post.Name.Length + nameAddition.Length > MaxNameLength)
            {
                post.Name = post.Name[..(nameAddition.Length - ((nameAddition.Length + nameAddition.Length) - MaxNameLength))] + nameAddition;
            }
            else
            {
                post.Name += nameAddition;
            }
        }

        // The unit change exists only in memory until the UpdateAsync at the end.
        post.OrgUnitId = unitId;

        // Moving in a managerial post demotes every post that the target unit's listing marks as
        // managerial, with one update call per demoted post.
        if (post.IsManagerial)
        {
            var otherPosts = await _Repository.OrgStructure.ReadAllUnitPostsAsync(unitId, cancellationToken);
            var managerialPosts = otherPosts.FindAll(item => item.IsManagerial);
            foreach (var managerialPost in managerialPosts)
            {
                managerialPost.IsManagerial = false;
                await _Repository.Posts.UpdateAsync(managerialPost, cancellationToken);
            }
        }

        // The moved post is saved last, after any demotions.
        await _Repository.Posts.UpdateAsync(post, cancellationToken);

        return Ok(post.ToDto());
    }

    /// <summary>
    /// Clones a post into another unit under a new id, then copies its attribute values, role links
    /// and user links from the source. The loaded entity is changed and inserted as a new row, and
    /// no update is issued for the source post.
    /// </summary>
    [HttpPost("{id:guid}/copy-to")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.CopyUnitPost)]
    public async Task<ActionResult<PostDto>> CopyUnitTo(Guid id, [FromBody] Guid unitId, CancellationToken cancellationToken)
    {
        var post = await _Repository.Posts.ReadAsync(id, cancellationToken);
        if (post == null)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        // The source id and unit are captured before the entity is changed, because the later copy
        // steps read the source's links by them.
        var oldId = post.Id;
        var oldUnitId = post.OrgUnitId;

        // copy the post
        var nameConflict = await _Repository.Posts.ExistsByNameAndOrgUnitIdAsync(post.Name, unitId, cancellationToken);
        // Same clash check and 20-character timestamp suffix as in MoveUnitTo, checked against the
        // target unit.
        if (nameConflict)
        {
            var nameAddition = $" {DateTime.UtcNow:MM-dd-yyyy HH-mm-ss}";
            if (post.Name.Length + nameAddition.Length > MaxNameLength)
            {
                // Same cut as in MoveUnitTo: the first 235 characters plus the suffix.
                post.Name = post.Name[..(nameAddition.Length - ((nameAddition.Length + nameAddition.Length) - MaxNameLength))] + nameAddition;
            }
            else
            {
                post.Name += nameAddition;
            }
        }

        post.OrgUnitId = unitId;

        // Clear managerial status from other posts if needed
        if (post.IsManagerial)
        {
            // Runs before the copy is inserted, so the new managerial post is not among the posts
            // read and demoted.
            var otherPosts = await _Repository.OrgStructure.ReadAllUnitPostsAsync(unitId, cancellationToken);
            var managerialPosts = otherPosts.FindAll(item => item.IsManagerial);
            foreach (var managerialPost in managerialPosts)
            {
                managerialPost.IsManagerial = false;
                await _Repository.Posts.UpdateAsync(managerialPost, cancellationToken);
            }
        }

        // A fresh id makes CreateAsync insert a new row rather than touch the source post.
        post.Id = Guid.NewGuid();
        post.OrgUnitId = unitId;
        await _Repository.Posts.CreateAsync(post, cancellationToken);

        // copy the entity attribute values
        var attrsValues = await _Repository.OrgStructure.ReadAllEntityAttributesValues(oldId, cancellationToken);
        // Values read for the source are reassigned to the new owner and written under the new id.
        // Empty values are not filtered here, unlike AddPost.
        foreach (var item in attrsValues)
        {
            item.OwnerId = post.Id;
        }
        await _Repository.OrgStructure.SetEntityAttributesValues(post.Id, attrsValues, cancellationToken);


        // copy the role associations to the post
        var roleIds = await _Repository.OrgStructure.ReadAllPostRolesIdsAsync(oldId, cancellationToken);
        // Each role link is recreated with a separate call.
        foreach (var item in roleIds)
        {
            await _Repository.OrgStructure.LinkPostWithRoleAsync(post.Id, item, cancellationToken);
        }

        // copy the user associations to the post
        var userIds = await _Repository.OrgStructure.ReadAllUnitPostUsersIdsAsync(oldUnitId, oldId, cancellationToken);
        // Users are read by the old unit and old post. Each is linked with the third argument
        // false, whereas AddPostUser passes true when the user has no primary post yet.
        foreach (var item in userIds)
        {
            await _Repository.OrgStructure.LinkUserWithPostAsync(item, post.Id, false, cancellationToken);
        }

        return Ok(post.ToDto());
    }

    /// <summary>
    /// Users are looked up by the post's unit and id together, so the post is read in full rather
    /// than only checked for existence.
    /// </summary>
    [HttpPost("{id:guid}/users/get-all")]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<UserDto>>> GetPostUsers(Guid id, CancellationToken cancellationToken)
    {
        var post = await _Repository.Posts.ReadAsync(id, cancellationToken);
        if (post == null)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var users = await _Repository.OrgStructure.ReadAllUnitPostUsersAsync(post.OrgUnitId, post.Id, cancellationToken);

        return Ok(users.ToDtoList());
    }

    /// <summary>
    /// Links a user, sent as the plain-text body, to the post. An existing link returns 204 without
    /// any write.
    /// </summary>
    [HttpPost("{id:guid}/users/add")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.LinkUserWithPost)]
    public async Task<ActionResult> AddPostUser(Guid id, [FromBody] Guid userId, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var postUserLinkExists = await _Repository.OrgStructure.ReadLinkUserWithPostAsync(userId, id, cancellationToken);
        if (postUserLinkExists)
        {
            // Пользователь уже был привязан к должности
            return NoContent();
        }

        // Determines the third argument below: true only when no primary post id is found for the
        // user.
        var primaryPostId = await _Repository.OrgStructure.ReadUserPrimaryPostIdAsync(userId, cancellationToken);

        await _Repository.OrgStructure.LinkUserWithPostAsync(userId, id, primaryPostId is null, cancellationToken);

        return NoContent();
    }

    /// <summary>
    /// Only the post is checked. The unlink call is made and 204 returned whether or not such a
    /// link existed.
    /// </summary>
    [HttpPost("{id:guid}/users/delete")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.UnlinkUserWithPost)]
    public async Task<ActionResult> DeletePostUser(Guid id, [FromBody] Guid userId, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        await _Repository.OrgStructure.UnlinkUserWithPostAsync(userId, id, cancellationToken);

        return NoContent();
    }

    /// <summary>
    /// Lists every attribute applicable to posts for this post. Attributes without a stored value
    /// appear with an empty string.
    /// </summary>
    [HttpPost("{id:guid}/attributes/get-all")]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<AttributeValueDto>>> GetPostAttributes(Guid id, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var attrs = await _Repository.OrgStructure.ReadAllEntityAttributesValues(id, cancellationToken);
        var attributes = await _Repository.Attributes.ReadAllByApplicabilityAsync(Repositories.DataModels.ApplicabilityOptions.Post, cancellationToken);
        var valuedAttrsNames = attrs.Select(item => item.Name).ToList();
        // Matching is by name. For example, stored {B:"x"} with applicable {A, B, C} gives A:"",
        // B:"x", C:"".
        var empty = attributes
            .Where(item => !valuedAttrsNames.Contains(item.Name))
            .Select(item => new Repositories.DataModels.AttributeValue()
            {
                Name = item.Name,
                OwnerId = id,
                Value = string.Empty
            });

        attrs.AddRange(empty);
        // Sorting by name interleaves stored and blank entries in one ordered list.
        attrs = attrs.OrderBy(item => item.Name).ToList();

        return Ok(attrs.ToDtoList());
    }

    /// <summary>
    /// Validates the whole list before writing. Entries with a null or empty Value are dropped, so
    /// the blank entries that GetPostAttributes adds are never stored back.
    /// </summary>
    [HttpPost("{id:guid}/attributes/update-all")]
    [Consumes(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.SetPostAttributes)]
    public async Task<ActionResult> SetPostAttributes(Guid id, [FromBody] List<AttributeValueDto> attributes, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var attributesValuesValidationMessages = await _DataIntegrityValidator.ValidateAttributesValues(attributes, Repositories.DataModels.ApplicabilityOptions.Post, cancellationToken);
        if (attributesValuesValidationMessages.Count > 0)
        {
            return Problem(detail: string.Format(Resources.Attributes_CannotBeAssignedToPost, string.Join(",", attributesValuesValidationMessages)), statusCode: StatusCodes.Status400BadRequest);
        }

        await _Repository.OrgStructure.SetEntityAttributesValues(
            id,
            attributes
                .Where(item => !string.IsNullOrEmpty(item.Value))
                .Select(item => item.ToEntity(id))
                .ToList(),
            cancellationToken);

        return NoContent();
    }

    /// <summary>
    /// Returns the roles linked to the post after an existence check.
    /// </summary>
    [HttpPost("{id:guid}/roles/get-all")]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<RoleDto>>> GetPostRoles(Guid id, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var userRoles = await _Repository.OrgStructure.ReadAllPostRolesAsync(id, cancellationToken);

        return Ok(userRoles.ToDtoList());
    }

    /// <summary>
    /// Links a role, sent as the plain-text body, to the post. Only the post is checked for
    /// existence.
    /// </summary>
    [HttpPost("{id:guid}/roles/add")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.LinkPostWithRole)]
    public async Task<ActionResult> AddPostRole(Guid id, [FromBody] Guid roleId, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        // An existing link returns 204 without writing again, so repeating the call is harmless.
        var postHasRole = await _Repository.OrgStructure.ReadLinkPostWithRoleAsync(id, roleId, cancellationToken);
        if (postHasRole)
        {
            // Post already have the role
            return NoContent();
        }

        await _Repository.OrgStructure.LinkPostWithRoleAsync(id, roleId, cancellationToken);

        return NoContent();
    }

    /// <summary>
    /// Only the post is checked; the unlink is requested and 204 returned either way.
    /// </summary>
    [HttpPost("{id:guid}/roles/delete")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.UnlinkPostWithRole)]
    public async Task<ActionResult> DeletePostRole(Guid id, [FromBody] Guid roleId, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        await _Repository.OrgStructure.UnlinkPostWithRoleAsync(id, roleId, cancellationToken);

        return NoContent();
    }

    /// <summary>
    /// Returns the post's deputy posts, each with its own unit path. This takes one extra
    /// repository read per deputy on top of the existence check and the deputy list.
    /// </summary>
    [HttpPost("{id:guid}/deputies/get-all")]
    [Produces(MediaTypeNames.Application.Json)]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<PostDto>>> GetPostDeputies(Guid id, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var deputyPosts = await _Repository.OrgStructure.ReadAllPostDeputiesAsync(id, cancellationToken);

        var postsDto = deputyPosts.ToDtoList();
        foreach (var postDto in postsDto)
        {
            var path = await _Repository.Units.ReadPathAsync(postDto.UnitId, cancellationToken);
            postDto.Path = path.ToDtoList();
        }
        return Ok(postsDto);
    }

    /// <summary>
    /// Links a deputy post, sent as the plain-text body, to the post. Both posts must exist, and
    /// either missing one gives the same PostNotFound 404.
    /// </summary>
    [HttpPost("{id:guid}/deputies/add")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.LinkPostWithDeputyPost)]
    public async Task<ActionResult> AddPostDeputy(Guid id, [FromBody] Guid deputyPostId, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        var deputyExists = await _Repository.Posts.ExistsAsync(deputyPostId, cancellationToken);
        if (!deputyExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        // An existing assignment returns 204 without writing again.
        var deputyAssignmentExists = await _Repository.OrgStructure.ReadLinkPostWithDeputyPostAsync(id, deputyPostId, cancellationToken);
        if (deputyAssignmentExists)
        {
            // Deputy post is already assigned to the post
            return NoContent();
        }

        await _Repository.OrgStructure.LinkPostWithDeputyPostAsync(id, deputyPostId, cancellationToken);

        return NoContent();
    }

    /// <summary>
    /// Only the main post is checked; the deputy link is removed on request and 204 returned
    /// whether or not it existed.
    /// </summary>
    [HttpPost("{id:guid}/deputies/delete")]
    [Consumes(MediaTypeNames.Text.Plain)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = Role.Admin)]
    [Action(ActionType.UnlinkPostWithDeputyPost)]
    public async Task<ActionResult> DeleteUnitPostDeputy(Guid id, [FromBody] Guid deputyPostId, CancellationToken cancellationToken)
    {
        var postExists = await _Repository.Posts.ExistsAsync(id, cancellationToken);
        if (!postExists)
        {
            return Problem(detail: Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        }

        await _Repository.OrgStructure.UnlinkPostWithDeputyPostAsync(id, deputyPostId, cancellationToken);

        return NoContent();
    }
}
