/*
 * Manages property definition groups: lookup by uid, the groups in the catalog, the groups under a
 * given group, creation, update, and single or batch deletion.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;

public interface IPropertyDefinitionGroupRepository : IRepository<INamedObject>
{
    Task<IPropertyDefinitionGroup> GetByUidAsync(string uid, CancellationToken cancellationToken = default);
    Task<List<IPropertyDefinitionGroup>> GetAllInCatalogAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// From this member on, no method defaults its cancellation token, so every caller must pass
    /// one.
    /// </summary>
    Task<List<IPropertyDefinitionGroup>> GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken);
    /// <summary>
    /// The parent is given as an IIdentifiableObject, not a group id, and the name is the only
    /// group data passed at creation.
    /// </summary>
    Task<IPropertyDefinitionGroup> CreateAsync(IIdentifiableObject parentObject, string groupName, CancellationToken cancellationToken);
    Task<IPropertyDefinitionGroup> UpdateGroupAsync(IUpdatePropertyDefinitionGroupRequest request, CancellationToken cancellationToken);
    Task DeleteGroupAsync(int groupId, CancellationToken cancellationToken);
    Task DeleteManyGroupsAsync(List<int> groupIds, CancellationToken cancellationToken);
}
