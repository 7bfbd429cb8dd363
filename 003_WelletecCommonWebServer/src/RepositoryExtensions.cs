/*
 * Computes the latest change timestamp from two sources and returns the larger: the newest
 * successful synchronizable entry in the actions log, and the value stored under the last-change
 * metadata key.
 */
using System.Globalization;

using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Server;

internal static class RepositoryExtensions
{
    public static async Task<long?> GetTimestamp(this IRepository repository, CancellationToken cancellationToken)
    {
        ActionsLogEntry? logEntry = await repository.ActionsLog.ReadLastByFilterAsync(new ActionsLogFilter()
        {
            Actions = Globals.SynchronizableActions.ToList(),
            Result = true
        }, cancellationToken);
        string? metadataValue = await repository.Metadata.ReadAsync(Globals.LAST_CHANGE_METADATA_KEY, cancellationToken);
        long? result = default;

        // For example, a log entry of 1500 with metadata "1200" gives 1500. A log entry of 1500
        // with metadata "abc" or with no metadata also gives 1500. No log entry with metadata
        // "1200" gives 1200, and neither source gives null.
        if (logEntry is not null)
        {
            if (metadataValue is not null && long.TryParse(metadataValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long metadataTimestamp))
            {
                // When the two values are equal, the metadata branch runs and yields the same
                // number.
                if (logEntry.Timestamp > metadataTimestamp)
                {
                    result = logEntry.Timestamp;
                }
                else
                {
                    result = metadataTimestamp;
                }
            }
            else
            {
                result = logEntry.Timestamp;
            }
        }
        else
        {
            if (metadataValue is not null && long.TryParse(metadataValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long metadataTimestamp))
            {
                result = metadataTimestamp;
            }
        }

        return result;
    }
}
