using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Properties.Values.BinaryPropertyValue))]
public interface IBinaryPropertyValue : IRawPropertyValue
{
}
