using System.Xml.Serialization;
using Npgsql;
using Welletec.GARVANEX.Console;
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.Console.Data.DBUpdate;
using Xunit;

namespace Welletec.GARVANEX.Console.Tests;

public class ConsoleTests
{
    private static NpgsqlConnectionStringBuilder Server()
    {
        var cs = Environment.GetEnvironmentVariable("WELLETEC_TEST_PG");
        Assert.False(string.IsNullOrEmpty(cs), "WELLETEC_TEST_PG is not set");
        return new NpgsqlConnectionStringBuilder(cs);
    }

    private static object? Scalar(NpgsqlConnection conn, string sql) => new NpgsqlCommand(sql, conn).ExecuteScalar();

    /// <summary>
    /// The console's database start: the schema scripts embedded from 069 (ResourceService), then the components of
    /// actual_structure.xml read through ActualStructure and applied by update_db_struct, give the functions the pages call.
    /// </summary>
    [Fact]
    public void Schema_scripts_and_structure_file_create_the_console_database()
    {
        var server = Server();
        string db = "welletec_console_" + Guid.NewGuid().ToString("N");
        using (var admin = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = "postgres" }.ConnectionString))
        {
            admin.Open();
            new NpgsqlCommand($"CREATE DATABASE {db}", admin).ExecuteNonQuery();
        }
        using var conn = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(server.ConnectionString) { Database = db }.ConnectionString);
        conn.Open();

        Assert.Contains("actual_structure_tables.sql", ResourceService.GetScripts(@"\.sql$"));
        foreach (var script in new[] { "actual_structure_tables.sql", "actual_structure_func.sql" })
            new NpgsqlCommand(ResourceService.GetScript(script).Replace("%dbname%", db).Replace("%username%", "postgres"), conn).ExecuteNonQuery();
        Assert.Throws<FileNotFoundException>(() => ResourceService.GetScript("no_such_script.sql"));

        var structure = (ActualStructure)new XmlSerializer(typeof(ActualStructure))
            .Deserialize(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "actual_structure.xml")))!;
        foreach (var c in structure.structureComponents)
        {
            var cmd = new NpgsqlCommand("INSERT INTO actual_structure (id, component_type, component_name, table_name, component_sql) VALUES (@id, @t, @n, @tn, @sql)", conn);
            cmd.Parameters.AddWithValue("id", c.Id); cmd.Parameters.AddWithValue("t", c.ComponentType); cmd.Parameters.AddWithValue("n", c.ComponentName);
            cmd.Parameters.AddWithValue("tn", c.TableName); cmd.Parameters.AddWithValue("sql", c.ComponentSQL);
            cmd.ExecuteNonQuery();
        }
        Scalar(conn, "SELECT update_db_struct('1.0.0.0')");
        Assert.Equal(0L, Scalar(conn, "SELECT count(*) FROM actual_structure_report WHERE report_type = 'E'"));

        // A task with two hosts, one finished: the summary counts it, the timing and the progress follow its results.
        Scalar(conn, "INSERT INTO host (id, hostname, agentid) VALUES (1, 'pc1', 'a1'), (2, 'pc2', 'a2')");
        Scalar(conn, "INSERT INTO task (id, displayname, startat, command_state) VALUES (10, 't', now() - interval '2 minutes', 5)");
        Scalar(conn, "INSERT INTO task_result (taskid, hostid, status, requestat) VALUES (10, 1, 5, now()), (10, 2, 0, NULL)");
        Assert.Equal(1L, Scalar(conn, "SELECT task_count FROM total_task(NULL) WHERE command_state = 5"));
        Assert.True((int)Scalar(conn, "SELECT seconds FROM task_time(10)")! >= 119);
        Scalar(conn, "SELECT recalc_task(true)");
        Assert.Equal(50.0, (double)Scalar(conn, "SELECT percento FROM task WHERE id = 10")!);
        Assert.Equal(new[] { 97, 98 }, (int[])Scalar(conn, "SELECT text_to_unicode_array('AB')")!);
    }

    /// <summary>The application address the console announces: http(s) urls only, the port parsed, 0.0.0.0 replaced by the host's address.</summary>
    [Fact]
    public void App_address_is_taken_from_the_bound_urls()
    {
        Welletec.GARVANEX.Common.CommonData.IPAddress = "10.1.2.3";
        var result = Program.GetAppAddress(new[] { "http://0.0.0.0:5180", "https://127.0.0.1:5181/", "net.tcp://x:1" });
        Assert.Equal(2, result.Count);
        Assert.False(result[0].Https);
        Assert.Equal(5180, result[0].Port);
        Assert.Equal("http://10.1.2.3:5180", result[0].Address);
        Assert.True(result[1].Https);
        Assert.Equal(5181, result[1].Port);
        Assert.Empty(Program.GetAppAddress(Array.Empty<string>()));
    }

    /// <summary>The performance page's memory read with free -m (its second method): the total is the machine's, buff/cache included.</summary>
    [Fact]
    public async Task Memory_total_read_with_free_is_the_machine_total()
    {
        var metrics = new MemoryMetrics();
        Assert.True(await new MemoryMetricsClient(null!) { Method = 1 }.GetMetrics(metrics));
        double memTotal = double.Parse(File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:")).Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) / 1024;
        Assert.InRange(metrics.Total, memTotal - 1, memTotal + 1);
    }
}
