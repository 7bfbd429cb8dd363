/*
 * Serves POST endpoints that read, create, update and delete organization attributes, with storage
 * handled by an injected repository and integrity checks by an injected validator. Every route
 * requires the user role, and create, update and delete also require the admin role. On update,
 * the stored applicability flags are compared with the new ones. For each entity kind that lost
 * its flag, that attribute's values are deleted from all entities of that kind. Attribute names
 * arrive as plain-text bodies and whole attributes as JSON.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using AttributeDto = Welletec.Common.Web.DataModels.AttributeDto;

namespace Welletec.Common.Web.Server
{
    [Route("/api/organization/attributes")]
    [ApiController]
    [Authorize(Roles = AuthorizationHelper.User)]
    [UserSession]
    [SwaggerTag("Organization attributes")]
    internal class AttributesController : ControllerBase
    {
        /// <summary>
        /// Gives access to both the attribute store and the org-structure store, which the update
        /// endpoint uses together.
        /// </summary>
        private readonly IRepository _Repository;

        private readonly IDataIntegrityValidator _DataIntegrityValidator;

        public AttributesController(IRepository repository,
            IDataIntegrityValidator dataIntegrityValidator)
        {
            _Repository = repository;
            _DataIntegrityValidator = dataIntegrityValidator;
        }

        [HttpPost("get-all")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<List<AttributeDto>>> GetAll(CancellationToken cancellationToken)
        {
            // Returns every stored attribute, with no filtering or paging applied here.
            var entityList = await _Repository.Attributes.ReadAllAsync(cancellationToken);

            return entityList.ToDtoList();
        }

        [HttpPost("get-by-name")]
        [Consumes("text/plain")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<AttributeDto>> GetAttribute([FromBody] string name, CancellationToken cancellationToken)
        {
            var attr = await _Repository.Attributes.ReadAsync(name, cancellationToken);
            // A null result means no attribute has this name, and it is answered with a 404
            // problem response.
            if (attr == null)
            {
                return Problem(statusCode: StatusCodes.Status404NotFound, detail: Resources.AttributeNotFound);
            }

            return Ok(attr.ToDto());
        }

        [HttpPost("create")]
        [Consumes("application/json")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        [Authorize(Roles = AuthorizationHelper.Admin)]
        [ValidateModel]
        [Action(ActionType.AddAttribute)]
        public async Task<ActionResult> AddAttribute([FromBody] AttributeDto attr, CancellationToken cancellationToken)
        {
            // Integrity checks run before anything is written, so a failed result returns a
            // validation problem and leaves the store unchanged.
            var validationResult = await _DataIntegrityValidator.ValidateAsync(attr, cancellationToken);
            if (!validationResult.IsValid)
            {
                return ValidationProblem(validationResult);
            }

            await _Repository.Attributes.CreateAsync(attr.ToEntity(), cancellationToken);

            return NoContent();
        }

        [HttpPost("update")]
        [Consumes("application/json")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        [Authorize(Roles = AuthorizationHelper.Admin)]
        [ValidateModel]
        [Action(ActionType.UpdateAttribute)]
        public async Task<ActionResult> UpdateAttribute([FromBody] AttributeDto attr, CancellationToken cancellationToken)
        {
            // The name identifies the attribute, so an unknown name yields 404 and nothing is
            // written.
            var exists = await _Repository.Attributes.ExistsAsync(attr.Name, cancellationToken);
            if (!exists)
            {
                return Problem(statusCode: StatusCodes.Status404NotFound, detail: Resources.AttributeNotFound);
            }

            // The old flags must be read before the update overwrites them. A missing value
            // becomes 0, which makes the cleared set below empty.
            var oldApplicability = (await _Repository.Attributes.ReadApplicabilityAsync(attr.Name, cancellationToken)).GetValueOrDefault();

            await _Repository.Attributes.UpdateAsync(attr.ToEntity(), cancellationToken);

            // Keeps only the bits set before and unset now, which is the same as old & ~new. For
            // example, old 0b0110 and new 0b0011 give XOR 0b0101, and ANDing with old leaves
            // 0b0100. Newly added bits never appear in the result.
            var clearedApplicability = (oldApplicability ^ attr.Applicability) & oldApplicability;
            
            // Each EntityType value is tested as its own mask, and the four checks are
            // independent, so one update can clean up several kinds.
            if ((clearedApplicability & (int)EntityType.Unit) == (int)EntityType.Unit)
            {
                await _Repository.OrgStructure.DeleteAllEntitiesAttributeValues(EntityType.Unit, attr.Name, cancellationToken);
            }

            if ((clearedApplicability & (int)EntityType.Post) == (int)EntityType.Post)
            {
                await _Repository.OrgStructure.DeleteAllEntitiesAttributeValues(EntityType.Post, attr.Name, cancellationToken);
            }

            if ((clearedApplicability & (int)EntityType.User) == (int)EntityType.User)
            {
                await _Repository.OrgStructure.DeleteAllEntitiesAttributeValues(EntityType.User, attr.Name, cancellationToken);
            }

            if ((clearedApplicability & (int)EntityType.Role) == (int)EntityType.Role)
            {
                await _Repository.OrgStructure.DeleteAllEntitiesAttributeValues(EntityType.Role, attr.Name, cancellationToken);
            }
            
            return NoContent();
        }

        [HttpPost("delete")]
        [Consumes("text/plain")]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [Authorize(Roles = AuthorizationHelper.Admin)]
        [Action(ActionType.DeleteAttribute)]
        public async Task<ActionResult> DeleteAttribute([FromBody] string name, CancellationToken cancellationToken)
        {
            // No existence check comes first, and unlike update this endpoint declares no 404
            // response.
            await _Repository.Attributes.DeleteAsync(name, cancellationToken);

            return NoContent();
        }
    }
}
