using Microsoft.AspNetCore.Identity;

namespace WebApplicationRazor.Models;

/// <summary>
/// Класс представляющий пользователя, выводит ID 
/// </summary>
public class RepoIdentityUser : IdentityUser
{
    /// <summary>
    /// Separate from the inherited Id; the names differ only by case.
    /// </summary>
    public string id { get; set; } = string.Empty;
}
