using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Core;

namespace Welletec.Polynom.Web.Api.Identity.Services;

/// <summary>
/// Сервис подготовки к полнотекстовому поиску: after sign-in, starts loading the storage's
/// full-text index on the application server unless the session's search reports it ready.
/// </summary>
public class FullTextSearchPrepareService
{
    public Task StartPrepareAsync(IPolynomApi api)
    {
        if (api.SearchService?.GetStatus() == SearchStatusEnum.Ready)
        {
            return Task.CompletedTask;
        }

        if (api is not IPolynomApiSessionProvider { HasSession: true, Session: { } session })
        {
            return Task.CompletedTask;
        }

        return Task.Run(() => session.LoadFullTextIndexAsync().Start());
    }
}
