/*
 * Exposes HTTP POST endpoints for reading and updating catalog entries of classification
 * documents, each a thin pass-through to a data service. Every action awaits GetApi from the base
 * controller with the request's cancellation token, then asks the returned object for the document
 * catalog data service and awaits one call on it. Most actions wrap the result in JsonResult.
 * GetDefaultLocation uses Ok instead, so its string goes through content negotiation limited to
 * XML. The class holds no fields of its own.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Env;
using Asp.Versioning;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Методы для работы с классификационными реквизитными документами в каталоге реквизитных документов
    /// </summary>
    [Authorize]
    [ApiVersion("1")]
    public class DocumentCatalogController : WebApiControllerBase
    {
        /// <summary>
        /// Both dependencies are handed unchanged to WebApiControllerBase; this class stores
        /// nothing itself.
        /// </summary>
        public DocumentCatalogController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }
        
        /// <summary>
        /// Получить классификационный реквизитный документ в каталоге по Id
        /// </summary>
        [HttpPost("GetById")]
        public async Task<ActionResult<IDocumentCatalog>> GetById(IGetByIdRequest request, CancellationToken cancellationToken = default)
        {
            // The API object is requested anew in every action rather than held in a field.
            // JsonResult always serializes the service result as JSON, whatever the client's
            // Accept header says.
            var api =  await GetApi(cancellationToken);
            var dataService = api.GetDocumentCatalogDataService();
            var result = await dataService.GetByIdAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Получить классификационный реквизитный документ в каталоге по Uid
        /// </summary>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IDocumentCatalog>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetDocumentCatalogDataService();
            // The null-forgiving ! only silences the compiler's nullable warning. Nothing here
            // checks Id, so a missing value reaches GetByUidAsync as null.
            var result = await dataService.GetByUidAsync(request.Id!, cancellationToken);
            return new JsonResult(result);
        }
        
        /// <summary>
        /// Получить классификационный реквизитный документ в каталоге по расположению
        /// </summary>
        [HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IDocumentCatalog>> GetByLocation([FromBody] string location, CancellationToken cancellationToken = default)
        {
            // The location is the raw request body, read as XML or plain text per Consumes. A null
            // body is rejected with RequestNullException before GetApi is called, so no service is
            // touched.
            if (location is null)
                throw new RequestNullException();

            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentCatalogDataService().GetByLocationAsync(location, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Получить расположение классификационного реквизитного документа в каталоге, указанного по умолчанию
        /// </summary>
        [HttpPost("GetDefaultLocation"), Produces("application/xml")]
        [Obsolete("Deprecated in version 24. Use /api/v1/classification-object/get-location")]
        public async Task<ActionResult<string>> GetDefaultLocation(IGetDefaultLocation request, CancellationToken cancellationToken = default)
        {
            // Obsolete only produces compiler warnings for direct C# calls; the route is still
            // served. Ok sends the string through the output formatters, and Produces restricts
            // the response to application/xml.
            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentCatalogDataService().GetDefaultLocationAsync(request, cancellationToken);
            return Ok(result);
        }
        
        /// <summary>
        /// Получить классификационный реквизитный документ по обозначению
        /// </summary>
        [HttpPost("GetByReference")]
        public async Task<ActionResult<IDocumentCatalog>> GetByReference(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetDocumentCatalogDataService();
            var result = await dataService.GetByReferenceAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Изменить классификационный реквизитный документ
        /// </summary>
        [HttpPost("Update")]
        public async Task<ActionResult<IDocumentCatalog>> Update(IUpdateDocumentCatalogRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetDocumentCatalogDataService();
            // UpdateAsync's return value is sent back as JSON; the request is passed through
            // unvalidated here.
            var result = await dataService.UpdateAsync(request, cancellationToken);
            return new JsonResult(result);
        }
    }

}
