/*
 * Answers API requests with 503 problem details while the server is initializing or in
 * maintenance. Only paths under a short allow-list for each state get through. Paths outside /api,
 * and all requests in any other state, go on to the next middleware.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;

namespace Welletec.Common.Web.Server
{
    internal class ServerStateValidationMiddleware
    {
        private readonly RequestDelegate _Next;

        private static readonly List<string> _InitializationAllowedPaths = new List<string>()
        {
            "/api/description",
            "/api/auth/get-public-key"
        };

        private static readonly List<string> _MaintenanceAllowedPaths = new List<string>()
        {
            "/api/description",
            "/api/administration",
            "/api/auth/get-public-key"
        };

        public ServerStateValidationMiddleware(RequestDelegate next)
        {
            _Next = next;
        }

        public async Task Invoke(HttpContext context, ProblemDetailsFactory problemDetailsFactory)
        {
            // ServerManager is resolved from the request's services on every call, so the state is
            // checked per request.
            ServerManager serverManager = context.RequestServices.GetRequiredService<ServerManager>();
            switch (serverManager.ServerState)
            {
                case ServerState.Initializing:
                    string requestPath = context.Request.Path.Value ?? string.Empty;
                    // Matching is by prefix, so sub-paths pass too: /api/auth/get-public-key/x is
                    // allowed, while /api/auth/login gets 503.
                    if (requestPath.StartsWith("/api") && !_InitializationAllowedPaths.Exists(item => requestPath.StartsWith(item)))
                    {
                        ProblemDetails problemDetails = problemDetailsFactory.CreateProblemDetails(context, statusCode: StatusCodes.Status503ServiceUnavailable, detail: Resources.ServerIsNotInitialized);
                        context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
                        await context.Response.WriteAsJsonAsync(problemDetails);
                        return;
                    }
                    break;
                case ServerState.Maintenance:
                    string path = context.Request.Path.Value ?? string.Empty;
                    // Maintenance allows everything the initialization list allows, plus
                    // /api/administration and everything under it.
                    if (path.StartsWith("/api") && !_MaintenanceAllowedPaths.Exists(item => path.StartsWith(item)))
                    {
                        ProblemDetails problemDetails = problemDetailsFactory.CreateProblemDetails(context, statusCode: StatusCodes.Status503ServiceUnavailable, detail: Resources.ServerIsInMaintenanceMode);
                        context.Response.StatusCode = StatusCodes.Status503ServiceUnavailable;
                        await context.Response.WriteAsJsonAsync(problemDetails);
                        return;
                    }
                    break;
            }
            await _Next.Invoke(context);
        }
    }
}
