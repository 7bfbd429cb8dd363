using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;

public class EnumBoolItem : EnumWithDescriptionItem, IEnumBoolItem
{
    public bool Value { get; set; }
}
