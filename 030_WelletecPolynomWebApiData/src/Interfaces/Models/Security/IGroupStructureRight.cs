/*
 * Adds a settable override flag to the structure right contract and serves as the element type of
 * the group security's Rights list.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.GroupStructureRight))]
public interface IGroupStructureRight : IStructureRight
{
    bool IsOverridden { get; set; }
}
