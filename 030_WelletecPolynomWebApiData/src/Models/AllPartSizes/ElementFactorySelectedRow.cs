using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

public class ElementFactorySelectedRow : IElementFactorySelectedRow
{
    public string AbsoluteCodeTable { get; set; }
    public string AbsoluteCodeRow { get; set; }
}
