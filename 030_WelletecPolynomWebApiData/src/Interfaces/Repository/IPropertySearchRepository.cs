/*
 * Declares property search: default and stored search conditions, paged search within one owner
 * scope or a grouped owner scope, saving and managing stored conditions, and a paged compatibility
 * lookup for an element and a link definition end.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;

public interface IPropertySearchRepository : IRepository<IIdentifiableObject>
{
    Task<ISearchCondition> GetDefaultSearchConditionAsync(CancellationToken cancellationToken = default);
    Task<ISearchCondition> GetSearchConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task<List<IComparingCondition>> GetComparingConditions(IIdentifierRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Both search methods take a condition, property values, pageNumber and pageSize. They differ
    /// only in scope: a single IIdentifiableObject or an IGroupedPropertyOwnerScope.
    /// </summary>
    Task<IPaginatedList<IPropertySearchResultObject>> GetSearchResultAsync(IIdentifiableObject ownerScope, IComplexConditionRequest condition,
     IAblePropertyValuesRequest values, int pageNumber, int pageSize, CancellationToken cancellationToken = default);
    Task<IPaginatedList<IPropertySearchResultObject>> GetComplexOwnerScopeSearchResultAsync(IGroupedPropertyOwnerScope groupedOwnerScope,
     IComplexConditionRequest condition, IAblePropertyValuesRequest values, int pageNumber,
     int pageSize, CancellationToken cancellationToken = default);
    /// <summary>
    /// Takes the same scope, condition and values as GetSearchResultAsync plus a name, so a
    /// single-scope search can be stored as given. Stored entries are then listed as INamedObject
    /// and read back or deleted through an IIdentifierRequest.
    /// </summary>
    Task SaveSearchConditionsAsync(string name, IIdentifiableObject ownerScope, IComplexConditionRequest condition, IAblePropertyValuesRequest values,
     CancellationToken cancellationToken = default);
    Task<List<INamedObject>> GetStoredConditionsListAsync(CancellationToken cancellationToken = default);
    Task<IStoredCondition> GetStoredConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task DeleteStoredConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task<IPaginatedList<IPropertySearchResultObject>> GetCompabilityElementsAsync(int elementId, int linkDefinitionEndId,
     int pageNumber, int pageSize, CancellationToken cancellationToken = default);
}
