using System.Data;

using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Построитель команды выбора инструкций языка SQL используемый для описания семейства диалектов SQL.
/// </summary>
internal abstract class SqlSelectBuilder
    : SqlCommandBuilder, ISqlSelectBuilder
{
    #region Field
    /// <summary>
    /// Количество записей выборки.
    /// </summary>
    protected int TopCount;
    #endregion
    #region Property
    /// <summary>
    /// Возвращает признак того, что метод SetTop был вызван и количество записей определено.
    /// </summary>    
    public bool IsTop => TopCount > 0;

    /// <summary>
    /// возвращает FROM оператор.
    /// </summary>
    public ISqlFromBuilder From { get; protected init; }
        
    /// <summary>
    /// Возвращает коллекция JOIN операторов.
    /// </summary>
    public ISqlJoinBuilderCollection Joins { get; protected init; }
        
    /// <summary>
    /// Возвращает WHERE оператор.
    /// </summary>
    public ISqlWhereBuilder Where { get; protected init; }
        
    /// <summary>
    /// Возвращает ORDER BY оператор.
    /// </summary>
    public ISqlOrderByBuilder OrderBy { get; protected init; }
        
    /// <summary>
    /// Аггрегатные функции.
    /// </summary>
    protected readonly List<ISqlAggregateFunctionBuilder> AggregateFunction = [];
        
    /// <summary>
    /// Keyed by column alias, so two columns with the same alias cannot coexist in one select list.
    /// </summary>
    private readonly Dictionary<string, ColumnInfo> _columns = [];

    /// <summary>
    /// Возвращает признак того, что команда SELECT с DISTINCT (только уникальные строки) должна быть сформирована.
    /// </summary>
    public bool IsDistinct { get; set; }

    /// <summary>
    /// Возвращает признак того, что строки заблокированы для обновления..
    /// </summary>
    public bool ForUpdate { get; set; }
    #endregion
    #region Initialize
    protected SqlSelectBuilder(IDriver driver) : base(driver)
    {

    }
    #endregion
    #region Public method
    /// <summary>
    /// Создает новый SELECT оператор верхнего уровня.
    /// </summary>       
    public abstract ISqlSelectBuilder CreateSuperSelect();
    #endregion

    /// <summary>
    /// Возвращет коллекцию значений выборки.
    /// </summary>
    /// <returns>Коллекция  <see cref="IColumn"/>.</returns>     
    public List<ColumnInfo> Columns => [.. _columns.Values];

    /// <summary>
    /// Возвращает псевдоним.
    /// </summary>
    public string Alias { get; set; }

    /// <summary>
    /// Возвращает информацию о столбце.
    /// </summary>
    /// <param name="name">Имя столбца</param>
    /// <returns>Столбец.</returns> 
    /// <exception cref="KeyNotFoundException">Такого столбца не существует.</exception>
    public ColumnInfo GetColumnInfo(string name)
    {
        // Throws KeyNotFoundException for an unknown alias; use TryGetColumnInfo when absence is
        // expected.
        return _columns[name];
    }

    /// <summary>
    /// Возвращает признак того, что поле с заданным именем есть в коллекции полей.
    /// </summary>
    /// <param name="name">Имя столбца</param>
    /// <returns>Тру если столбец есть в коллекции полей.</returns> 
    public virtual bool TryGetColumnInfo(string name, out ColumnInfo columnInfo)
    {
        return _columns.TryGetValue(name, out columnInfo);
    }

    /// <summary>
    /// Zero or a negative count leaves IsTop false, so no row limit applies.
    /// </summary>
    public void SetTop(int count)
    {
        TopCount = count;
    }

    public void AddColumn(IColumn column)
    {
        AddColumn(new ColumnInfo(column));
    }

    public void AddColumn(ColumnInfo column, string alias)
    {
        AddColumn(new ColumnInfo(column, alias));
    }

    /// <summary>
    /// A duplicate alias is ignored silently; the first column added under that alias wins.
    /// </summary>
    public void AddColumn(ColumnInfo column)
    {            
        var alias = column.Alias;
        _columns.TryAdd(alias, column);
    }

    public void AddValueColumn(object value, string alias, DbType type)
    {            
        // Unlike AddColumn, this uses Add, so a duplicate alias throws ArgumentException.
        _columns.Add(alias, new ColumnInfo(this.Dialect, value, alias, type));            
    }

    public void AddColumns(IEnumerable<IColumn> columns)
    {
        ArgumentNullException.ThrowIfNull(columns, nameof(columns));

        // Materialise once so a lazy sequence is not enumerated twice by the emptiness check and
        // the loop.
        var cols = columns as IList<IColumn> ?? [.. columns];
        if (!cols.Any())
        {
            // An empty sequence is rejected with ArgumentNullException, the same as null.
            throw new ArgumentNullException(nameof(columns));
        }

        foreach (var column in cols)
        {
            AddColumn(column);
        }
    }            

    public void RemoveColumn(string columnName)
    {
        // Removal is by alias, since the dictionary key is the alias; an absent key is a no-op.
        _columns.Remove(columnName);
    }

    /// <summary>
    /// Uses the column's Name as the key, which only matches when the alias equals that name.
    /// </summary>
    public void RemoveColumn(IColumn column) => RemoveColumn(column.Name);

    public void ClearColumns()
    {
        _columns.Clear();
    }            

    public ISqlAggregateFunctionBuilder AddAggregateFunction(Interfaces.AggregateFunction function = Interfaces.AggregateFunction.Count)
    {
        var res = new SqlAggregateFunctionBuilder(Driver, function);
        AggregateFunction.Add(res);
        return res;
    }            

}
