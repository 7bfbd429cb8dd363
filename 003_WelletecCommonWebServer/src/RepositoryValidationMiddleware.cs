/*
 * Middleware that blocks most API calls while the resolved repository is the stub. Requests under
 * /api return a 500 problem saying the database connection failed, except for paths starting with
 * the auth, configurations or maintenance prefixes. Those stay reachable, so a database can be set
 * up or restored while no real repository is available. Non-API paths and every request against a
 * real repository go on down the pipeline.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welletec.Common.Web.Repositories;
using Localization = Welletec;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.Logging;

namespace Welletec.Common.Web.Server
{
  /// <summary>
  /// ПО промежуточного слоя проверки состояния репозитория.
  /// </summary>
  public class RepositoryValidationMiddleware
  {
    private readonly RequestDelegate _Next;
    /// <summary>
    /// The entries are matched as prefixes, so any path beginning with one of them passes,
    /// including its sub-paths.
    /// </summary>
    private static readonly List<string> _AllowedPaths = new List<string>
    {
      "/api/auth",
      "/api/configurations",
      "/api/maintenance"
    };

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="next">Промежуточный слой.</param>
    public RepositoryValidationMiddleware(RequestDelegate next)
    {
      _Next = next;
    }

    /// <summary>
    /// Выполнить ПО промежуточного слоя.
    /// </summary>
    /// <param name="context">Контекст HTTP.</param>
    /// <param name="repository">Репозиторий.</param>
    /// <param name="problemDetailsFactory">Фабрика для создания экземпляров <see cref="ProblemDetails"/>.</param>
    /// <param name="logger">Системный журнал.</param>
    public async Task Invoke(HttpContext context, IRepository repository, ProblemDetailsFactory problemDetailsFactory, ILogger<RepositoryValidationMiddleware> logger)
    {
      // Compares the exact runtime type, so a type derived from StubRepository would not trigger
      // the block.
      if (repository.GetType() == typeof(StubRepository))
      {
        if (context.Request.Path.Value != null)
        {
          if (context.Request.Path.Value.StartsWith("/api") && !_AllowedPaths.Exists(item => context.Request.Path.Value.StartsWith(item)))
          {
            // The problem is written directly to the response, and returning without calling _Next
            // ends the pipeline for this request.
            var problem = problemDetailsFactory.CreateProblemDetails(context, 500, detail: Localization.Resources.FailedToConnectToDatabase);
            context.Response.StatusCode = 500;
            await context.Response.WriteAsJsonAsync(problem);
            logger.LogWarning("База данные не указана или не поддерживается");
            return;
          }
        }
      }
      await _Next.Invoke(context);
    }
  }
}
