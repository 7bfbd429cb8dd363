using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.BooleanPropertyDefinition))]
public interface IBooleanPropertyDefinition : IPropertyDefinition
{
}
