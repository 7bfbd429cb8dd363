/*
 * Adds a role value to an identifiable reference, so a link definition end can be referred to
 * together with the role it plays in its link definition.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Links;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkDefinitionEndRole))]
public interface ILinkDefinitionEndRole : IIdentifiableObject
{
   /// <summary>
   /// Роль связи
   /// </summary>
   public RoleInLinkDefinition Role { get; set; }
}
