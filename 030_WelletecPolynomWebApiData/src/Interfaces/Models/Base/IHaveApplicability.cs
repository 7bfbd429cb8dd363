/*
 * Exposes one Applicability enum value; serializing through the interface writes
 * HaveApplicability's members, and any unregistered implementation falls back to this single
 * property.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(HaveApplicability))]
public interface IHaveApplicability
{
    Applicability Applicability { get; set; }
}
