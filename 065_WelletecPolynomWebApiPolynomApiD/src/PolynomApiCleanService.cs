/*
 * Runs a hosted loop that calls Clean on the injected service at startup and every 15 minutes
 * after, then calls Clear once when the host stops.
 */
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Microsoft.Extensions.Hosting;
    using Microsoft.Extensions.Logging;

    using Welletec.Polynom.Web.Api.Core.Interfaces;

    public class PolynomApiCleanService : BackgroundService
    {
        private ILogger<PolynomApiCleanService> Logger { get; }

        public IPolynomApiService PolynomApiService { get; }

        /// <summary>
        /// Wait between Clean calls; cancellation ends the wait early.
        /// </summary>
        private readonly TimeSpan _timeOut = TimeSpan.FromMinutes(15);

        public PolynomApiCleanService(ILogger<PolynomApiCleanService> logger, IPolynomApiService polynomApiService)
        {
            Logger = logger;
            PolynomApiService = polynomApiService;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            Logger.LogInformation("Polynom Api Clean Service Start");

            while (!stoppingToken.IsCancellationRequested)
            {
                // Runs before the first delay, so a Clean happens as soon as the service starts.
                PolynomApiService.Clean();

                try
                {
                    await Task.Delay(_timeOut, stoppingToken);
                }
                catch (TaskCanceledException)
                {
                    // Stopping the host cancels the delay, so Clear runs once here; the loop
                    // condition then sees the cancelled token and exits.
                    PolynomApiService.Clear();
                }
            }

            Logger.LogInformation("Polynom Api Clean Service Stop");
        }
    }
}
