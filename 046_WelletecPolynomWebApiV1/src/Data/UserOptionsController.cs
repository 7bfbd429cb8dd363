using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.UserOptions;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// These endpoints act on the options of the caller; apart from the request payloads, no user
    /// id is passed in.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class UserOptionsController : WebApiControllerBase
    {
        public UserOptionsController(IPolynomAuthorizationService polynomAuthorizationService, IServiceProvider services) : base(polynomAuthorizationService, services)
        {
        }

        /// <summary>
        /// Get user options of current user
        /// </summary>
        /// <param name="cancellationToken"></param>
        [HttpPost("Get")]
        public async Task<ActionResult<IUserOptions>> Get(CancellationToken cancellationToken)
        {
            // The current user is resolved inside the data service, not from anything in the
            // request.
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserOptionsDataService().GetAsync(cancellationToken));
        }

        /// <summary>
        /// Get specific user options for the restricted items list based on the restricted item type
        /// </summary>
        /// <param name="request">User restricted item type identifier</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetUserOptionsForRestrictedList")]
        public async Task<ActionResult<IUserOptionsForRestrictedList>> GetUserOptionsForRestrictedList(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // The whole identifier request is passed through; its ObjectId is read as the type of
            // the restricted item, not as an object id.
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserOptionsDataService().GetUserOptionsForRestrictedListAsync(request, cancellationToken));
        }

        /// <summary>
        /// Updates user options
        /// </summary>
        /// <param name="request">Update user options request</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Update")]
        public async Task<ActionResult<IUserOptions>> Update(IUpdateUserOptionsRequest request, CancellationToken cancellationToken)
        {
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserOptionsDataService().UpdateAsync(request, cancellationToken));
        }
        
        /// <summary>
        /// Gets the user's notifications options
        /// </summary>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetUserNotificationsOptions")]
        public async Task<ActionResult<IUserNotificationsOptions>> GetUserNotificationsOptions(CancellationToken cancellationToken)
        {
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserOptionsDataService().GetUserNotificationsOptions(cancellationToken));
        }

        /// <summary>
        /// Sets the user's email notifications options
        /// </summary>
        /// <param name="request">Specifies whether selected types of notifications shall be emailed or not</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("SetUserNotificationsOptions")]
        public async Task<IActionResult> SetUserNotificationsOptions(IUpdateUserNotificationsOptionsRequest request,
            CancellationToken cancellationToken)
        {
            // The service result is not returned; success always answers with an empty 200.
            await (await GetApi(cancellationToken)).GetUserOptionsDataService().SetUserNotificationsOptions(request,cancellationToken);
            return new OkResult();
        }
    }
}
