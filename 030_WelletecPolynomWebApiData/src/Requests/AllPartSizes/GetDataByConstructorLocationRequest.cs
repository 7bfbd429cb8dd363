using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Requests.AllPartSizes;

public class GetDataByConstructorLocationRequest : IGetDataByConstructorLocationRequest
{
    public string Location { get; set; }
}
