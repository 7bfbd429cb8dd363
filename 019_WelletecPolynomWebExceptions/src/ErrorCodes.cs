/*
 * Holds the numeric codes stored in AppException.Code. The 400-range values reuse HTTP status
 * numbers, while the 700 and 800 ranges are specific to this program. The fields are static
 * readonly rather than const, so they cannot be used as switch case labels or attribute arguments.
 */
namespace Welletec.Polynom.Web.Exceptions;

public static class ErrorCodes
{
    public static readonly int Success = 0;
    public static readonly int Unknown = 1;
    public static readonly int BadRequest = 400;
    public static readonly int Unauthorized = 401;
    public static readonly int PolynomSessionNotFound = 402;
    public static readonly int AccessDenied = 403;
    public static readonly int NotFound = 404;
    public static readonly int UserNotFoundException = 405;
    public static readonly int InvalidHttpContext = 700;
    public static readonly int ServerNotResponding = 704;
    public static readonly int InvalidObjectType = 800;
    public static readonly int InvalidStorageVersion = 801;
    public static readonly int InvalidAccessToken = 802;
    public static readonly int InvalidRefreshToken = 803;
}
