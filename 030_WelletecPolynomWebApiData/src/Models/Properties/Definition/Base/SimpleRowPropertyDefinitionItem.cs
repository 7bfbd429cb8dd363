using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Base;

public class SimpleRowPropertyDefinitionItem : RowPropertyDefinitionItem, ISimpleRowPropertyDefinitionItem
{
    public string Value { get; set; }
}
