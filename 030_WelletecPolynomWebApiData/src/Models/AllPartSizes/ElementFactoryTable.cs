using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

public class ElementFactoryTable : IdentifiableObject, IElementFactoryTable
{
    public List<IElementFactoryTableRow> Rows { get; set; } = new();
    public List<ICoreProperty> CoreContractPropertySources { get; set; } = new();
    public string Name { get; set; }
    public string AbsoluteCode { get; set; }
    public string Id { get; set; }
}
