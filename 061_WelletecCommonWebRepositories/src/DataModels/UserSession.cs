using System;
using System.Collections.Generic;

namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// DataModel of the UserSession
/// </summary>
public record UserSession
{
    /// <summary>
    /// User session identifier
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// User session refresh token
    /// </summary>
    public Guid RefreshToken { get; set; }

    /// <summary>
    /// User session user
    /// </summary>
    public User User { get; set; } = new User();

    /// <summary>
    /// User session roles
    /// </summary>
    public List<Role> Roles { get; set; } = new List<Role>();

    /// <summary>
    /// User session posts
    /// </summary>
    public List<Post> Posts { get; set; } = new List<Post>();
}
