/*
 * Compact user description for responses. Id defaults to an empty string rather than null, and it
 * adds a HasPhoto flag instead of photo data.
 */
namespace Welletec.Polynom.Web.Api.Data.Response;

using Base;
using Interfaces.Base;

public class UserBaseInfo : IdentifiableObject, IHaveId
{
  public string Id { get; set; } = string.Empty;

  public string FullName { get; set; }

  public string Login { get; set; }

  public bool IsAdministrator { get; set; }

  public bool HasPhoto { get; set; }
}
