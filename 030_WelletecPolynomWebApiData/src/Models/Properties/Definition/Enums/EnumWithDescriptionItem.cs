using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;

public class EnumWithDescriptionItem : RowPropertyDefinitionItem, IEnumWithDescriptionItem
{
    public string? Description { get; set; }
}
