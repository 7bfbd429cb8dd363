using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

public class ElementFactoryFilterTable : IdentifiableObject, IElementFactoryFilterTable
{
    public List<IElementFactoryFilterTableColumn> Columns { get; set; } = new();
    public List<IElementFactoryFilterTableRow> Rows { get; set; } = new();
    public string AbsoluteCode { get; set; }
    public string Name { get; set; }
}
