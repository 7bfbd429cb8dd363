/*
 * Exposes HTTP POST endpoints for classification documents. They read a document by id, uid,
 * location, identifier, group or element, and they create, update and delete documents. Other
 * endpoints link and unlink owners and read or update serial numbers. Each action awaits GetApi
 * from the base controller with the request's cancellation token, obtains the document data
 * service from the returned object and awaits one call on it. Results leave either through
 * JsonResult, which always writes JSON, or through Ok, which uses content negotiation.
 * UpdateSerialNumbers and Delete return an empty 200. GetByLocation is the only action that checks
 * its input here; every other request is forwarded as received.
 */
using System;
using System.Collections.Generic;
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
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Exceptions;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// Методы для работы с классификационными реквизитными документами
    /// </summary>

    [Authorize]
    [ApiVersion("1")]
    public class DocumentController : WebApiControllerBase
    {
        /// <summary>
        /// Both dependencies are passed unchanged to WebApiControllerBase; the controller keeps no
        /// state of its own.
        /// </summary>
        public DocumentController(IPolynomAuthorizationService authorizationService, IServiceProvider services) : base(authorizationService, services)
        {
        }

        /// <summary>
        /// Получить шаблон классификационного реквизитного документа
        /// </summary>
        [HttpPost("GetTemplate")]
        public async Task<ActionResult<IPropertyOwnerResponse>> GetTemplate(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // Ok is used rather than JsonResult, so the IPropertyOwnerResponse is written by
            // whichever output formatter matches the Accept header. The token parameter has no
            // default value, but MVC binds a CancellationToken parameter to the request-aborted
            // token either way.
            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentDataService().GetTemplateAsync(request, cancellationToken);
            return Ok(result);
        }

        /// <summary>
        /// Получить классификационный реквизитный документ по Id
        /// </summary>
        [HttpPost("GetById")]
        public async Task<ActionResult<IDocument>> GetById(IGetByIdRequest request, CancellationToken cancellationToken = default)
        {
            // The whole IGetByIdRequest is forwarded to the service, and the result is always
            // written as JSON.
            var api =  await GetApi(cancellationToken);
            var dataService = api.GetDocumentDataService();
            var result = await dataService.GetByIdAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Получить классификационный реквизитный документ по Uid
        /// </summary>
        [HttpPost("GetByUid")]
        public async Task<ActionResult<IDocument>> GetByUid(IGetByUidRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetDocumentDataService();
            // The ! only suppresses the nullable warning and performs no runtime check. A request
            // without Id passes null on to GetByUidAsync.
            var result = await dataService.GetByUidAsync(request.Id!, cancellationToken);
            return new JsonResult(result);
        }
        
        /// <summary>
        /// Получить классификационный реквизитный документ по расположению
        /// </summary>
        [HttpPost("GetByLocation")]
        [Consumes("application/xml", "text/plain")]
        public async Task<ActionResult<IDocument>> GetByLocation([FromBody] string location, CancellationToken cancellationToken = default)
        {
            // The body is taken as a raw string in XML or plain-text form. A null location throws
            // RequestNullException before GetApi runs, so no service is resolved for it.
            if (location is null)
                throw new RequestNullException();

            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentDataService().GetByLocationAsync(location, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Получить расположение классификационного реквизитного документа, указанного по умолчанию
        /// </summary>
        [HttpPost("GetDefaultLocation"), Produces("application/xml")]
        [System.Obsolete("Deprecated in version 24. Use /api/v1/classification-object/get-location")]
        public async Task<ActionResult<string>> GetDefaultLocation(IGetDefaultLocation request, CancellationToken cancellationToken)
        {
            // Obsolete affects only compiler warnings, so the route still answers. Ok together
            // with Produces makes the location string come back as application/xml rather than
            // JSON.
            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentDataService().GetDefaultLocationAsync(request, cancellationToken);
            return Ok(result);
        }

        /// <summary>
        /// Получить все серийные номера, установленные в документе
        /// </summary>
        [HttpPost("GetSerialNumbers")]
        public async Task<ActionResult<ISerialNumbersResponse>> GetSerialNumbers(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            // GetSerialNumbers has no Async suffix but is awaited like the other service calls.
            // Its response goes through Ok and content negotiation.
            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentDataService().GetSerialNumbers(request, cancellationToken);
            return Ok(result);
        }

        /// <summary>
        /// Обновить серийные номера документа
        /// </summary>
        [HttpPost("UpdateSerialNumbers")]
        public async Task<ActionResult> UpdateSerialNumbers(IUpdateSerialNumbersRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Any value from UpdateSerialNumbers is discarded; an empty 200 OK is returned once
            // the call completes.
            await api.GetDocumentDataService().UpdateSerialNumbers(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Получить документы, связанные по группе
        /// </summary>
        [HttpPost("GetByDocumentGroup")]
        public async Task<ActionResult<List<IDocument>>> GetByDocumentGroup(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            // This lookup and the two that follow differ only in the service method called: by
            // document group, by element group or by element. Each takes an IIdentifierRequest and
            // writes the resulting list as JSON.
            var result = await api.GetDocumentDataService().GetByDocumentGroupAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Получить классификационные реквизитные документы, связанные с субстанцией
        /// </summary>
        [HttpPost("GetByElementGroup")]
        public async Task<ActionResult<List<IDocument>>> GetByElementGroup(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentDataService().GetByElementGroupAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Получить классификационные реквизитные документы, связанные с субстанцией
        /// </summary>
        [HttpPost("GetByElement")]
        public async Task<ActionResult<List<IDocument>>> GetByElement(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentDataService().GetByElementAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Получить владельцев документа
        /// </summary>
        [HttpPost("GetUsages")]
        public async Task<ActionResult<List<IClassificationObject>>> GetUsages(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            // Returns the classification objects recorded as owners of the identified document.
            // LinkDocumentOwners and UnlinkDocumentOwners return lists of this same element type.
            var result = await api.GetDocumentDataService().GetUsagesAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Создать классификационный реквизитный документ
        /// </summary>
        [HttpPost("Create")]
        public async Task<ActionResult<IDocument>> Create(ICreateDocumentRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetDocumentDataService();
            // Create forwards an ICreateDocumentRequest to CreateAsync. CreateWithValues below
            // takes the separate ICreateDocumentWithValuesRequest type and calls
            // CreateWithValuesAsync instead.
            var result = await dataService.CreateAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Создать классификационный реквизитный документ со значениями
        /// </summary>
        [HttpPost("CreateWithValues")]
        public async Task<ActionResult<IDocument>> CreateWithValues(ICreateDocumentWithValuesRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentDataService().CreateWithValuesAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Изменить классификационный реквизитный документ
        /// </summary>
        [HttpPost("Update")]
        public async Task<ActionResult<IDocument>> Update(IUpdateDocumentRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetDocumentDataService();
            var result = await dataService.UpdateAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Подключить владельцев к классификационному реквизитному документу
        /// </summary>
        [HttpPost("LinkDocumentOwners")]
        public async Task<ActionResult<List<IClassificationObject>>> LinkDocumentOwners(ILinkDocumentOwnersRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            // The service returns a list of classification objects, which is written back as JSON.
            // The unlink action below returns the same shape.
            var result = await api.GetDocumentDataService().LinkDocumentOwnersAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Отключить владельцев от классификационного реквизитного документа
        /// </summary>
        [HttpPost("UnlinkDocumentOwners")]
        public async Task<ActionResult<List<IClassificationObject>>> UnlinkDocumentOwners(IUnlinkDocumentOwnersRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var result = await api.GetDocumentDataService().UnlinkDocumentOwnersAsync(request, cancellationToken);
            return new JsonResult(result);
        }

        /// <summary>
        /// Удалить классификационный реквизитный документ
        /// </summary>
        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetDocumentDataService();
            // Nothing is returned to the client beyond an empty 200 OK after DeleteAsync
            // completes.
            await dataService.DeleteAsync(request, cancellationToken);
            return Ok();
        }

        /// <summary>
        /// Удалить несколько классификационных реквизитных документов
        /// </summary>
        [HttpPost("DeleteMany")]
        public async Task<ActionResult<IDeleteManyResponse>> DeleteMany(IDeleteManyRequest request, CancellationToken cancellationToken = default)
        {
            var api = await GetApi(cancellationToken);
            // Unlike Delete, the batch call yields an IDeleteManyResponse, and that response is
            // sent back as JSON.
            var result = await api.GetDocumentDataService().DeleteManyAsync(request, cancellationToken);
            return new JsonResult(result);
        }
    }
}
