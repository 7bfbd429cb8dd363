/*
 * Table value made of column objects, row ids and a jagged grid of nested values.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Common.Values.Table
{
    public interface ITableValue : IAbstractValue
    {
        Object[] Columns { get; }

        IReadOnlyList<Int32> RowIds { get; }

        IAbstractValue[][] Value { get; }

    }
}
