/*
 * Pairs a property definition with its concept property source under an identifier and access
 * control. Unlike the other search contracts here, it carries no JSON polymorphism attributes.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

public interface ISearchPropertyQualifier: IHaveId, IAccessControlObject
{
    IPropertyDefinition PropertyDefinition { get; set; }
    IConceptPropertySource ConceptPropertySource { get; set; }
}
