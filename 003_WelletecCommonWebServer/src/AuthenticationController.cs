using System;
using System.Collections.Generic;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Extensions;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Common.Web.Server.Auth2;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Cryptography;
using Welletec.Common.Web.Swagger;
using Welletec.Extensions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;

namespace Welletec.Common.Web.Server;


[Route("/api/auth")]
[ApiController]
[SwaggerTag("Authentication")]
class AuthenticationController : ControllerBase
{
	#region Properties

	private readonly ILogger<AuthenticationController> _Logger;
	private readonly IRepository _Repository;
	private readonly ServerConfig _ServerConfig;
	private readonly Auth2SessionsManager _Auth2Service;
	private readonly IMessageBroker _MessageBroker;
	private readonly ChangePasswordSessionsManager _ChangePasswordSessionsManager;
	private readonly IPasswordValidator _PasswordValidator;
	private readonly CryptographicKeysSource _CryptographicKeysSource;

	#endregion


	#region Methods

	public AuthenticationController(
		ILogger<AuthenticationController> logger,
		IRepository repository,
		ServerConfig serverConfig,
		Auth2SessionsManager auth2Service,
		IMessageBroker messageBroker,
		ChangePasswordSessionsManager changePasswordSessionsManager,
		IPasswordValidator passwordValidator,
		CryptographicKeysSource cryptographicKeysSource)
	{
		_Logger = logger;
		_Repository = repository;
		_ServerConfig = serverConfig;
		_Auth2Service = auth2Service;
		_MessageBroker = messageBroker;
		_ChangePasswordSessionsManager = changePasswordSessionsManager;
		_PasswordValidator = passwordValidator;
		_CryptographicKeysSource = cryptographicKeysSource;
	}

	#region Login Action

	/// <summary>
	///   <para>Выполняет аутентификацию и авторизацию пользователя по указанному логину или пользователя
	/// по идентификатору, указанному в составе ключа доступа (такое использование метода возможно
	/// только если доступ разрешен ранее выданным заявителю ключом доступа).</para>
	///   <para>В случае, если ключ доступа не прошел проверку, возвращается код 400 и объект с описанием ошибки.</para>
	///   <para>В случае, если ключ доступа был успешно проверен, но пользователь не может получить доступ к системе,
	/// возвращается код 498 (если указан Auth2-запрос на регистрацию), 499 (если указан Auth2-запрос на вход в систему)
	/// или 497 (если указан запрос на изменение пароля).</para>
	///   <para>В случае, если выполнение метода вызвано ошибкой на сервере, возвращается код 500.</para>
	/// </summary>
	/// <param name="request">
	///   Данные запроса клиентской стороны на аутентификацию и авторизацию пользователя в системе.
	/// </param>
	/// <param name="cancellationToken">
	///   Токен отмены задачи.
	/// </param>
	/// <returns>
	///   Задача.
	/// </returns>
	[HttpPost("login")]
	[Consumes("application/json")]
	[Produces("application/json")]
	[ProducesResponseType(200 /*OK*/)]
#pragma warning disable CA1825
	[ProducesResponseType(204 /*No Content*/)]
#pragma warning restore CA1825
	[ProducesResponseType(typeof(AuthErrorDto), 400 /*Bad Request*/)]
	[ProducesResponseType(typeof(Auth2RegistrationRequestDto), 498 /*498 UserRequiresTwoFactorRegistration*/)]
	[ProducesResponseType(typeof(Auth2RequestDto), 499 /*499 UserRequiresTwoFactorEnterPin*/)]
	[ProducesResponseType(typeof(AuthNewPasswordRequestDto), 497 /*497 UserPasswordExpired*/)]
	[Action(ActionType.Login)]
	public async Task<ActionResult<AuthResponseDto>> Login([FromBody] AuthRequestDto request, CancellationToken cancellationToken)
	{
		#region Авторизация пользователя системы

		object responseData = await AuthenticateUserAsync(request, cancellationToken);

		if (responseData is AuthErrorDto authError)
			return BadRequest(authError);

		if (responseData is Auth2RegistrationRequestDto authRequest)
			return new ObjectResult(authRequest) { StatusCode = 498 };

		if (responseData is Auth2RequestDto auth2Request)
			return new ObjectResult(auth2Request) { StatusCode = 499 };

		if (responseData is AuthNewPasswordRequestDto auth3Request)
			return new ObjectResult(auth3Request) { StatusCode = 497 };
		#endregion

		return Ok(responseData);
	}

	#endregion Login Action

	#region Logout Action

	/// <summary>
	///   <para>Выполняет выход из системы (дерегистрацию сессии).</para>
	///   <para>Для идентификации сессии определяется идентификатор сессии. Если указано свойство 
	///     <see cref="HttpContext.Items">HttpContext.Items</see> и в него записано значение 
	///     с ключом <b>session_id</b>, то это значение используется в качестве идентификатора. 
	///     В противном случае определяется токен доступа, указанный в заголовке 
	///     <b>Authorization</b>, и из него извлекается идентификатор сессии.</para>
	///   <para>В случае, если не удается определить идентификатор сессии, возвращается код 400 и объект с описанием ошибки.</para>
	///   <para>В случае, если по указанному идентификатору не удается найти сессию, возвращается код 204.</para>
	///   <para>В случае, если сессия была успешно удалена, возвращается код 204.</para>
	///   <para>В случае, если выполнение метода вызвано ошибкой на сервере, возвращается код 500.</para>
	/// </summary>
	/// <param name="cancellationToken">
	///   Токен отмены задачи.
	/// </param>
	/// <returns>
	///   Задача.
	/// </returns>
	[HttpPost("logout")]
#pragma warning disable CA1825
	[ProducesResponseType(204 /*No Content*/)]
#pragma warning restore CA1825
	[ProducesResponseType(typeof(AuthErrorDto), 400 /*Bad Request*/)]
	[Action(ActionType.Logout)]
	public async Task<ActionResult> Logout(CancellationToken cancellationToken)
	{
		Guid sessionId = HttpContext.GetSessionId();
		if (sessionId == Guid.Empty)
		{
			string? accessToken = HttpContext.Request.Headers.GetJwtAccessToken();
			if (string.IsNullOrEmpty(accessToken))
				return BadRequest(new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.AuthenticationParametersAreNotSpecified
				});

			var validationParameters = new TokenValidationParameters {
				ValidateAudience = true,
				ValidateIssuer = true,
				ValidateIssuerSigningKey = true,
				ValidateLifetime = false,
				ValidAudience = "Welletec",
				ValidIssuer = "Welletec",
				IssuerSigningKey = _CryptographicKeysSource.PublicSecurityKey
			};
			var handler = new JwtSecurityTokenHandler();
			SecurityToken securityToken;
			try
			{
				handler.ValidateToken(accessToken, validationParameters, out securityToken);
			}
			catch (Exception)
			{
				return BadRequest(new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.InvalidOrExpiredAccessTokenIsSpecified
				});
			}

			if (securityToken is not JwtSecurityToken jwtSecurityToken)
				return BadRequest(new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.InvalidOrExpiredAccessTokenIsSpecified
				});

			string? sessionIdToken = jwtSecurityToken.Claims?.FirstOrDefault(item => item.Type == "session")?.Value;
			if (!string.IsNullOrEmpty(sessionIdToken) && Guid.TryParse(sessionIdToken, out Guid sessionIdClaim))
				sessionId = sessionIdClaim;

			if (sessionId == Guid.Empty)
				return BadRequest(new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.SessionIdentifierIsNotSpecified
				});
		}

		await _Repository.Sessions.DeleteAsync(sessionId, cancellationToken);

		return NoContent();
	}


	#endregion Logout Action

	#region Check Action

	/// <summary>
	///   <para>Выполняет проверку активности сессии.</para>
	///   <para>Для идентификации сессии определяется идентификатор сессии. Если указано свойство 
	///     <see cref="HttpContext.Items">HttpContext.Items</see> и в него записано значение 
	///     с ключом <b>session_id</b>, то это значение используется в качестве идентификатора. 
	///     В противном случае определяется токен доступа, указанный в заголовке 
	///     <b>Authorization</b>, и из него извлекается идентификатор сессии.</para>
	///   <para>В случае, если не удается определить идентификатор сессии, возвращается код 400 и объект с описанием ошибки.</para>
	///   <para>В случае, если по указанному идентификатору не удается найти сессию, возвращается код 400.</para>
	///   <para>В случае, если сессия существует, но ее пользователь уже заблокирован, возвращается код 400.</para>
	///   <para>В случае, если сессия существует и ее пользователь активен, возвращается код 204.</para>
	///   <para>В случае, если выполнение метода вызвано ошибкой на сервере, возвращается код 500.</para>
	/// </summary>
	/// <param name="cancellationToken">
	///   Токен отмены задачи.
	/// </param>
	/// <returns>
	///   Задача.
	/// </returns>
	[HttpPost("check")]
#pragma warning disable CA1825
	[ProducesResponseType(204 /*No Content*/)]
#pragma warning restore CA1825
	[ProducesResponseType(typeof(AuthErrorDto), 400 /*Bad Request*/)]
	public async Task<ActionResult> Check(CancellationToken cancellationToken)
	{
		DateTime nowDateTime = DateTime.UtcNow;

		if (HttpContext.Request.Headers.Authorization.Count > 0 && !HttpContext.User.Claims.Any())
		{
			return BadRequest(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.InvalidOrExpiredAccessTokenIsSpecified
			});
		}

		Guid sessionId = HttpContext.GetSessionId();
		if (sessionId == Guid.Empty)
		{
			return BadRequest(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.SessionIdentifierIsNotSpecified
			});
		}

		Session? session = await _Repository.Sessions.ReadAsync(sessionId, cancellationToken);
		if (session == null)
		{
			return BadRequest(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.FailedToGetSessionByIdentifier
			});
		}

		UserStatus? userStatus = await _Repository.Users.ReadStatusAsync(session.UserId, CancellationToken.None);
		if (userStatus != UserStatus.Normal)
		{
			await _Repository.Sessions.DeleteAsync(sessionId, cancellationToken);
			return BadRequest(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.UserIsBlockedContactTheAdministrator
			});
		}

		if (session.ProductsKitId.HasValue && await _Repository.ProductsKits.ExistsAsync(session.ProductsKitId.Value, cancellationToken) == false)
		{
			await _Repository.Sessions.DeleteAsync(session.Id, cancellationToken);
			return BadRequest(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.ProductsKitNotFound
			});
		}

		await _Repository.Users.UpdateLldtAsync(session.UserId, nowDateTime, cancellationToken);

		return NoContent();
	}

	#endregion Check Action

	#region Refresh Action

	[HttpPost("refresh")]
	[Consumes("text/plain")]
	[Produces("application/json")]
	[ProducesResponseType(200 /*OK*/)]
	[ProducesResponseType(typeof(AuthErrorDto), 400 /*Bad Request*/)]
	[ProducesResponseType(401 /*Unauthorized*/)]
	[Action(ActionType.UpdateAccessToken)]
	public async Task<ActionResult<AuthResponseDto>> Refresh([FromBody] string refreshToken, CancellationToken cancellationToken)
	{
		DateTime nowDateTime = DateTime.UtcNow;

		if (Guid.TryParse(refreshToken, out Guid refreshTokenId) == false)
		{
			return BadRequest(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.RefreshTokenIsNotSpecifiedOrNotRecognized
			});
		}

		AccessToken? accessToken = await _Repository.AccessTokens.ReadByRefreshTokenAsync(refreshTokenId, cancellationToken);
		if (accessToken == null)
		{
			return BadRequest(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.RefreshTokenNotFound
			});
		}

		if (accessToken.ExpirationTime.AddDays(3) < nowDateTime)
		{
			await _Repository.AccessTokens.DeleteAsync(accessToken.Id, CancellationToken.None);
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.RefreshTokenLifetimeExpired
			});
		}

		Session? session = await _Repository.Sessions.ReadAsync(accessToken.SessionId, cancellationToken);
		if (session == null)
		{
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.SessionNotFound
			});
		}

		User? user = await _Repository.Users.ReadAsync(session.UserId, CancellationToken.None);
		if (user == null || user.Status != UserStatus.Normal)
		{
			await _Repository.Sessions.DeleteAsync(session.Id, cancellationToken);
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.UserIsBlockedContactTheAdministrator
			});
		}

		if (session.ProductsKitId.HasValue && await _Repository.ProductsKits.ExistsAsync(session.ProductsKitId.Value, cancellationToken) == false)
		{
			await _Repository.Sessions.DeleteAsync(session.Id, cancellationToken);
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.ProductsKitNotFound
			});
		}

		string? productsKitsTimestamp = await _Repository.Metadata.ReadAsync("ProductsKitsTimestamp", cancellationToken);

		List<Guid> rolesIds = await _Repository.OrgStructure.ReadAllUserRolesIdsAsync(user.Id, cancellationToken);
		List<Guid> allRoles = rolesIds.Concat(await _Repository.OrgStructure.ReadAllUserInheritedRolesIdsAsync(user.Id, cancellationToken)).Distinct().ToList();
		List<Guid> postsIds = await _Repository.OrgStructure.ReadAllUserPostsIdsAsync(user.Id, cancellationToken);
		await _Repository.Users.UpdateLldtAsync(session.UserId, nowDateTime, CancellationToken.None);

		await _Repository.AccessTokens.DeleteAsync(accessToken.Id, CancellationToken.None);
		double accessTokenExpiration = (accessToken.ExpirationTime - accessToken.CreationTime).TotalMinutes;
		accessToken.Id = Guid.NewGuid();
		accessToken.RefreshToken = Guid.NewGuid();
		accessToken.CreationTime = nowDateTime;
		accessToken.ExpirationTime = nowDateTime.AddMinutes(accessTokenExpiration);
		await _Repository.AccessTokens.CreateAsync(accessToken, CancellationToken.None);

		var accessTokenTimeSpan = accessToken.ExpirationTime - accessToken.CreationTime;

		return Ok(new AuthResponseDto {
			AccessToken = JwtFactory.Create(session, accessToken, _CryptographicKeysSource.PrivateSecurityKey, user, allRoles, postsIds, session.ProductsKitId, productsKitsTimestamp),
			ExpiresIn = (int)accessTokenTimeSpan.TotalSeconds,
			RefreshToken = accessToken.RefreshToken.ToString("N")
		});
	}

	#endregion Refresh Action

	#region Exchange Action

	[HttpPost("exchange")]
	[Authorize(Roles = "User")]
	[Produces("application/json")]
	[ProducesResponseType(200 /*OK*/)]
	[ProducesResponseType(typeof(AuthErrorDto), 400 /*Bad Request*/)]
	[ProducesResponseType(401 /*Unauthorized*/)]
	[Action(ActionType.ExchangeAccessToken)]
	public async Task<ActionResult<AuthResponseDto>> Exchange(CancellationToken cancellationToken)
	{
		DateTime nowDateTime = DateTime.UtcNow;

		Guid accessTokenId = HttpContext.GetAccessTokenId();
		if (accessTokenId == Guid.Empty)
		{
			return BadRequest(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.AccessTokenIdentifierIsNotSpecified
			});
		}

		AccessToken? accessToken = await _Repository.AccessTokens.ReadAsync(accessTokenId, cancellationToken);
		if (accessToken == null)
		{
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.AccessTokenNotFound
			});
		}

		if (accessToken.ExpirationTime < nowDateTime)
		{
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.AccessTokenLifetimeExpired
			});
		}

		Session? session = await _Repository.Sessions.ReadAsync(accessToken.SessionId, cancellationToken);
		if (session == null)
		{
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.SessionNotFound
			});
		}

		User? user = await _Repository.Users.ReadMinimumByIdAsync(session.UserId, cancellationToken);
		if (user == null || user.Status != UserStatus.Normal)
		{
			await _Repository.Sessions.DeleteAsync(session.Id, cancellationToken);
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.UserIsBlockedContactTheAdministrator
			});
		}

		if (session.ProductsKitId.HasValue && await _Repository.ProductsKits.ExistsAsync(session.ProductsKitId.Value, cancellationToken) == false)
		{
			await _Repository.Sessions.DeleteAsync(session.Id, cancellationToken);
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.ProductsKitNotFound
			});
		}

		await _Repository.Users.UpdateLldtAsync(session.UserId, nowDateTime, CancellationToken.None);

		accessToken.Id = Guid.NewGuid();
		accessToken.RefreshToken = Guid.NewGuid();
		accessToken.CreationTime = nowDateTime;
		accessToken.ExpirationTime = nowDateTime.AddMinutes(10);

		string? productsKitsTimestamp = await _Repository.Metadata.ReadAsync("ProductsKitsTimestamp", cancellationToken);

		if (HttpContext.Request.Headers.TryGetValue("x-cas-product-server", out var productServerId))
		{
			string productServerIdString = productServerId.FirstOrDefault() ?? string.Empty;

			if (!string.IsNullOrEmpty(productServerIdString))
			{
				if (!await _Repository.Products.ExistsWebServerWithIdentifierAsync(productServerIdString, cancellationToken))
				{
					return BadRequest(new AuthErrorDto
					{
						Error = "invalid_request",
						ErrorDescription = Resources.ProductServerNotFound
					});
				}

				accessToken.ExpirationTime = nowDateTime.AddDays(1);
			}
			else
			{
				return BadRequest(new AuthErrorDto
				{
					Error = "invalid_request",
					ErrorDescription = Resources.ServerIdHasInvalidFormat
				});
			}
		}
		await _Repository.AccessTokens.CreateAsync(accessToken, cancellationToken);
		return new AuthResponseDto {
			AccessToken = JwtFactory.Create(accessToken, _CryptographicKeysSource.PrivateSecurityKey, HttpContext.User, productsKitsTimestamp),
			ExpiresIn = (int)(accessToken.ExpirationTime - accessToken.CreationTime).TotalSeconds,
			RefreshToken = accessToken.RefreshToken.ToString("N")
		};
	}

	#endregion Exchange Action

	#region GetSession Action

	[HttpPost("get-session")]
	[Authorize(Roles = "User")]
	[Produces("application/json")]
	[ProducesResponseType(200 /*OK*/)]
	[ProducesResponseType(typeof(AuthErrorDto), 400 /*Bad Request*/)]
	[ProducesResponseType(typeof(AuthErrorDto), 401 /*Unauthorized*/)]
	[Action(ActionType.GetSession)]
	public async Task<ActionResult<UserSessionDto>> GetSession(CancellationToken cancellationToken)
	{
		DateTime nowDateTime = DateTime.UtcNow;

		Guid accessTokenId = HttpContext.GetAccessTokenId();
		if (accessTokenId == Guid.Empty)
		{
			return BadRequest(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.AccessTokenIdentifierIsNotSpecified
			});
		}

		AccessToken? accessToken = await _Repository.AccessTokens.ReadAsync(accessTokenId, cancellationToken);
		if (accessToken == null)
		{
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.AccessTokenNotFound
			});
		}

		if (accessToken.ExpirationTime < nowDateTime)
		{
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.AccessTokenLifetimeExpired
			});
		}

		Session? session = await _Repository.Sessions.ReadAsync(accessToken.SessionId, cancellationToken);
		if (session == null)
		{
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.FailedToGetSessionByIdentifier
			});
		}

		User? user = await _Repository.Users.ReadAsync(session.UserId, cancellationToken);
		if (user == null || user.Status != UserStatus.Normal)
		{
			await _Repository.Sessions.DeleteAsync(session.Id, cancellationToken);
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.UserIsBlockedContactTheAdministrator
			});
		}

		if (session.ProductsKitId.HasValue && await _Repository.ProductsKits.ExistsAsync(session.ProductsKitId.Value, cancellationToken) == false)
		{
			await _Repository.Sessions.DeleteAsync(session.Id, cancellationToken);
			return Unauthorized(new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.ProductsKitNotFound
			});
		}

		await _Repository.Users.UpdateLldtAsync(session.UserId, nowDateTime, cancellationToken);

		List<Role> userRoles = await _Repository.OrgStructure.ReadAllUserRolesAsync(user.Id, cancellationToken);
		List<Role> userInheritedRoles = await _Repository.OrgStructure.ReadAllUserInheritedRolesAsync(user.Id, cancellationToken);
		List<Post> userPosts = await _Repository.OrgStructure.ReadAllUserPostsAsync(user.Id, cancellationToken);

		//Проверяем, был ли указан ключ продукта
		ProductsKitDto? productsKitDto = null;
		if (session.ProductsKitId.HasValue)
		{
			//если ключ указан, то получаем его из базы данных
			var productsKit = await _Repository.ProductsKits.ReadAsync(session.ProductsKitId.Value, cancellationToken);
			//если ключ успешно получен
			if (productsKit != null)
			{
				//преобразуем его в DTO
				productsKitDto = productsKit.ToDto();
				//создаем список продуктов в его составе
				productsKitDto.Products = [];
				//Получаем компоненты ключа продукта
				var (ws, db, apps) = await _Repository.ProductsKits.ReadAllComponentsAsync(productsKit.Id, cancellationToken);

				//Получаем каждую совокупность
				var productIds = ws.Select(item => item.ProductId).Distinct().ToList();
				foreach (var productId in productIds)
				{
					var productWs = ws.FirstOrDefault(item => item.ProductId == productId);
					var productDb = db.FirstOrDefault(item => item.ProductId == productId);
					var productApp = apps.FirstOrDefault(item => item.ProductId == productId);

					productsKitDto.Products.Add(new()
					{
						Id = productId,
						WebServer = productWs != null ? productWs.ToDto() : null,
						Database = productDb != null ? productDb.ToDto() : null,
						AppServer = productApp != null ? productApp.ToDto() : null
					});
				}
			}
		}

		return new UserSessionDto {
			Id = session.Id,
			User = user.ToDto(),
			Roles = userRoles.Concat(userInheritedRoles).Distinct().ToDtoList(),
			Posts = userPosts.Select(item => item.ToDto()).ToList(),
			ProductsKit = productsKitDto!
		};
	}

	#endregion GetSession Action

	#region ChangePassword Action

	[HttpPost("change-password")]
	[Consumes("application/json")]
	[ProducesResponseType(200 /*OK*/)]
	[ProducesResponseType(typeof(AuthErrorDto), 400 /*Bad Request*/)]
	[ProducesResponseType(typeof(ValidationProblemDetails), 422 /*Unprocessable Entity*/)]
	[Action(ActionType.ChangePassword)]
	public async Task<ActionResult> ChangePassword([FromBody] AuthChangePasswordRequestDto request, CancellationToken cancellationToken)
	{
		if (request.SessionId == Guid.Empty)
		{
			return BadRequest(new AuthErrorDto
			{
				Error = "invalid_request",
				ErrorDescription = Resources.InvalidChangePasswordRequest
			});
		}

		ChangePasswordSession? session = _ChangePasswordSessionsManager.GetSession(request.SessionId);
		if (session == null)
		{
			return BadRequest(new AuthErrorDto
			{
				Error = "invalid_request",
				ErrorDescription = Resources.InvalidChangePasswordRequest
			});
		}

		ModelStateDictionary modelState = await _PasswordValidator.ValidateAsync(session.UserId, request.NewPassword, session.Password, cancellationToken);

		if (!modelState.IsValid)
		{
			ModelStateDictionary modelStateDictionary = new();
			IEnumerable<ModelError>? errors = modelState["Password"]?.Errors;

			foreach (var error in errors ?? Enumerable.Empty<ModelError>())
			{
				modelStateDictionary.AddModelError("NewPassword", error.ErrorMessage);
			}

			return ValidationProblem(modelStateDictionary);
		}

		string newPasswordHash = PasswordHashGenerator.Create(request.NewPassword);

		await _Repository.Users.UpdatePasswordAsync(session.UserId, newPasswordHash, null, cancellationToken);

		int passwordHistoryLength = (int)_ServerConfig.Security.Passwords.HistoryLength;
		if (passwordHistoryLength > 0)
		{
			await _Repository.PasswordsHistory.CreateAsync(session.UserId, newPasswordHash, cancellationToken);
			await _Repository.PasswordsHistory.DeleteOldestAsync(session.UserId, passwordHistoryLength, cancellationToken);
		}

		_ChangePasswordSessionsManager.DeleteSession(request.SessionId);

		return Ok();
	}

	#endregion ChangePassword Action

	#region GetPublicKey Action

	[HttpPost("get-public-key")]
	[Produces("application/octet-stream")]
	[ProducesResponseType(200 /*OK*/)]
	[ProducesResponseType(typeof(ProblemDetails), 404 /*Not Found*/)]
	public ActionResult GetPublicKey()
	{
		if (string.IsNullOrEmpty(_ServerConfig.Authentication.PublicKeyPath))
			return Problem(statusCode: 404);

		return PhysicalFile(Path.GetFullPath(_ServerConfig.Authentication.PublicKeyPath), "application/octet-stream", Path.GetFileName(_ServerConfig.Authentication.PublicKeyPath));
	}

	#endregion GetPublicKey Action

	#region Routines

	/// <summary>
	///   Выполняет аутентификацию и авторизацию пользователя по указанному логину или пользователя
	/// по идентификатору, указанному в составе ключа доступа (такое использование метода возможно
	/// только если доступ разрешен ранее выданным заявителю ключом доступа).
	/// </summary>
	/// <param name="request">
	///   Данные запроса клиентской стороны на аутентификацию и авторизацию пользователя в системе.
	/// </param>
	/// <param name="cancellationToken">
	///   Токен отмены задачи.
	/// </param>
	/// <returns>
	///   <para>Задача, представляющая выполняемую операцию.</para>
	///   <para>Тип возвращаемого значения изменяется в зависимости от результата выполнения задачи:</para>
	///   <para>- в случае, если авторизация и аутентификация выполнены успешно будет возвращен результат
	///         типа <see cref="AuthResponseDto"/>;</para>
	///   <para>- в случае, если пользователю необходимо выполнить Auth2-регистрацию, будет возвращен
	///         результат с типом <see cref="Auth2RegistrationRequestDto"/>;</para>
	///   <para>- в случае, если пользователю необходимо выполнить Auth2-аутентификацию, будет возвращен
	///         результат типа <see cref="Auth2RequestDto"/>;</para>
	///   <para>- в случае, если пользователю необходимо изменить пароль, будет возвращен результат
	///         с типом <see cref="AuthNewPasswordRequestDto"/>;</para>
	///   <para>- в случае, если произошла ошибка, будет возвращен результат с типом
	///         <see cref="AuthErrorDto"/>.</para>
	/// </returns>
	private async Task<object> AuthenticateUserAsync(AuthRequestDto request, CancellationToken cancellationToken)
	{
		try
		{
			request = DecryptAuthRequest(request);
		}
		catch (Exception)
		{
			return new AuthErrorDto
			{
				Error = "invalid_request",
				ErrorDescription = Resources.FailedToDecryptReceivedData
			};
		}

		//Переменная с результатом
		User? user;
		if (!string.IsNullOrEmpty(request.Login))
		{
			//Проверка на наличие пароля, так как пользователь не может быть без него
			if (string.IsNullOrEmpty(request.Password))
			{
				return new AuthErrorDto
				{
					Error = "invalid_request",
					ErrorDescription = Resources.LoginOrPasswordIsNotSpecified
				};
			}


			//Получение минимума данных об аутентифицированном пользователе
			user = (await _Repository.Users.ReadMinimumByLoginAsync(request.Login, cancellationToken));
		}
		else
		{
			string? jwtAccessToken = HttpContext.Request.Headers.GetJwtAccessToken();
			if (string.IsNullOrEmpty(jwtAccessToken))
				return new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.AuthenticationParametersAreNotSpecified
				};

			var validationParameters = new TokenValidationParameters {
				ValidateAudience = true,
				ValidateIssuer = true,
				ValidateIssuerSigningKey = true,
				ValidateLifetime = true,
				ValidAudience = "Welletec",
				ValidIssuer = "Welletec",
				IssuerSigningKey = _CryptographicKeysSource.PublicSecurityKey
			};
			var handler = new JwtSecurityTokenHandler();
			SecurityToken securityToken;
			try
			{
				handler.ValidateToken(jwtAccessToken, validationParameters, out securityToken);
			}
			catch (Exception)
			{
				return new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.InvalidOrExpiredAccessTokenIsSpecified
				};
			}

			if (securityToken is not JwtSecurityToken jwtSecurityToken)
				return new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.InvalidOrExpiredAccessTokenIsSpecified
				};

			Guid sessionId = Guid.Empty;
			string? sessionIdToken = jwtSecurityToken.Claims?.FirstOrDefault(item => item.Type == "session")?.Value;
			if (!string.IsNullOrEmpty(sessionIdToken) && Guid.TryParse(sessionIdToken, out Guid sessionIdClaim))
				sessionId = sessionIdClaim;

			if (sessionId == Guid.Empty)
				return new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.SessionIdentifierIsNotSpecified
				};

			await _Repository.Sessions.DeleteAsync(sessionId, cancellationToken);

			Guid userId = Guid.Empty;
			string? userIdToken = jwtSecurityToken.Claims?.FirstOrDefault(item => item.Type == "nameidentifier")?.Value;
			if (!string.IsNullOrWhiteSpace(userIdToken) && Guid.TryParse(userIdToken, out Guid userIdClaim))
				userId = userIdClaim;

			if (userId == Guid.Empty)
				return new AuthErrorDto {
					Error = "invalid_request",
					ErrorDescription = Resources.UserIdentifierIsNotSpecified
				};

			user = await _Repository.Users.ReadMinimumByIdAsync(userId, cancellationToken);
		}

		if (request.ProductsKitId.HasValue && await _Repository.ProductsKits.ExistsAsync(request.ProductsKitId.Value, cancellationToken) == false)
		{
			return new AuthErrorDto {
				Error = "invalid_request",
				ErrorDescription = Resources.ProductsKitNotFound
			};
		}

		//Проверка на существование пользователя в базе данных
		if (user == null)
		{
			return new AuthErrorDto {
				Error = "invalid_client",
				ErrorDescription = Resources.InvalidLoginOrPassword
			};
		}

		//Проверка на разрешённый статус
		if (user.Status != UserStatus.Normal)
		{
			return new AuthErrorDto
			{
				Error = "invalid_client",
				ErrorDescription = Resources.UserIsBlockedContactTheAdministrator
			};
		}

		if (user.IsExternal)
		{
			// Аутентификация внешних пользователей не поддерживается
			return new AuthErrorDto
			{
				Error = "invalid_client",
				ErrorDescription = Resources.AuthenticationOfExternalUsersIsNotSupported
			};
		}

		if (!string.IsNullOrEmpty(request.Login) && !string.IsNullOrEmpty(request.Password))
		{
			// Проверка пароля
			string? passwordHash = PasswordHashGenerator.FigureOut(request.Password, user, _Logger);
			if (string.IsNullOrEmpty(passwordHash))
			{
				//Увеличение кол-ва неудачных попыток, если такая возможно
				if (_ServerConfig.Security.MaximumFaultLoginAttempts == 0)
				{
					return new AuthErrorDto
					{
						Error = "invalid_client",
						ErrorDescription = Resources.InvalidLoginOrPassword
					};
				}
				else
				{
					//Увеличение числа плохих попыток входа
					if (user.Flac + 1 < _ServerConfig.Security.MaximumFaultLoginAttempts)
					{
						await _Repository.Users.UpdateFlacAsync(user.Id, (byte)(user.Flac + 1), cancellationToken);
						string message = Resources.InvalidLoginOrPassword;
						//Вывести дополнительное сообщение если след. попытка станет блокирующей вход
						if (user.Flac + 2 == _ServerConfig.Security.MaximumFaultLoginAttempts)
							message = message + "\n\n" + Resources.UserWillBeBlockedTheNextUnsuccessfulLoginAttempt;
						return new AuthErrorDto
						{
							Error = "invalid_client",
							ErrorDescription = message
						};
					}

					//Обнуление числа плохих попыток входа
					await _Repository.Users.UpdateFlacAsync(user.Id, 0, cancellationToken);

					//Блокирование входа для этого юзера
					await _Repository.Users.UpdateStatusAsync(user.Id, UserStatus.Blocked, cancellationToken);

					//Данные для синхронизации
					if (_ServerConfig.Synchronization.IsEnabled)
					{
						long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

						long? lastChangeTimestamp = await _Repository.GetTimestamp(cancellationToken);

						JsonObject json = new() {
							{ nameof(user.Id).ToCamelCase(), user.Id },
							{ nameof(user.Status).ToCamelCase(), (int)UserStatus.Blocked }
						};
						string jsonData = JsonSerializer.Serialize(json, Globals.DefaultJsonSerializerOptions);

						MessageDto synchronizationMessageDto = new()
						{
							Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(timestamp).UtcDateTime,
							PrevTimestamp = lastChangeTimestamp.HasValue ? DateTimeOffset.FromUnixTimeMilliseconds(lastChangeTimestamp.Value).UtcDateTime : null,
							Type = ActionType.UpdateUserStatus,
							Data = jsonData
						};

						_MessageBroker.PostSynchronizationMessage(synchronizationMessageDto);
						await _Repository.Metadata.CreateOrUpdateAsync("LastChangeTimestamp", timestamp.ToString(CultureInfo.InvariantCulture), cancellationToken);
					}

					return new AuthErrorDto
					{
						Error = "invalid_client",
						ErrorDescription = Resources.InvalidLoginOrPassword + "\n\n" + Resources.UserIsBlockedContactTheAdministrator
					};
				}
			}

			//Если пароль не соответствует
			if (passwordHash != user.Password)
			{
				//Обновление пароля
				await _Repository.Users.UpdatePasswordAsync(user.Id, passwordHash, null, cancellationToken);
				user.Password = passwordHash;
				user.PasswordData = null;

				//Данные для синхронизации
				if (_ServerConfig.Synchronization.IsEnabled)
				{
					long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

					long? lastChangeTimestamp = await _Repository.GetTimestamp(cancellationToken);

					JsonObject json = new() {
						{ nameof(user.Id).ToCamelCase(), user.Id },
						{ nameof(user.Password).ToCamelCase(), user.Password }
					};
					string jsonData = JsonSerializer.Serialize(json, Globals.DefaultJsonSerializerOptions);

					MessageDto synchronizationMessageDto = new()
					{
						Timestamp = DateTimeOffset.FromUnixTimeMilliseconds(timestamp).UtcDateTime,
						PrevTimestamp = lastChangeTimestamp.HasValue ? DateTimeOffset.FromUnixTimeMilliseconds(lastChangeTimestamp.Value).UtcDateTime : null,
						Type = ActionType.UpdateUserPassword,
						Data = jsonData
					};

					_MessageBroker.PostSynchronizationMessage(synchronizationMessageDto);
					await _Repository.Metadata.CreateOrUpdateAsync("LastChangeTimestamp", timestamp.ToString(CultureInfo.InvariantCulture), cancellationToken);
				}
			}


			PasswordsConfig passwordsConfig = _ServerConfig.Security.Passwords;

			if (passwordsConfig.ValidityPeriod > 0)
			{
				// Получение даты истечения срока действия пароля
				DateTime passwordExpirationDate = user.PasswordChangedAt.AddDays(passwordsConfig.ValidityPeriod);

				// Проверка истечения срока действия пароля
				if (passwordExpirationDate < DateTime.UtcNow)
				{
					// Создание сессии для безопасного изменения пароля и возврат AuthNewPasswordRequestDto
					Guid changePasswordSessionId = _ChangePasswordSessionsManager.CreateSession(user.Id, request.Password);
					return new AuthNewPasswordRequestDto { SessionId = changePasswordSessionId };
				}
			}
		}

		//Сброс попыток входа (т.е. разблокирование пользователя)
		//если его блокировали
		if (user.Flac > 0)
			await _Repository.Users.UpdateFlacAsync(user.Id, 0, cancellationToken);


		//Проверка на наличие MFA-аутентификации
		if (user.Mfa != Mfa.None)
		{
			//Если был отправлен ответ о результатах MFA-аутентификации
			if (request.Auth2Response != null)
			{
				//Контекст сессии
				Auth2Session? auth2Session = _Auth2Service.GetAuthSession(request.Auth2Response.SessionId);
				//Если контекст сессии не найден
				if (auth2Session == null)
				{
					return new AuthErrorDto
					{
						Error = "invalid_client",
						ErrorDescription = Resources.InvalidAuth2Response ?? ""
					};
				}

				try
				{
					//Проверка, что сессия выдана на сертификат этого пользователя
					using (var certificate = Auth2.CryptoPro.LoadCertificate(await _Repository.Users.ReadMfaDataAsync(user.Id, cancellationToken)))
						if (certificate.Thumbprint != auth2Session.Certificate.Thumbprint)
							throw new CryptoProException(Resources.InvalidAuth2Response);
					//Проверка подписи
					auth2Session.VerifySign(Convert.FromBase64String(request.Auth2Response.SignedPayload));
				}
				//Если не пройдена
				catch (Exception e)
				{
					_Logger.LogError(e, Resources.InvalidAuth2Response);
					return new AuthErrorDto
					{
						Error = "invalid_client",
						ErrorDescription = Resources.InvalidAuth2Response
					};
				}
			}
			//Если был отправлен ответ на запрос MFA-регистрации
			else if (request.Auth2RegistrationResponse != null)
			{
				//Контекст Сессии
				Auth2RegistrationSession? auth2RegistrationSession = _Auth2Service.GetRegistrationSession(request.Auth2RegistrationResponse.SessionId);
				//Если контекст сессии не найден или выдан не на ФИО этого пользователя
				if (auth2RegistrationSession == null || auth2RegistrationSession.UserFullName != await _Repository.Users.ReadMfaFullNameAsync(user.Id, cancellationToken))
				{
					return new AuthErrorDto
					{
						Error = "invalid_client",
						ErrorDescription = Resources.InvalidAuth2Response ?? ""
					};
				}

				try
				{
					//Проверка подписи
					auth2RegistrationSession.VerifySign(Convert.FromBase64String(request.Auth2RegistrationResponse.Certificate), Convert.FromBase64String(request.Auth2RegistrationResponse.SignedPayload), _ServerConfig.Authentication.TrustedCertificatesPath);
				}
				//Если не пройдена
				catch (Exception e)
				{
					_Logger.LogError(e, Resources.InvalidAuth2Response);
					return new AuthErrorDto
					{
						Error = "invalid_client",
						ErrorDescription = Resources.InvalidAuth2Response
					};
				}

				//Запись в базу данных
				await _Repository.Users.UpdateMfaDataAsync(user.Id, Convert.FromBase64String(request.Auth2RegistrationResponse.Certificate), cancellationToken);
			}
			//Если еще не было запроса MFA-аутентификации/регистрации от клиента
			else
			{
				//Получение сертификата для аутентификации
				byte[]? mfaData = await _Repository.Users.ReadMfaDataAsync(user.Id, cancellationToken);
				//Если он есть, то отправляем клиенту запрос на MFA-аутентификацию
				if (mfaData != null)
				{
					try
					{
						return _Auth2Service.CreateAuthSession(mfaData).ToDto();
					}
					catch (Exception error)
					{
						return new AuthErrorDto
						{
							Error = "invalid_client",
							ErrorDescription = error.GetMessage()
						};
					}
				}
				else
				{
					//Получение ФИО пользователя для регистрации
					string? userMfaName = await _Repository.Users.ReadMfaFullNameAsync(user.Id, cancellationToken);
					//Если ФИО пользователя не указано
					if (string.IsNullOrEmpty(userMfaName))
					{
						return new AuthErrorDto
						{
							Error = "invalid_client",
							ErrorDescription = Resources.UserNameIsNotSpecified
						};
					}

					//Формирование и отправка запроса на регистрацию
					try
					{
						return _Auth2Service.CreateRegistrationSession(userMfaName).ToDto();
					}
					catch (Exception error)
					{
						return new AuthErrorDto
						{
							Error = "invalid_client",
							ErrorDescription = error.GetMessage()
						};
					}
				}
			}
		}

		// Читаем идентификаторы прямо назначенных ролей пользователя
		List<Guid> userRolesIds = await _Repository.OrgStructure.ReadAllUserRolesIdsAsync(user.Id, cancellationToken);

		// Читаем идентификаторы наследованных ролей и объединяем их с назначенными ролями
		// для создания токена доступа, который будет содержать все идентификаторы ролей
		List<Guid> rolesIds = userRolesIds.Concat(await _Repository.OrgStructure.ReadAllUserInheritedRolesIdsAsync(user.Id, cancellationToken)).Distinct().ToList();

		// Читаем идентификаторы всех должностей, занимаемых пользователем
		List<Guid> postsIds = await _Repository.OrgStructure.ReadAllUserPostsIdsAsync(user.Id, cancellationToken);


		DateTime nowDateTime = DateTime.UtcNow;

		// Запись информации о сессии пользователя в базу данных
		Session session = new() {
			Id = Guid.NewGuid(),
			UserId = user.Id,
			ProductsKitId = request.ProductsKitId
		};
		await _Repository.Sessions.CreateAsync(session, cancellationToken);

		// Создание токенов доступа и обновления
		AccessToken accessToken = new() {
			Id = Guid.NewGuid(),
			SessionId = session.Id,
			RefreshToken = Guid.NewGuid(),
			CreationTime = nowDateTime,
			ExpirationTime = nowDateTime.AddMinutes(10) // 10 минут
		};
		await _Repository.AccessTokens.CreateAsync(accessToken, CancellationToken.None);
		await _Repository.Users.UpdateLldtAsync(session.UserId, DateTime.UtcNow, cancellationToken);

		string? productsKitsTimestamp = await _Repository.Metadata.ReadAsync("ProductsKitsTimestamp", cancellationToken);

		var expiresIn = TimeSpan.FromMinutes(10);

		return new AuthResponseDto {
			AccessToken = JwtFactory.Create(session, accessToken, _CryptographicKeysSource.PrivateSecurityKey, user, rolesIds, postsIds, request.ProductsKitId, productsKitsTimestamp),
			ExpiresIn = (int)expiresIn.TotalSeconds,
			RefreshToken = accessToken.RefreshToken.ToString("N")
		};
	}

	/// <summary>
	///   Дешифрует указанный запрос на аутентификацию.
	/// </summary>
	/// <param name="request">
	///   Данные запроса клиентской стороны на аутентификацию и авторизацию пользователя в системе.
	/// </param>
	/// <returns>
	///   Запрос на аутентификацию в расшифрованном виде.
	/// </returns>
	private AuthRequestDto DecryptAuthRequest(AuthRequestDto request)
	{
		if (request.IsEncrypted != true)
			return request;

		byte[] initializationVector = Convert.FromBase64String("<BASE64_AES_IV>");
		byte[] key = Convert.FromBase64String("<BASE64_AES_KEY>");
		using var aes = System.Security.Cryptography.Aes.Create();
		aes.IV = initializationVector;
		aes.Key = key;
		var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

		var result = new AuthRequestDto {
			IsEncrypted = false,
			ProductsKitId = request.ProductsKitId,
			Auth2Response = request.Auth2Response,
			Auth2RegistrationResponse = request.Auth2RegistrationResponse
		};

		if (!string.IsNullOrEmpty(request.Login))
		{
			using var msLogin = new MemoryStream(Convert.FromBase64String(request.Login));
			using var csLogin = new System.Security.Cryptography.CryptoStream(msLogin, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
			using var readerLogin = new StreamReader(csLogin);
			result.Login = readerLogin.ReadToEnd();
		}
		if (!string.IsNullOrEmpty(request.Password))
		{
			using var msPassword = new MemoryStream(Convert.FromBase64String(request.Password));
			using var csPassword = new System.Security.Cryptography.CryptoStream(msPassword, decryptor, System.Security.Cryptography.CryptoStreamMode.Read);
			using var readerPassword = new StreamReader(csPassword);
			result.Password = readerPassword.ReadToEnd();
		}

		return result;
	}

	#endregion Routines

	#endregion Methods
}
