namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> Columns of a table or view, by name (case-insensitive) and in creation order. </summary>
public interface IColumnCollection : IRelationalElementCollection<IColumn>
{
}

public interface IIndexCollection : IRelationalElementCollection<IIndex>
{
}

public interface IForeignKeyCollection : IRelationalElementCollection<IForeignKey>
{
}

public interface IStatisticsCollection : IRelationalElementCollection<IStatistics>
{
}

public interface ITableCollection : IRelationalElementCollection<ITable>
{
}

