/*
 * Looks up owned documents for either an element group or a single element; both lookups take an
 * IIdentifierRequest and return a full list, not a page.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.DocumentOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

public interface IOwnedDocumentRepository : IRepository<IOwnedDocument>
{
    Task<List<IOwnedDocument>> GetByElementGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    Task<List<IOwnedDocument>> GetByElementAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
}
