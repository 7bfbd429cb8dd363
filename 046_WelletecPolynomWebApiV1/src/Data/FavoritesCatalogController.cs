/*
 * Serves the favorites catalog: lookup by id, by uid or for the current context, export as a
 * downloadable XML file, and import from a multipart upload. Every action obtains the API through
 * GetApi and calls the favorites catalog data service. Reads and import wrap the result as JSON,
 * while export returns it as file content.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Asp.Versioning;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    [Authorize]
    [ApiVersion("1")]
    public class FavoritesCatalogController : WebApiControllerBase
    {
        public FavoritesCatalogController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {

        }
        #region RdbLicenses

      
        /// <summary>
        /// The whole id request is passed on, whereas GetByUid below passes only its Id property.
        /// </summary>
        [HttpPost("GetById")]
        public async Task<ActionResult<IFavoritesCatalog>>GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetFavoritesCatalogDataService().GetByIdAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("GetByUid")]
        public async Task<ActionResult<IFavoritesCatalog>>GetByUid(IGetByUidRequest request, CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetFavoritesCatalogDataService().GetByUidAsync(request.Id, cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("Get")]
        public async Task<ActionResult<IFavoritesCatalog>>Get( CancellationToken cancellationToken)
        {
            var result = await (await GetApi(cancellationToken)).GetFavoritesCatalogDataService().GetAsync( cancellationToken);
            return new JsonResult(result);
        }

        [HttpPost("Export")]
        [DownloadFile]
        [DownloadFileWithEvents]
        public async Task<FileContentResult> Export(CancellationToken cancellationToken)
        {
            // The service returns the catalog as an XML string. Encoding.UTF8.GetBytes encodes it
            // without a byte order mark.
            var result = await (await GetApi(cancellationToken)).GetFavoritesCatalogDataService().ExportToXmlAsync(cancellationToken);
            var bytes = System.Text.Encoding.UTF8.GetBytes(result);
            // The response is labelled text/plain even though the download name ends in .xml.
            return new FileContentResult(bytes, "text/plain") { FileDownloadName = "favorites.xml" };
        }

        [HttpPost("Import")]
        [Consumes("multipart/form-data")]
        [UploadFile]
        [UploadFileWithEvents]
        public async Task<ActionResult<IImportFavoritesResponse>>Import(IFormFile file, CancellationToken cancellationToken)
        {
            // The upload is buffered fully in memory: an array the size of the stream is allocated
            // and ReadExactlyAsync fills it, throwing EndOfStreamException if fewer bytes arrive.
            // For example, a 2,000-byte file yields a 2,000-byte array.
            var stream = file.OpenReadStream();
            var fileFromStream = new byte[stream.Length];
            await stream.ReadExactlyAsync(fileFromStream, 0, (int)stream.Length, cancellationToken);

            // The service receives raw bytes, so parsing the XML is left to it.
            var result = await (await GetApi(cancellationToken)).GetFavoritesCatalogDataService().ImportFromXmlAsync(fileFromStream, cancellationToken);
            return new JsonResult(result);
        }




        #endregion
    }
}
