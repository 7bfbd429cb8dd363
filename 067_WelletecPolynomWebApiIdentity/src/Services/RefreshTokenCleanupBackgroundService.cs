/*
 * Runs a loop on the host that calls RefreshTokenCleanupService.CleanupExpiredRefreshTokensAsync,
 * first after a two-minute startup wait and then repeatedly. The service is resolved from one
 * scope created before the loop, so every run reuses that instance and its scoped dependencies
 * until the host stops. Cancellation ends the loop, and other failures are logged before an extra
 * five-minute wait.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.Identity.Services;

public class RefreshTokenCleanupBackgroundService : BackgroundService
{
    private readonly IServiceScopeFactory _scopeFactory;
    /// <summary>
    /// Typed with the cleanup service's category, so these log entries appear under that category.
    /// </summary>
    private readonly ILogger<RefreshTokenCleanupService> _logger;
    private readonly TimeSpan _cleanupInterval;

    public RefreshTokenCleanupBackgroundService(
        IServiceScopeFactory scopeFactory,
        ILogger<RefreshTokenCleanupService> logger,
        TimeSpan? cleanupInterval = null)
    {
        _scopeFactory = scopeFactory;
        _logger = logger;
        // Without an argument the interval is three hours, counted from the end of each run rather
        // than its start.
        _cleanupInterval = cleanupInterval ?? TimeSpan.FromHours(3);
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        _logger.LogInformation(
            "Token cleanup service is launched. Interval: {Interval}",
            _cleanupInterval);

        await Task.Delay(TimeSpan.FromMinutes(2), stoppingToken);

        using var scope = _scopeFactory.CreateScope();
        var cleanupService = scope.ServiceProvider.GetRequiredService<RefreshTokenCleanupService>();

        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                _logger.LogDebug("Starting Legacy Token Cleanup...");
                
                int deleted = await cleanupService.CleanupExpiredRefreshTokensAsync(stoppingToken);
                
                if (deleted > 0)
                {
                    _logger.LogInformation(
                        "Token Cleanup: {Count} Records Deleted", 
                        deleted);
                }
            }
            catch (OperationCanceledException)
            {
                _logger.LogInformation("Token cleanup has been canceled");
                break;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Unexpected error when clearing tokens");
                // After a failure the wait before the next attempt is five minutes plus the
                // interval.
                await Task.Delay(TimeSpan.FromMinutes(5), stoppingToken);
            }

            // A cancellation during this wait throws out of ExecuteAsync instead of reaching the
            // loop condition.
            await Task.Delay(_cleanupInterval, stoppingToken);
        }
        
        _logger.LogInformation("Token Cleanup Service Stopped");
    }
}
