using System.Data;
using System.IO.Compression;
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
        UseMigrationFolder("""<Migration><MajorMigration Version="1.0.0"><MinorMigration Name="1.0.0.001" /></MajorMigration></Migration>""");
        var info = new PolynomMigrationInfo(storage.Name, storage.UserName, storage.Password);

        var sql = PolynomSqlFactory.CreatePolynomSql(storage.Name, storage.UserName, storage.Password);
        SetStorageVersion(sql, "4.9.0");
        Assert.Throws<MigrationException>(() => MigrationsFactory.CreateMigrationSystem(info).Run());
        Assert.False(MigrationsFactory.CreateMigrationSystem(info).HasUnappliedMigrations);

        SetStorageVersion(sql, "5.0.0");

        var system = MigrationsFactory.CreateMigrationSystem(info);
        system.Run();
        Assert.True(sql.TryGetTable("SYS_MIGRATIONHISTORY", out _));
        // The step listed for this build is not in the history.
        Assert.True(system.HasUnappliedMigrations);
    }

    [Fact]
    public void Fast_migration_runs_the_packs_executor_per_step_and_records_only_the_steps_that_end_with_0()
    {
        using var storage = new Storage();
        var migrationFolder = UseMigrationFolder(
            """<Migration><MajorMigration Version="5.1.0"><MinorMigration Name="5.1.0.001" /><MinorMigration Name="5.1.0.002" /></MajorMigration></Migration>""");
        var info = new PolynomMigrationInfo(storage.Name, storage.UserName, storage.Password);
        var sql = PolynomSqlFactory.CreatePolynomSql(storage.Name, storage.UserName, storage.Password);
        SetStorageVersion(sql, "5.0.0");

        // Packs run only up to this build's version.
        Assert.True(new Version(Welletec.Polynom.Common.Environment.BuildVersion) >= new Version(5, 1), "build version below 5.1");

        // The executor of the pack fails the step whose zip holds a file named "fail".
        void WritePack(bool secondFails)
        {
            var pack = Path.Combine(migrationFolder, "5.1.0.zip");
            File.Delete(pack);
            using var zip = ZipFile.Open(pack, ZipArchiveMode.Create);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "TestExecutor")))
                zip.CreateEntryFromFile(file, "FastMinorMigrationExecutor/" + Path.GetFileName(file));
            zip.CreateEntry("FastMinorMigrationExecutor/Welletec.Polynom.FastMigration.TestExecutor.exe");
            foreach (var (step, fails) in new[] { ("5.1.0.001", false), ("5.1.0.002", secondFails) })
            {
                using var minor = new ZipArchive(zip.CreateEntry($"MinorMigrations/{step}.zip").Open(), ZipArchiveMode.Create);
                minor.CreateEntry(fails ? "fail" : "step.txt");
            }
        }

        List<string> History()
        {
            Assert.True(sql.TryGetTable("SYS_MIGRATIONHISTORY", out var table));
            var select = table.CreateSelectCommand();
            select.AddColumn(table.Columns["FullNumber"]);
            using var transaction = sql.BeginTransaction();
            using var command = transaction.CreateSqlSelect(select.ToCommandText());
            using var reader = command.Select();
            var names = new List<string>();
            while (reader.Read())
                names.Add(reader.GetString("FullNumber"));
            return names;
        }

        WritePack(secondFails: true);
        Assert.Throws<MigrationException>(() => MigrationsFactory.CreateMigrationSystem(info).Run());
        Assert.Equal(["5.1.0.001"], History());
        Assert.True(MigrationsFactory.CreateMigrationSystem(info).HasUnappliedMigrations);

        // The next run takes the pack again from the last recorded step on.
        WritePack(secondFails: false);
        MigrationsFactory.CreateMigrationSystem(info).Run();
        Assert.Equal(["5.1.0.001", "5.1.0.002"], History().Order());
        Assert.False(MigrationsFactory.CreateMigrationSystem(info).HasUnappliedMigrations);
    }

    [Fact]
    public void Fast_migration_to_a_pack_named_with_two_parts_keeps_a_readable_storage_version()
    {
        using var storage = new Storage();
        var migrationFolder = UseMigrationFolder("""<Migration><MajorMigration Version="5.1" /></Migration>""");
        var info = new PolynomMigrationInfo(storage.Name, storage.UserName, storage.Password);
        var sql = PolynomSqlFactory.CreatePolynomSql(storage.Name, storage.UserName, storage.Password);
        SetStorageVersion(sql, "5.0.0");
        using (var zip = ZipFile.Open(Path.Combine(migrationFolder, "5.1.zip"), ZipArchiveMode.Create))
        {
            zip.CreateEntry("MinorMigrations/readme.txt");
            zip.CreateEntry("FastMinorMigrationExecutor/readme.txt");
        }

        MigrationsFactory.CreateMigrationSystem(info).Run();
        // The stored version is read back on the next run.
        MigrationsFactory.CreateMigrationSystem(info).Run();
    }

    /// <summary>A Migration folder holding the given Migration.xml, under the server path the migration reads.</summary>
    private static string UseMigrationFolder(string xml)
    {
        var folder = Path.Combine(Directory.CreateTempSubdirectory("welletec_migration_").FullName, "Migration");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "Migration.xml"), xml);
        Welletec.Polynom.Common.Environment.ServerPath = Path.GetDirectoryName(folder);
        return folder;
    }

    private static void SetStorageVersion(IPolynomSql sql, string version)
    {
        Assert.True(sql.TryGetTable("SYS_STORAGEINFO", out var storageInfo));
        using var transaction = sql.BeginTransaction();
        var update = storageInfo.CreateUpdateCommand();
        update.AddColumn(storageInfo.Columns["VERSION"]);
        using var command = transaction.CreateSqlUpdate(update.ToCommandText());
        command.SetParameterValue("VERSION", DbType.String, version);
        command.Update();
        transaction.Commit();
    }
}
