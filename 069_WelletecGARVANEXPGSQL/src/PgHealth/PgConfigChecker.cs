/*
 * Checks a PostgreSQL server's memory-related settings against the RAM of the machine running this
 * code and produces a status code, messages and suggested values. CheckConfiguration borrows one
 * connection from the ConnectionManager and reads each setting with SHOW into a private
 * PostgresqlConfig. It then measures RAM locally, runs the Estimate methods over those readings,
 * and logs the outcome. The Estimate methods share one PgConfigEstimate and may only raise its
 * StatusCode: 0 is optimal, 1 can be improved, 2 needs optimization. GetEstimate and GetStatusText
 * turn that result into text.
 */
using Microsoft.Extensions.Logging;
using Npgsql;
using System.Runtime.InteropServices;
using System.Management;

namespace Welletec.GARVANEX.PGSQL.PgHealth;

public class PgConfigChecker
{
    private readonly ILogger? _logger;
    /// <summary>
    /// Raw readings from the last check. Fields that could not be read keep their earlier value, or
    /// one of the fallbacks set in the Get methods.
    /// </summary>
    private PostgresqlConfig _config;
    /// <summary>
    /// Created once in the constructor and returned by every CheckConfiguration call, so callers
    /// holding an earlier result see it change on the next check.
    /// </summary>
    private PgConfigEstimate _estimate;
    public PgConfigEstimate Estimate
    {
        get { return _estimate; }
    }
    private ConnectionManager _connManager;

    public PgConfigChecker(ConnectionManager connManager, ILogger? logger)
    {
        _logger = logger;
        _config = new PostgresqlConfig();
        _estimate = new PgConfigEstimate();
        _connManager = connManager;
    }

    /// <summary>
    /// Returns the shared estimate even when no connection is obtained; it then still holds the
    /// previous check's results, or whatever a new PgConfigEstimate starts with.
    /// </summary>
    public async Task<PgConfigEstimate> CheckConfiguration()
    {
        var connResult = await _connManager.GetConnectionAsync($"PgCheckConfiguration");

        if (connResult.IsSuccess)
        {
            try
            {
                // The Get steps must run before EstimateConfiguration, and GetTotalRam must run
                // before it too, because every rule scales with TotalRamMB. Each Get step catches
                // its own errors, so one unreadable setting does not stop the rest.
                GetMaxConnections(connResult.Connection);
                GetWorkMem(connResult.Connection);
                GetSharedBuffers(connResult.Connection);
                GetEffectiveCacheSize(connResult.Connection);
                GetTotalRam();
                GetPostgresVersion(connResult.Connection);
                EstimateConfiguration();
                LogResults();
            }
            catch (Exception ex)
            {
                _logger?.LogError($"Ошибка при проверке конфигурации PostgreSQL: {ex.Message}");
                // Runs after EstimateConfiguration has reset the status, so an error raised during
                // estimation or logging forces the result to 2 and adds its message.
                _estimate.StatusCode = 2;
                _estimate.Messages.Add($"Ошибка проверки: {ex.Message}");
            }
            finally
            {
                // The connection goes back to the manager on success and on failure, under the
                // same label it was requested with.
                _connManager.ReturnConnection(connResult, $"PgCheckConfiguration");
            }
        }

        return _estimate;
    }

    private void GetMaxConnections(NpgsqlConnection connection)
    {
        try
        {
            using var cmd = new NpgsqlCommand("SHOW max_connections", connection);
            var result = cmd.ExecuteScalar();
            _config.MaxConnections = Convert.ToInt32(result);
            _logger?.LogInformation($"max_connections: {_config.MaxConnections}");
        }
        catch (Exception ex)
        {
            _logger?.LogWarning("Не удалось получить max_connections: " + ex.Message);
            // Falls back to 100 connections so that the RAM-per-connection and work_mem rules
            // still have a divisor.
            _config.MaxConnections = 100;
        }
    }

    private void GetWorkMem(NpgsqlConnection connection)
    {
        try
        {
            using var cmd = new NpgsqlCommand("SHOW work_mem", connection);
            var result = cmd.ExecuteScalar()?.ToString();
            if (result != null)
            {
                // SHOW returns text with a unit, such as "4MB"; the parser turns that into 4096
                // KB.
                _config.WorkMemKB = ParseMemoryValueToKB(result);
                _logger?.LogInformation($"work_mem: {result} ({_config.WorkMemKB} KB)");
            }
        }
        catch (Exception ex)
        {
            _logger?.LogWarning("Не удалось получить work_mem: " + ex.Message);
            // A failed read becomes 4096 KB. A NULL result instead leaves the earlier value
            // untouched.
            _config.WorkMemKB = 4096; // 4MB default
        }
    }

    private void GetSharedBuffers(NpgsqlConnection connection)
    {
        try
        {
            using var cmd = new NpgsqlCommand("SHOW shared_buffers", connection);
            var result = cmd.ExecuteScalar()?.ToString();
            if (result != null)
            {
                _config.SharedBuffersMB = ParseMemoryValueToMB(result);
                _logger?.LogInformation($"shared_buffers: {result} ({_config.SharedBuffersMB} MB)");
            }
        }
        catch (Exception ex)
        {
            // No fallback here. SharedBuffersMB stays at 0, and EstimateSharedBuffers then skips
            // its check.
            _logger?.LogWarning("Не удалось получить shared_buffers: " + ex.Message);
        }
    }

    private void GetEffectiveCacheSize(NpgsqlConnection connection)
    {
        try
        {
            using var cmd = new NpgsqlCommand("SHOW effective_cache_size", connection);
            var result = cmd.ExecuteScalar()?.ToString();
            if (result != null)
            {
                _config.EffectiveCacheSizeMB = ParseMemoryValueToMB(result);
                _logger?.LogInformation($"effective_cache_size: {result} ({_config.EffectiveCacheSizeMB} MB)");
            }
        }
        catch (Exception ex)
        {
            // Likewise, leaving 0 makes EstimateEffectiveCacheSize skip its check.
            _logger?.LogWarning("Не удалось получить effective_cache_size: " + ex.Message);
        }
    }

    /// <summary>
    /// Measures memory on the host running this code, through /proc/meminfo on Linux or WMI on
    /// Windows. On any other platform, or when nothing is found, it uses 8192 MB.
    /// </summary>
    private void GetTotalRam()
    {
        try
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                if (File.Exists("/proc/meminfo"))
                {
                    var meminfo = File.ReadAllText("/proc/meminfo");
                    var memTotal = meminfo.Split('\n').FirstOrDefault(l => l.StartsWith("MemTotal:"));

                    if (memTotal != null)
                    {
                        var parts = memTotal.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // For a line "MemTotal:  16318276 kB", parts[1] is "16318276", which gives
                        // 15935 MB after integer division by 1024.
                        if (parts.Length >= 2 && long.TryParse(parts[1], out long memKB))
                        {
                            _config.TotalRamMB = memKB / 1024;
                        }
                    }
                }
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                using var searcher = new ManagementObjectSearcher("SELECT TotalVisibleMemorySize FROM Win32_OperatingSystem");
                foreach (ManagementObject os in searcher.Get())
                {
                    // TotalVisibleMemorySize is reported in kilobytes. Only the first WMI result
                    // is used.
                    _config.TotalRamMB = Convert.ToInt64(os["TotalVisibleMemorySize"]) / 1024;
                    break;
                }
            }

            // Если не удалось определить, используем 8GB как fallback
            if (_config.TotalRamMB == 0)
            {
                // This also covers a previous value of 0 when the platform is neither Linux nor
                // Windows, because none of the branches above assigned anything.
                _config.TotalRamMB = 8192;
                _logger?.LogWarning("Не удалось определить RAM, используется значение по умолчанию 8GB");
            }

            _logger?.LogInformation($"Total RAM: {_config.TotalRamMB} MB");
        }
        catch (Exception ex)
        {
            _logger?.LogWarning("Не удалось определить объем RAM: " + ex.Message);
            _config.TotalRamMB = 8192;
        }
    }

    private void GetPostgresVersion(NpgsqlConnection connection)
    {
        try
        {
            using var cmd = new NpgsqlCommand("SELECT version()", connection);
            // The version string is stored for reference only. None of the estimate rules read it.
            _config.Version = cmd.ExecuteScalar()?.ToString() ?? "";
        }
        catch (Exception ex)
        {
            _logger?.LogWarning("Не удалось получить версию PostgreSQL: " + ex.Message);
        }
    }

    private void EstimateConfiguration()
    {
        // The estimate object is reused between calls, so Messages and Recommendations are
        // cleared here before the checks run. Each Estimate method only raises
        // StatusCode through Math.Max.
        _estimate.StatusCode = 0;
        _estimate.Messages.Clear();
        _estimate.Recommendations.Clear();

        // Проверка max_connections
        EstimateMaxConnections();

        // Проверка work_mem
        EstimateWorkMem();

        // Проверка shared_buffers
        EstimateSharedBuffers();

        // Проверка effective_cache_size
        EstimateEffectiveCacheSize();
    }

    private void EstimateMaxConnections()
    {
        // Below 2 GB, the fixed limit is 50. Above that, the guide is one connection per 40 MB,
        // with a tolerance of 1.5x under 8 GB and 2x from 8 GB up.
        if (_config.TotalRamMB < 2048) // <2GB RAM
        {
            if (_config.MaxConnections > 50)
            {
                _estimate.StatusCode = Math.Max(_estimate.StatusCode, 2);
                _estimate.Messages.Add($"Слишком много соединений ({_config.MaxConnections}) для {_config.TotalRamMB}MB RAM. Рекомендуется ≤ 50");
                _estimate.Recommendations["max_connections"] = 50;
            }
        }
        else if (_config.TotalRamMB < 8192) // <8GB RAM
        {
            // With 4096 MB, recommended is 102, and max_connections is flagged only above 153.
            var recommended = (int)(_config.TotalRamMB / 40); // 1 соединение на 40MB
            if (_config.MaxConnections > recommended * 1.5)
            {
                _estimate.StatusCode = Math.Max(_estimate.StatusCode, 2);
                _estimate.Messages.Add($"Слишком много соединений ({_config.MaxConnections}) для {_config.TotalRamMB}MB RAM. Рекомендуется ≤ {recommended}");
                _estimate.Recommendations["max_connections"] = recommended;
            }
        }
        else // ≥8GB RAM
        {
            // With 16384 MB, recommended is 409, and max_connections is flagged only above 818.
            var recommended = (int)(_config.TotalRamMB / 40);
            if (_config.MaxConnections > recommended * 2)
            {
                _estimate.StatusCode = Math.Max(_estimate.StatusCode, 2);
                _estimate.Messages.Add($"Очень много соединений ({_config.MaxConnections}). Рекомендуется ≤ {recommended}");
                _estimate.Recommendations["max_connections"] = recommended;
            }
        }
    }

    private void EstimateWorkMem()
    {
        // work_mem не должен превышать ~25% RAM / max_connections
        var recommendedKB = (int)((_config.TotalRamMB * 0.25 * 1024) / (_config.MaxConnections * 2));
        // The target spreads 25% of RAM over twice max_connections, clamped to between 1024 and
        // 65536 KB. For 8192 MB and 100 connections, that is 2097152 / 200 = 10485 KB.
        recommendedKB = Math.Max(1024, Math.Min(recommendedKB, 65536)); // от 1MB до 64MB

        // Below half the target the status is 2, with a recommendation; below 80% or above double
        // it the status is 1, with a message only. With a 10485 KB target, the 4096 KB default
        // falls under 5242 and is reported as status 2 with "10MB".
        if (_config.WorkMemKB < recommendedKB * 0.5)
        {
            _estimate.StatusCode = Math.Max(_estimate.StatusCode, 2);
            _estimate.Messages.Add($"work_mem слишком мал ({_config.WorkMemMB}MB). Рекомендуется {recommendedKB / 1024}MB");
            _estimate.Recommendations["work_mem"] = $"{recommendedKB / 1024}MB";
        }
        else if (_config.WorkMemKB < recommendedKB * 0.8)
        {
            _estimate.StatusCode = Math.Max(_estimate.StatusCode, 1);
            _estimate.Messages.Add($"work_mem можно увеличить ({_config.WorkMemMB}MB). Рекомендуется {recommendedKB / 1024}MB");
        }
        else if (_config.WorkMemKB > recommendedKB * 2)
        {
            _estimate.StatusCode = Math.Max(_estimate.StatusCode, 1);
            _estimate.Messages.Add($"work_mem рекомендуется уменьшить (c {_config.WorkMemMB}MB до {recommendedKB / 1024}MB) для {_config.MaxConnections} соединений. Риск нехватки памяти");
        }
    }

    private void EstimateSharedBuffers()
    {
        // Zero means the value was not read, or parsed to zero, so no judgement is made.
        if (_config.SharedBuffersMB == 0)
            return;

        // Рекомендуется 25% RAM
        var recommendedMB = _config.TotalRamMB * 0.25;

        // For 8192 MB RAM the target is 2048 MB. Under 1024 MB suggests raising it, at status 1;
        // over 3276.8 MB is status 2, with no recommendation.
        if (_config.SharedBuffersMB < recommendedMB * 0.5)
        {
            _estimate.StatusCode = Math.Max(_estimate.StatusCode, 1);
            _estimate.Messages.Add($"shared_buffers рекомендуется увеличить с {_config.SharedBuffersMB:F0}MB до {recommendedMB:F0}MB (25% RAM)");
            _estimate.Recommendations["shared_buffers"] = $"{recommendedMB:F0}MB";
        }
        else if (_config.SharedBuffersMB > _config.TotalRamMB * 0.4)
        {
            _estimate.StatusCode = Math.Max(_estimate.StatusCode, 2);
            _estimate.Messages.Add($"shared_buffers слишком велик ({_config.SharedBuffersMB:F0}MB). >40% RAM может вызвать проблемы");
        }
    }

    private void EstimateEffectiveCacheSize()
    {
        if (_config.EffectiveCacheSizeMB == 0)
            return;

        // Рекомендуется 75% RAM
        var recommendedMB = _config.TotalRamMB * 0.75;

        // For 8192 MB RAM the target is 6144 MB, and only values under 3072 MB are reported.
        if (_config.EffectiveCacheSizeMB < recommendedMB * 0.5)
        {
            _estimate.StatusCode = Math.Max(_estimate.StatusCode, 1);
            _estimate.Messages.Add($"effective_cache_size рекомендуется увеличить с {_config.EffectiveCacheSizeMB:F0}MB до  {recommendedMB:F0}MB (75% RAM)");
            _estimate.Recommendations["effective_cache_size"] = $"{recommendedMB:F0}MB";
        }
    }

    private int ParseMemoryValueToKB(string value)
    {
        // All digits are joined into one integer and the unit is found by substring after
        // upper-casing, so "512kB" becomes 512 with unit "KB". A string with no digits makes
        // int.Parse throw, which the calling Get method catches.
        value = value.Trim().ToUpper();
        var numPart = new string(value.Where(c => char.IsDigit(c)).ToArray());
        var num = int.Parse(numPart);

        // G is tested before M and K, so each of "GB", "MB" and "KB" falls into its own branch. A
        // bare number is treated as bytes and divided down to KB.
        if (value.Contains("GB") || value.Contains("G"))
            return num * 1024 * 1024;
        if (value.Contains("MB") || value.Contains("M"))
            return num * 1024;
        if (value.Contains("KB") || value.Contains("K"))
            return num;

        // Если нет суффикса, считаем что это байты
        return num / 1024;
    }

    private double ParseMemoryValueToMB(string value)
    {
        value = value.Trim().ToUpper();
        var numPart = new string(value.Where(c => char.IsDigit(c)).ToArray());
        var num = int.Parse(numPart);
        
        if (value.Contains("GB") || value.Contains("G"))
            return num * 1024;
        if (value.Contains("MB") || value.Contains("M"))
            return num;
        // Kilobytes and bytes are divided as doubles, so "512kB" yields 0.5 MB instead of 0.
        if (value.Contains("KB") || value.Contains("K"))
            return num / 1024.0;

        // Если нет суффикса, считаем что это байты
        return num / (1024.0 * 1024.0);
    }

    /// <summary>
    /// Builds a multi-line text from the current estimate: status, each message, then the
    /// recommendations if there are any. It reflects whatever the last CheckConfiguration left.
    /// </summary>
    public string GetEstimate()
    {

        var result = "Результаты проверки конфигурации PostgreSQL: ";

        result += $"\nСтатус: {GetStatusText(_estimate.StatusCode)}";

        foreach (var msg in _estimate.Messages)
        {
            result += $"\n- {msg}";
        }

        if (_estimate.Recommendations.Count > 0)
        {
            result += "\nРекомендации:";
            foreach (var rec in _estimate.Recommendations)
            {
                result += $"\n  {rec.Key}: {rec.Value}";
            }
        }

        return result;
    }

    /// <summary>
    /// Writes the same content as GetEstimate, line by line, at Information level.
    /// </summary>
    private void LogResults()
    {
        _logger?.LogInformation("=== Результаты проверки конфигурации PostgreSQL ===");
        _logger?.LogInformation("Статус: " + GetStatusText(_estimate.StatusCode));

        foreach (var msg in _estimate.Messages)
        {
            _logger?.LogInformation("- " + msg);
        }

        if (_estimate.Recommendations.Count > 0)
        {
            _logger?.LogInformation("Рекомендации:");
            foreach (var rec in _estimate.Recommendations)
            {
                _logger?.LogInformation($"  {rec.Key}: {rec.Value}");
            }
        }
    }

    /// <summary>
    /// Any code other than 0, 1 or 2 maps to the "unknown" text.
    /// </summary>
    public string GetStatusText(int status)
    {
        return status switch
        {
            0 => "✅ Конфигурация оптимальна",
            1 => "⚠\uFE0F Можно улучшить",
            2 => "❌ Требуется оптимизация",
            _ => "Неизвестно"
        };
    }

    /// <summary>
    /// Sizes use different units: work_mem is in KB, the other memory settings and RAM are in MB.
    /// </summary>
    public class PostgresqlConfig
    {
        public int MaxConnections { get; set; }
        public long TotalRamMB { get; set; }
        public int WorkMemKB { get; set; }
        /// <summary>
        /// Integer division, so 1536 KB shows as 1 MB in the messages.
        /// </summary>
        public int WorkMemMB
        {
            get
            {
                return WorkMemKB / 1024;
            }
        }
        public double SharedBuffersMB { get; set; }
        public double EffectiveCacheSizeMB { get; set; }
        public string Version { get; set; } = string.Empty;
    }
}
