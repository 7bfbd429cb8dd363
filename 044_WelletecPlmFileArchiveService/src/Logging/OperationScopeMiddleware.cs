/*
 * Middleware that tags each request with an operation context in HttpContext.Items, then runs the
 * rest of the pipeline inside a log scope named by HTTP method and path, with the query string as
 * scope parameters.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Plm.Common.Log;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Welletec.Plm.FileArchiveService.Logging;

public class OperationScopeMiddleware: IMiddleware
{
    private readonly ILogger<OperationScopeMiddleware> _logger;
    
    private static int OperationCounter;
    /// <summary>
    /// Interlocked.Increment wraps from int.MaxValue to int.MinValue, and the uint cast plus modulo
    /// keeps ids in 0..int.MaxValue-1; for example, a counter of int.MinValue gives 2147483648 %
    /// 2147483647 = 1.
    /// </summary>
    private static int NextOperationId => unchecked((int)((uint)Interlocked.Increment(ref OperationCounter) % int.MaxValue));

    public OperationScopeMiddleware(ILogger<OperationScopeMiddleware> logger)
    {
        _logger = logger;
    }

    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        // A new GUID per call makes the session id unique for each request even when the remote
        // address is missing and "-" is used.
        string GetSessionId() => $"{context.Connection.RemoteIpAddress?.ToString() ?? "-"}@{Guid.NewGuid()}";
        context.Items[typeof(OperationContext)] = new OperationContext(GetSessionId(), NextOperationId);

        var p = new ScopeParameters(context.Request.Query.Select(x => new ScopeParameter { Name = x.Key, Value = x.Value }));
        
        using (_logger.BeginScope(new EnterScopeEventState($"{context.Request.Method} {context.Request.Path}", p)))
            await next(context);
    }
}
