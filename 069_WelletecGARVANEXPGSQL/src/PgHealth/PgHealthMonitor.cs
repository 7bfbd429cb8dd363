/*
 * Triggers PostgreSQL health collection and reads its results back as PgHealthReport objects.
 * CollectMetrics calls the database function collect_pg_health_metrics, then loads the newest
 * pg_health row through GetHealthReport and logs a warning for a low score or a transaction-age
 * flag. GetHealthMetrics returns every stored row, newest first. Each method takes its own
 * connection from the ConnectionManager and returns it in a finally block. PgHealthReport maps a
 * health score to a label and a color.
 */
using Microsoft.Extensions.Logging;
using Npgsql;

namespace Welletec.GARVANEX.PGSQL.PgHealth;

public class PgHealthMonitor
{
    private readonly ILogger? _logger;
    /// <summary>
    /// Set only by CollectMetrics. It holds the last report read, or null, and a failed collection
    /// leaves the earlier value in place.
    /// </summary>
    public PgHealthReport? Report;
    private ConnectionManager _connManager;

    public PgHealthMonitor(ConnectionManager connManager, ILogger? logger)
    {
        _logger = logger;
        _connManager = connManager;
    }

    /// <summary>
    /// Returns null when no connection is obtained or when anything fails; failures are logged, not
    /// thrown.
    /// </summary>
    public async Task<PgHealthReport?> CollectMetrics()
    {        
        var connResult = await _connManager.GetConnectionAsync($"PgHealthMonitor.CollectMetrics");

        if (connResult.IsSuccess)
        {
            try
            {
                var sql = $@"SELECT collect_pg_health_metrics()";
                using var cmd = new NpgsqlCommand(sql, connResult.Connection);
                await cmd.ExecuteNonQueryAsync();

                _logger?.LogInformation("Метрики PostgreSQL собраны");

                // GetHealthReport takes a second connection from the manager while this method's
                // connection is still held.
                Report = await GetHealthReport();
                // The null-conditional comparison is false for a null report, so only a real
                // report below 60, or one with the transaction-age flag set, is warned about.
                if (Report?.HealthScore < 60 || (Report?.TxAgeWarning ?? false))
                {
                    _logger?.LogWarning(
                        "⚠\uFE0F PostgreSQL требует внимания! Оценка: {Score}, Проблемы: {Alerts}",
                        Report.HealthScore, string.Join("; ", Report.Alerts)
                    );
                }

                return Report;
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Ошибка при сборе метрик PostgreSQL");
                return null;
            }
            finally
            {
                _connManager.ReturnConnection(connResult, $"PgHealthMonitor.CollectMetrics");
            }
        }

        return null;
    }

    /// <summary>
    /// Returns null when there is no connection or pg_health has no rows. Database errors are not
    /// caught here and reach the caller.
    /// </summary>
    public async Task<PgHealthReport?> GetHealthReport()
    {
        var connResult = await _connManager.GetConnectionAsync($"PgHealthMonitor.GetHealthReport");

        if (connResult.IsSuccess)
        {
            try
            {
                var sql = $@"
                                    SELECT 
                                        check_time,
                                        health_score,
                                        cache_hit_ratio,
                                        dead_tuples_ratio,
                                        connections_usage_percent,
                                        tx_age_warning,
                                        alerts
                                    FROM pg_health 
                                    ORDER BY check_time DESC 
                                    LIMIT 1";

                using var cmd = new NpgsqlCommand(sql, connResult.Connection);
                using var reader = await cmd.ExecuteReaderAsync();

                if (await reader.ReadAsync())
                {
                    // A NULL alerts column becomes an empty list. Otherwise the text array is
                    // copied into a list.
                    return new PgHealthReport
                    {
                        CheckTime = reader.GetDateTime(0),
                        HealthScore = reader.GetInt32(1),
                        CacheHitRatio = reader.GetDouble(2),
                        DeadTuplesRatio = reader.GetDouble(3),
                        ConnectionsUsage = reader.GetDouble(4),
                        TxAgeWarning = reader.GetBoolean(5),
                        Alerts = reader.IsDBNull(6) ? new List<string>() : reader.GetFieldValue<string[]>(6).ToList()
                    };
                }
            }
            finally
            {
                _connManager.ReturnConnection(connResult, $"PgHealthMonitor.GetHealthReport");
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the whole pg_health table with no row limit. On a failed connection it returns an
    /// empty list, never null.
    /// </summary>
    public async Task<List<PgHealthReport>> GetHealthMetrics()
    {
        var result = new List<PgHealthReport>();

        var connResult = await _connManager.GetConnectionAsync($"PgHealthMonitor.GetHealthMetrics");

        if (connResult.IsSuccess)
        {
            try
            {
                var sql = $@"
                            SELECT 
                                check_time,
                                health_score,
                                cache_hit_ratio,
                                dead_tuples_ratio,
                                connections_usage_percent,
                                tx_age_warning,
                                alerts
                            FROM pg_health 
                            ORDER BY check_time DESC";

                using var cmd = new NpgsqlCommand(sql, connResult.Connection);
                using var reader = await cmd.ExecuteReaderAsync();

                while (await reader.ReadAsync())
                {
                    result.Add(new PgHealthReport
                    {
                        CheckTime = reader.GetDateTime(0),
                        HealthScore = reader.GetInt32(1),
                        CacheHitRatio = reader.GetDouble(2),
                        DeadTuplesRatio = reader.GetDouble(3),
                        ConnectionsUsage = reader.GetDouble(4),
                        TxAgeWarning = reader.GetBoolean(5),
                        Alerts = reader.IsDBNull(6) ? new List<string>() : reader.GetFieldValue<string[]>(6).ToList()
                    });
                }
            }
            finally
            {
                _connManager.ReturnConnection(connResult, $"PgHealthMonitor.GetHealthMetrics");
            }
        }

        return result;
    }
    
}
/// <summary>
/// Краткий отчёт о состоянии БД
/// </summary>
public class PgHealthReport
{
    public DateTime CheckTime { get; set; }
    public int HealthScore { get; set; }
    /// <summary>
    /// Filled from the alerts array when read from the database; an object created any other way
    /// starts with null.
    /// </summary>
    public List<string> Alerts { get; set; }

    // Ключевые метрики для быстрого отображения
    public double CacheHitRatio { get; set; }
    public double DeadTuplesRatio { get; set; }
    public double ConnectionsUsage { get; set; }
    public bool TxAgeWarning { get; set; }

    /// <summary>
    /// Bands are 90 and above, 75–89, 60–74, 40–59, and below 40. A score of 80 gives "Хорошо".
    /// </summary>
    public string GetSummary()
    {
        return HealthScore switch
        {
            >= 90 => "✅ Отлично",
            >= 75 => "⚠\uFE0F Хорошо",
            >= 60 => "🔸 Требует внимания",
            >= 40 => "🔴 Проблемы",
            _ => "💥 Критично"
        };
    }

    /// <summary>
    /// The colors use coarser bands than GetSummary: both 90+ and 75–89 are green, so a score of 80
    /// is green.
    /// </summary>
    public string GetColor()
    {
        return HealthScore switch
        {
            >= 75 => "green",
            >= 60 => "yellow", 
            >= 40 => "orange",
            _ => "red"
        };
    }
}
