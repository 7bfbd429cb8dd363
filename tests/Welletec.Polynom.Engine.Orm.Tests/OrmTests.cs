using System.Data;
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

[Collection("pg")]
public class OrmTests(PgDatabase database)
{
    private static object Scalar(IDriver driver, string sql) => driver.ExecuteScalar(sql);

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
