using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;

namespace Welletec.Polynom.Web.Api.Data.Models.AllPartSizes;

public class ElementFactoryFilterTableRowCell : IElementFactoryFilterTableRowCell
{
    public int ColumnIndex { get; set; }
    public IIdentifiableObject Value { get; set; }
}
