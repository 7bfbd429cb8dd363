/*
 * Declares the creation of an access token for a given administrator and of a refresh token that
 * takes no user, their integer expiry settings, and a create, read and delete cycle for a
 * registration password located through a path.
 */
using Welletec.Polynom.Web.Administrator.Core.Models;

namespace Welletec.Polynom.Web.Administrator.Core.Interfaces;

public interface IAdministratorJwtTokenService
{
    int TokenExpires { get; }

    int RefreshTokenExpires { get; }

    string CreateToken(AdministratorUser user);

    string CreateRefreshToken();

    void CreateRegistrationPassword();

    string GetRegistrationPassword();

    void DeleteRegistrationPassword();

    string GetRegistrationPasswordPath();
}
