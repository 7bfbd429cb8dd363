/*
 * Carries a success or error authentication DTO plus an expiry stamped 60 seconds after creation,
 * in UTC.
 */
namespace Welletec.Common.Web.Server;

using Welletec.Common.Web.DataModels;

internal record DeferredAuthenticationResult
{
    public AuthResponseDto? SuccessResponse { get; set; }
    public AuthErrorDto? ErrorResponse { get; set; }
    public DateTime ExpiredIn { get; } = DateTime.UtcNow + TimeSpan.FromSeconds(60);
}
