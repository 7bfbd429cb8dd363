/*
 * Assigns a RoleInLinkDefinition value to an identifiable object; the class adds only that one
 * field.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Links
{
    public class LinkDefinitionEndRole : IdentifiableObject, ILinkDefinitionEndRole
    {
        public RoleInLinkDefinition Role { get; set; }
    }
}
