using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;

namespace Welletec.Polynom.Web.Api.Data.Responses;

public class PropertyOwnerResponse : PropertyOwnerContainer, IPropertyOwnerResponse
{
    public IPropertyOwnerRef? PropertyOwner { get; set; }
}
