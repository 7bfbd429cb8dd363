using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.ClassificationObject;

namespace Welletec.Polynom.Web.Api.Data.Responses.ClassificationObject;

public class GetLocationsResponse : IGetLocationsResponse
{
    public List<ILocateableObject> Objects { get; set; } = new();
}
