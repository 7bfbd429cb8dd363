/*
 * Gives administrators access to one connected Polynom session's event log: browsing the event
 * tree, reading event, session and transaction records, changing log settings, and exporting.
 * Every method first calls CheckAuthorized. It then resolves the session's API object by session
 * id through TryGet, throwing PolynomSessionNotFound when no session matches, and hands the work
 * to that object's event tree or event log data service. The handler holds no state of its own, so
 * anything shared between export calls lives in the session's event tree data service.
 */
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Administrator.Api.Mapping.Requests.Event;
using Welletec.Polynom.Web.Administrator.Core.Interfaces;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Models.EventLog;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Administrator.Api.Handlers;

public class EventRequestHandler(ILogger<EventRequestHandler> logger, IAdministratorAuthenticationService administratorAuthenticationService, IPolynomApiService polynomApiService) : IRequestHandler
{
	public ILogger<EventRequestHandler> Logger { get; } = logger;

	private IAdministratorAuthenticationService AdministratorAuthenticationService { get; } = administratorAuthenticationService;

	private IPolynomApiService PolynomApiService { get; } = polynomApiService;

	public async Task<IEventLogTreeNode> GetTree(IEventLogTreeBySessionIdRequest request, CancellationToken cancellationToken = default)
	{
		// Authorization is checked before the null-request test, so an unauthorized caller is
		// refused even when the request is null.
		AdministratorAuthenticationService.CheckAuthorized();

		if (request is null)
		{
			throw new RequestNullException();
		}

		// The null-forgiving use of polynomApi below relies on TryGet having returned true.
		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		// The tree is built from the filter string, the From/To range, the Refresh flag and the
		// filter options, all passed on unchanged.
		return await polynomApi!.GetEventTreeDataService().GetTreeAsync(request.FilterString,
																		  request.From,
																		  request.To,
																		  request.Refresh,
																		  request.FilterOptions,
																		  cancellationToken);
	}

	/// <summary>
	/// Returns one page of children under request.ParentNodeObject, chosen by PageNumber and
	/// PageSize. It is filtered with the same fields GetTree uses, apart from Refresh.
	/// </summary>
	public async Task<IPaginatedList<IEventLogTreeNode>> GetTreeNode(IEventLogNodeBySessionIdRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		return await polynomApi?.GetEventTreeDataService().GetNodeAsync(request.ParentNodeObject,
																			request.FilterString,
																			request.From,
																			request.To,
																			request.FilterOptions,
																			request.PageNumber,
																			request.PageSize,
																			cancellationToken)!;
	}

	public async Task Clear(string sessionId, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(sessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		await polynomApi!.GetEventTreeDataService().Clear(1, cancellationToken);
	}

	/// <summary>
	/// This method is not async, so an authorization failure or a missing session is thrown
	/// directly by the call rather than inside the returned task. GetSessionRecord and
	/// GetTransactionRecord behave the same way.
	/// </summary>
	public Task<IEventRecord> GetEventRecord(IIdentifierBySessionRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		// ToIdentifiableObject turns the request into the identifier the event log service uses to
		// look up the record.
		return polynomApi!.GetEventLogDataService().GetEventRecord(request.ToIdentifiableObject(), cancellationToken);
	}

	public Task<ISessionRecordsGroup> GetSessionRecord(IIdentifierBySessionRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		return polynomApi!.GetEventLogDataService().GetSessionRecordGroup(request.ToIdentifiableObject(), cancellationToken);
	}

	public async Task<IEventLogSettings> GetSettings(string sessionId, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		// Only null is rejected here. An empty session id goes on to the TryGet lookup.
		if (sessionId is null) 
		{
			throw new RequestNullException();
		}

		if (!PolynomApiService.TryGet(sessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		return await polynomApi!.GetEventLogDataService().Settings(cancellationToken);
	}

	public async Task<IEventLogSettings> UpdateSettings(IEventLogUpdateSettingsBySessionIdRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (request is null)
		{
			throw new RequestNullException();
		}

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		// The request is mapped into a settings object first, and the service's reply is returned,
		// not the mapped object.
		var settings = EventLogSettingsMapper.ToEventLogSettings(request);

		return await polynomApi!.GetEventLogDataService().UpdateSettings(settings, cancellationToken);
	}

	public Task<ITransactionRecordsGroup> GetTransactionRecord(IIdentifierBySessionRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		return polynomApi!.GetEventLogDataService().GetTransactionRecordGroup(request.ToIdentifiableObject(), cancellationToken);
	}

	/// <summary>
	/// Passes the same filter, range and options as GetTree, plus the All flag. No result comes
	/// back from this call.
	/// </summary>
	public async Task Export(IEventLogExportRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		await polynomApi!.GetEventTreeDataService().Export(request.FilterString,
																	 request.From,
																	 request.To,
																	 request.FilterOptions,
																	 request.All,
																	 cancellationToken);
	}

	/// <summary>
	/// Returns the string the event tree service gives for the export named in request.Name.
	/// </summary>
	public async Task<string> GetExportFile(IEventLogExportFileRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		return await polynomApi!.GetEventTreeDataService().GetExportFile(request.Name, cancellationToken);
	}

	/// <summary>
	/// Completes when the service's ExportWait completes, and the cancellation token lets the
	/// caller stop waiting.
	/// </summary>
	public async Task ExportWait(string sessionId, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(sessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		await polynomApi!.GetEventTreeDataService().ExportWait(cancellationToken);
	}

	public async Task<EventLogExportItem[]> GetExportItems(string sessionId, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(sessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		return await polynomApi!.GetEventTreeDataService().GetExportItems(cancellationToken);
	}

	/// <summary>
	/// The export item is chosen by request.Name, the same way GetExportFile chooses one.
	/// </summary>
	public async Task DeleteExportItem(IEventLogDeleteExportItemRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		await polynomApi!.GetEventTreeDataService().DeleteExportItem(request.Name, cancellationToken);
	}

	public async Task CancelExport(IEventLogCancelRequest request, CancellationToken cancellationToken = default)
	{
		AdministratorAuthenticationService.CheckAuthorized();

		if (!PolynomApiService.TryGet(request.SessionId, out var polynomApi))
		{
			throw new PolynomSessionNotFound();
		}

		// The service call takes no arguments, so neither an item name nor this method's
		// cancellation token reaches it.
		await polynomApi!.GetEventTreeDataService().CancelExport();
	}
}
