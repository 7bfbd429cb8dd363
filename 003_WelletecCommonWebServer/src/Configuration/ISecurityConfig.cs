/*
 * Unsigned read-only limits for passwords, failed logins and inactivity, plus super-user
 * credentials.
 */
namespace Welletec.Common.Web.Server.Configuration
{
    public interface ISecurityConfig
    {
        uint MinimumPasswordLength { get; }
        uint MaximumFaultLoginAttempts { get; }
        uint MaximumInactivityDays { get; }
        string SuperUser { get; }
        string SuperUserPassword { get; }
    }
}
