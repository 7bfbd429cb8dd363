/*
 * Exposes HTTP POST endpoints for reading and changing organization users: profile records,
 * passwords, certificate data, photos, status, attribute values, role links and posts. Each action
 * reads or writes through the injected IRepository, and admin-only details (session-based IsActive
 * flags) are added only when the caller has the administrators role. Create and update actions run
 * integrity, password and attribute checks before any write, so a rejected request changes
 * nothing. Every password change stores a hash, appends it to the password history and trims that
 * history to the configured length.
 */
using System.Globalization;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Cryptography;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Every action needs the User role and a user session. Actions with their own Admin or
/// AuthorizeAdminOrCurrent attribute narrow that further, and actions marked with Action carry an
/// ActionType for the attribute's own handling.
/// </summary>
[Route("/api/organization/users")]
[ApiController]
[Authorize(Roles = "User")]
[UserSession]
[SwaggerTag("Organization users")]
internal class UsersController(IRepository repository, ServerConfig serverConfig, IDataIntegrityValidator dataIntegrityValidator, IPasswordValidator passwordValidator) : ControllerBase
{
    /// <summary>
    /// Injected dependencies are kept for the lifetime of the controller instance. The repository
    /// serves every read and write, and the config supplies the password history length and the
    /// trusted certificates path.
    /// </summary>
    private readonly IRepository _Repository = repository;
    private readonly ServerConfig _ServerConfig = serverConfig;
    private readonly IDataIntegrityValidator _DataIntegrityValidator = dataIntegrityValidator;
    private readonly IPasswordValidator _PasswordValidator = passwordValidator;

    /// <summary>
    /// Returns users in status Normal only. Blocked users are left out here and can be requested
    /// through Find.
    /// </summary>
    [HttpPost("get-all"), Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public async Task<ActionResult<List<UserDto>>> GetAll(CancellationToken cancellationToken)
    {
        // получение всех пользователей со статусом Active
        List<UserStatus> statuses = [UserStatus.Normal];
        var users = await _Repository.Users.ReadAllWithStatusAsync(statuses, cancellationToken);
        var usersDtos = users.ToDtoList();
        // при вызове API администратором устанавливаем состояние active залогиненных пользователей
        if (HttpContext.User.HasAdministratorsRole())
        {
            // Session rows are read once for all users instead of once per user; a user counts as
            // active when at least one session carries their id.
            var activeUsers = await _Repository.Sessions.ReadAllUsersIdsAsync(cancellationToken);
            // Non-admin callers get IsActive exactly as ToDtoList produced it, because this block
            // is skipped for them.
            usersDtos.ForEach(item => item.IsActive = activeUsers.Contains(item.Id));
        }
        return Ok(usersDtos);
    }

    [HttpPost("find"), Consumes("application/json"), Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public async Task<ActionResult<List<UserDto>>> Find([FromBody] FindUsersRequestDto request, CancellationToken cancellationToken)
    {
        // Ids is set to an empty collection so SearchOptions never receives null.
        request.Ids ??= [];
        // A null or empty status list widens to Normal and Blocked. For example, Statuses = null
        // searches both, while Statuses = [Blocked] is passed through unchanged.
        if (request.Statuses == null || !request.Statuses.Any())
            request.Statuses = [UserStatus.Normal, UserStatus.Blocked];
        var searchOptions = new SearchOptions { Filter = request.Filter, Ids = request.Ids };
        // получение пользователей по фильтру
        var users = await _Repository.Users.SearchAllWithStatusesAsync(searchOptions, request.Statuses, cancellationToken);
        var usersDtos = users.ToDtoList();
        // при вызове API администратором устанавливаем состояние active залогиненных пользователей
        if (HttpContext.User.HasAdministratorsRole())
        {
            var activeUsers = await _Repository.Sessions.ReadAllUsersIdsAsync(cancellationToken);
            usersDtos.ForEach(item => item.IsActive = activeUsers.Contains(item.Id));
        }
        return Ok(usersDtos);
    }

    /// <summary>
    /// The body is a bare GUID sent as text/plain, not a JSON object.
    /// </summary>
    [HttpPost("get-by-id"), Consumes("text/plain"), Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<UserDto>> GetUser([FromBody] Guid id, CancellationToken cancellationToken)
    {
        // получение пользователя по идентификатору
        var user = await _Repository.Users.ReadAsync(id, cancellationToken);
        // The 404 is returned before any attribute or session read, so a missing user costs one
        // repository call.
        if (user == null)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        var userDto = user.ToDto();
        // получение атрибутов пользователя
        var attrs = await _Repository.OrgStructure.ReadAllEntityAttributesValues(id, cancellationToken);
        // Only stored attribute values are attached here. Applicable attributes without a value do
        // not appear, unlike in GetUserAttributes.
        userDto.Attributes = attrs.ToDtoList();
        // при вызове API администратором устанавливаем состояние active пользователя
        if (HttpContext.User.HasAdministratorsRole())
        {
            // Only admins see the session state; for other callers IsActive keeps the value set by
            // ToDto.
            userDto.IsActive = await _Repository.Sessions.ExistsByUserIdAsync(id, cancellationToken);
        }
        return Ok(userDto);
    }

    /// <summary>
    /// Returns the new user's id as plain text. The id is always generated on the server, so any Id
    /// sent by the client is overwritten.
    /// </summary>
    [HttpPost("create"), Consumes("application/json"), Produces("text/plain")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.AddUser)]
    public async Task<ActionResult<Guid>> AddUser([FromBody] UserDto user, CancellationToken cancellationToken)
    {
        // генерация идентификатора пользователя
        user.Id = Guid.NewGuid();
        // валидация целостности данных пользователя
        if (await _Repository.Users.ExistsAsync(user.Id, cancellationToken))
            throw new InvalidOperationException(Resources.IdentifierAlreadyExists);
        // Passing null as the current record tells the integrity validator that this is a new user
        // with nothing to compare against.
        var modelState = await _DataIntegrityValidator.ValidateAsync(user, null, cancellationToken);
        if (!modelState.IsValid)
            return ValidationProblem(modelState);
        // выполнение дополнительных проверок пароля пользователя
        modelState = await _PasswordValidator.ValidateAsync(user.Id, user.Password ?? String.Empty, cancellationToken: cancellationToken);
        // A missing password is validated as an empty string, so the password rules decide whether
        // that is accepted.
        if (!modelState.IsValid)
            return ValidationProblem(modelState);
        // валидация атрибутов пользователя
        if (user.Attributes != null)
        {
            // All checks finish before the first write. A 400 here or a 422 above leaves no user,
            // history or attribute rows behind.
            var invalidAttrsNames = await _DataIntegrityValidator.ValidateAttributesValues(user.Attributes, AttributeApplicability.User, cancellationToken);
            // The message lists the rejected attribute names comma-separated, e.g. "Phone,Room"
            // when both are not applicable to users.
            if (invalidAttrsNames.Count > 0)
                return Problem(String.Format(Resources.Attributes_CannotBeAssignedToUser, String.Join(",", invalidAttrsNames)), statusCode: StatusCodes.Status400BadRequest);
        }
        // создание новой записи
        var modifiedUser = user with { Password = PasswordHashGenerator.Create(user.Password) };
        // The with expression makes a copy whose Password is the hash, so the plain text is never
        // passed to CreateAsync. user itself keeps the plain value and is used only for ids and
        // attributes after this.
        await _Repository.Users.CreateAsync(modifiedUser.ToEntity(), cancellationToken);
        // сохранение хеша пароля в историю
        int historyLength = (int)_ServerConfig.Security.Passwords.HistoryLength;
        // The config value is cast to int. Zero or a negative result turns password history off
        // for this user.
        if (historyLength > 0)
        {
            await _Repository.PasswordsHistory.CreateAsync(user.Id, modifiedUser.Password, cancellationToken);
            // Trimming runs after the insert so the new hash takes part in it. With HistoryLength
            // 5, the new hash is added first and DeleteOldestAsync is then called with 5.
            await _Repository.PasswordsHistory.DeleteOldestAsync(user.Id, historyLength, cancellationToken);
        }
        // сохранение атрибутов пользователя
        if (user.Attributes != null)
        {
            // Entries with null or empty values are dropped. For [Room="12", Phone=""], only Room
            // is saved.
            var actualAttrs = user.Attributes.Where(item => !String.IsNullOrEmpty(item.Value));
            await _Repository.OrgStructure.SetEntityAttributesValues(user.Id, [.. actualAttrs.Select(item => item.ToEntity(user.Id))], cancellationToken);
        }
        return Ok(user.Id);
    }

    /// <summary>
    /// Fields are overwritten from the body. Password, MFA, status transition and attributes are
    /// then handled as separate steps that compare against the record read first.
    /// </summary>
    [HttpPost("update"), Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.UpdateUser)]
    public async Task<ActionResult> UpdateUser([FromBody] UserDto user, CancellationToken cancellationToken)
    {
        // проверка существования записи
        var currentUser = await _Repository.Users.ReadAsync(user.Id, cancellationToken);
        // currentUser is kept for the whole method. It feeds the integrity validator and the MFA
        // and status transition checks further down.
        if (currentUser == null)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // валидация целостности данных пользователя
        var modelState = await _DataIntegrityValidator.ValidateAsync(user, currentUser, cancellationToken);
        // Unlike AddUser, the validator gets the stored record so it can compare old and new
        // values.
        if (!modelState.IsValid)
            return ValidationProblem(modelState);
        // валидация атрибутов пользователя
        if (user.Attributes != null)
        {
            // Attributes are checked before the password here, the reverse of AddUser, so a
            // request failing both returns the attribute error.
            var invalidAttrsNames = await _DataIntegrityValidator.ValidateAttributesValues(user.Attributes, AttributeApplicability.User, cancellationToken);
            if (invalidAttrsNames.Count > 0)
                return Problem(String.Format(Resources.Attributes_CannotBeAssignedToUser, String.Join(",", invalidAttrsNames)), statusCode: StatusCodes.Status400BadRequest);
        }
        // выполнение дополнительных проверок пароля пользователя
        if (!String.IsNullOrEmpty(user.Password))
        {
            // An empty or null password means "keep the current password". Validation and the hash
            // update below are both skipped in that case.
            modelState = await _PasswordValidator.ValidateAsync(user.Id, user.Password, cancellationToken: cancellationToken);
            if (!modelState.IsValid)
                return ValidationProblem(modelState);
        }
        // изменение учетных данных пользователя
        await _Repository.Users.UpdateAsync(user.ToEntity(), cancellationToken);
        // изменение пароля пользователя (при необходимости)
        if (!String.IsNullOrEmpty(user.Password))
        {
            string passwordHash = PasswordHashGenerator.Create(user.Password);
            // The password hash is written by a separate repository call after the general
            // UpdateAsync.
            await _Repository.Users.UpdatePasswordAsync(user.Id, passwordHash, cancellationToken: cancellationToken);
            // сохранение хеша пароля в историю
            int historyLength = (int)_ServerConfig.Security.Passwords.HistoryLength;
            if (historyLength > 0)
            {
                await _Repository.PasswordsHistory.CreateAsync(user.Id, passwordHash, cancellationToken);
                // Same history insert-then-trim order as in AddUser, driven by the same
                // HistoryLength setting.
                await _Repository.PasswordsHistory.DeleteOldestAsync(user.Id, historyLength, cancellationToken);
            }
        }
        // отмена использования многофакторной аутентификации (при необходимости)
        if (user.Mfa == MfaMode.Disabled && currentUser.Mfa != MfaMode.Disabled)
        {
            // MFA data is cleared with null only on a transition into Disabled. A user who was
            // already Disabled is not touched again.
            await _Repository.Users.UpdateMfaDataAsync(user.Id, null, cancellationToken);
        }
        // изменение даты последнего входа пользователя (в случае активации учетной записи)
        if (currentUser.Status != UserStatus.Normal && user.Status == UserStatus.Normal)
        {
            // Runs only on a transition from any non-Normal status into Normal; saving a user who
            // is already Normal leaves UpdateLldtAsync uncalled.
            await _Repository.Users.UpdateLldtAsync(user.Id, DateTime.UtcNow, cancellationToken);
        }
        // сохранение атрибутов пользователя
        if (user.Attributes != null)
        {
            // Empty values are filtered out before SetEntityAttributesValues, as in AddUser. This
            // happens only when Attributes is not null, so omitting it leaves stored attributes as
            // they are.
            var actualAttrs = user.Attributes.Where(item => !String.IsNullOrEmpty(item.Value));
            await _Repository.OrgStructure.SetEntityAttributesValues(user.Id, [.. actualAttrs.Select(item => item.ToEntity(user.Id))], cancellationToken);
        }
        return NoContent();
    }

    /// <summary>
    /// The body is a bare GUID as text/plain. The action is hidden from the Swagger document by
    /// SwaggerExclude.
    /// </summary>
    [HttpPost("delete"), Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [Authorize(Roles = "Admin")]
    [Action(ActionType.DeleteUser)]
    [SwaggerExclude]
    public async Task<ActionResult> DeleteUser([FromBody] Guid id, CancellationToken cancellationToken)
    {
        // An admin cannot delete their own account. The id comes from the current HttpContext, not
        // from the body.
        if (id == HttpContext.GetUserId())
            return Problem(Resources.DeletingTheCurrentUserIsNotAllowed, statusCode: StatusCodes.Status400BadRequest);
        // удаление пользователя
        await _Repository.Users.DeleteAsync(id, cancellationToken);
        // No existence check is made here, so the result for an unknown id depends on DeleteAsync.
        return NoContent();
    }

    /// <summary>
    /// AuthorizeAdminOrCurrent governs access. Admins may change any password without the current
    /// one, while other callers must supply their current password.
    /// </summary>
    [HttpPost("{id:guid}/update-password"), Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status403Forbidden)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [AuthorizeAdminOrCurrent]
    [Action(ActionType.UpdateUserPassword)]
    public async Task<ActionResult> UpdateUserPassword(Guid id, [FromBody] UpdateUserPasswordRequestDto request, CancellationToken cancellationToken)
    {
        // получить минимальные данные пользователя
        var user = await _Repository.Users.ReadMinimumByIdAsync(id, cancellationToken);
        // ReadMinimumByIdAsync is enough here because only the stored password hash is needed.
        if (user == null)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // проверить новый пароль на null или пустую строку
        var modelState = new ModelStateDictionary();
        // Errors are collected in one dictionary and returned together, so a caller missing both
        // passwords sees both messages in one 422.
        if (String.IsNullOrEmpty(request.NewPassword))
            modelState.AddModelError(nameof(request.NewPassword), Welletec.Resources.ValueRequired);
        // проверка текущего пароля
        if (!HttpContext.User.HasAdministratorsRole())
        {
            // Admins skip this whole block, so their request may leave CurrentPassword empty.
            if (String.IsNullOrEmpty(request.CurrentPassword))
                modelState.AddModelError(nameof(request.CurrentPassword), Resources.CurrentPasswordRequired);
            else
            {
                string passwordHash = PasswordHashGenerator.Create(request.CurrentPassword);
                // The current password is checked by hashing it again and comparing strings with
                // the stored hash. This only matches if Create gives the same hash for the same
                // input.
                if (passwordHash != user.Password)
                    modelState.AddModelError(nameof(request.CurrentPassword), Resources.CurrentPasswordIsIncorrect);
            }
        }
        if (!modelState.IsValid)
            return ValidationProblem(modelState);
        // выполнение дополнительных проверок пароля пользователя
        modelState = await _PasswordValidator.ValidateAsync(id, request.NewPassword, request.CurrentPassword, cancellationToken);
        if (!modelState.IsValid)
        {
            // перепаковка ошибки PasswordInHistory
            var modelStateForNewPassword = new ModelStateDictionary();
            // Only errors under the "Password" key are re-keyed to "NewPassword" to match this
            // request's field name. Errors under any other key are not carried over.
            var errors = modelState["Password"]?.Errors ?? [];
            foreach (var error in errors)
                modelStateForNewPassword.AddModelError("NewPassword", error.ErrorMessage);
            return ValidationProblem(modelStateForNewPassword);
        }
        // изменение пароля пользователя
        string newPasswordHash = PasswordHashGenerator.Create(request.NewPassword);
        // The hash computed once is reused for both the user record and the history entry.
        await _Repository.Users.UpdatePasswordAsync(id, newPasswordHash, cancellationToken: cancellationToken);
        // сохранение хеша пароля в историю
        int historyLength = (int)_ServerConfig.Security.Passwords.HistoryLength;
        if (historyLength > 0)
        {
            await _Repository.PasswordsHistory.CreateAsync(id, newPasswordHash, cancellationToken);
            // History is trimmed to HistoryLength after the new hash is inserted, as in AddUser
            // and UpdateUser.
            await _Repository.PasswordsHistory.DeleteOldestAsync(id, historyLength, cancellationToken);
        }
        return NoContent();
    }

    /// <summary>
    /// The body is a Base64 certificate as text/plain. Admins or the user themselves may set it.
    /// </summary>
    [HttpPost("{id:guid}/update-certificate"), Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [AuthorizeAdminOrCurrent]
    [Action(ActionType.UpdateUserCertificate)]
    public async Task<ActionResult> UpdateUserCertificate(Guid id, [FromBody] string data, CancellationToken cancellationToken)
    {
        // проверка существования записи
        if (!await _Repository.Users.ExistsAsync(id, cancellationToken))
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // расшифровка данных сертификата
        var fullName = await _Repository.Users.ReadMfaFullNameAsync(id, cancellationToken);
        // A stored MFA full name is required first, because the certificate owner is checked
        // against it.
        if (String.IsNullOrEmpty(fullName))
            return Problem(Resources.UserNameIsNotSpecified, statusCode: StatusCodes.Status400BadRequest);
        if (String.IsNullOrEmpty(data))
            return Problem(Welletec.Resources.ValueRequired, statusCode: StatusCodes.Status400BadRequest);
        // Convert.FromBase64String throws FormatException on text that is not valid Base64, so no
        // 400 is produced for that case.
        byte[] rawData = Convert.FromBase64String(data);
        // The loaded certificate is disposed when the method ends because of the using
        // declaration.
        using var certificate = Auth2.CryptoPro.LoadCertificate(rawData);
        // проверка данных сертификата
        Auth2.CryptoPro.ValidateCertificateOwner(certificate, fullName);
        // The results of the owner and chain checks are not inspected. Only an exception from them
        // stops the update below.
        Auth2.CryptoPro.ValidateCertificatesChain(certificate, _ServerConfig.Authentication.TrustedCertificatesPath);
        // изменение MFA-данных пользователя
        await _Repository.Users.UpdateMfaDataAsync(id, Convert.FromBase64String(data), cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Null or empty text clears the photo. Any other value must be Base64 and is stored as bytes.
    /// </summary>
    [HttpPost("{id:guid}/update-photo"), Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [AuthorizeAdminOrCurrent]
    [Action(ActionType.UpdateUserPhoto)]
    public async Task<ActionResult> UpdateUserPhoto(Guid id, [FromBody] string? photo, CancellationToken cancellationToken)
    {
        // проверка существования записи
        if (!await _Repository.Users.ExistsAsync(id, cancellationToken))
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // изменение фотографии пользователя
        if (String.IsNullOrEmpty(photo))
            await _Repository.Users.UpdatePhotoAsync(id, null, cancellationToken);
        else
            await _Repository.Users.UpdatePhotoAsync(id, Convert.FromBase64String(photo), cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// The status enum is returned as the response body. Admins or the user themselves may read it.
    /// </summary>
    [HttpPost("{id:guid}/get-status")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [AuthorizeAdminOrCurrent]
    public async Task<ActionResult<UserStatus>> GetUserStatus(Guid id, CancellationToken cancellationToken)
    {
        // получить статус пользователя
        var status = await _Repository.Users.ReadStatusAsync(id, cancellationToken);
        // A null status is treated as "user not found"; no separate existence check is made.
        if (status == null)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        return Ok(status);
    }

    /// <summary>
    /// The body is the integer value of UserStatus as text/plain, e.g. "1", not the enum name.
    /// </summary>
    [HttpPost("{id:guid}/update-status"), Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [Action(ActionType.UpdateUserStatus)]
    public async Task<ActionResult> UpdateUserStatus(Guid id, [FromBody] string status, CancellationToken cancellationToken)
    {
        // проверка существования записи
        if (!await _Repository.Users.ExistsAsync(id, cancellationToken))
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // проверка смены статуса у текущего пользователя
        if (id == HttpContext.GetUserId())
            return Problem(Resources.ChangingTheStatusOfTheCurrentUserIsNotAllowed, statusCode: StatusCodes.Status400BadRequest);
        // изменение статуса пользователя
        var newStatus = (UserStatus)Int32.Parse(status, NumberStyles.Integer, CultureInfo.InvariantCulture);
        await _Repository.Users.UpdateStatusAsync(id, newStatus, cancellationToken);
        // изменение даты последнего входа пользователя (при его активации) или закрытие сеансов пользователя (при его блокировке)
        if (newStatus == UserStatus.Normal)
            await _Repository.Users.UpdateLldtAsync(id, DateTime.UtcNow, cancellationToken);
        else
            await _Repository.Sessions.DeleteAllByUserIdAsync(id, cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Returns every attribute applicable to users, with stored values filled in and missing ones
    /// as empty strings, sorted by name.
    /// </summary>
    [HttpPost("{id:guid}/attributes/get-all"), Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<AttributeValueDto>>> GetUserAttributes(Guid id, CancellationToken cancellationToken)
    {
        // проверка существования записи
        bool exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // получение значений атрибутов объекта
        var attrs = await _Repository.OrgStructure.ReadAllEntityAttributesValues(id, cancellationToken);
        // получение имен всех назначенных атрибутов объекта
        var allAttrs = await _Repository.Attributes.ReadAllByApplicabilityAsync(AttributeApplicability.User, cancellationToken);
        // The merge matches by attribute name. For stored [Phone="1"] and applicable [Email,
        // Phone], Email is added with "" and Phone keeps "1".
        var valuedAttrsNames = attrs.Select(item => item.Name).ToList();
        // создание пустых назначенных атрибутов
        var notValuedAttrs = allAttrs
            .Where(item => !valuedAttrsNames.Contains(item.Name))
            .Select(item => new AttributeValue
            {
                Name = item.Name,
                OwnerId = id,
                Value = String.Empty
            });
        attrs.AddRange(notValuedAttrs);
        // сортировка
        attrs = [.. attrs.OrderBy(item => item.Name)];
        return Ok(attrs.ToDtoList());
    }

    /// <summary>
    /// Admins or the user themselves may replace attribute values. The full list goes through
    /// validation before anything is saved.
    /// </summary>
    [HttpPost("{id:guid}/attributes/update-all"), Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [AuthorizeAdminOrCurrent]
    [Action(ActionType.UpdateUserAttributes)]
    public async Task<ActionResult> SetUserAttributes(Guid id, [FromBody] List<AttributeValueDto> attributes, CancellationToken cancellationToken)
    {
        // проверка существования записи
        bool exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // валидация данных
        var invalidAttrsNames = await _DataIntegrityValidator.ValidateAttributesValues(attributes, AttributeApplicability.User, cancellationToken);
        // One name not applicable to users rejects the whole list with 400, and nothing is
        // written.
        if (invalidAttrsNames.Count > 0)
            return Problem(String.Format(Resources.Attributes_CannotBeAssignedToUser, String.Join(",", invalidAttrsNames)), statusCode: StatusCodes.Status400BadRequest);
        // сохранение атрибутов в базу данных
        var actualAttrs = attributes.Where(item => !String.IsNullOrEmpty(item.Value));
        // Empty values are excluded before saving, so sending Value="" for an attribute leaves it
        // out of the set passed to SetEntityAttributesValues.
        await _Repository.OrgStructure.SetEntityAttributesValues(id, [.. actualAttrs.Select(item => item.ToEntity(id))], cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Returns roles assigned directly plus roles received through the user's posts. Each
    /// post-derived role lists the posts that grant it in AssignedTo.
    /// </summary>
    [HttpPost("{id:guid}/roles/get-all"), Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<RoleDto>>> GetUserAllRoles(Guid id, CancellationToken cancellationToken)
    {
        // проверка существования записи
        bool exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // получение назначенных роли
        var roles = await _Repository.OrgStructure.ReadAllUserRolesAsync(id, cancellationToken);
        var rolesDtos = roles.ToDtoList();
        // получение должностей пользователя
        var posts = await _Repository.OrgStructure.ReadAllUserPostsAsync(id, cancellationToken);
        // Each post triggers its own ReadAllPostRolesAsync call, so the number of repository reads
        // grows with the number of posts.
        foreach (var post in posts)
        {
            // назначения роли в должности
            var postRoles = await _Repository.OrgStructure.ReadAllPostRolesAsync(post.Id, cancellationToken);
            foreach (var postRole in postRoles)
            {
                // поиск добавленной роли
                var acc = rolesDtos.Find(item => item.Id == postRole.Id && item.AssignedTo != null);
                // A match needs the same role id and an existing AssignedTo list. A role DTO whose
                // AssignedTo is null is not matched, and the post's role becomes a separate entry.
                if (acc != null)
                {
                    // When posts P1 and P2 both grant role R, the first creates R with AssignedTo
                    // [P1] and the second appends P2, giving one entry for R.
                    acc.AssignedTo!.Add(new EntityDto
                    {
                        Id = post.Id,
                        Type = EntityType.Post,
                        Name = post.Name
                    });
                }
                else
                {
                    var roleDto = postRole.ToDto();
                    // A new entry starts its AssignedTo with this post, so later posts granting
                    // the same role find it through the lookup above.
                    roleDto.AssignedTo =
                    [
                        new EntityDto
                        {
                            Id = post.Id,
                            Type = EntityType.Post,
                            Name = post.Name
                        }
                    ];
                    rolesDtos.Add(roleDto);
                }
            }
        }
        return Ok(rolesDtos);
    }

    /// <summary>
    /// Unlike GetUserAllRoles, only roles linked directly to the user are returned; roles received
    /// through posts are left out.
    /// </summary>
    [HttpPost("{id:guid}/roles/get-self"), Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<RoleDto>>> GetUserSelfRoles(Guid id, CancellationToken cancellationToken)
    {
        // проверка существования записи
        var exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // получение назначенных в учетной записи ролей
        var roles = await _Repository.OrgStructure.ReadAllUserRolesAsync(id, cancellationToken);
        return Ok(roles.ToDtoList());
    }

    /// <summary>
    /// The body is the role id as a bare GUID in text/plain.
    /// </summary>
    [HttpPost("{id:guid}/roles/add"), Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [Action(ActionType.LinkUserWithRole)]
    public async Task<ActionResult> AddUserRole(Guid id, [FromBody] Guid roleId, CancellationToken cancellationToken)
    {
        // проверка существования записи
        bool exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // добавление роли пользователю
        bool linked = await _Repository.OrgStructure.ReadLinkUserWithRoleAsync(id, roleId, cancellationToken);
        // A role that is already linked returns 204 without a second link, so repeating the
        // request has no further effect.
        if (linked)
            return NoContent();
        // The role id itself is not looked up here; only the user's existence has been checked.
        await _Repository.OrgStructure.LinkUserWithRoleAsync(id, roleId, cancellationToken);
        return NoContent();
    }

    [HttpPost("{id:guid}/roles/delete"), Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [Action(ActionType.UnlinkUserWithRole)]
    public async Task<ActionResult> DeleteUserRole(Guid id, [FromBody] Guid roleId, CancellationToken cancellationToken)
    {
        // проверка существования записи
        bool exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // запрещено удалять роль Администратор у текущего пользователя
        if (roleId == SystemElements.AdministratorsRoleId)
        {
            if (id == HttpContext.GetUserId())
                return Problem(Resources.TakingOffYourselfFromTheRoleAdminIsNotAllowed, statusCode: StatusCodes.Status400BadRequest);
        }
        // отмена назначения роли пользователю
        await _Repository.OrgStructure.UnlinkUserWithRoleAsync(id, roleId, cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Each post DTO gets the path of its unit. The unit id from ToDtoList drives one ReadPathAsync
    /// call per post.
    /// </summary>
    [HttpPost("{id:guid}/posts/get-all"), Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<PostDto>>> GetUserPosts(Guid id, CancellationToken cancellationToken)
    {
        // проверка существования записи
        bool exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // получение должностей пользователя
        var posts = await _Repository.OrgStructure.ReadAllUserPostsAsync(id, cancellationToken);
        // создание списка DTO должностей
        var postsDto = posts.ToDtoList();
        // получение путей подразделений
        foreach (var postDto in postsDto)
        {
            var unitPath = await _Repository.Units.ReadPathAsync(postDto.UnitId, cancellationToken);
            postDto.Path = unitPath.ToDtoList();
        }
        return Ok(postsDto);
    }

    [HttpPost("{id:guid}/posts/get-primary"), Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<PostDto?>> GetUserPrimaryPost(Guid id, CancellationToken cancellationToken)
    {
        // проверка существования записи
        bool exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // получение основной должности пользователя
        var post = await _Repository.OrgStructure.ReadUserPrimaryPostAsync(id, cancellationToken);
        // A user without a primary post gets 200 with an empty body rather than 404.
        if (post == null)
            return Ok();
        var postDto = post.ToDto();
        // получение пути подразделения
        var unitPath = await _Repository.Units.ReadPathAsync(postDto.UnitId, cancellationToken);
        // The path is loaded the same way as in GetUserPosts, but only for the single primary
        // post.
        postDto.Path = unitPath.ToDtoList();
        return Ok(postDto);
    }

    [HttpPost("{id:guid}/posts/set-primary"), Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [Action(ActionType.UpdateUserPrimaryPost)]
    public async Task<ActionResult> SetUserPrimaryPost(Guid id, [FromBody] Guid postId, CancellationToken cancellationToken)
    {
        // проверка существования записи
        bool exists = await _Repository.Users.ExistsAsync(id, cancellationToken);
        if (!exists)
            return Problem(Resources.UserNotFound, statusCode: StatusCodes.Status404NotFound);
        // проверка существования записи должности
        var item = await _Repository.Posts.ReadAsync(postId, cancellationToken);
        // The post must exist before SetUserPrimaryPostAsync is called; a missing post gives its
        // own 404 message, distinct from a missing user.
        if (item == null)
            return Problem(Resources.PostNotFound, statusCode: StatusCodes.Status404NotFound);
        // изменение основной должности
        await _Repository.OrgStructure.SetUserPrimaryPostAsync(id, postId, cancellationToken);
        return NoContent();
    }
}
