using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.User;

namespace Welletec.Polynom.Web.Api.Data.Requests.User;

public class AddRoleRequest : WebApiRequest, IAddRoleRequest
{
    public IIdentifiableObject Identifier { get; set; }
    public IIdentifiableObject RoleIdentifier { get; set; }
}
