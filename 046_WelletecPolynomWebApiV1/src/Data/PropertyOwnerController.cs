/*
 * Exposes version 1 HTTP POST endpoints for reading and changing property owners: their
 * properties, table rows, linked and formula values, owned properties and concepts, and binary
 * property files. Almost every action follows the same path: await the inherited GetApi with the
 * request's token, ask the result for the property-owner data service, forward the bound request
 * and the token, then return the service result or an empty 200. Lookups mostly wrap their result
 * in a JsonResult, while writes return Ok. Only the upload action uses the injected file manager
 * service, which keeps uploaded bytes outside the data service.
 */
using System.Threading;
using System.Threading.Tasks;
using Asp.Versioning;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.PropertyOwner;
using Welletec.Polynom.Web.Api.V1.Filters;
using Welletec.Polynom.Web.Api.Data.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Http.Headers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;
using System;
using System.Net.Http;
namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Authorize applies to every action below, so each endpoint requires an authorized caller
    /// before GetApi runs.
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class PropertyOwnerController : WebApiControllerBase
    {
        #region Upload files

        /// <summary>
        /// Used twice on the upload action: as the limit for the whole request body and as the
        /// limit for the multipart body.
        /// </summary>
        private const long _fileSizeLimit = 2147483648; // 2 Гб
        /// <summary>
        /// Set once by the constructor and only read by UploadBinaryPropertyValue; the data-service
        /// actions never touch it.
        /// </summary>
        private readonly IFileManagerService _fileManagerService;

        /// <summary>
        /// The authorization service and service provider pass straight to the base class; only the
        /// file manager is kept here.
        /// </summary>
        public PropertyOwnerController(IPolynomAuthorizationService authorizationService, IServiceProvider services, IFileManagerService fileManagerService)
            : base(authorizationService, services)
        {
            _fileManagerService = fileManagerService;
        }

        #endregion

        /// <summary>
        /// MVC binds the CancellationToken parameter to the request-aborted token, so a client
        /// disconnect cancels both GetApi and the service call.
        /// </summary>
        [HttpPost("GetById")]
        public async Task<ActionResult<IPropertyOwnerResponse>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            // GetApi is awaited again in every action rather than cached in a field, so each
            // request gets its own api instance.
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            // JsonResult always writes JSON and ignores the Accept header, unlike the Ok-based
            // actions further down.
            return new JsonResult(await service.GetByIdAsync(request, cancellationToken));
        }

        [HttpPost("GetByUid")]
        public async Task<ActionResult<IPropertyOwnerResponse>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            return new JsonResult(await service.GetByUidAsync(request, cancellationToken));
        }

        /// <summary>
        /// Only the XML and plain-text content types are accepted here; a request with any other
        /// Content-Type is rejected with 415 before the action runs, and the raw body becomes the
        /// location string.
        /// </summary>
        [HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IPropertyOwnerResponse>> GetByLocation([FromBody] string location, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            return new JsonResult(await service.GetByLocationAsync(location, cancellationToken));
        }

        [HttpPost("GetProperty")]
        public async Task<ActionResult<IPropertyResponse>> GetProperty(IGetPropertyRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            return new JsonResult(await service.GetPropertyAsync(request, cancellationToken));
        }

        [HttpPost("GetProperties")]
        public async Task<ActionResult<IPropertyOwnerResponse>> GetProperties(IGetPropertiesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            return new JsonResult(await service.GetPropertiesAsync(request, cancellationToken));
        }

        [HttpPost("GetByGroup")]
        public async Task<ActionResult<IGetPropertiesByGroupResponse>> GetByGroup(IGetPropertiesByGroupRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            return new JsonResult(await service.GetByGroupAsync(request, cancellationToken));
        }

        /// <summary>
        /// The service call returns nothing, so on success the client gets an empty 200.
        /// </summary>
        [HttpPost("Realizes")]
        public async Task<ActionResult> Realizes(IRealizesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.Realizes(request, cancellationToken);
            return Ok();
        }

        [HttpPost("GetLinkedPropertyPreview")]
        public async Task<ActionResult<IPropertyValueContainer>> GetLinkedPropertyPreview(IGetLinkedPropertyRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            return new JsonResult(await service.GetLinkedPropertyPreviewAsync(request, cancellationToken));
        }

        /// <summary>
        /// Produces only declares the content type for API description; the JsonResult below writes
        /// JSON either way.
        /// </summary>
        [HttpPost("GetTileImage")]
        [Produces("application/json")]
        public async Task<ActionResult<string>> GetTileImage(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            return new JsonResult(await service.GetTileImage(request, cancellationToken));
        }

        /// <summary>
        /// Returns the file name of the binary content rather than the bytes themselves.
        /// </summary>
        [HttpPost("GetBinaryPropertyValue")]
        public async Task<ActionResult<string>> GetBinaryPropertyValue(IGetPropertyRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            var result = await service.GetBinaryContentFileNameAsync(request, cancellationToken);

            // Ok wraps the name in an ObjectResult, so the wire format comes from output-formatter
            // negotiation and the Accept header, not from a fixed JSON writer.
            return Ok(result);
        }

        /// <summary>
        /// Group-wide reevaluation; no data comes back, only 200 once the service call completes.
        /// </summary>
        [HttpPost("ReevaluateGroupFormulas")]
        public async Task<ActionResult> ReevaluateGroupFormulas(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.ReevaluateGroupFormulasAsync(request, cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Despite the declared response type, the action returns an empty 200 after the service
        /// finishes.
        /// </summary>
        [HttpPost("ReevaluateElementFormulas")]
        public async Task<ActionResult<IPropertyOwnerResponse>> ReevaluateElementFormulas(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.ReevaluateElementFormulasAsync(request, cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Returns the service response through Ok, which means the format is negotiated rather
        /// than forced to JSON.
        /// </summary>
        [HttpPost("SetPropertyValues")]
        public async Task<ActionResult<ISetPropertyValuesResponse>> SetPropertyValues(ISetPropertyValuesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            var response = await service.SetPropertyValuesAsync(request, cancellationToken);

            return Ok(response);
        }

        /// <summary>
        /// The four table-row actions below share one shape: they forward the request to the
        /// matching service method and return an empty 200.
        /// </summary>
        [HttpPost("AddTablePropertyRow")]
        public async Task<ActionResult> AddTablePropertyRow(IAddTablePropertyRowRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.AddTableRowAsync(request, cancellationToken);

            return Ok();
        }

        [HttpPost("RemoveTablePropertyRow")]
        public async Task<ActionResult> RemoveTablePropertyRow(IRemoveTablePropertyRowRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.RemoveTableRowAsync(request, cancellationToken);

            return Ok();
        }

        [HttpPost("ReplaceTablePropertyRow")]
        public async Task<ActionResult> ReplaceTablePropertyRow(IReplaceTablePropertyRowRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.ReplaceTableRowAsync(request, cancellationToken);

            return Ok();
        }

        [HttpPost("SetTablePropertyValues")]
        public async Task<ActionResult> SetTablePropertyValues(ISetTablePropertyValuesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.SetTablePropertyValuesAsync(request, cancellationToken);

            return Ok();
        }

        [HttpPost("SetLinkedPropertyValues")]
        public async Task<ActionResult> SetLinkedPropertyValues(ISetLinkedPropertyValuesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.SetLinkedPropertyValuesAsync(request, cancellationToken);

            return Ok();
        }

        [HttpPost("SetFormulaPropertyValues")]
        public async Task<ActionResult> SetFormulaPropertyValues(ISetFormulaPropertyValueRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.SetFormulaPropertyValuesAsync(request, cancellationToken);

            return Ok();
        }

        /// <summary>
        /// Unlike the other setters, this one sends back the service response, wrapped in a
        /// JsonResult.
        /// </summary>
        [HttpPost("SetExternalFormula")]
        public async Task<ActionResult<IPropertyResponse>> SetExternalFormula(ISetExternalFormulaRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            var response = await service.SetExternalFormulaAsync(request, cancellationToken);

            return new JsonResult(response);
        }

        #region Upload binary property value file
        // Disable the form value model binding here to take control of handling 
        // potentially large files.
        [HttpPost, DisableFormValueModelBinding]
        [Route("UploadBinaryPropertyValue")]
        [Consumes("multipart/form-data")]
        [RequestSizeLimit(_fileSizeLimit)]
        [RequestFormLimits(MultipartBodyLengthLimit = _fileSizeLimit)]
        [UploadFile]
        [UploadFileWithEvents]
        public async Task<ActionResult<string>> UploadBinaryPropertyValue(IFormFile file, CancellationToken cancellationToken)
        {
            // The uploaded file is read from the stream IFormFile exposes, not through the data
            // service.
            var stream = file.OpenReadStream();
            // The buffer is sized to the whole file, so the complete upload sits in memory at
            // once; a 10 MB file gives a 10,485,760-byte array.
            var fileFromStream = new byte[stream.Length];
            // ReadExactlyAsync throws EndOfStreamException if the stream ends before the buffer is
            // filled, so a partial read never reaches the file manager.
            await stream.ReadExactlyAsync(fileFromStream, 0, (int)stream.Length, cancellationToken);
            // The file manager receives only the raw bytes, without the file name or content type,
            // and returns the identifier that the client uses later.
            var identifier = await _fileManagerService.AddAsync(fileFromStream, cancellationToken);

            // The identifier goes back through Ok, so its format depends on content negotiation.
            return Ok(identifier);
        }

        private static readonly FormOptions _defaultFormOptions = new FormOptions();
        #endregion

        /// <summary>
        /// Adds several properties as the owner's own; AddManyOwnConcepts below takes the same
        /// request type but calls the concept method.
        /// </summary>
        [HttpPost("AddManyOwnProperties")]
        public async Task<IActionResult> AddManyOwnProperties(IAddManyToRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.AddManyOwnPropertiesAsync(request, cancellationToken);

            return Ok();
        }

        [HttpPost("AddManyOwnConcepts")]
        public async Task<IActionResult> AddManyOwnConcepts(IAddManyToRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.AddManyOwnConceptsAsync(request, cancellationToken);

            return Ok();
        }

        /// <summary>
        /// The removal pair uses separate request types for properties and concepts, while the add
        /// pair shares one.
        /// </summary>
        [HttpPost("RemoveManyOwnProperties")]
        public async Task<IActionResult> RemoveManyOwnProperties(IRemoveManyOwnPropertiesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.RemoveManyOwnPropertiesAsync(request, cancellationToken);

            return Ok();
        }

        [HttpPost("RemoveManyOwnConcepts")]
        public async Task<IActionResult> RemoveManyOwnConcepts(IRemoveManyOwnConceptsRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetPropertyOwnerDataService();
            await service.RemoveManyOwnConceptsAsync(request, cancellationToken);

            return Ok();
        }
    }
}
