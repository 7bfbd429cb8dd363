/*
 * Declares access-right management at four levels: structure items, catalogs, groups and concepts.
 * At each level a right can be granted to or revoked from an access subject. Settings are edited
 * through IStructureRight, IGroupStructureRight and IConceptStructureRight. The read calls return
 * roles, catalog rights or group security by IIdentifierRequest, plus a boolean file-read check.
 * The mutating methods require a CancellationToken, while the read methods default it.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface ISecurityRepository : IRepository<IIdentifiableObject>
{
    Task AddRight(IIdentifiableObject structureItem, IIdentifiableObject accessSubject, CancellationToken cancellationToken);

    Task RemoveRight(IIdentifiableObject structureItem, IIdentifiableObject accessSubject, CancellationToken cancellationToken);

    Task<List<IRole>> GetRolesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<List<IStructureRight>> GetCatalogSecurityRights(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task AddCatalogRight(IIdentifiableObject catalog, IIdentifiableObject accessSubject, CancellationToken cancellationToken);
    
    Task RemoveCatalogRight(IIdentifiableObject catalog, IIdentifiableObject accessSubject, CancellationToken cancellationToken);

    Task EditCatalogRightSettings(IIdentifiableObject catalog, IStructureRight right, CancellationToken cancellationToken);

    Task EditGroupRightSettings(IIdentifiableObject group, IGroupStructureRight structureRight, CancellationToken cancellationToken);

    Task<IGroupSecurity> GetGroupSecurityRights(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Concepts are addressed by an int id within a group object; only this add returns a value,
    /// the IConcept, while removal and settings edits return nothing.
    /// </summary>
    Task<IConcept> AddSecurityForConcept(IIdentifiableObject group, int conceptId,
        CancellationToken cancellationToken);

    Task RemoveSecurityForConcept(IIdentifiableObject group, int conceptId,
        CancellationToken cancellationToken);

    Task EditConceptRightSettings(IIdentifiableObject group, int conceptId, IConceptStructureRight right, CancellationToken cancellationToken);

    /// <summary>
    /// Takes the object id, its type id and the concept id as ints and returns only a bool, with no
    /// detail on which right applied.
    /// </summary>
    Task<bool> CanReadFileAsync(int objectId, int typeId, int conceptId, CancellationToken cancellationToken = default);
}
