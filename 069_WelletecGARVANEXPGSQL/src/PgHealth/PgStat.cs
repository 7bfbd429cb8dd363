/*
 * Checks whether the pg_stat_statements module is both preloaded by the server and installed in
 * the current database, and supplies ready-made diagnostic SQL for a chosen report.
 * CheckPgStatAsync borrows a connection from the shared ConnectionManager and reads two booleans
 * in one query. It hands the connection back in a finally block and stores the combined outcome in
 * IsAlive. GetQuery only maps a report key to SQL text and never runs it, so callers execute it on
 * their own connection. Most of its reports read pg_stat_statements and so depend on what IsAlive
 * reports.
 */
using System;
using System.Data;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.PGSQL.PgHealth
{
    #region Статистика PostgreSQL
    /// <summary>
    /// IsAlive stays false until a check sees both the preloaded library and the created extension.
    /// </summary>
    public class PgStat
    {
        private ConnectionManager _connManager;
        /// <summary>
        /// Overwritten on every completed CheckPgStatAsync call, so a later failed connection turns
        /// an earlier true back into false.
        /// </summary>
        public bool IsAlive { get; set; } = false;
        public PgStat(ConnectionManager connManager)
        {
            _connManager = connManager;
        }
        public async Task CheckPgStatAsync()
        {
            (bool? libraryLoaded, bool? extensionCreated) result = (null, null);
            var conn = await _connManager.GetConnectionAsync("PgStat.CheckPgStat");
            // When IsSuccess is false no query runs and the tuple stays (null, null), which makes
            // IsAlive false below.
            if (conn.IsSuccess)
            {
                try
                {
                    // The first column is a substring match on the shared_preload_libraries
                    // setting, so the library counts as loaded if its name appears anywhere in
                    // that list. The second column checks pg_extension, which is per database, so
                    // it reflects only the database this connection is attached to.
                    using (var cmd = new Npgsql.NpgsqlCommand(@"
                        SELECT  current_setting('shared_preload_libraries') LIKE '%pg_stat_statements%' AS library_loaded, 
                            EXISTS (SELECT 1 FROM pg_extension WHERE extname = 'pg_stat_statements') AS extension_created;", conn.Connection))
                    {
                        // A SELECT with no FROM returns one row; Read is still checked, and if it
                        // were false the nulls would remain and IsAlive would end up false.
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                result = (reader.GetBoolean(0), reader.GetBoolean(1));
                            }
                        }
                    }  
                }
                finally
                {
                    // Running in finally returns the connection even when the command or reader
                    // throws; the exception still propagates, and IsAlive is then left unchanged.
                    _connManager.ReturnConnection(conn, "PgStat.CheckPgStat");
                }
            }
            // Comparing nullable bools with == true treats null as false: (true, null) and (null,
            // null) both give false, and only (true, true) gives true.
            IsAlive = result.libraryLoaded == true && result.extensionCreated == true;
        }
        /// <summary>
        /// Keys are compared exactly and case-sensitively; any other key, including null, reaches
        /// the final else and throws. Most reports are capped at ten rows. summary returns one row
        /// per query type, and connections returns one row per database and application pair plus a
        /// totals row.
        /// </summary>
        public string GetQuery(string target)
        {
            string query = "";
            if (target == "cache_hit_ratio")
            {
                // In the pg_stat_statements reports, query_preview collapses every whitespace run
                // to one space and keeps the first 100 characters, and the dbid filter keeps only
                // statements recorded for the current database. hit_ratio is hits as a percentage
                // of all shared block accesses: 900 hits and 100 reads give round(90000.0 / 1000,
                // 2) = 90.00. nullif turns a zero denominator into NULL instead of a division
                // error, and rows are sorted worst ratio first.
                query = @"SELECT 
                    LEFT(REGEXP_REPLACE(query, E'\\s+', ' ', 'g'), 100) as query_preview,                    
                    calls,
                    shared_blks_hit,
                    shared_blks_read,
                    round(shared_blks_hit * 100.0 / nullif(shared_blks_hit + shared_blks_read, 0), 2) as hit_ratio,
                    total_exec_time::numeric(10,2) as total_time_ms,
                    rows as total_rows
                FROM pg_stat_statements
                WHERE dbid = (SELECT oid FROM pg_database WHERE datname = current_database())
                  AND shared_blks_read > 1000
                ORDER BY hit_ratio ASC
                LIMIT 10";
            }
            else if (target == "common_time")
            {
                // Ranks statements by cumulative execution time, so a cheap statement called very
                // often can outrank a slow rare one; avg_per_call divides total time by calls
                // directly.
                query = @"SELECT 
                    LEFT(REGEXP_REPLACE(query, E'\\s+', ' ', 'g'), 100) as query_preview,
                    calls,
                    round(total_exec_time::numeric, 2) as total_time_ms,
                    round(mean_exec_time::numeric, 2) as avg_time_ms,
                    round(max_exec_time::numeric, 2) as max_time_ms,
                    round((total_exec_time / calls)::numeric, 2) as avg_per_call,
                    rows as total_rows
                FROM pg_stat_statements
                WHERE dbid = (SELECT oid FROM pg_database WHERE datname = current_database())
                ORDER BY total_exec_time DESC
                LIMIT 10;";
            }
            else if (target == "read")
            {
                // Sorted by shared_blks_read, the blocks not found in shared buffers.
                // avg_blks_read_per_call adds shared, local and temp reads and divides by calls:
                // 500 + 0 + 100 over 20 calls gives 30.00.
                query = @"SELECT 
                    LEFT(REGEXP_REPLACE(query, E'\\s+', ' ', 'g'), 100) as query_preview,
                    calls,
                    shared_blks_read,
                    local_blks_read,
                    temp_blks_read,
                    round((shared_blks_read + local_blks_read + temp_blks_read)::numeric / calls, 2) as avg_blks_read_per_call,
                    shared_blks_hit,
                    round(shared_blks_hit * 100.0 / nullif(shared_blks_hit + shared_blks_read, 0), 2) as hit_ratio
                FROM pg_stat_statements
                WHERE dbid = (SELECT oid FROM pg_database WHERE datname = current_database())
                ORDER BY shared_blks_read DESC
                LIMIT 10;";
            }
            else if (target == "often")
            {
                // Sorted by call count; total_blks counts every shared block the statement
                // touched, whether it was a hit or a read.
                query = @"SELECT 
                        LEFT(REGEXP_REPLACE(query, E'\\s+', ' ', 'g'), 100) as query_preview,
                        calls,
                        round(total_exec_time::numeric, 2) as total_time_ms,
                        round(mean_exec_time::numeric, 2) as avg_time_ms,
                        shared_blks_hit + shared_blks_read as total_blks,
                        round(shared_blks_hit * 100.0 / nullif(shared_blks_hit + shared_blks_read, 0), 2) as hit_ratio
                    FROM pg_stat_statements
                    WHERE dbid = (SELECT oid FROM pg_database WHERE datname = current_database())
                    ORDER BY calls DESC
                    LIMIT 10;";
            }
            else if (target == "one_time")
            {
                // Ranks by mean time per call to surface individually slow statements; the
                // threshold is strict, so a statement needs at least 11 calls to appear.
                query = @"SELECT 
                    LEFT(REGEXP_REPLACE(query, E'\\s+', ' ', 'g'), 100) as query_preview,
                    calls,
                    round(mean_exec_time::numeric, 2) as avg_time_ms,
                    round(max_exec_time::numeric, 2) as max_time_ms,
                    round(total_exec_time::numeric, 2) as total_time_ms,
                    shared_blks_read
                FROM pg_stat_statements
                WHERE dbid = (SELECT oid FROM pg_database WHERE datname = current_database())
                  AND calls > 10  -- минимум 10 вызовов, чтобы отсеять разовые тяжелые
                ORDER BY mean_exec_time DESC
                LIMIT 10;";
            }
            else if (target == "dead_tuples")
            {
                // Rows come from pg_stat_statements, not from table-level dead tuple counters.
                // Statements are ranked by their rows total and shown with blocks dirtied and WAL
                // bytes. Per-call averages use nullif, so zero calls gives NULL, and
                // avg_wal_per_call is rounded to whole bytes.
                query = @"SELECT 
                            LEFT(REGEXP_REPLACE(query, E'\\s+', ' ', 'g'), 100) as query_preview,
                            calls,
                            rows as total_rows_affected,  -- rows показывает общее количество затронутых строк
                            shared_blks_dirtied as blocks_dirtied,  -- блоки, измененные в shared buffer
                            wal_bytes as wal_generated,    -- объем записей в WAL
                            round((rows::numeric / nullif(calls, 0)), 2) as avg_rows_per_call,
                            round((wal_bytes::numeric / nullif(calls, 0))) as avg_wal_per_call
                        FROM pg_stat_statements
                        WHERE dbid = (SELECT oid FROM pg_database WHERE datname = current_database())
                        ORDER BY rows DESC  -- или shared_blks_dirtied DESC, или wal_bytes DESC
                        LIMIT 10;";
            }
            else if (target == "summary")
            {
                // Classifies each statement by its leading keyword using the case-insensitive ~*
                // match, so text starting with whitespace, a comment or WITH falls into OTHER.
                // GROUP BY 1 groups on that CASE. avg_time_ms averages the per-statement means
                // without weighting by calls: means of 1 ms and 9 ms give 5 whatever their call
                // counts.
                query = @"SELECT 
                        CASE 
                            WHEN query ~* '^select' THEN 'SELECT'
                            WHEN query ~* '^insert' THEN 'INSERT'
                            WHEN query ~* '^update' THEN 'UPDATE'
                            WHEN query ~* '^delete' THEN 'DELETE'
                            ELSE 'OTHER'
                        END as query_type,
                        count(*) as queries_count,
                        sum(calls) as total_calls,
                        round(sum(total_exec_time)::numeric, 2) as total_time_ms,
                        round(avg(mean_exec_time)::numeric, 2) as avg_time_ms
                    FROM pg_stat_statements
                    WHERE dbid = (SELECT oid FROM pg_database WHERE datname = current_database())
                    GROUP BY 1
                    ORDER BY total_time_ms DESC;";
            }
            else if (target == "seq_scan")
            {
                // Reads per-table statistics, not pg_stat_statements. The status cases are tested
                // in order, and COALESCE treats a NULL idx_scan as 0. More than 1000 sequential
                // scans with no index scans gets the first label. Otherwise the second label
                // applies when sequential scans exceed ten times the index scans: 50 against 4 is
                // flagged (50 > 40), while 30 against 4 is OK.
                query = @"SELECT 
                        schemaname,
                        relname as tablename,
                        seq_scan,
                        seq_tup_read,
                        idx_scan,
                        round(seq_tup_read::numeric / nullif(seq_scan, 0), 2) as avg_tup_per_seq,
                        CASE 
                            WHEN seq_scan > 1000 AND COALESCE(idx_scan, 0) = 0 THEN '❌ Нужен индекс'
                            WHEN seq_scan > COALESCE(idx_scan, 0) * 10 THEN '⚠️ Мало индексов'
                            ELSE '✅ OK'
                        END as status
                    FROM pg_stat_user_tables
                    WHERE schemaname NOT IN ('pg_catalog', 'information_schema')
                    ORDER BY seq_scan DESC
                    LIMIT 10;";
            }
            else if (target == "temp")
            {
                // Lists only statements that read or wrote at least one temporary block, with the
                // most total temp blocks first.
                query = @"SELECT 
                    LEFT(REGEXP_REPLACE(query, E'\\s+', ' ', 'g'), 100) as query_preview,
                    calls,
                    temp_blks_read,
                    temp_blks_written,
                    round((temp_blks_read + temp_blks_written)::numeric / calls, 2) as avg_temp_per_call,
                    total_exec_time
                FROM pg_stat_statements
                WHERE dbid = (SELECT oid FROM pg_database WHERE datname = current_database())
                  AND (temp_blks_read + temp_blks_written) > 0
                ORDER BY (temp_blks_read + temp_blks_written) DESC
                LIMIT 10;";
            }
            else if (target == "table_size")
            {
                // toast_size is computed as total size minus main relation size minus index size:
                // 100 MB total, 60 MB relation and 30 MB indexes leave 10 MB. index_count matches
                // pg_indexes on table name alone, without the schema. The raw bytes column exists
                // so rows can be sorted numerically rather than by formatted text.
                query = @"SELECT 
                    t.tablename,
                    format_bytes(pg_total_relation_size(t.schemaname||'.'||t.tablename), 2) as total_size,
                    format_bytes(pg_relation_size(t.schemaname||'.'||t.tablename), 2) as table_size,
                    format_bytes(pg_indexes_size(t.schemaname||'.'||t.tablename), 2) as indexes_only,
                    format_bytes(pg_total_relation_size(t.schemaname||'.'||t.tablename) - 
                                       pg_relation_size(t.schemaname||'.'||t.tablename) - 
                                       pg_indexes_size(t.schemaname||'.'||t.tablename), 2) as toast_size,
                    (SELECT count(*) FROM pg_indexes WHERE tablename = t.tablename) as index_count,
                    pg_total_relation_size(t.schemaname||'.'||t.tablename) as bytes
                FROM pg_tables t
                WHERE t.schemaname NOT IN ('pg_catalog', 'information_schema')
                ORDER BY bytes DESC
                LIMIT 10;";
            }
            else if (target == "connections")
            {
                // The CTE counts backends per database and application, leaving out rows with a
                // NULL state. avg_query_time averages the seconds since query_start over active
                // backends. Status cases apply in order, so 12 active backends show the high-load
                // label even if some are waiting. In the UNION ALL totals row, columns take their
                // names by position, so its idle column holds the count of states other than idle
                // and idle in transaction, and avg_query_time is null.
                query = @"WITH current_stats AS (
                        SELECT 
	                        datname, application_name,
                            COUNT(*) as connections,
                            COUNT(*) FILTER (WHERE state = 'active') as active,
                            COUNT(*) FILTER (WHERE state = 'idle') as idle,
                            COUNT(*) FILTER (WHERE wait_event IS NOT NULL) as waiting,
                            ROUND(AVG(EXTRACT(EPOCH FROM (now() - query_start))) FILTER (WHERE state = 'active'), 3) as avg_query_time        
                        FROM pg_stat_activity    
	                    WHERE state IS NOT NULL
                        GROUP BY datname, application_name)
                    SELECT 
                        datname as dbName, COALESCE(application_name, 'unknown') as application,
                        connections, active, idle, waiting, avg_query_time,   
                        CASE 
                            WHEN active > 10 THEN '⚠️ HIGH LOAD'
                            WHEN waiting > 0 THEN '⏳ WAITING'
                            WHEN avg_query_time > 1 THEN '🐌 SLOW QUERIES'
                            ELSE '✅ OK'
                        END as status
                    FROM current_stats
                      UNION ALL 
                     SELECT 'all' as dbname, 'total' as application_name,
                        COUNT(*) as total_connections,
                        COUNT(*) FILTER (WHERE state = 'active') as active_connections,
                        COUNT(*) FILTER (WHERE state NOT IN ('idle', 'idle in transaction')) as busy_connections, 
	                    COUNT(*) FILTER (WHERE wait_event IS NOT NULL) as waiting, 
	                    null, '' as status
                    FROM pg_stat_activity 
                    WHERE state IS NOT NULL
                    ORDER BY dbname, connections DESC;";
            }
            else
                throw new Exception("Неизвестный параметр Get_top_queries");
            return query;
        }
    }
    #endregion
}
