using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

public class GetFilterColumnResponse : IGetFilterColumnResponse
{
    public List<IFactoryFilterTable> Tables { get; set; } = new();
}
