using System.Data;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.Tests;

/// <summary> Two tables with a key, a foreign key and an index, built by the engine's StorageBuilder. </summary>
internal class PartsStorage(IDriver driver) : StorageBuilder(driver)
{
    protected override void CreateSchema()
    {
        var kinds = Schema.CreateTable("KINDS");
        var kindId = kinds.CreateColumn("ID", DbType.Int32, false);
        kinds.CreatePrimaryKey(kindId);

        var parts = Schema.CreateTable("PARTS");
        var id = parts.CreateColumn("ID", DbType.Guid, false);
        parts.CreatePrimaryKey(id);
        parts.CreateColumn("NAME", DbType.String, false, 100);
        parts.CreateColumn("QTY", DbType.Int64);
        var kind = parts.CreateColumn("KIND", DbType.Int32);
        parts.CreateForeignKey(kind, kinds, kindId);
        parts.CreateIndex(parts.Columns["NAME"]).IsUnique = true;
    }
}

/// <summary> Lots with a unique code; the weight is carried by the code's index. </summary>
internal class LotsStorage(IDriver driver) : StorageBuilder(driver)
{
    protected override void CreateSchema()
    {
        var lots = Schema.CreateTable("LOTS");
        lots.CreatePrimaryKey(lots.CreateColumn("ID", DbType.Int32, false));
        var code = lots.CreateColumn("CODE", DbType.String, false, 20);
        var weight = lots.CreateColumn("WEIGHT", DbType.Decimal);
        var index = lots.CreateIndex(code);
        index.IsUnique = true;
        index.AddIncludeColumn(weight);
    }
}

[Collection("pg")]
public class OrmTests(PgDatabase database)
{
    private static object Scalar(IDriver driver, string sql) => driver.ExecuteScalar(sql);

    private static List<object> Column(StorageBuilder storage, string sql, string column)
    {
        using var scope = storage.Driver.EnsureReadonlyTransactionScope();
        scope.Open();
        using var query = storage.Database.CreateQuery(scope, sql);
        using var reader = query.ExecuteReader();
        var values = new List<object>();
        while (reader.Read())
            values.Add(reader[column]);
        return values;
    }

    [Fact]
    public void StorageBuilder_creates_schema_tables_keys_and_indexes()
    {
        var driver = database.CreateDriver("orm_schema");
        driver.TestConnection();
        var storage = new PartsStorage(driver);

        storage.Create();

        Assert.True(storage.DatabaseTools.IsExistsSchema("orm_schema"));
        Assert.True(storage.DatabaseTools.IsExistsTable("PARTS"));
        Assert.True(storage.DatabaseTools.IsExistsConstraint("PK_PARTS"));
        Assert.Equal(1L, Scalar(driver, "SELECT count(*) FROM pg_indexes WHERE schemaname = 'orm_schema' AND indexname = 'IDX_PARTS0'"));
        Assert.Equal("character varying", Scalar(driver, "SELECT data_type FROM information_schema.columns WHERE table_schema = 'orm_schema' AND table_name = 'PARTS' AND column_name = 'NAME'"));
        Assert.False(storage.DatabaseTools.IsEmpty);

        storage.DatabaseTools.RenameColumn("PARTS", "QTY", "AMOUNT");
        Assert.Equal(1L, Scalar(driver, "SELECT count(*) FROM information_schema.columns WHERE table_schema = 'orm_schema' AND table_name = 'PARTS' AND column_name = 'AMOUNT'"));
    }

    [Fact]
    public void Driver_inserts_selects_updates_and_deletes_through_builders()
    {
        var driver = database.CreateDriver("orm_crud");
        var storage = new PartsStorage(driver);
        storage.Create();
        var parts = storage.Schema.Tables.Single(t => t.Name == "PARTS");
        driver.ExecuteNonQuery("INSERT INTO orm_crud.\"KINDS\" VALUES (1)");
        var bolt = Guid.NewGuid();
        var nut = Guid.NewGuid();

        using (var scope = driver.CreateTransactionScope())
        {
            scope.Open();
            foreach (var (id, name, qty) in new[] { (bolt, "bolt", 5L), (nut, "nut", 50L) })
            {
                using var query = storage.Database.CreateQuery(scope, parts.CreateInsertCommand().ToCommandText());
                query.CreateParameter("ID", DbType.Guid, id);
                query.CreateParameter("NAME", DbType.String, name);
                query.CreateParameter("QTY", DbType.Int64, qty);
                query.CreateParameter("KIND", DbType.Int32, 1);
                query.ExecuteNonQuery();
            }
            scope.Complete();
        }

        var select = parts.CreateSelectCommand();
        select.AddColumn(parts.Columns["NAME"]);
        select.Where.ConditionTree.Add(LogicalOperator.And, parts.GetColumnInfo("QTY"), ComparisonMethod.Greater, "MIN");
        select.Where.ConditionTree.Add(LogicalOperator.And, parts.GetColumnInfo("KIND"), ComparisonMethod.Equal, "KIND");
        string Select(long min)
        {
            using var scope = driver.EnsureReadonlyTransactionScope();
            scope.Open();
            using var query = storage.Database.CreateQuery(scope, select.ToCommandText());
            query.CreateParameter("MIN", DbType.Int64, min);
            query.CreateParameter("KIND", DbType.Int32, 1);
            using var reader = query.ExecuteReader();
            var names = new List<string>();
            while (reader.Read())
                names.Add((string)reader["NAME"]);
            return string.Join(",", names.Order());
        }
        Assert.Equal("nut", Select(10));

        var update = parts.CreateUpdateCommand();
        update.AddColumn(parts.Columns["QTY"]);
        update.AddIncrement(parts.Columns["QTY"], 10);
        update.Where.ConditionTree.Add(LogicalOperator.And, parts.GetColumnInfo("ID"), ComparisonMethod.Equal, "ID");
        using (var scope = driver.CreateTransactionScope())
        {
            scope.Open();
            using var query = storage.Database.CreateQuery(scope, update.ToCommandText());
            query.CreateParameter("ID", DbType.Guid, bolt);
            query.ExecuteNonQuery();
            scope.Complete();
        }
        Assert.Equal("bolt,nut", Select(10));

        var delete = parts.CreateDeleteCommand();
        delete.Where.ConditionTree.Add(LogicalOperator.And, parts.GetColumnInfo("NAME"), ComparisonMethod.Equal, "NAME");
        using (var scope = driver.CreateTransactionScope())
        {
            scope.Open();
            using var query = storage.Database.CreateQuery(scope, delete.ToCommandText());
            query.CreateParameter("NAME", DbType.String, "nut");
            query.ExecuteNonQuery();
            scope.Complete();
        }
        Assert.Equal("bolt", Select(0));
    }

    [Fact]
    public void Bulk_copy_fills_a_virtual_table_inside_a_transaction()
    {
        var driver = database.CreateDriver("orm_bulk");
        var db = DatabaseFactory.Create(driver);
        db.CreateSchema(driver.SchemaName);
        var ids = Enumerable.Range(1, 500).Select(i => new CoreObjectIdentifier((short)(i % 3), i)).ToList();

        using var scope = driver.CreateTransactionScope();
        scope.Open();
        var table = db.CreateVirtualTable(scope.Connection, scope.Transaction, "OID", "CID");
        db.FillVirtualTable(scope.Connection, scope.Transaction, table, ids);

        var select = table.CreateSelectCommand();
        select.AddAggregateFunction();
        select.Where.ConditionTree.Add(LogicalOperator.And, table.GetColumnInfo("CID"), ComparisonMethod.Equal, "CID");
        using var query = db.CreateQuery(scope, select.ToCommandText());
        query.CreateParameter("CID", DbType.Int16, (short)1);
        Assert.Equal(167, query.ExecuteScalarAsInteger());
    }

    [Fact]
    public void Unique_index_with_include_columns_refuses_a_repeated_key()
    {
        var driver = database.CreateDriver("orm_include");
        new LotsStorage(driver).Create();
        driver.ExecuteNonQuery("INSERT INTO orm_include.\"LOTS\" VALUES (1, 'A-1', 1.5)");

        var error = Assert.Throws<Npgsql.PostgresException>(() =>
            driver.ExecuteNonQuery("INSERT INTO orm_include.\"LOTS\" VALUES (2, 'A-1', 2.5)"));
        Assert.Equal("23505", error.SqlState);
    }

    [Fact]
    public void In_list_of_decimals_selects_the_same_rows_under_a_comma_decimal_culture()
    {
        var driver = database.CreateDriver("orm_in");
        var storage = new LotsStorage(driver);
        storage.Create();
        driver.ExecuteNonQuery("INSERT INTO orm_in.\"LOTS\" VALUES (1, 'A-1', 1.5), (2, 'A-2', 1), (3, 'A-3', 5)");
        var lots = storage.Schema.Tables.Single(t => t.Name == "LOTS");
        var select = lots.CreateSelectCommand();
        select.AddColumn(lots.Columns["CODE"]);
        select.Where.ConditionTree.Add(LogicalOperator.And, lots.GetColumnInfo("WEIGHT"), ComparisonMethod.In).Value =
            new List<object> { 1.5m };

        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = ",";
        var current = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = culture;
        string text;
        try
        {
            text = select.ToCommandText();
        }
        finally
        {
            CultureInfo.CurrentCulture = current;
        }

        Assert.Equal("A-1", Assert.Single(Column(storage, text, "CODE")));
    }

    [Fact]
    public void Join_on_two_columns_uses_the_requested_comparison()
    {
        var driver = database.CreateDriver("orm_join");
        var storage = new PartsStorage(driver);
        storage.Create();
        driver.ExecuteNonQuery("INSERT INTO orm_join.\"KINDS\" VALUES (1), (2)");
        driver.ExecuteNonQuery($"INSERT INTO orm_join.\"PARTS\" VALUES ('{Guid.NewGuid()}', 'bolt', 5, 1)");
        var parts = storage.Schema.Tables.Single(t => t.Name == "PARTS");
        var kinds = storage.Schema.Tables.Single(t => t.Name == "KINDS");
        var select = parts.CreateSelectCommand();
        var join = select.Joins.Add(kinds);
        join.CreateSearchCondition(join.GetColumnInfo("ID"), ComparisonMethod.Greater, parts.GetColumnInfo("KIND"));
        select.AddColumn(join.GetColumnInfo("ID"), "KIND_ID");

        Assert.Equal(2, Convert.ToInt32(Assert.Single(Column(storage, select.ToCommandText(), "KIND_ID"))));
    }

    [Fact]
    public void Like_pattern_of_converted_terms_finds_text_with_brackets()
    {
        var driver = database.CreateDriver("orm_like");

        Assert.Equal(true, Scalar(driver, $"SELECT 'Bolt [M8]' LIKE '%{driver.ConvertSpecificTerms("[M8]")}%'"));
    }

    /// <summary>
    /// The throwaway server trusts every login, so a listener on 127.0.0.1 answers the login the way
    /// PostgreSQL refuses a wrong password (SQLSTATE 28P01).
    /// </summary>
    [Fact]
    public void Wrong_password_gives_IncorrectLoginOrPassword()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        _ = Task.Run(() =>
        {
            while (true)
            {
                using var client = listener.AcceptTcpClient();
                var stream = client.GetStream();
                var code = 0;
                do
                {
                    var header = new byte[8];
                    stream.ReadExactly(header);
                    var length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0));
                    code = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 4));
                    stream.ReadExactly(new byte[length - 8]);
                    if (code is 80877103 or 80877104) // SSL or GSS encryption request: refused
                        stream.WriteByte((byte)'N');
                } while (code is 80877103 or 80877104);
                var fields = Encoding.ASCII.GetBytes("SFATAL\0VFATAL\0C28P01\0Mpassword authentication failed for user \"postgres\"\0\0");
                stream.Write([(byte)'E', .. BitConverter.GetBytes(IPAddress.HostToNetworkOrder(fields.Length + 4)), .. fields]);
                stream.ReadAtLeast(new byte[64], 1, false); // the client hangs up first
            }
        });

        var driver = DriverFactory.Create(DbmsTypes.PostgreSql, "127.0.0.1", port, "postgres", false, "postgres", "wrong", null);
        var error = Assert.Throws<IncorrectLoginOrPassword>(driver.TestConnection);
        Assert.Equal("28P01", ((Npgsql.PostgresException)error.InnerException).SqlState);
        listener.Stop();
    }
}
