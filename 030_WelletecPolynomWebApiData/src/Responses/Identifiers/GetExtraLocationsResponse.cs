using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Identifiers;

namespace Welletec.Polynom.Web.Api.Data.Responses.Identifiers;

public class GetExtraLocationsResponse : IGetExtraLocationsResponse
{
    public List<string> ExtraLocations { get; set; } = new();
}
