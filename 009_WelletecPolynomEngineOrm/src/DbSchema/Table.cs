using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Класс описывает объект базы данных Таблица.
/// </summary>
internal abstract class Table : RelationalElement, ITable
{
    #region Field           
    private string _defaultInsertCommandText;            
    #endregion

    #region Create methods    
    public abstract IColumn CreateColumn(string name);        
    public abstract IPrimaryKey CreatePrimaryKey(string name);
    public abstract IForeignKey CreateForeignKey(string name);
    public abstract IIndex CreateIndex(string name);
    public abstract IStatistics CreateStatistics(string name);
    public abstract ISqlSelectBuilder CreateSelectCommand();
    public abstract ISqlInsertBuilder CreateInsertCommand();
    public abstract ISqlUpdateBuilder CreateUpdateCommand();
    public abstract ISqlDeleteBuilder CreateDeleteCommand();
    public abstract IBulkCopyQuery CreateBulkCopyQuery();
    #endregion

    #region Initialize
    /// <summary>
    /// Инициализирует объект базы данных.
    /// </summary>
    /// <param name="name">Имя объекта базы данных.</param>
    /// <param name="schema">Схема данных.</param>
    /// <exception cref="ArgumentNullException"></exception>
    protected Table(string name, ISchema schema) : base(name)
    {
        IsVirtual = false;
        Schema = schema ?? throw new ArgumentNullException(nameof(schema));
        Columns = new ColumnCollection();
        ForeignKeys = new ForeignKeyCollection();
        Indexes = new IndexCollection();
        Statistics = new StatisticsCollection();
        PrimaryKey = null;
    }
    #endregion

    #region Property    
        /// <summary>
        /// Cache for GetColumnInfo; it is locked on access, and entries are never invalidated on a
        /// rename or a column change.
        /// </summary>
        private readonly Dictionary<string, ColumnInfo> _columnInfos = [];

    /// <inheritdoc/>
    public override IDriver Driver => Schema.Driver;

    /// <inheritdoc/>
    public ISchema Schema { get; }

    /// <inheritdoc/>
    public bool IsVirtual { get; set; }

    /// <inheritdoc/>
    public override string Name
    {
        // A virtual table is named with the dialect prefix in front, and setting Name stores the
        // name without that prefix.
        get { return IsVirtual ? (Dialect.VirtualTableNamePrefix + base.Name) : base.Name; }
        set => base.Name = value;
    }

    /// <inheritdoc/>
    public override string FullName => Schema.FullName + "." + this.FormatName;

    /// <inheritdoc/>
    public IColumnCollection Columns { get; protected set; }

    /// <inheritdoc/>
    public IIndexCollection Indexes { get; protected set; }

    /// <inheritdoc/>
    public IPrimaryKey PrimaryKey { get; protected set; }

    /// <inheritdoc/>
    public IForeignKeyCollection ForeignKeys { get; protected set; }

    /// <inheritdoc/>
    public IStatisticsCollection Statistics { get; protected set; }
    #endregion


    #region Public method
    /// <summary>
    /// Возвращает все столбцы таблицы в виде списка.
    /// </summary>
    /// <returns>Список столбцов.</returns>
    public IList<ColumnInfo> GetAllColumnInfo()
    {
        return [.. Columns.Select(column => new ColumnInfo(column))];
    }

    /// <summary>
    /// Возвращает информацию о столбце по хранящемуся в кэше.
    /// </summary>
    /// <param name="name">Имя столбца.</param>
    /// <returns>Информация о столбце.</returns>
    /// <exception cref="KeyNotFoundException"/>
    public ColumnInfo GetColumnInfo(string name)
    {
        // The lock makes the check and the insert one step, so concurrent callers share one cached
        // ColumnInfo.
        lock (_columnInfos)
        {
            if (_columnInfos.TryGetValue(name, out var value))
            {
                return value;
            }

            // Columns[name] decides what an unknown name does; nothing is cached unless it
            // returns.
            value = new ColumnInfo(Columns[name]);
            _columnInfos.Add(name, value);
            return value;
        }
    }

    /// <summary>
    /// Создает столбец для данного объекта базы данных.
    /// </summary>
    /// <param name="name">Имя создаваемого столбца.</param>
    /// <param name="columnType">Тип создаваемого столбца.</param>
    /// <param name="nullable">Признак того что значение столбца может быть NULL.</param>
    /// <param name="length">Длина значения.</param>
    /// <returns>Созданный столбец.</returns>
    public IColumn CreateColumn(string name, DbType columnType, bool nullable = true, int length = 0)
    {
        // The abstract factory decides whether the column is registered in Columns; this overload
        // only sets its properties.
        var column = CreateColumn(name);
        column.Type = columnType;
        column.Nullable = nullable;
        column.Length = length;

        return column;
    }

    /// <summary>
    /// Создает первичный ключ по заданному столбцу данного объекта. Первичный ключ уникаьно идентифицирует каждую запись объекта базы данных.
    /// </summary>
    /// <param name="column">Столбец таблицы участвующих в создании первичного ключа.</param>        
    public IPrimaryKey CreatePrimaryKey(IColumn column)
    {
        // Default key name is the dialect prefix plus the table name, and it uses the prefixed
        // name if the table is virtual.
        return CreatePrimaryKey(Dialect.PrimaryKeyPrefix + this.Name, column);
    }

    /// <summary>
    /// Создает первичный ключ по заданным столбцам данного объекта. Первичный ключ уникаьно идентифицирует каждую запись объекта базы данных.
    /// </summary>
    /// <param name="columns">Коллекция столбцов таблицы участвующих в создании первичного ключа.</param>        
    public IPrimaryKey CreatePrimaryKey(IEnumerable<IColumn> columns)
    {
        return CreatePrimaryKey(Dialect.PrimaryKeyPrefix + this.Name, columns);
    }

    /// <summary>
    /// Создает первичный ключ по заданному столбцу данного объекта и синдексом. Первичный ключ уникаьно идентифицирует каждую запись объекта базы данных.
    /// </summary>
    /// <param name="name">Индекс первичного ключа.</param>
    /// <param name="column">Столбец таблицы участвующих в создании первичного ключа.</param>        
    public IPrimaryKey CreatePrimaryKey(string name, IColumn column)
    {
        ArgumentNullException.ThrowIfNull(column, nameof(column));

        // The factory's return value is ignored; the code relies on it setting PrimaryKey, or the
        // next line dereferences null.
        CreatePrimaryKey(name);
        PrimaryKey.AddColumn(column);
        return PrimaryKey;
    }

    /// <summary>
    /// Создает первичный ключ по заданным столбцам данного объекта и синдексом. Первичный ключ уникаьно идентифицирует каждую запись объекта базы данных.
    /// </summary>
    /// <param name="name">Индекс первичного ключа.</param>
    /// <param name="columns">Коллекция столбцов таблицы участвующих в создании первичного ключа.</param>        
    public IPrimaryKey CreatePrimaryKey(string name, IEnumerable<IColumn> columns)
    {
        // This check comes after the pattern match, so a null non-list sequence throws on
        // materialisation, not with this check.
        var cols = columns as IList<IColumn> ?? [.. columns];
        if (columns == null || cols.Count == 0)
        {
            throw new ArgumentNullException(nameof(columns));
        }

        CreatePrimaryKey(name);
        PrimaryKey.AddColumns(cols);
        return PrimaryKey;
    }

    /// <summary>
    /// Создает внешний ключ по заданному столбцу данного объекта. Внешний ключ связывает один столбец таблицы с первичным ключом другой таблицы.
    /// </summary>
    /// <param name="column">Столбец таблицы участвующих в создании внешнего ключа.</param>
    /// <param name="referencedTable">Таблица, на которую ссылается внешний ключ, в котором задан первичный ключ.</param>
    /// <param name="referencedColumn">Первичный ключ таблицы, на который ссылается внешний ключ.</param>        
    public IForeignKey CreateForeignKey(IColumn column, ITable referencedTable, IColumn referencedColumn)
    {
        ArgumentNullException.ThrowIfNull(column, nameof(column));
        ArgumentNullException.ThrowIfNull(referencedTable, nameof(referencedTable));
        ArgumentNullException.ThrowIfNull(referencedColumn, nameof(referencedColumn));


        // The name is the table name plus the current key count; for example, table T with 2 keys
        // gives T2. This repeats only if the collection count stays the same between calls.
        var foreignKey = CreateForeignKey($"{Name}{ForeignKeys.Count}");
        foreignKey.AddColumn(column);
        foreignKey.ReferencedTable = referencedTable;
        foreignKey.AddReferencedColumn(referencedColumn);

        return foreignKey;
    }

    /// <summary>
    /// Создает внешний ключ по заданным столбцам данного объекта. Внешний ключ связывает один столбец таблицы с первичным ключом другой таблицы.
    /// </summary>
    /// <param name="columns">Колони таблицы участвующих в создании внешнего ключа.</param>
    /// <param name="referencedTable">Таблица, на которую ссылается внешний ключ, в котором задан первичный ключ.</param>
    /// <param name="referencedColumns">Колони первичного ключа таблицы, на который ссылается внешний ключ.</param>        
    public IForeignKey CreateForeignKey(IEnumerable<IColumn> columns, ITable referencedTable, IEnumerable<IColumn> referencedColumns)
    {
        var cols = columns as IList<IColumn> ?? [.. columns];
        if (columns == null || cols.Count == 0)
        {
            throw new ArgumentNullException(nameof(columns));
        }

        // Materialised before the null check on referencedColumns, so a null non-list sequence
        // throws here first.
        var refCols = referencedColumns as IList<IColumn> ?? [.. referencedColumns];
        ArgumentNullException.ThrowIfNull(referencedTable, nameof(referencedTable));
        if (referencedColumns == null || refCols.Count == 0)
        {
            throw new ArgumentNullException(nameof(referencedColumns));
        }

        var foreignKey = CreateForeignKey($"{Name}{ForeignKeys.Count}");
        foreignKey.AddColumns(cols);
        foreignKey.ReferencedTable = referencedTable;
        foreignKey.AddReferencedColumns(refCols);

        return foreignKey;
    }

    /// <summary>
    /// Создает новый, пустой, некластеризованный индекс для данной таблицы.
    /// </summary>        
    public IIndex CreateIndex()
    {
        // The name is the prefix plus the table name plus the index count; for example, prefix IX_
        // on table T with 1 index gives IX_T1.
        return CreateIndex($"{Dialect.IndexPrefix}{Name}{Indexes.Count}");
    }

    /// <summary>
    /// Создает новый по заданному столбцу, некластеризованный индекс для данной таблицы.
    /// </summary>
    /// <param name="column">Столбец таблицы участвующих в создании индекса.</param>        
    public IIndex CreateIndex(IColumn column)
    {
        if (column == null)
        {
            throw new ArgumentNullException(nameof(column));
        }

        var index = CreateIndex();
        index.AddColumn(column);
        return index;
    }

    /// <summary>
    /// Создает новый по заданным столбцам, некластеризованный индекс для данной таблицы.
    /// </summary>
    /// <param name="columns">Колони таблицы участвующих в создании индекса.</param>        
    public IIndex CreateIndex(IEnumerable<IColumn> columns)
    {
        var cols = columns as IList<IColumn> ?? [.. columns];
        if (columns == null || cols.Count == 0)
        {
            throw new ArgumentNullException(nameof(columns));
        }

        var index = CreateIndex();
        index.AddColumns(cols);
        return index;
    }
    /// <summary>
    /// Создает текст команды по умолчанию.
    /// </summary>        
    public string CreateDefaultInsertCommandText()
    {
        if (_defaultInsertCommandText != null)
        {
            return _defaultInsertCommandText;
        }

        // Cached on first use; later schema changes do not alter the returned text.
        return _defaultInsertCommandText = this.CreateInsertCommand().ToCommandText();
    }

    /// <summary>
    /// Переименовывает объект базы данных.
    /// </summary>
    /// <param name="tableName">Новое имя объекта.</param>
    public void Rename(string tableName)
    {
        // A virtual table keeps its prefix, because the setter stores the name without it and the
        // getter adds it back.
        Name = tableName;
    }
    #endregion    
}
