/*
 * Holds one role's rights on a concept structure: read and read-write flags, whether each may be
 * changed, and an override flag. Every member, including the change permissions, is settable.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.ConceptStructureRight))]
public interface IConceptStructureRight: IAccessControlObject
{
    /// <summary>
    /// Subject is nullable, so a right may exist without a role attached.
    /// </summary>
    IRole? Subject { get; set; }
    bool Read { get; set; }
    bool ReadWrite { get; set; }
    bool CanChangeRead { get; set; }
    bool CanChangeReadWrite { get; set; }
    bool IsOverridden { get; set; }
}
