namespace Welletec.Common.Web.DataModels;

/// <summary>
/// User status.
/// </summary>
public enum UserStatus
{
    /// <summary>
    /// The user is active and not blocked.
    /// </summary>
    Normal = 0,

    /// <summary>
    /// The user is blocked.
    /// </summary>
    Blocked = 1,

    /// <summary>
    /// The user is dismissed.
    /// </summary>
    Dismissed = 2,
    // Members the application server's callers use.
    External = 3,
}
