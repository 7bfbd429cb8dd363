using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

public class ElementFactoryFilterTableRow : IElementFactoryFilterTableRow
{
    public List<IElementFactoryFilterTableRowCell> Cells { get; set; } = new();
    public string AbsoluteCode { get; set; }
}
