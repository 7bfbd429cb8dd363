/*
 * Declares reading the links of one element by identifier request, and the linked elements
 * selected by an ILinkedElementsRequest. It inherits its base operations from IBaseDataService of
 * ILink.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Link;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
  public interface ILinkDataService : IBaseDataService<ILink>
  {
    Task<List<ILink>> GetByElementAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<List<ILinkedElement>> GetLinkedElementsAsync(ILinkedElementsRequest request, CancellationToken cancellationToken = default);
  }
}
