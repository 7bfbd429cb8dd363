using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary> Источник данных. </summary>
public interface IColumnSource
{
    /// <summary> Колонки. </summary>
    IColumnCollection Columns { get; }

    /// <summary>
    /// Column descriptions of this source in a form fit for adding query parameters.
    /// </summary>
    IList<ColumnInfo> GetAllColumnInfo();

    ColumnInfo GetColumnInfo(string name);
}
