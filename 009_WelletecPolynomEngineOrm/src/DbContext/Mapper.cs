using System.Data;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Exceptions;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary>
/// Base of the mappers: reads and writes the tables that its storage builder describes.
/// </summary>
public abstract class Mapper : IMapper
{
    protected Mapper(StorageBuilder storageBuilder)
    {
        StorageBuilder = storageBuilder ?? throw new ArgumentNullException(nameof(storageBuilder));
    }

    public StorageBuilder StorageBuilder { get; }

    /// <summary> Serialises the mapper's own multi-step work. </summary>
    protected readonly object Locker = new();

    /// <summary> Set by Close: a closed mapper skips its work. </summary>
    protected bool IsDisposed { get; private set; }

    public IDriver Driver => StorageBuilder.Driver;

    public IDatabase Database => StorageBuilder.Database;

    public ISchema Schema => StorageBuilder.Schema;

    public IDatabaseTools DatabaseTools => StorageBuilder.DatabaseTools;

    protected ITable GetTable(string tableName)
    {
        if (!Schema.TryGetTable(tableName, out var table))
            throw new TableNotFoundException(tableName);
        return table;
    }

    protected bool TryGetTable(string tableName, out ITable table) => Schema.TryGetTable(tableName, out table);

    /// <summary> Finds a table, else a view, of that name. </summary>
    protected bool TryGetTableSource(string name, out IColumnSource source)
    {
        if (Schema.TryGetTable(name, out var table))
        {
            source = table;
            return true;
        }

        var found = Schema.TryGetView(name, out var view);
        source = view;
        return found;
    }

    /// <summary> A query reading every column and row of the table. </summary>
    protected QueryData BuildSelectAllQuery(string tableName)
    {
        return new QueryData { CommandText = GetTable(tableName).CreateSelectCommand().ToCommandText() };
    }

    public void UpdateValue(string tableName, string keyColumnName, string updateColumnName, object keyValue, object value)
    {
        try
        {
            var table = GetTable(tableName);
            var keyColumn = table.Columns[keyColumnName];
            var updateColumn = table.Columns[updateColumnName];
            var sql = table.CreateUpdateCommand();
            sql.AddColumn(updateColumn);
            sql.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(keyColumn), ComparisonMethod.Equal, keyColumn.Name);

            using var scope = Driver.CreateTransactionScope();
            scope.Open();
            using (var command = scope.CreateCommand(sql.ToCommandText()))
            {
                Driver.CreateParameter(command, updateColumn.Name, updateColumn.Type, value);
                Driver.CreateParameter(command, keyColumn.Name, keyColumn.Type, keyValue);
                command.ExecuteNonQuery();
            }
            scope.Complete();
        }
        catch (Exception ex)
        {
            throw ExceptionHandler(ex);
        }
    }

    /// <summary> Deletes the rows whose primary key (its first column) is one of the identifiers. </summary>
    public void DeleteRecord(ITransactionScope scope, string tableName, IList<Guid> identifiers)
    {
        try
        {
            var table = GetTable(tableName);
            var keyColumn = table.PrimaryKey?.Columns.FirstOrDefault() ?? table.Columns[0];
            var sql = table.CreateDeleteCommand();
            sql.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(keyColumn), ComparisonMethod.Equal, keyColumn.Name);
            var commandText = sql.ToCommandText();
            foreach (var identifier in identifiers)
            {
                using var command = scope.CreateCommand(commandText);
                Driver.CreateParameter(command, keyColumn.Name, DbType.Guid, identifier);
                command.ExecuteNonQuery();
            }
        }
        catch (Exception ex)
        {
            throw ExceptionHandler(ex);
        }
    }

    public void Clear(string tableName)
    {
        try
        {
            Driver.ExecuteNonQuery(GetTable(tableName).CreateDeleteCommand().ToCommandText());
        }
        catch (Exception ex)
        {
            throw ExceptionHandler(ex);
        }
    }

    /// <summary>
    /// Logs the error and turns it into the driver's exception; the caller throws the result.
    /// </summary>
    public virtual Exception ExceptionHandler(Exception ex)
    {
        Logger.Current.Error(ex);
        return Driver.ExceptionHandler(ex);
    }

    public virtual void Open()
    {
        IsDisposed = false;
    }

    public virtual void Close()
    {
        IsDisposed = true;
    }
}
