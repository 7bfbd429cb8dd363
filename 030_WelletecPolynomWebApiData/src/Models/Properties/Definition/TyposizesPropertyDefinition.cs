using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

public class TyposizesPropertyDefinition : IdentifiableObject, ITyposizesPropertyDefinition
{
    public string Prefix { get; set; }
    public IIdentifiableObject SelectedMeasureUnit { get; set; }
    public bool IsChecked { get; set; }
}
