/*
 * Reference-based measure entity with both the inherited Id and a Guid Uid; MeasureEntity is its
 * registered subtype.
 */
using System;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Measurements;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(MeasureEntity))]
public interface IMeasureEntity : INamedObject, IHaveId, IHaveCode, IAccessControlObject
{
    Guid Uid { get; set; }
    /// <summary>
    /// Refers to its basic unit by identity, and IMeasureUnit.MeasureEntity refers back the other
    /// way.
    /// </summary>
    IIdentifiableObject BasicUnit { get; set; }
}
