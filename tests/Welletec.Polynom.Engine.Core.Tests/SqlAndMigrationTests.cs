using System.Data;
using Welletec.Polynom.FastMigration;
using Welletec.Polynom.FastMigration.Contracts;
using Welletec.Polynom.FastMigration.Contracts.Exceptions;
using Welletec.Polynom.Sql;

namespace Welletec.Polynom.Engine.Core.Tests;

public class SqlAndMigrationTests
{
    [Fact]
    public void Tables_indexes_and_views_are_made_read_back_and_dropped()
    {
        using var storage = new Storage();
        var sql = PolynomSqlFactory.CreatePolynomSql(storage.Name, storage.UserName, storage.Password);
        var table = sql.BeginCreateTable("ITEMS");
        var id = table.CreateColumn("ID", DbType.Int32, false);
        table.CreateColumn("NAME", DbType.String, true, 40);
        sql.EndCreateTable(table);
        sql.CreatePrimaryKey(table, "PK_ITEMS", [id]);
        var index = sql.BeginCreateIndex(table, "IX_ITEMS_NAME", true);
        index.Columns.Add(table.Columns["NAME"]);
        sql.EndCreateIndex(index);
        var view = sql.BeginCreateView("ITEMS_VIEW");
        view.SetSelectSql($"SELECT \"ID\", \"NAME\" FROM \"{storage.Configuration.SchemaName}\".\"ITEMS\"");
        sql.EndCreateView(view);
        using (var transaction = sql.BeginTransaction())
        {
            transaction.CreateSqlInsert(table).Insert([new object[] { 1, "one" }, new object[] { 2, "two" }]);
            transaction.Commit();
        }

        // A second instance knows nothing yet: it reads the structure from the database.
        var other = PolynomSqlFactory.CreatePolynomSql(storage.Name, storage.UserName, storage.Password);
        Assert.True(other.TryGetTable("ITEMS", out var read));
        Assert.True(other.TryGetColumn(read, "NAME", out _));
        Assert.True(other.TryGetView("ITEMS_VIEW", out var readView));
        using (var transaction = other.BeginTransaction())
        using (var select = transaction.CreateSqlSelect(readView.CreateSelectCommand().ToCommandText()))
        using (var reader = select.Select())
        {
            var names = new List<string>();
            while (reader.Read())
                names.Add(reader.GetString("NAME"));
            Assert.Equal(["one", "two"], names.Order());
        }

        other.DropView(readView);
        other.DropTable(read);
        Assert.False(PolynomSqlFactory.CreatePolynomSql(storage.Name, storage.UserName, storage.Password).TryGetTable("ITEMS", out _));
    }

    [Fact]
    public void Fast_migration_refuses_a_storage_older_than_5_and_keeps_its_history_from_5_on()
    {
        using var storage = new Storage();
        var migrationFolder = Path.Combine(Directory.CreateTempSubdirectory("welletec_migration_").FullName, "Migration");
        Directory.CreateDirectory(migrationFolder);
        File.WriteAllText(Path.Combine(migrationFolder, "Migration.xml"),
            """<Migration><MajorMigration Version="1.0.0"><MinorMigration Name="1.0.0.001" /></MajorMigration></Migration>""");
        Welletec.Polynom.Common.Environment.ServerPath = Path.GetDirectoryName(migrationFolder);
        var info = new PolynomMigrationInfo(storage.Name, storage.UserName, storage.Password);

        // A new storage carries the engine's storage version (3.2.0).
        Assert.Throws<MigrationException>(() => MigrationsFactory.CreateMigrationSystem(info).Run());
        Assert.False(MigrationsFactory.CreateMigrationSystem(info).HasUnappliedMigrations);

        var sql = PolynomSqlFactory.CreatePolynomSql(storage.Name, storage.UserName, storage.Password);
        Assert.True(sql.TryGetTable("SYS_STORAGEINFO", out var storageInfo));
        using (var transaction = sql.BeginTransaction())
        {
            var update = storageInfo.CreateUpdateCommand();
            update.AddColumn(storageInfo.Columns["VERSION"]);
            using var command = transaction.CreateSqlUpdate(update.ToCommandText());
            command.SetParameterValue("VERSION", DbType.String, "5.0.0");
            command.Update();
            transaction.Commit();
        }

        var system = MigrationsFactory.CreateMigrationSystem(info);
        system.Run();
        Assert.True(sql.TryGetTable("SYS_MIGRATIONHISTORY", out _));
        // The step listed for this build is not in the history.
        Assert.True(system.HasUnappliedMigrations);
    }
}
