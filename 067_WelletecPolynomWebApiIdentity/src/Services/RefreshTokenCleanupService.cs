/*
 * Deletes refresh tokens that have expired or were created more than three days ago, in batches
 * that each run in their own database transaction. Each batch is read without tracking, attached
 * and marked removed, then saved and committed. The loop goes on while a batch comes back full.
 */
using Welletec.Polynom.Web.Api.Identity.Core.Interfaces;
using Welletec.Polynom.Web.Api.Identity.Core.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.Identity.Services;

public class RefreshTokenCleanupService
{
    private readonly IWebServerDbContext _dbContext;
    private readonly ILogger<RefreshTokenCleanupService> _logger;

    public RefreshTokenCleanupService(
        IWebServerDbContext dbContext,
        ILogger<RefreshTokenCleanupService> logger)
    {
        _dbContext = dbContext ?? throw new ArgumentNullException(nameof(dbContext));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public async Task<int> CleanupExpiredRefreshTokensAsync(
        CancellationToken cancellationToken = default,
        int batchSize = 100)
    {
        var now = DateTime.UtcNow;
        // Both cutoffs are taken once, so every batch in this call uses the same boundary even if
        // the run is long.
        var thresholdDate = now.AddDays(-3);
        int totalDeleted = 0;
        bool hasMore;

        do
        {
            using var transaction = await _dbContext.BeginTransactionAsync(cancellationToken);
            
            try
            {
                // Ordering by Created removes the oldest tokens first, and each batch reads at
                // most batchSize rows.
                var tokensToDelete = await _dbContext.RefreshTokens
                    .AsNoTracking()
                    .Where(t => 
                        t.Expires < now || 
                        t.Created < thresholdDate)
                    .OrderBy(t => t.Created)
                    .Take(batchSize)
                    .ToListAsync(cancellationToken);

                if (!tokensToDelete.Any())
                {
                    hasMore = false;
                    break;
                }

                foreach (var token in tokensToDelete)
                {
                    // Untracked entities must be attached before Remove so that SaveChangesAsync
                    // issues deletes for them.
                    _dbContext.RefreshTokens.Attach(token);
                    _dbContext.RefreshTokens.Remove(token);
                }

                int deleted = await _dbContext.SaveChangesAsync(cancellationToken);
                await transaction.CommitAsync(cancellationToken);

                totalDeleted += deleted;
                // A short batch ends the loop. With 250 matches and batchSize 100, the batches
                // hold 100, 100 and 50, and the third stops it. With exactly 200, a third query
                // finds none and leaves through the empty check.
                hasMore = tokensToDelete.Count == batchSize;
                
                _logger.LogDebug(
                    "Batch Cleanup: Deleted {Deleted} Tokens (Total: {Total})",
                    deleted, totalDeleted);
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync(cancellationToken);
                _logger.LogError(ex, "Batch Token Deletion Error");
                // Batches committed before the failure stay deleted and are still counted in the
                // returned total.
                break;
            }
        }
        while (hasMore && !cancellationToken.IsCancellationRequested);

        if (totalDeleted > 0)
        {
            _logger.LogInformation(
                "Background Cleanup Complete: {Count} Obsolete Tokens Removed", 
                totalDeleted);
        }

        return totalDeleted;
    }
}
