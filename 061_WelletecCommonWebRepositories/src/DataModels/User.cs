using System;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// DataModel of the User
/// </summary>
public record User
{
    /// <summary>
    /// User identifier
    /// </summary>
    public Guid Id { get; set; } = Guid.Empty;

    /// <summary>
    /// User login
    /// </summary>
    public string Login { get; set; } = string.Empty;

    /// <summary>
    /// User password
    /// </summary>
    public string? Password { get; set; }

    /// <summary>
    /// User password data
    /// </summary>
    public string? PasswordData { get; set; }

    /// <summary>
    /// User first name
    /// </summary>
    public string FirstName { get; set; } = string.Empty;

    /// <summary>
    /// User middle name
    /// </summary>
    public string MiddleName { get; set; } = string.Empty;

    /// <summary>
    /// User last name
    /// </summary>
    public string LastName { get; set; } = string.Empty;

    /// <summary>
    /// User description
    /// </summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>
    /// User email
    /// </summary>
    public string? Email { get; set; }

    /// <summary>
    /// User phone
    /// </summary>
    public string? Phone { get; set; }

    /// <summary>
    /// User photo
    /// </summary>
    public byte[]? Photo { get; set; }

    /// <summary>
    /// User status
    /// </summary>
    public UserStatus Status { get; set; }

    /// <summary>
    /// User flac
    /// </summary>
    public byte Flac { get; set; }

    /// <summary>
    /// User mfa
    /// </summary>
    public byte Mfa { get; set; }

    /// <summary>
    /// User mfa data
    /// </summary>
    public byte[]? MfaData { get; set; }

    /// <summary>
    /// User is external
    /// </summary>
    public bool IsExternal { get; set; } = false;

    /// <summary>
    /// User password changed at
    /// </summary>
    public DateTime PasswordChangedAt { get; set; } = DateTime.UtcNow;
}
