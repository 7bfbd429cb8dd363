/*
 * Exposes ticket operations as version 1 HTTP POST endpoints that only an authenticated caller can
 * reach, because [Authorize] sits on the class and covers every action. Each action follows the
 * same path: it awaits GetApi from the base controller to get a per-request API object, takes the
 * ticket data service from it (or, for search, the ticket search service), forwards the request's
 * fields unchanged, and wraps the result in an HTTP response. The controller keeps no state of its
 * own, and the only thing its two stages share is the request's cancellation token. No action
 * catches exceptions, so service failures reach the ASP.NET Core pipeline as they are.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Models.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

namespace Welletec.Polynom.Web.Api.V1.Data
{
    /// <summary>
    /// ApiVersion ties every route here to version 1 of the API, and the class-level Authorize
    /// means an unauthenticated call is rejected before any action body runs.
    /// </summary>
    [ApiVersion("1")]
    [Authorize]
    public class TicketController : WebApiControllerBase
    {
        #region Constructors

        /// <summary>
        /// The controller holds no fields. Both dependencies go straight to WebApiControllerBase,
        /// which supplies GetApi and so decides how the API object for each request is built.
        /// </summary>
        public TicketController(IPolynomAuthorizationService authorizationService, IServiceProvider services) :
            base(authorizationService, services)
        {
        }

        #endregion

        /// <summary>
        /// This uses POST although it takes no request body, and it returns with status 200
        /// whatever container the data service gives back as the template.
        /// </summary>
        [HttpPost("GetTemplate")]
        public async Task<ActionResult<IPropertyOwnerContainer>> GetTemplate(CancellationToken cancellationToken)
        {
            // GetApi comes first in every action because the data service is reached only through
            // the object it returns. ASP.NET Core binds the token to request abortion, so a client
            // disconnect can cancel this step as well as the service call that follows.
            var api = await GetApi(cancellationToken);
            var container = await api.GetTicketDataService()
            .GetTemplateAsync(cancellationToken);
            return Ok(container);
        }

        [HttpPost("GetById")]
        public async Task<ActionResult<Ticket>> GetById(IGetByIdRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Both ObjectId and TypeId go to GetByIdAsync, so a lookup is keyed by the pair rather
            // than by the identifier alone.
            var ticket = await api.GetTicketDataService()
                .GetByIdAsync(request.ObjectId, request.TypeId, cancellationToken);
            // If the service returns null, Ok passes it on, and by default ASP.NET Core's
            // formatters answer a null object result with 204 No Content instead of a JSON body.
            return Ok(ticket);
        }

        [HttpPost("GetAdditionalProperties")]
        public async Task<ActionResult<IPropertyOwnerContainer>> GetAdditionalProperties(IIdentifierRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var container = await api.GetTicketDataService()
            .GetAdditionalPropertiesAsync(request.ObjectId, cancellationToken);
            return Ok(container);
        }

        [HttpPost("GetBusinessProcessDisplayItems")]
        public async Task<ActionResult<List<IBusinessProcessDisplayItem>>> GetBusinessProcessDisplayItems(
          IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var list = await api.GetTicketDataService()
                .GetBusinessProcessDisplayItemsAsync(request.ObjectId, cancellationToken);
            return Ok(list);
        }

        [HttpPost("GetBusinessProcessCommands")]
        public async Task<ActionResult<List<IBusinessProcessCommand>>> GetBusinessProcessCommands(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The route name and the service method name differ here: GetBusinessProcessCommands
            // maps to BusinessProcessCommandsAsync.
            var list = await api.GetTicketDataService()
                .BusinessProcessCommandsAsync(request.ObjectId, cancellationToken);
            return Ok(list);
        }

        [HttpPost("ExecuteBusinessProcessCommand")]
        public async Task<ActionResult> ExecuteBusinessProcessCommand(IExecuteBusinessProcessCommandTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetTicketDataService();
            // The command is chosen by its number, and the note and user identifier from the
            // request are passed along. The action returns an empty 200 once the service
            // completes, and no result from the command reaches the caller.
            await dataService.ExecuteBusinessProcessCommandAsync(request.TicketId,
                request.CommandNumber, request.Note, request.UserId, cancellationToken);
            return Ok();
        }

        [HttpPost("Revoke")]
        public async Task<ActionResult> Revoke(IRevokeTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var dataService = api.GetTicketDataService();
            // Only the ticket identifier and the note are forwarded, and unlike
            // ExecuteBusinessProcessCommand no user identifier is passed.
            await dataService.RevokeAsync(request.TicketId, request.Note, cancellationToken);
            return Ok();
        }

        [HttpPost("GetTable")]
        public async Task<ActionResult<ITable>> GetTable(IGetTableTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // Filters, sorts, table type and paging values are passed through untouched, so any
            // check of page number or page size happens in the data service, not here.
            var table = await api.GetTicketDataService().GetTableAsync(request.Filters, request.Sorts, request.TicketTableType,
                request.PageNumber, request.PageSize, cancellationToken);
            return Ok(table);
        }

        [HttpPost("GetUniqueCellValues")]
        public async Task<ActionResult<IAblePropertyValues>> GetUniqueCellValues(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var service = api.GetTicketDataService();

            // ToIdentifiableObject converts the identifier request into the argument form that
            // GetUniqueCellValuesAsync takes, instead of passing ObjectId directly as the
            // neighbouring actions do.
            var values = await service.GetUniqueCellValuesAsync(request.ToIdentifiableObject(), cancellationToken);
            return Ok(values);
        }

        [HttpPost("AddApprovementStage")]
        public async Task<ActionResult<ITicket>> AddApprovementStage(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The ticket the service hands back after adding the stage is returned, so the caller
            // gets the changed ticket without a separate GetById call.
            var ticket = await api.GetTicketDataService().AddApprovementStageAsync(request.ObjectId, cancellationToken);
            return Ok(ticket);
        }

        [HttpPost("RemoveApprovementStage")]
        public async Task<ActionResult> RemoveApprovementStage(IRemoveApprovementStageTicketRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // A stage is addressed by the ticket identifier plus the stage number, and the same
            // pair selects the stage in SetApprovementStageUser.
            await api.GetTicketDataService()
                .RemoveApprovementStageAsync(request.TicketId, request.ApprovementStageNumber, cancellationToken);
            return Ok();
        }

        [HttpPost("SetApprovementStageUser")]
        public async Task<ActionResult> SetApprovementStageUser(ISetApprovementStageUserTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken); 
            await api.GetTicketDataService().SetApprovementStageUserAsync(request.TicketId,
                request.ApprovementStageNumber, request.UserId, cancellationToken);
            return Ok();
        }

        [HttpPost("ReportToAdministrator")]
        public async Task<ActionResult> ReportToAdministrator(IReportToAdministratorTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken); 
            await api.GetTicketDataService().ReportToAdministratorAsync(request.TicketId,
                request.Note, cancellationToken);
            return Ok();
        }

        [HttpPost("GetHistory")]
        public async Task<ActionResult<List<ITicketMessage>>> GetHistory(IGetHistoryTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // The two flags are forwarded unchanged alongside the ticket identifier, and
            // GetTicketHistoryAsync decides what effect they have on the returned list.
            var history = await api.GetTicketDataService().GetTicketHistoryAsync(
                request.ObjectId, request.SystemEvents, request.UsersComments, cancellationToken);
            return Ok(history);
        }

        [HttpPost("CreateComment")]
        public async Task<ActionResult<ITicketMessage>> CreateComment(ICreateCommentTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var ticketMessage = await api.GetTicketDataService()
                .CreateCommentAsync(request.Source, request.Text, cancellationToken);
            return Ok(ticketMessage);
        }

        [HttpPost("UpdateComment")]
        public async Task<ActionResult<ITicketMessage>> UpdateComment(ICreateCommentTicketRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // This reuses the create-comment request type: Source and Text are handed to
            // EditCommentAsync, so one request shape drives both creating and editing a comment.
            var comment = await api.GetTicketDataService()
                .EditCommentAsync(request.Source, request.Text, cancellationToken);
            return Ok(comment);
        }

        [HttpPost("RemoveComment")]
        public async Task<ActionResult> RemoveComment(IIdentifierRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            await api.GetTicketDataService()
                .RemoveCommentAsync(request.ObjectId, cancellationToken);
            return Ok();
        }

        [HttpPost("ExecuteSearch")]
        public async Task<ActionResult<PaginatedList<ISearchResultTicket>>> ExecuteSearch(IExecuteSearchTicketRequest request, 
            CancellationToken cancellationToken)
        {
            await Task.CompletedTask;
            // Unlike the other actions, search goes through the TicketSearchService property
            // instead of GetTicketDataService. The result is wrapped in JsonResult, which always
            // serializes to JSON regardless of the Accept header. The nested await first resolves
            // the API and then runs the search.
            return new JsonResult(await (await GetApi(cancellationToken)).TicketSearchService
                .SearchAsync(request.SearchText, request.PageNumber, request.PageSize, cancellationToken));
        }

        [HttpPost("Create")]
        public async Task<ActionResult<ITicket>> Create(ICreateTicketRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var ticketDataService = api.GetTicketDataService();
            // The whole request object is passed to CreateAsync rather than individual fields, so
            // the service defines which fields it reads. Update does the same with UpdateAsync.
            var ticket = await ticketDataService
                .CreateAsync(request, cancellationToken);
            return Ok(ticket);
        }

        [HttpPost("Update")]
        public async Task<ActionResult<ITicket>> Update(IUpdateTicketRequest request,
            CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            var ticket = await api.GetTicketDataService()
                .UpdateAsync(request, cancellationToken);
            return Ok(ticket);
        }

        [HttpPost("Delete")]
        public async Task<ActionResult> Delete(IDeleteRequest request, CancellationToken cancellationToken)
        {
            var api = await GetApi(cancellationToken);
            // DeleteAsync yields no value, so the action answers with an empty 200, and any
            // failure can reach the caller only as an exception from the service.
            await api.GetTicketDataService()
                .DeleteAsync(request.ObjectId, cancellationToken);
            return Ok();
        }
    }
}
