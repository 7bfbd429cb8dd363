/*
 * Builds and removes a storage schema from an in-memory model. On first access, Database creates
 * the model through DatabaseFactory, adds a schema named after the driver's schema, and lets the
 * subclass fill it via CreateSchema. Create, CreateIndexes, DropIndexes and Drop turn that model
 * into DDL grouped by kind (schema, tables, primary keys, foreign keys, indexes, views) and run
 * each group through the driver in dependency order. The storage hash covers only the table
 * scripts, so it changes when those change but not when keys, indexes or views do.
 */
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Engine.Orm.DbSchema;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary> Билдер хранилища. Позволяет создавать таблицы, индексы, первичные и внешние ключи, представления. </summary>
public abstract class StorageBuilder : IStorageBuilder
{
    #region Поля

    /// <summary>
    /// Created on the first use of DatabaseTools.
    /// </summary>
    private IDatabaseTools _databaseTools;
    private IDatabase _database;

    #endregion

    #region Свойства

    /// <summary> Драйвер БД. </summary>
    public IDriver Driver { get; }

    /// <summary> БД. </summary>
    public IDatabaseTools DatabaseTools => _databaseTools ??= DatabaseToolsFactory.Create(Driver);

    public IDatabase Database
    {
        get
        {
            // Configuration runs only once, while _database is null; a value assigned through the
            // protected setter skips it.
            ConfigureDatabase();
            return _database;
        }

        protected set => _database = value;
    }

    public ISchema Schema => Database.Schema;

    #endregion

    #region Методы

    protected StorageBuilder(IDriver driver)
    {
        Driver = driver ?? throw new ArgumentNullException(nameof(driver));
    }

    /// <summary> Генерация ddl-скриптов создания по схеме. </summary>
    private DdlScriptContainer GenerateCreateSchemaScript(ISchema schema)
    {
        ArgumentNullException.ThrowIfNull(schema);

        var result = new DdlScriptContainer
        {
            Schema = schema.ToCreateText()
        };

        foreach (var table in schema.Tables)
        {
            result.Table.Add(table.ToCreateText());
            var alter = table.ToAlterText();
            // The alter text follows its table's create text only when the table produces a
            // non-empty one.
            if (!string.IsNullOrEmpty(alter)) result.Table.Add(alter);

            if (table.PrimaryKey != null) result.PrimaryKey.Add(table.PrimaryKey.ToCreateText());
            foreach (var fk in table.ForeignKeys) result.ForeignKeys.Add(fk.ToCreateText());
            foreach (var idx in table.Indexes) result.Index.Add(idx.ToCreateText());
        }

        foreach (var view in schema.Views) result.View.Add(view.ToCreateText());

        return result;
    }

    /// <summary> Генерация ddl-скриптов удаления по схеме. </summary>
    private DdlScriptContainer GenerateDropSchemaScript(ISchema schema)
    {
        if (schema == null)
            throw new ArgumentNullException("schema");

        var result = new DdlScriptContainer
        {
            Schema = schema.ToDropText()
        };

        foreach (var table in schema.Tables)
        {
            result.Table.Add(table.ToDropText());

            if (table.PrimaryKey != null) result.PrimaryKey.Add(table.PrimaryKey.ToDropText());
            foreach (var fk in table.ForeignKeys) result.ForeignKeys.Add(fk.ToDropText());
            foreach (var idx in table.Indexes) result.Index.Add(idx.ToDropText());
        }

        foreach (var view in schema.Views) result.View.Add(view.ToDropText());

        return result;
    }

    protected abstract void CreateSchema();

    /// <summary> Конфигурировать базу данных. </summary>
    protected void ConfigureDatabase()
    {
        if (_database != null) return;

        _database = DatabaseFactory.Create(Driver);
        // CreateSchema runs only after the model and its named schema exist.
        _database.CreateSchema(Driver.SchemaName);
        CreateSchema();
    }

    /// <summary> Получить хэш схемы хранилища. </summary>
    /// <returns> Хэш. </returns>
    public Guid GenerateStorageHash()
    {
        var script = GenerateCreateSchemaScript(Schema);
        return GenerateStorageHash(script.Table);
    }


    private Guid GenerateStorageHash(List<string> scripts)
    {
        using var stream = new MemoryStream();
        // leaveOpen keeps the memory stream usable after the writer is disposed, and disposing the
        // writer flushes it first. Write(byte[]) emits the raw bytes with no length prefix.
        using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
        {
            foreach (var line in scripts)
                writer.Write(System.Text.Encoding.UTF8.GetBytes(line));
        }

        return FastMd5.CalculateToGuid(stream.ToArray());
    }

    /// <summary> Создать хранилище. </summary>
    /// <returns> Хэш. </returns>
    public Guid Create()
    {
        var script = GenerateCreateSchemaScript(Schema);
        // The schema is created only when it does not exist and is not the driver's default
        // schema.
        if (!(DatabaseTools.IsExistsSchema(Schema.Name) || Driver.SchemaName.Equals(Driver.DefaultSchemaName)))
            DatabaseTools.CreateSchema(Schema.Name);

        // Runs tables first, then primary keys, foreign keys, indexes and views, so each script
        // finds the objects it refers to already created.
        Driver.ExecuteNonQuery(script.Table);
        Driver.ExecuteNonQuery(script.PrimaryKey);
        Driver.ExecuteNonQuery(script.ForeignKeys);
        Driver.ExecuteNonQuery(script.Index);
        Driver.ExecuteNonQuery(script.View);

        return GenerateStorageHash(script.Table);
    }

    /// <summary> Создать индексы. </summary>
    public void CreateIndexes()
    {
        var script = GenerateCreateSchemaScript(Schema);

        // Unlike Create, this call passes the extra values 900 and 4 to the driver.
        Driver.ExecuteNonQuery(script.Index, 900, 4);
    }

    /// <summary> Удалить индексы. </summary>
    public void DropIndexes()
    {
        var script = GenerateDropSchemaScript(Schema);

        Driver.ExecuteNonQuery(script.Index);
    }

    /// <summary> Удалить хранилище. </summary>
    public void Drop()
    {
        // Does nothing when the schema is absent.
        if (!DatabaseTools.IsExistsSchema(Schema.Name))
            return;

        var script = GenerateDropSchemaScript(Schema);
        // Views and foreign keys are dropped before the tables they depend on. The primary-key and
        // index drop scripts are generated but not run here.
        Driver.ExecuteNonQuery(script.View);
        Driver.ExecuteNonQuery(script.ForeignKeys);
        Driver.ExecuteNonQuery(script.Table);

        // The schema itself is dropped only if it still exists and DatabaseTools reports IsEmpty.
        if (DatabaseTools.IsExistsSchema(Schema.Name) && DatabaseTools.IsEmpty) Driver.ExecuteNonQuery([script.Schema]);
    }

    public virtual void Dispose()
    {
    }

    #endregion
}
