using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

public class GetDataByConstructorLocationResponse : IGetDataByConstructorLocationResponse
{
    public IIdentifiableObject Group { get; set; }
    public string Location { get; set; }
    public Dictionary<string, string> PropertyValues { get; set; }
}
