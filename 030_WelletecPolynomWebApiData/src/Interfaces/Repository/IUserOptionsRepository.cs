/*
 * Declares reads and updates of user options: the options read without any identifying input, the
 * options for one restricted list by IIdentifierRequest, and an update that returns the resulting
 * IUserOptions.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.UserOptions;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IUserOptionsRepository : IRepository<IUserOptions>
{
    Task<IUserOptions> GetAsync(CancellationToken cancellationToken = default);

    Task<IUserOptionsForRestrictedList> GetUserOptionsForRestrictedListAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    Task<IUserOptions> UpdateAsync(IUpdateUserOptionsRequest request, CancellationToken cancellationToken = default);
}
