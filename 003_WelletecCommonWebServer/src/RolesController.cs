/*
 * Exposes organization roles through POST endpoints under /api/organization/roles, converting
 * repository entities to DTOs on the way out and back to entities on the way in. Every endpoint
 * requires the user role, and create, update, delete and the attribute write also require the
 * administrators role. Writes run in a fixed order: existence or system-role checks, integrity
 * validation, an applicability check on attribute values, the role write, and only then the
 * attribute values write. Attribute values are stored apart from the role itself through the
 * org-structure repository, so endpoints that return them combine separate repository calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Attribute = Welletec.Common.Web.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Server
{
    /// <summary>
    /// REST API контроллер организационных ролей.
    /// </summary>
    [Route("/api/organization/roles")]
    [ApiController]
    [Authorize(Roles = SystemElements.UserRoleName)]
    [UserSession]
    [SwaggerTag("Organization roles")]
    internal class RolesController : ControllerBase
    {
        /// <summary>
        /// Single entry point for all data access here: roles, org structure, attributes and units
        /// are reached through its properties.
        /// </summary>
        private readonly IRepository _Repository;
        /// <summary>
        /// Supplies both checks that gate every write: role validation against its stored state,
        /// and the list of attribute names that do not apply to org roles.
        /// </summary>
        private readonly IDataIntegrityValidator _DataIntegrityValidator;

        /// <summary>
        /// Конструктор контроллера организационных ролей.
        /// </summary>
        /// <param name="repository">Репозиторий.</param>
        /// <param name="dataIntegrityValidator">Валидатор данных.</param>
        public RolesController(IRepository repository, IDataIntegrityValidator dataIntegrityValidator)
        {
            _Repository = repository;
            _DataIntegrityValidator = dataIntegrityValidator;
        }

        /// <summary>
        /// Возвращает все организационные роли.
        /// </summary>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Организационные роли.</returns>
        [HttpPost("get-all")]
        [Produces(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<List<RoleDto>>> GetAll(CancellationToken cancellationToken)
        {
            // Returns roles without attribute values, unlike GetRole, which adds them with a
            // second query.
            List<Role> roles = await _Repository.Roles.ReadAllAsync(cancellationToken);

            // The list converts implicitly to ActionResult, so the response is 200 with the DTO
            // list.
            return roles.ToDtoList();
        }

        /// <summary>
        /// Поиск организационных ролей по фильтру или списку внутренних идентификаторов.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Организационные роли удовлетворяющие условиям поиска.</returns>
        [HttpPost("find")]
        [Consumes(System.Net.Mime.MediaTypeNames.Application.Json)]
        [Produces(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<List<RoleDto>>> FindRoles(FindRolesRequestDto request, CancellationToken cancellationToken)
        {
            // A null id list becomes empty, so the count check below and the search options never
            // see null.
            request.Ids ??= [];

            // The filter length rule applies only when no ids are given; a request with ids may
            // carry any filter, or none.
            if (request.Ids.Count == 0)
            {
                // Example: no ids and Filter "ab" gives 400, while Filter "abc" goes on to the
                // search.
                if (string.IsNullOrEmpty(request.Filter) || request.Filter.Length < 3)
                {
                    return Problem(Resources.FilterMustContainMoreThanTwoCharacters, statusCode: Constants.StatusCodes.BadRequest);
                }
            }

            // Filter and ids are both passed as they stand; SearchAllAsync decides how they
            // combine.
            SearchOptions searchOptions = new()
            {
                Filter = request.Filter,
                Ids = request.Ids
            };
            List<Role> roles = await _Repository.Roles.SearchAllAsync(searchOptions, cancellationToken);

            return Ok(roles.ToDtoList());
        }

        /// <summary>
        /// Получить организационную роль по внутреннему идентификатору.
        /// </summary>
        /// <param name="id">Внутренний идентификатор.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Организационная роль.</returns>
        [HttpPost("get-by-id")]
        [Consumes(System.Net.Mime.MediaTypeNames.Text.Plain)]
        [Produces(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<RoleDto>> GetRole([FromBody] Guid id, CancellationToken cancellationToken)
        {
            // The role is read first, so an unknown id ends in 404 before any attribute query
            // runs.
            Role? role = await _Repository.Roles.ReadAsync(id, cancellationToken);
            if (role is null)
            {
                return Problem(Resources.RoleNotFound, statusCode: Constants.StatusCodes.NotFound);
            }

            // Only values stored for this role come back here; GetRoleAttributes, by contrast,
            // pads the list with every applicable attribute.
            List<AttributeValue> attributesValues = await _Repository.OrgStructure.ReadAllEntityAttributesValues(id, cancellationToken);

            RoleDto roleDto = role.ToDto();
            // Replaces whatever Attributes the conversion produced with the separately stored
            // values.
            roleDto.Attributes = attributesValues.ToDtoList();

            return Ok(roleDto);
        }

        /// <summary>
        /// Создать организационную роль.
        /// </summary>
        /// <param name="role">Организационная роль.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Внутренний идентификатор созданной организационной роли.</returns>
        [HttpPost("create")]
        [Consumes(System.Net.Mime.MediaTypeNames.Application.Json)]
        [Produces(System.Net.Mime.MediaTypeNames.Text.Plain)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        [Authorize(Roles = SystemElements.AdministratorsRoleName)]
        [ValidateModel]
        [Action(ActionType.AddRole)]
        public async Task<ActionResult<Guid>> AddRole([FromBody] RoleDto role, CancellationToken cancellationToken)
        {
            // Any id sent by the client is overwritten with a fresh one, so create never uses a
            // caller-chosen id; the check below throws instead of returning a problem response.
            role.Id = Guid.NewGuid();
            if (await _Repository.Roles.ExistsAsync(role.Id, cancellationToken))
            {
                throw new InvalidOperationException(Resources.IdentifierAlreadyExists);
            }

            // Passing null as the previous state tells the validator this is a create rather than
            // an update.
            ModelStateDictionary validation = await _DataIntegrityValidator.ValidateAsync(role, null, cancellationToken);
            if (!validation.IsValid)
            {
                return ValidationProblem(validation);
            }

            // Attributes are optional; when null, both the applicability check and the attribute
            // write are skipped.
            if (role.Attributes is not null)
            {
                // Returns the names of attributes that cannot be assigned to org roles; any such
                // name rejects the whole request with 400 listing the names joined by commas, for
                // example "a,b".
                List<string> attributesNamesToDelete = await _DataIntegrityValidator.ValidateAttributesValues(
                    role.Attributes, AttributeApplicability.OrgRole, cancellationToken);
                if (attributesNamesToDelete.Count > 0)
                {
                    return Problem(string.Format(Resources.Attributes_CannotBeAssignedToRole,
                        string.Join(",", attributesNamesToDelete)), statusCode: Constants.StatusCodes.BadRequest);
                }
            }

            // The role is created before its attribute values are written, since those values are
            // keyed by the role id.
            await _Repository.Roles.CreateAsync(role.ToEntity(), cancellationToken);

            if (role.Attributes is not null)
            {
                // Entries with a null or empty Value are dropped, so an empty string means no
                // value rather than a stored empty string.
                await _Repository.OrgStructure.SetEntityAttributesValues(role.Id,
                 role.Attributes.Where(item => !string.IsNullOrEmpty(item.Value)).Select(item => item.ToEntity(role.Id)).ToList(),
                 cancellationToken);
            }

            return Ok(role.Id);
        }

        /// <summary>
        /// Обновить организационную роль.
        /// </summary>
        /// <param name="role">Организационная роль.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результат обновления.</returns>
        [HttpPost("update")]
        [Consumes(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
        [Authorize(Roles = SystemElements.AdministratorsRoleName)]
        [ValidateModel]
        [Action(ActionType.UpdateRole)]
        public async Task<ActionResult> UpdateRole([FromBody] RoleDto role, CancellationToken cancellationToken)
        {
            // The stored role serves twice: it gives 404 when missing and is the previous state
            // passed to the validator.
            Role? roleBefore = await _Repository.Roles.ReadAsync(role.Id, cancellationToken);
            if (roleBefore is null)
            {
                return Problem(Resources.RoleNotFound, statusCode: Constants.StatusCodes.NotFound);
            }

            // This runs after the existence check, so a system role id that is not stored yields
            // 404, not 400.
            if (SystemElements.IsSystemRoleId(role.Id))
            {
                return Problem(Resources.ChangingSystemRoleIsNotAllowed, statusCode: Constants.StatusCodes.BadRequest);
            }

            // The validator receives both the new and the stored role, so its rules can compare
            // the two.
            ModelStateDictionary validation = await _DataIntegrityValidator.ValidateAsync(role, roleBefore, cancellationToken);
            if (!validation.IsValid)
            {
                return ValidationProblem(validation);
            }

            if (role.Attributes is not null)
            {
                List<string> attributesNamesToDelete = await _DataIntegrityValidator.ValidateAttributesValues(
                    role.Attributes, AttributeApplicability.OrgRole, cancellationToken);
                if (attributesNamesToDelete.Count > 0)
                {
                    return Problem(string.Format(Resources.Attributes_CannotBeAssignedToRole,
                        string.Join(",", attributesNamesToDelete)), statusCode: Constants.StatusCodes.BadRequest);
                }
            }

            // When Attributes is null, only the role row is updated and the stored attribute
            // values are left as they are.
            await _Repository.Roles.UpdateAsync(role.ToEntity(), cancellationToken);

            if (role.Attributes is not null)
            {
                // Applies the same empty-value filtering as AddRole before saving.
                await _Repository.OrgStructure.SetEntityAttributesValues(role.Id,
                 role.Attributes.Where(item => !string.IsNullOrEmpty(item.Value)).Select(item => item.ToEntity(role.Id)).ToList(),
                 cancellationToken);
            }

            return NoContent();
        }

        /// <summary>
        /// Удалить организационную роль.
        /// </summary>
        /// <param name="id">Внутренний идентификатор организационной роли.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результат удаления.</returns>
        [HttpPost("delete")]
        [Consumes(System.Net.Mime.MediaTypeNames.Text.Plain)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
        [Authorize(Roles = SystemElements.AdministratorsRoleName)]
        [Action(ActionType.DeleteRole)]
        public async Task<ActionResult> DeleteRole([FromBody] Guid id, CancellationToken cancellationToken)
        {
            // System roles are refused before any repository call; any other id goes straight to
            // DeleteAsync, and no existence check is made in this method.
            if (SystemElements.IsSystemRoleId(id))
            {
                return Problem(Resources.DeletingSystemRoleIsNotAllowed, statusCode: Constants.StatusCodes.BadRequest);
            }

            await _Repository.Roles.DeleteAsync(id, cancellationToken);

            return NoContent();
        }

        /// <summary>
        /// Получить значения атрибутов организационной роли.
        /// Возвращаются все возможные атрибуты с заполненными значениями.
        /// </summary>
        /// <param name="id">Внутренний идентификатор организационной роли.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Значения атрибутов организационной роли.</returns>
        /// <response code="200">Атрибуты организационной роли.</response>
        [HttpPost("{id:guid}/attributes/get-all")]
        [Produces(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<AttributeValueDto>>> GetRoleAttributes(Guid id, CancellationToken cancellationToken)
        {
            // An unknown role gives 404 before any attribute reads.
            if (!await _Repository.Roles.ExistsAsync(id, cancellationToken))
            {
                return Problem(Resources.RoleNotFound, statusCode: Constants.StatusCodes.NotFound);
            }

            // Добавляем недостающие атрибуты, чтобы администратор мог их заполнить.
            List<AttributeValue> attrs = await _Repository.OrgStructure.ReadAllEntityAttributesValues(id, cancellationToken);
            // The full set of attributes applicable to org roles defines which entries the
            // response must contain.
            List<Attribute> attrsAll = await _Repository.Attributes.ReadAllByApplicabilityAsync(AttributeApplicability.OrgRole, cancellationToken);
            // Stored values are matched to attributes by name only.
            List<string> valuedAttrsNames = attrs.Select(item => item.Name).ToList();
            // Each applicable attribute without a stored value gets an entry with an empty Value.
            // Example: stored {B} and applicable {A, B, C} add A and C with empty values.
            IEnumerable<AttributeValue> notValuedAttrs = attrsAll.Where(item => !valuedAttrsNames.Contains(item.Name))
                .Select(item => new AttributeValue() { Name = item.Name, OwnerId = id, Value = string.Empty });
            attrs.AddRange(notValuedAttrs);
            // Sorting by name gives a stable order no matter which values were stored; the example
            // above returns A, B, C.
            attrs = attrs.OrderBy(item => item.Name).ToList();

            return Ok(attrs.ToDtoList());
        }

        /// <summary>
        /// Задать значения всех атрибутов организационной роли.
        /// </summary>
        /// <param name="id">Внутренний идентификатор организационной роли.</param>
        /// <param name="attributes">Значения атрибутов.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Результат обновления.</returns>
        [HttpPost("{id:guid}/attributes/update-all")]
        [Consumes(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status400BadRequest)]
        [Authorize(Roles = SystemElements.AdministratorsRoleName)]
        [Action(ActionType.SetRoleAttributes)]
        public async Task<ActionResult> SetRoleAttributes(Guid id, [FromBody] List<AttributeValueDto> attributes, CancellationToken cancellationToken)
        {
            // An unknown role gives 404 before validation runs.
            if (!await _Repository.Roles.ExistsAsync(id, cancellationToken))
            {
                return Problem(Resources.RoleNotFound, statusCode: Constants.StatusCodes.NotFound);
            }

            // A single non-applicable attribute rejects the whole list with 400, and nothing is
            // written.
            List<string> attributesNamesToDelete = await _DataIntegrityValidator.ValidateAttributesValues(
                attributes, AttributeApplicability.OrgRole, cancellationToken);
            if (attributesNamesToDelete.Count > 0)
            {
                return Problem(string.Format(Resources.Attributes_CannotBeAssignedToRole, string.Join(",", attributesNamesToDelete)),
                    statusCode: Constants.StatusCodes.BadRequest);
            }

            // Empty values are not sent, so the empty placeholders returned by GetRoleAttributes
            // can be posted back without being saved as empty strings.
            IEnumerable<AttributeValueDto> attributesToSet = attributes.Where(item => !string.IsNullOrEmpty(item.Value));
            await _Repository.OrgStructure.SetEntityAttributesValues(
                id, attributesToSet.Select(item => item.ToEntity(id)).ToList(), cancellationToken);

            return NoContent();
        }

        /// <summary>
        /// Получить должности, соответствующие организационной роли.
        /// Вложенность не учитывается.
        /// </summary>
        /// <param name="id">Внутренний идентификатор организационной роли.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Должности, соответствующие организационной роли.</returns>
        /// <response code="200">Занимаемые должности.</response>
        [HttpPost("{id:guid}/posts/get-all")]
        [Produces(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<PostDto>>> GetRolePosts(Guid id, CancellationToken cancellationToken)
        {
            if (!await _Repository.Roles.ExistsAsync(id, cancellationToken))
            {
                return Problem(Resources.RoleNotFound, statusCode: Constants.StatusCodes.NotFound);
            }

            // Only posts linked directly to the role are returned; nesting is not followed.
            List<Post> posts = await _Repository.OrgStructure.ReadAllRolePostsAsync(id, cancellationToken);

            List<PostDto> postsDto = posts.ToDtoList();
            foreach (PostDto postDto in postsDto)
            {
                // Makes one repository call per post to fill its unit path, so the number of calls
                // grows with the number of posts.
                List<Unit> path = await _Repository.Units.ReadPathAsync(postDto.UnitId, cancellationToken);
                postDto.Path = path.ToDtoList();
            }

            return Ok(postsDto);
        }

        /// <summary>
        /// Получить пользователей, обладающих организационной ролью.
        /// </summary>
        /// <param name="id">Внутренний идентификатор организационной роли.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Пользователи, обладающие организационной ролью.</returns>
        /// <response code="200">Пользователи, обладающие организационной ролью.</response>
        [HttpPost("{id:guid}/users/get-all")]
        [Produces(System.Net.Mime.MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
        public async Task<ActionResult<List<UserDto>>> GetRoleUsers(Guid id, CancellationToken cancellationToken)
        {
            if (!await _Repository.Roles.ExistsAsync(id, cancellationToken))
            {
                return Problem(Resources.RoleNotFound, statusCode: Constants.StatusCodes.NotFound);
            }

            List<User> users = await _Repository.OrgStructure.ReadAllRoleUsersAsync(id, cancellationToken);

            // Converts implicitly to a 200 response with the user DTO list.
            return users.ToDtoList();
        }
    }
}
