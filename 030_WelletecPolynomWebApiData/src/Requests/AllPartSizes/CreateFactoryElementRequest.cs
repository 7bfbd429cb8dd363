using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Requests.AllPartSizes;

public class CreateFactoryElementRequest : ICreateFactoryElementRequest
{
    public IIdentifiableObject ElementGroup { get; set; }
    public List<IElementFactorySelectedRow> Rows { get; set; } = new();
}
