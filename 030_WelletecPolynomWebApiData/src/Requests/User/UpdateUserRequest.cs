using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.User;

namespace Welletec.Polynom.Web.Api.Data.Requests.User;

public class UpdateUserRequest : WebApiRequest, IUpdateUserRequest
{
    public IIdentifiableObject Identifier { get; set; }
    public string? FirstName { get; set; }
    public string? Patronymic { get; set; }
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? Im { get; set; }
    public string? Phone { get; set; }
    public string? AdditionalInfo { get; set; }
    public string? Web { get; set; }
    public bool? IsAdministrator { get; set; }
}
