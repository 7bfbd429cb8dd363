using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Base;

/// <summary>
/// Only HaveWriteAccess is registered; unknown subtypes fall back to it when read.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(HaveWriteAccess))]
public interface IHaveWriteAccess
{
    bool WriteAccess { get; set; }
}
