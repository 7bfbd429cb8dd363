using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ClassificationObject;

namespace Welletec.Polynom.Web.Api.Data.Requests.ClassificationObject;

public class GetLocationsRequest : IGetLocationsRequest
{
    public List<IIdentifiableObject> Identifiers { get; set; } = new();
}
