/*
 * Declares low-level value assignment for property owners: plain, linked and formula values, each
 * bound to an owner, a definition and the current concept.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

public interface IPropertyRepository : IRepository<IIdentifiableObject>
{
    /// <summary>
    /// The two overloads differ only in taking IAblePropertyValues or IAblePropertyValuesRequest.
    /// The caller decides checkReadonly, and neither overload takes a cancellation token.
    /// </summary>
    Task AssignPropertyValue(IAblePropertyValues values, IIdentifiableObject propertyOwnerId,
     IIdentifiableObject propertyDefinitionId, IIdentifiableObject propertyValue, IIdentifiableObject currentConceptId, bool checkReadonly);
    Task AssignPropertyValue(IAblePropertyValuesRequest values, IIdentifiableObject propertyOwnerId,
     IIdentifiableObject propertyDefinitionId, IIdentifiableObject propertyValue, IIdentifiableObject currentConceptId, bool checkReadonly);
    /// <summary>
    /// Linked and formula assignment are synchronous void methods, unlike the asynchronous
    /// plain-value overloads.
    /// </summary>
    void AssignLinkedPropertyValue(IIdentifiableObject linkedProperty, IIdentifiableObject propertyOwnerId, IIdentifiableObject propertyDefinitionId,
     IIdentifiableObject currentConceptId);
    void AssignFormulaPropertyValue(IPropertyFormulaInfo propertyFormulaInfo, IIdentifiableObject propertyOwnerId,
     IIdentifiableObject propertyDefinitionId, IIdentifiableObject currentConceptId);
}
