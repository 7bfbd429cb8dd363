using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Представление: a named select of its schema. Its text comes from a select builder or from SQL.
/// </summary>
internal abstract class View : RelationalElement, IView
{
    private string _selectSql;
    private ISqlSelectBuilder _selectStatement;

    protected View(string name, ISchema schema) : base(name)
    {
        Schema = schema ?? throw new ArgumentNullException(nameof(schema));
        Columns = new ColumnCollection();
    }

    public ISchema Schema { get; }

    public override IDriver Driver => Schema.Driver;

    public override string FullName => Schema.FullName + "." + FormatName;

    public IColumnCollection Columns { get; }

    public abstract ISqlSelectBuilder CreateSelectCommand();

    public void SetSelectStatement(ISqlSelectBuilder statement)
    {
        _selectStatement = statement;
        _selectSql = null;
    }

    public void SetSelectSql(string sql)
    {
        _selectSql = sql;
        _selectStatement = null;
    }

    public IList<ColumnInfo> GetAllColumnInfo() => [.. Columns.Select(column => new ColumnInfo(column))];

    public ColumnInfo GetColumnInfo(string name) => new(Columns[name]);

    public override string ToCommandText() => _selectStatement?.ToCommandText() ?? _selectSql ?? string.Empty;

    public override string ToAlterText() => string.Empty;

    public override string ToCreateText() => $"CREATE VIEW {FullName} AS {ToCommandText()}";

    public override string ToDropText() => $"DROP VIEW {FullName}";
}
