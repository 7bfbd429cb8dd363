/*
 * Declares reference storage on ILocateableRepository: lookup by uid request, all references, the
 * owner reference of an object, a reference's entries, and create, update and delete through
 * request objects.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Reference;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IReferenceRepository : ILocateableRepository<IReference>
{
    Task<IReference> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);
    /// <summary>
    /// Entries of the reference named by the request come back as a full list of
    /// IClassifiableObject, not a page.
    /// </summary>
    Task<List<IClassifiableObject>> GetEntriesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task<IReference> GetOwnerReferenceAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task<List<IReference>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<IReference> CreateAsync(ICreateReferenceRequest request, CancellationToken cancellationToken = default);
    Task<IReference> UpdateAsync(IUpdateReferenceRequest request, CancellationToken cancellationToken = default);
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
}
