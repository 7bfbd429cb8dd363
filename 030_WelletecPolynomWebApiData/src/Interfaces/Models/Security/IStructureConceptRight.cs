/*
 * Holds one access subject's rights on a structure concept. The read, read-write and override
 * flags can be set, but the change permissions, the subject and the reference administrator
 * override are read-only through this interface, so implementers must supply them.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.StructureConceptRight))]
public interface IStructureConceptRight: IAccessControlObject
{
    bool Read { get; set; }
    bool ReadWrite { get; set; }
    bool CanChangeRead { get; }
    bool CanChangeReadWrite { get; }
    bool IsOverridden { get; set; }
    ISecurityAccessSubject Subject { get; } 
    bool IsOverriddenByReferenceAdministratorRight { get; } //Участник группы "Администраторы справочника" не может исключать свои права на структурные единицы
}
