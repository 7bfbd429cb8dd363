using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.User;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.User.UpdateUserRequest))]
public interface IUpdateUserRequest : IWebApiRequest
{
    IIdentifiableObject Identifier { get; set; }
    string? FirstName { get; set; }
    string? Patronymic { get; set; }
    string? LastName { get; set; }
    string? Email { get; set; }
    string? Im { get; set; }
    string? Phone { get; set; }
    string? AdditionalInfo { get; set; }
    string? Web { get; set; }
    bool? IsAdministrator { get; set; }
}
