/*
 * Full user record with name parts, contact fields, administrator flag, roles and positions. Roles
 * and Positions start as empty lists, and Positions has only a getter, so callers add to it rather
 * than replace it.
 */
namespace Welletec.Polynom.Web.Api.Data.Security
{
  using Base;
  using Interfaces.Base;

  using System.Collections.Generic;
  using System.Text.Json.Serialization;

  public class User : IdentifiableObject, IHaveId
  {
    public List<Role> Roles { get; set; } = [];
    public string Id { get; set; } = string.Empty;
    public string FirstName { get; set; }
    public string Patronymic { get; set; }
    public string LastName { get; set; }
    public List<Position> Positions { get; } = [];
    public bool IsAdministrator { get; set; }
    public string Email { get; set; }
    public string FullName { get; set; }
    public string Im { get; set; }
    public string Login { get; set; }
    public string Phone { get; set; }
    /// <summary>
    /// Excluded from System.Text.Json serialization, so photo data does not appear in JSON output,
    /// while HasPhoto still does.
    /// </summary>
    [JsonIgnore]
    public string Photo { get; set; }
    public bool HasPhoto { get; set; }
    public string AdditionalInfo { get; set; }
    public string Web { get; set; }
  }
}
