using System;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.User;


namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Every action here requires a signed-in caller and is routed under API version 1; each one
    /// resolves the API per request through GetApi and then calls the user data service.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class UserController : WebApiControllerBase
    {
        public UserController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }

        /// <summary>
		/// Gets a user by uid
		/// </summary>
		/// <param name="request">Identifier</param>
		/// <param name="cancellationToken"></param>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IUser>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            // The lookup result is serialized as it is; what comes back for an unknown uid is
            // decided by the data service.
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserDataService().GetByUidAsync(request.Id, cancellationToken));
        }

        /// <summary>
		/// Gets a user by id
		/// </summary>
		/// <param name="request">Identifier</param>
		/// <param name="cancellationToken"></param>
        [HttpPost("GetById")]
        public async Task<ActionResult<IUser>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // Unlike GetByUid, this lookup needs both the object id and the type id from the
            // request.
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserDataService().GetByIdAsync(request.ObjectId, request.TypeId, cancellationToken));
        }
    
        /// <summary>
        /// Creates a new user
        /// </summary>
        /// <param name="request">Login and password of the new user</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Create")]
        public async Task<ActionResult<IUser>> Create(ICreateUserRequest request, CancellationToken cancellationToken)
        {
            // Only login and password are taken at creation; the other profile fields are set
            // afterwards through Update.
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserDataService().CreateAsync(request.Login, request.Password, cancellationToken));
        }

        /// <summary>
        /// Update a user
        /// </summary>
        /// <param name="request">All data to update</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Update")]
        public async Task<ActionResult<IUser>> Update(IUpdateUserRequest request, CancellationToken cancellationToken)
        {
            // All profile fields, including the administrator flag, are passed in one call, so a
            // request that leaves a field out still hands that field's value to the service.
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserDataService().UpdateAsync(request.Identifier, request.FirstName, request.Patronymic, request.LastName, request.Email, request.Im, request.Phone, request.AdditionalInfo, request.Web, request.IsAdministrator, cancellationToken));
        }

        /// <summary>
        /// Delete a user
        /// </summary>
        /// <param name="request">User id</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            // The service result is not returned; a successful call always answers with an empty
            // 200.
            await (await GetApi(cancellationToken)).GetUserDataService().DeleteAsync(request.ObjectId, cancellationToken);
            return Ok();
        }


        /// <summary>
        /// Change a user's password
        /// </summary>
        /// <param name="request">User id and new user's password</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("ChangePassword")]
        public async Task<ActionResult> ChangePassword(IChangePasswordRequest request, CancellationToken cancellationToken)
        {
            await (await GetApi(cancellationToken)).GetUserDataService().ChangePasswordAsync(request.Identifier, request.Password, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Get all users
        /// </summary>
        /// <param name="request">Get all users request</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetAll")]
        public async Task<ActionResult<IPaginatedList<IUserBaseInfo>>> GetAll(IAllUsersRequest request, CancellationToken cancellationToken)
        {
            // Paging and filtering are passed through unchanged, so any limits on page number or
            // page size are enforced by the data service.
            return new JsonResult(await (await GetApi(cancellationToken)).GetUserDataService().GetAllAsync(request.FilterString, request.PageNumber, request.PageSize, cancellationToken));
        }

        /// <summary>
        /// Sets the user photo
        /// </summary>
        /// <param name="request"></param>
        /// <param name="file"></param>
        /// <param name="cancellationToken"></param>
        [HttpPost("SetPhoto")]
        [Consumes("multipart/form-data")]
        [UploadFile]
        [UploadFileWithEvents]
        public async Task<ActionResult> SetPhoto([FromQuery] ISetPhotoUserRequest request, IFormFile file,
            CancellationToken cancellationToken)
        {
            // The whole upload is buffered into one byte array before the service call, so the
            // photo's size is bounded by memory and by int range, because the length is cast to
            // int below.
            var stream = file.OpenReadStream();
            var fileBody = new byte[stream.Length];
            // ReadExactlyAsync throws if the stream ends before the stated length is read, so a
            // truncated upload fails here and SetPhotoAsync is never reached.
            await stream.ReadExactlyAsync(fileBody, 0, (int)stream.Length, cancellationToken);
            // The user id comes from the query string, not the body, because the body carries the
            // multipart form with the file.
            await (await GetApi(cancellationToken)).GetUserDataService().SetPhotoAsync(request.UserId, fileBody, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Gets the user photo
        /// </summary>
        /// <param name="request">Identifier</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("GetPhoto")]
        [DownloadFile]
        [DownloadFileWithEvents]
        public async Task<FileContentResult> GetPhoto(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var photo = await (await GetApi(cancellationToken)).GetUserDataService().GetPhotoAsync(request.ObjectId, cancellationToken);
            // The photo is returned as generic binary with no file name, so the client decides how
            // to interpret the bytes.
            return File(photo, "application/octet-stream");
        }

        /// <summary>
        ///  Reset the user photo
        /// </summary>
        /// <param name="request">Identifier</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("RemovePhoto")]
        public async Task<ActionResult> RemovePhoto(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            await (await GetApi(cancellationToken)).GetUserDataService().RemovePhotoAsync(request.ObjectId, cancellationToken);
            return Ok();
        }

        /// <summary>
		/// Adds a user to the role
		/// </summary>
		/// <param name="request">Contained id of user and role</param>
		/// <param name="cancellationToken"></param>
        [HttpPost("AddRole")]
        public async Task<ActionResult> AddRole(IAddRoleRequest request, CancellationToken cancellationToken)
        {
            // The add and remove role calls read their ids from differently named request
            // properties (Identifier and RoleIdentifier here, UserId and RoleId in RemoveRole), so
            // the two request shapes are not interchangeable.
            await (await GetApi(cancellationToken)).GetUserDataService().AddRoleAsync(request.Identifier, request.RoleIdentifier, cancellationToken);
            return Ok();
        }
        
        /// <summary>
        /// Removes a user from the role
        /// </summary>
        /// <param name="request">Contained id of user and role</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("RemoveRole")]
        public async Task<ActionResult> RemoveRole(IRemoveRoleRequest request, CancellationToken cancellationToken)
        {
            await (await GetApi(cancellationToken)).GetUserDataService().RemoveRoleAsync(request.UserId, request.RoleId, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Adds a user the position
        /// </summary>
        /// <param name="request">Contained id of user and position</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("AddPosition")]
        public async Task<ActionResult> AddPosition(IAddPositionRequest request, CancellationToken cancellationToken)
        {
            // As with roles, adding a position uses Identifier and PositionIdentifier, while
            // removing one uses UserId and PositionId.
            await (await GetApi(cancellationToken)).GetUserDataService().AddPositionAsync(request.Identifier, request.PositionIdentifier, cancellationToken);
            return Ok();
        }
        
        /// <summary>
        /// Removes a user from the position
        /// </summary>
        /// <param name="request">Contained id of user and position</param>
        /// <param name="cancellationToken"></param>
        [HttpPost("RemovePosition")]
        public async Task<ActionResult> RemovePosition(IRemovePositionRequest request, CancellationToken cancellationToken)
        {
            await (await GetApi(cancellationToken)).GetUserDataService().RemovePositionAsync(request.UserId, request.PositionId, cancellationToken);
            return Ok();
        }
    }
}
