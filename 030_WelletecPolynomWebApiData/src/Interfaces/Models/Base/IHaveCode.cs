using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Base;

/// <summary>
/// Only HaveCode is registered; unknown subtypes fall back to it.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(HaveCode))]
public interface IHaveCode
{
    string Code { get; set; }
}
