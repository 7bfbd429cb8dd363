using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Base;

public class RowPropertyDefinitionItem : AccessControlObject, IRowPropertyDefinitionItem
{
    public int Position { get; set; }
    public string Id { get; set; }
}
