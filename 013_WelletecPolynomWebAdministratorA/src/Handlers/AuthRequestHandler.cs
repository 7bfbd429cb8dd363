/*
 * Handles the administrator's sign-up, sign-in, token refresh and sign-out for one account with a
 * fixed login, storing the user and its refresh tokens through the database context. SignUp
 * accepts only the registration password held by the token service, then uses it up. SignIn and
 * UpdateToken first purge inactive refresh tokens, then add a fresh one and return it with a new
 * access token. SignOut deletes every refresh token of the signed-in user.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Auth;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Responses.Auth;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Auth;
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Administrator.Core.Models;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Core.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Jwt;
using Microsoft.EntityFrameworkCore;
using static Welletec.Polynom.Web.Localization.Resources.ErrorStrings;

namespace Welletec.Polynom.Web.Administrator.Api.Handlers;

public class AuthRequestHandler(
	IAdministratorJwtTokenService tokenService,
	IPasswordHashGenerator passwordHashGenerator,
	IHttpContextService httpContextService,
	IWebAdministratorDbContext databaseContext)
	: IRequestHandler
{
	private const string DefaultLogin = "admin";

	/// <summary>
	/// Copying the collection with ToList lets Remove run inside the loop without changing the
	/// sequence being enumerated. The method saves on its own, so the removals stay committed even
	/// if the caller fails later.
	/// </summary>
	private async Task RemoveInActiveRefreshToken(AdministratorUser user, IWebAdministratorDbContext dbContext, CancellationToken cancellationToken)
	{
		foreach (AdministratorRefreshToken refreshToken in user.RefreshTokens.ToList())
		{
			if (!refreshToken.IsActive)
			{
				user.RefreshTokens.Remove(refreshToken);
			}
		}
		await dbContext.SaveChangesAsync(cancellationToken);
	}

	/// <summary>
	/// Works like the inactive purge but removes tokens whatever their state, so none of this
	/// user's refresh tokens exist after the save.
	/// </summary>
	private async Task RemoveAllRefreshToken(AdministratorUser user, IWebAdministratorDbContext dbContext, CancellationToken cancellationToken)
	{
		foreach (AdministratorRefreshToken refreshToken in user.RefreshTokens.ToList())
		{
			user.RefreshTokens.Remove(refreshToken);
		}
		await dbContext.SaveChangesAsync(cancellationToken);
	}

	/// <summary>
	/// Matches LoginNormalized against the upper-cased default login, "ADMIN", and yields null when
	/// no row matches.
	/// </summary>
	private async Task<AdministratorUser?> GetUser(string name, CancellationToken cancellationToken = default)
		=> await databaseContext.AdministratorUsers.Where(user => user.LoginNormalized == DefaultLogin.ToUpper()).FirstOrDefaultAsync(cancellationToken);

	public async Task<IAdministratorSignInResponse> SignIn(IAdministratorSignInRequest request, CancellationToken cancellationToken = default)
	{
		if (request is null)
		{
			throw new RequestNullException();
		}

		AdministratorUser? user = await GetUser(DefaultLogin, cancellationToken);
		if (user is null)
		{
			throw new UnauthorizedException(UserNotRegistered);
		}

		if (user.PasswordHash is null)
		{
			throw new UnauthorizedException(PasswordCannotBeEmpty);
		}

		if (!passwordHashGenerator.Verify(request.Password, user.PasswordHash))
		{
			throw new UnauthorizedException(PasswordIsIncorrect);
		}

		// The purge runs before the new token is added, so afterwards the user holds only active
		// tokens plus the one issued now.
		await RemoveInActiveRefreshToken(user, databaseContext, cancellationToken);

		// Expiry is counted in minutes from now: with RefreshTokenExpires at 1440, the token
		// expires at the same time on the next day.
		AdministratorRefreshToken refreshToken = new()
		{
			Token = tokenService.CreateRefreshToken(),
			Expires = DateTime.UtcNow.AddMinutes(tokenService.RefreshTokenExpires),
			Created = DateTime.UtcNow,
			CreatedByIp = httpContextService.GetRemoteIpAddress()
		};

		user.RefreshTokens.Add(refreshToken);

		databaseContext.AdministratorUsers.Update(user);
		await databaseContext.SaveChangesAsync(cancellationToken);

		return new AdministratorSignInResponse
		{
			Uid = user.Uid,
			Token = tokenService.CreateToken(user),
			ExpiresIn = tokenService.TokenExpires,
			RefreshToken = refreshToken.Token
		};
	}

	public async Task SignUp(IAdministratorSignUpRequest request, CancellationToken cancellationToken = default)
	{
		if (request is null)
		{
			throw new RequestNullException();
		}

		string currentRegistrationPassword = tokenService.GetRegistrationPassword();
		if (request.RegistrationPassword != currentRegistrationPassword)
		{
			throw new AppException(InvalidRegistrationPassword);
		}

		// The registration password is deleted before the user is saved, so each one works for a
		// single SignUp, even if the save below fails. A new one has to be made through
		// GetRegistrationPasswordPath.
		tokenService.DeleteRegistrationPassword();
		// If the default account already exists, only its password hash is replaced, so this call
		// also serves as a password reset.
		AdministratorUser? user = await GetUser(DefaultLogin, cancellationToken);
		if (user is null)
		{
			user = new AdministratorUser
			{
				Uid = JwtTokenTools.NormalizeId(Guid.NewGuid()),
				Login = DefaultLogin,
				LoginNormalized = DefaultLogin.ToUpper(),
				PasswordHash = passwordHashGenerator.CreatePasswordHash(request.Password),
				Created = DateTime.UtcNow
			};
			await databaseContext.AdministratorUsers.AddAsync(user, cancellationToken);
		}
		else
		{
			user.PasswordHash = passwordHashGenerator.CreatePasswordHash(request.Password);
		}

		await databaseContext.SaveChangesAsync(cancellationToken);
	}

	public async Task SignOut(CancellationToken cancellationToken = default)
	{
		// Sign-out never fails. Unauthenticated calls, an empty user id and an unknown user all
		// return without doing anything.
		if (!httpContextService.IsAuthenticated)
		{
			return;
		}

		string? userUid = httpContextService.UserUid;
		if (String.IsNullOrEmpty(httpContextService.UserUid))
		{
			return;
		}

		AdministratorUser? user = await databaseContext.AdministratorUsers.Where(user => user.Uid == userUid).FirstOrDefaultAsync(cancellationToken);
		if (user is null)
		{
			return;
		}

		await RemoveAllRefreshToken(user, databaseContext, cancellationToken);
	}

	public async Task<IAdministratorSignInResponse> UpdateToken(string refreshToken, CancellationToken cancellationToken = default)
	{
		if (String.IsNullOrEmpty(refreshToken))
		{
			throw new UnauthorizedException(ErrorCodes.InvalidRefreshToken, InvalidRefreshToken);
		}

		// Finds the owner of any stored token with this exact value, active or not. The activity
		// and expiry checks come after.
		AdministratorUser? user = await databaseContext.AdministratorUsers.Where(i => i.RefreshTokens.Any(t => t.Token == refreshToken)).FirstOrDefaultAsync(cancellationToken);
		if (user is null)
		{
			throw new UnauthorizedException(ErrorCodes.InvalidRefreshToken, InvalidRefreshToken);
		}

		AdministratorRefreshToken currentRefreshToken = user.RefreshTokens.Single(x => x.Token == refreshToken);
		if (!currentRefreshToken.IsActive)
		{
			throw new UnauthorizedException(ErrorCodes.InvalidRefreshToken, InvalidRefreshToken);
		}

		if (currentRefreshToken.Expires <= DateTime.UtcNow)
		{
			throw new UnauthorizedException(ErrorCodes.InvalidRefreshToken, InvalidRefreshToken);
		}

		// The purge runs while the current token is still active, so it survives. It is then
		// marked revoked, linked to its replacement through ReplacedByToken and the new token's
		// IP, and saved together with that replacement.
		await RemoveInActiveRefreshToken(user, databaseContext, cancellationToken);

		AdministratorRefreshToken newRefreshToken = new()
		{
			Token = tokenService.CreateRefreshToken(),
			Expires = DateTime.UtcNow.AddMinutes(tokenService.RefreshTokenExpires),
			Created = DateTime.UtcNow,
			CreatedByIp = httpContextService.GetRemoteIpAddress()
		};

		user.RefreshTokens.Add(newRefreshToken);

		currentRefreshToken.Revoked = DateTime.UtcNow;
		currentRefreshToken.RevokedByIp = newRefreshToken.CreatedByIp;
		currentRefreshToken.ReplacedByToken = newRefreshToken.Token;

		databaseContext.AdministratorUsers.Update(user);

		await databaseContext.SaveChangesAsync(cancellationToken);

		return new AdministratorSignInResponse
		{
			Uid = user.Uid,
			Token = tokenService.CreateToken(user),
			ExpiresIn = tokenService.TokenExpires,
			RefreshToken = newRefreshToken.Token
		};
	}

	/// <summary>
	/// True as soon as any administrator row exists, whatever its login or password state.
	/// </summary>
	public async Task<IRegisteredResponse> Registered(CancellationToken cancellationToken = default)
	{
		bool registered = await databaseContext.AdministratorUsers.AnyAsync(cancellationToken);
		return new RegisteredResponse
		{
			Registered = registered
		};
	}

	public async Task<IRegistrationPasswordPathResponse> GetRegistrationPasswordPath(CancellationToken cancellationToken = default)
	{
		await Task.CompletedTask;

		// A password is created first, so the path is only asked for once a registration password
		// exists.
		tokenService.CreateRegistrationPassword();
		return new RegistrationPasswordPathResponse
		{
			RegistrationPasswordPath = tokenService.GetRegistrationPasswordPath()
		};
	}
}
