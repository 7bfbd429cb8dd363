using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.Container;

namespace Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

public class GetFilterValuesResponse : PropertyOwnerContainer, IGetFilterValuesResponse
{
    public IElementFactory ElementFactory { get; set; }
}
