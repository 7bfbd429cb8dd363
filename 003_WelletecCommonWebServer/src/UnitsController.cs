using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.Swagger;
using Attribute = Welletec.Common.Web.Repositories.DataModels.Attribute;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Common.Web.Server
{
    /// <summary>
    /// Provides API to manage organization units.
    /// </summary>
    [Route("/api/organization/units")]
    [ApiController]
    [Authorize(Roles = "User")]
    [UserSession]
    [SwaggerTag("Organization units")]
    internal class UnitsController : ControllerBase
    {
        // —-------------

        private readonly IRepository _Repository;
        private readonly IDataIntegrityValidator _DataIntegrityValidator;

        // —-------------

        /// <summary>
        /// Initializes a new instance of <see cref="UnitsController"/>.
        /// </summary>
        /// <param name="repository">Data repository that holds subjects.</param>
        /// <param name="dataIntegrityValidator">Data integrity validator.</param>
        public UnitsController(
            IRepository repository,
            IDataIntegrityValidator dataIntegrityValidator)
        {
            _Repository = repository;
            _DataIntegrityValidator = dataIntegrityValidator;
        }

        // —-------------

        /// <summary>
        /// Gets all root organization units.
        /// </summary>
        /// <returns>
        /// List of organization units.
        /// </returns>
        /// <response code="200">Returns organization units.</response>
        [HttpPost("get-roots")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<List<UnitDto>>> GetRootUnits(
            CancellationToken cancellationToken)
        {
            var units = await _Repository.Units.ReadAllChildUnitsAsync(Guid.Empty, cancellationToken);
            return Ok(units.ToDtoList());
        }

        /// <summary>
        /// Gets organization unit.
        /// </summary>
        /// <param name="id">
        /// The identifier of the organization unit to get.
        /// </param>
        /// <returns>Organization unit object.</returns>
        /// <response code="200">Returns the organization unit.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("get-by-id")]
        [Consumes("text/plain")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<UnitDto>> GetUnit(
            [FromBody] Guid id,
            CancellationToken cancellationToken)
        {
            var unit = await _Repository.Units.ReadAsync(id, cancellationToken);
            if (unit == null)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            // Add attributes.
            var unitDto = unit.ToDto();
            var attributeValues = await _Repository.OrgStructure.ReadAllEntityAttributesValues(id, cancellationToken);
            unitDto.Attributes = attributeValues.ToDtoList();

            // Add path (Skip for root units).
            if (unitDto.ParentId.HasValue)
            {
                var path = await _Repository.Units.ReadPathAsync(unitDto.ParentId.Value, cancellationToken);
                unitDto.Path = path.ToDtoList();
            }

            return Ok(unitDto);
        }

        /// <summary>
        /// Finds organization units by multiple criterion.
        /// </summary>
        /// <param name="request">
        /// Request parameters.
        /// </param>
        /// <returns>
        /// List of organization units.
        /// </returns>
        /// <response code="200">Returns organization units.</response>
        /// <response code="400">Bad request.</response>
        [HttpPost("find")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<List<UnitDto>>> FindUnits(
            FindUnitsRequestDto request,
            CancellationToken cancellationToken)
        {
            request.Ids = request.Ids ?? new List<Guid>();
            if (request.Ids.Count == 0)
            {
                if (string.IsNullOrEmpty(request.Filter) || request.Filter.Length < 3)
                {
                    return Problem(
                        Resources.FilterMustContainMoreThanTwoCharacters,
                        statusCode: StatusCodes.Status400BadRequest);
                }
            }

            var searchOptions = new SearchOptions { Filter = request.Filter, Ids = request.Ids };
            var units = await _Repository.Units.SearchAllAsync(searchOptions, cancellationToken);
            return Ok(units.ToDtoList());
        }

        /// <summary>
        /// Adds a new organization unit.
        /// </summary>
        /// <param name="unit">The organization unit to add.</param>
        /// <returns>Organization unit's identifier.</returns>
        /// <response code="200">
        /// Returns the newly created organization unit's identifier.
        /// </response>
        /// <response code="422">
        /// Incoming data is invalid.
        /// </response>
        [HttpPost("create")]
        [Consumes("application/json")]
        [Produces("text/plain")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        [Authorize(Roles = "Admin")]
        [ValidateModel]
        [Action(ActionType.AddUnit)]
        public async Task<ActionResult<Guid>> AddUnit(
            [FromBody] UnitDto unit,
            CancellationToken cancellationToken)
        {
            unit.Id = Guid.NewGuid();
            if (await _Repository.Units.ExistsAsync(unit.Id, cancellationToken))
            {
                throw new InvalidOperationException(Resources.IdentifierAlreadyExists);
            }

            var modelState = await _DataIntegrityValidator.ValidateAsync(unit, null, cancellationToken);
            if (!modelState.IsValid)
            {
                return ValidationProblem(modelState);
            }

            if (unit.Attributes != null)
            {
                // Check if all attribute values are applicable for post attribute type.
                var not = await _DataIntegrityValidator.ValidateAttributesValues(
                    unit.Attributes,
                    AttributeApplicability.Unit,
                    cancellationToken);
                if (not.Count > 0)
                {
                    return Problem(
                        string.Format(
                            Resources.Attributes_CannotBeAssignedToUnit,
                            string.Join(",", not)),
                        statusCode: StatusCodes.Status400BadRequest);
                }
            }

            await _Repository.Units.CreateAsync(unit.ToEntity(), cancellationToken);

            if (unit.Attributes != null)
            {
                var attrs = unit.Attributes
                    .Where((item) => !string.IsNullOrEmpty(item.Value))
                    .Select((item) => item.ToEntity(unit.Id))
                    .ToList();
                await _Repository.OrgStructure.SetEntityAttributesValues(unit.Id, attrs, cancellationToken);
            }

            return Ok(unit.Id);
        }

        /// <summary>
        /// Updates existing organization unit.
        /// </summary>
        /// <param name="unit">The organization unit model to update.</param>
        /// <response code="204">Organization unit has been updated.</response>
        /// <response code="404">Organization unit not found.</response>
        /// <response code="422">
        /// Incoming data is invalid.
        /// </response>
        [HttpPost("update")]
        [Consumes("application/json")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        [Authorize(Roles = "Admin")]
        [ValidateModel]
        [Action(ActionType.UpdateUnit)]
        public async Task<ActionResult> UpdateUnit(
            [FromBody] UnitDto unit,
            CancellationToken cancellationToken)
        {
            var entity = await _Repository.Units.ReadAsync(unit.Id, cancellationToken);
            if (entity == null)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            var modelState = await _DataIntegrityValidator.ValidateAsync(unit, entity, cancellationToken);
            if (!modelState.IsValid)
            {
                return ValidationProblem(modelState);
            }

            if (unit.Attributes != null)
            {
                // Check if all attribute values are applicable for post attribute type.
                var not = await _DataIntegrityValidator.ValidateAttributesValues(
                    unit.Attributes,
                    AttributeApplicability.Unit,
                    cancellationToken);
                if (not.Count > 0)
                {
                    return Problem(
                        string.Format(
                            Resources.Attributes_CannotBeAssignedToUnit,
                            string.Join(",", not)),
                        statusCode: StatusCodes.Status400BadRequest);
                }
            }

            await _Repository.Units.UpdateAsync(unit.ToEntity(), cancellationToken);

            if (unit.Attributes != null)
            {
                var attrs = unit.Attributes
                    .Where((item) => !string.IsNullOrEmpty(item.Value))
                    .Select((item) => item.ToEntity(unit.Id))
                    .ToList();
                await _Repository.OrgStructure.SetEntityAttributesValues(unit.Id, attrs, cancellationToken);
            }

            return NoContent();
        }

        /// <summary>
        /// Deletes organization unit with specified identifier.
        /// </summary>
        /// <param name="id">The identifier of the organization unit to delete.</param>
        /// <response code="204">Organization unit has been deleted.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("delete")]
        [Consumes("text/plain")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [Authorize(Roles = "Admin")]
        [Action(ActionType.DeleteUnit)]
        public async Task<ActionResult> DeleteUnit(
            [FromBody] Guid id,
            CancellationToken cancellationToken)
        {
            await _Repository.Units.DeleteAsync(id, cancellationToken);
            return NoContent();
        }

        /// <summary>
        /// Gets all child organization units for specified unit.
        /// </summary>
        /// <param name="id">The identifier of the unit to get children for.</param>
        /// <returns>
        /// List of organization units.
        /// </returns>
        /// <response code="200">Returns organization units.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/get-children")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<UnitDto>>> GetUnitChildUnits(
            Guid id,
            CancellationToken cancellationToken)
        {
            var exists = await _Repository.Units.ExistsAsync(id, cancellationToken);
            if (!exists)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            var units = await _Repository.Units.ReadAllChildUnitsAsync(id, cancellationToken);
            return Ok(units.ToDtoList());
        }

        /// <summary>
        /// Gets parent organization unit.
        /// </summary>
        /// <param name="id">The identifier of the unit to get parent for.</param>
        /// <returns>Organization unit's model.</returns>
        /// <response code="200">Returns organization unit.</response>
        /// <response code="204">Organization units hierarchy root is reached.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/get-parent")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<UnitDto>> GetUnitParentUnit(
            Guid id,
            CancellationToken cancellationToken)
        {
            var exists = await _Repository.Units.ExistsAsync(id, cancellationToken);
            if (!exists)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            var unit = await _Repository.Units.ReadParentUnitAsync(id, cancellationToken);
            if (unit == null)
            {
                return NoContent();
            }
            return Ok(unit.ToDto());
        }

        /// <summary>
        /// Moves organization unit to the specified parent unit.
        /// </summary>
        /// <param name="id">The identifier of the unit to move.</param>
        /// <param name="parentId">The identifier of the unit to move to.</param>
        /// <returns>Updated organization unit model.</returns>
        /// <response code="200">Returns organization unit.</response>
        /// <response code="204">Organization units hierarchy root is reached.</response>
        /// <response code="400">Bad request.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/move-to")]
        [Consumes("text/plain")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [Authorize(Roles = "Admin")]
        [Action(ActionType.MoveUnit)]
        public async Task<ActionResult<UnitDto>> MoveUnitTo(
            Guid id,
            [FromBody] Guid? parentId,
            CancellationToken cancellationToken)
        {
            var unit = await _Repository.Units.ReadAsync(id, cancellationToken);
            if (unit == null)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            if (parentId == null)
            {
                parentId = Guid.Empty;
            }

            if (unit.Id == parentId)
            {
                return Problem(
                    Resources.MovingOrganizationUnitIntoItselfIsNotAllowed,
                    statusCode: StatusCodes.Status400BadRequest);
            }

            var path = await _Repository.Units.ReadPathAsync(parentId.Value, cancellationToken);
            if (path.Find((item) => item.Id == id) != null)
            {
                return Problem(
                    Resources.MovingOrganizationUnitIntoItselfIsNotAllowed,
                    statusCode: StatusCodes.Status400BadRequest);
            }

            var exists = await _Repository.Units.ExistsByNameAndParentIdAsync(unit.Name, parentId.Value, cancellationToken);
            if (exists)
            {
                // Insert date & time to make unit name unique.
                var addon = " " + DateTime.UtcNow.ToString("MM-dd-yyyy HH-mm-ss");
                if (unit.Name.Length + addon.Length > 255)
                {
                    unit.Name = unit.Name.Substring(
                        0,
                        (addon.Length) - (addon.Length + addon.Length - 255)) + addon;
                }
                else
                {
                    unit.Name += addon;
                }
            }

            unit.ParentId = parentId;
            await _Repository.Units.UpdateAsync(unit, cancellationToken);

            return Ok(unit.ToDto());
        }

        /// <summary>
        /// Copy organization unit to the specified parent unit.
        /// </summary>
        /// <param name="id">The identifier of the unit to copy.</param>
        /// <param name="parentId">The identifier of the unit to move to.</param>
        /// <returns>Updated organization unit model.</returns>
        /// <response code="200">Returns organization unit.</response>
        /// <response code="204">Organization units hierarchy root is reached.</response>
        /// <response code="400">Bad request.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/copy-to")]
        [Consumes("text/plain")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [Authorize(Roles = "Admin")]
        [Action(ActionType.CopyUnit)]
        public async Task<ActionResult<UnitDto>> CopyUnitTo(
            Guid id,
            [FromBody] Guid? parentId,
            CancellationToken cancellationToken)
        {
            var unit = await _Repository.Units.ReadAsync(id, cancellationToken);
            if (unit == null)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            if (parentId == null)
            {
                parentId = Guid.Empty;
            }
            var exists = await _Repository.Units.ExistsByNameAndParentIdAsync(unit.Name, parentId.Value, cancellationToken);
            if (exists)
            {
                // Insert date & time to make unit name unique.
                var addon = " " + DateTime.UtcNow.ToString("MM-dd-yyyy HH-mm-ss");
                if (unit.Name.Length + addon.Length > 255)
                {
                    unit.Name = unit.Name.Substring(
                        0,
                        (addon.Length) - (addon.Length + addon.Length - 255)) + addon;
                }
                else
                {
                    unit.Name += addon;
                }
            }

            unit.ParentId = parentId;

            var copiedIds = new HashSet<Guid>();
            await CopyUnitDirectlyToAsync(unit);

            return Ok(unit.ToDto());

            async Task CopyUnitDirectlyToAsync(Unit fromUnit)
            {
                var oldId = fromUnit.Id;
                fromUnit.Id = Guid.NewGuid();
                copiedIds.Add(fromUnit.Id);
                await _Repository.Units.CreateAsync(fromUnit, cancellationToken);

                var attrs = await _Repository.OrgStructure.ReadAllEntityAttributesValues(oldId, cancellationToken);
                foreach (var attr in attrs)
                {
                    attr.OwnerId = fromUnit.Id;
                }
                await _Repository.OrgStructure.SetEntityAttributesValues(fromUnit.Id, attrs, cancellationToken);

                var units = await _Repository.Units.ReadAllChildUnitsAsync(oldId, cancellationToken);
                foreach (var unit in units)
                {
                    if (copiedIds.Contains(unit.Id)) //prevent copying the copies made here (copying to self or into a subunit)
                    {
                        continue;
                    }

                    unit.ParentId = fromUnit.Id;
                    await CopyUnitDirectlyToAsync(unit);
                }

                // Copy posts into unit's new owner.
                var posts = await _Repository.OrgStructure.ReadAllUnitPostsAsync(oldId, cancellationToken);
                var postsIdsMap = new Dictionary<Guid, Guid>(); // key - new id, value - old id
                foreach (var post in posts)
                {
                    var newId = Guid.NewGuid();
                    postsIdsMap.Add(newId, post.Id);
                    post.Id = newId;
                    post.OrgUnitId = fromUnit.Id;
                    await _Repository.Posts.CreateAsync(post, cancellationToken);

                    // copying post's attributes
                    attrs = await _Repository.OrgStructure.ReadAllEntityAttributesValues(postsIdsMap[newId], cancellationToken);
                    foreach (var attr in attrs)
                    {
                        attr.OwnerId = newId;
                    }

                    await _Repository.OrgStructure.SetEntityAttributesValues(newId, attrs, cancellationToken);
                }

                // Copy post's relation to its deputies, roles and users.
                foreach (var newId in posts.Select(item => item.Id))
                {
                    /* if post's deputy is copied, the new post is linked to the copied deputy post,
                     * otherwise it is linked to the original deputy post.
                     */
                    var deputyIds = await _Repository.OrgStructure.ReadAllPostDeputiesIdsAsync(postsIdsMap[newId], cancellationToken);
                    foreach (var deputyId in deputyIds)
                    {
                        var newDeputyId = deputyId;
                        if (postsIdsMap.Values.Contains(newDeputyId))
                        {
                            newDeputyId = postsIdsMap.First(item => item.Value == newDeputyId).Key;
                        }

                        await _Repository.OrgStructure.LinkPostWithDeputyPostAsync(newId, newDeputyId, cancellationToken);
                    }

                    var roleIds = await _Repository.OrgStructure.ReadAllPostRolesIdsAsync(postsIdsMap[newId], cancellationToken);
                    foreach (var roleId in roleIds)
                    {
                        await _Repository.OrgStructure.LinkPostWithRoleAsync(newId, roleId, cancellationToken);
                    }

                    var userIds = await _Repository.OrgStructure.ReadAllUnitPostUsersIdsAsync(oldId, postsIdsMap[newId], cancellationToken);
                    foreach (var userId in userIds)
                    {
                        await _Repository.OrgStructure.LinkUserWithPostAsync(userId, newId, false, cancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Gets all parent organization units.
        /// </summary>
        /// <param name="id">The identifier of the unit to get parent for.</param>
        /// <returns>
        /// List of organization units.
        /// </returns>
        /// <response code="200">Returns organization units.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/get-path")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<UnitDto>>> GetUnitPath(
            Guid id,
            CancellationToken cancellationToken)
        {
            var exists = await _Repository.Units.ExistsAsync(id, cancellationToken);
            if (!exists)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            var units = await _Repository.Units.ReadAllParentUnitsAsync(id, cancellationToken);
            return Ok(units.ToDtoList());
        }

        /// <summary>
        /// Gets all positions of organization unit.
        /// </summary>
        /// <param name="id">The identifier of the unit to get positions for.</param>
        /// <returns>
        /// List of organization units' positions.
        /// </returns>
        /// <response code="200">Returns positions.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/posts/get-all")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<PostDto>>> GetUnitPosts(
            Guid id,
            CancellationToken cancellationToken)
        {
            var exists = await _Repository.Units.ExistsAsync(id, cancellationToken);
            if (!exists)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            var posts = await _Repository.OrgStructure.ReadAllUnitPostsAsync(id, cancellationToken);
            var postsDto = posts.ToDtoList();
            return Ok(postsDto);
        }

        /// <summary>
        /// Gets all positions of organization unit with linked users.
        /// </summary>
        /// <param name="id">The identifier of the unit to get positions for.</param>
        /// <returns>
        /// List of organization units' positions.
        /// </returns>
        /// <response code="200">Returns positions.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/posts/get-all-with-users")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<PostDto>>> GetUnitPostsWithUsers(
            Guid id,
            CancellationToken cancellationToken)
        {
            var exists = await _Repository.Units.ExistsAsync(id, cancellationToken);
            if (!exists)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            var posts = await _Repository.OrgStructure.ReadAllUnitPostsAsync(id, cancellationToken);
            var postsDto = posts.ToDtoList();
            foreach (var postDto in postsDto)
            {
                var postUsers = await _Repository.OrgStructure.ReadAllUnitPostUsersAsync(postDto.UnitId, postDto.Id, cancellationToken);
                postDto.Users = postUsers.ToDtoList();
            }

            return Ok(postsDto);
        }

        /// <summary>
        /// Gets all users of organization unit's positions.
        /// </summary>
        /// <param name="id">The identifier of the unit to get users for.</param>
        /// <returns>
        /// List of organization unit's users.
        /// </returns>
        /// <response code="200">Returns users.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/users/get-all")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<UserDto>>> GetUnitUsers(
            Guid id,
            CancellationToken cancellationToken)
        {
            var exists = await _Repository.Units.ExistsAsync(id, cancellationToken);
            if (!exists)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            var users = await _Repository.OrgStructure.ReadAllUnitUsersAsync(id, cancellationToken);
            return Ok(users.ToDtoList());
        }

        /// <summary>
        /// Gets all organization unit's attributes and their values.
        /// </summary>
        /// <param name="id">The identifier of the unit to get attributes for.</param>
        /// <returns>List of organization unit's attributes and values.</returns>
        /// <response code="200">Returns attributes.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/attributes/get-all")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<AttributeValueDto>>> GetUnitAttributes(
            Guid id,
            CancellationToken cancellationToken)
        {
            var exists = await _Repository.Units.ExistsAsync(id, cancellationToken);
            if (!exists)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            var attrs = await _Repository.OrgStructure.ReadAllEntityAttributesValues(id, cancellationToken);

            // Add all possible attributes that are missing in the attribute's values list and give them empty values.
            var attrNames = await _Repository.Attributes.ReadAllByApplicabilityAsync(
                AttributeApplicability.Unit,
                cancellationToken);
            var valuedAttrsNames = attrs.Select((item) => item.Name).ToList();
            var missedAttrs = attrNames
                .Where((item) => !valuedAttrsNames.Contains(item.Name))
                .Select((item) => new AttributeValue
                {
                    Name = item.Name,
                    OwnerId = id,
                    Value = string.Empty
                });
            attrs.AddRange(missedAttrs);
            attrs = attrs.OrderBy((item) => item.Name).ToList();

            return Ok(attrs.ToDtoList());
        }

        /// <summary>
        /// Sets attributes for organization unit.
        /// </summary>
        /// <param name="id">The identifier of the unit to set attributes for.</param>
        /// <param name="attributes">Attributes to set.</param>
        /// <response code="204">Attributes have been set.</response>
        /// <response code="400">Bad request.</response>
        /// <response code="404">Organization unit not found.</response>
        [HttpPost("{id:guid}/attributes/update-all")]
        [Consumes("application/json")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [Authorize(Roles = "Admin")]
        [Action(ActionType.SetUnitAttributes)]
        public async Task<ActionResult> SetUnitAttributes(
            Guid id,
            [FromBody] List<AttributeValueDto> attributes,
            CancellationToken cancellationToken)
        {
            var exists = await _Repository.Units.ExistsAsync(id, cancellationToken);
            if (!exists)
            {
                return Problem(Resources.OrganizationUnitNotFound, statusCode: StatusCodes.Status404NotFound);
            }

            // Check if all attribute values are applicable for post attribute type.
            var not = await _DataIntegrityValidator.ValidateAttributesValues(
                attributes,
                AttributeApplicability.Unit,
                cancellationToken);
            if (not.Count > 0)
            {
                return Problem(
                    string.Format(
                        Resources.Attributes_CannotBeAssignedToUnit,
                        string.Join(",", not)),
                    statusCode: StatusCodes.Status400BadRequest);
            }

            var attrs = attributes
                .Where((item) => !string.IsNullOrEmpty(item.Value))
                .Select((item) => item.ToEntity(id))
                .ToList();
            await _Repository.OrgStructure.SetEntityAttributesValues(id, attrs, cancellationToken);

            return NoContent();
        }
    }
}
