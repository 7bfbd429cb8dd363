/*
 * Builds an ADO.NET DataTable around an existing table, from given columns, or through a fluent
 * column-mapping callback, then appends rows through Add. Because the class implements IEnumerable
 * and has an Add method, callers can fill rows with collection-initializer syntax, each braced
 * group becoming one Add call. The builder converts implicitly to the same DataTable instance.
 */
using System;
using System.Collections;
using System.Data;

namespace Welletec.Plm.Common;

public class DataTableBuilder : IEnumerable
{
    public DataTable DataTable { get; }

    public DataTableBuilder(DataTable table)
    {
        DataTable = table;
    }

    public DataTableBuilder(params DataColumn[] columns)
    {
        DataTable = new DataTable();
        foreach (var column in columns)
        {
            DataTable.Columns.Add(column);
        }
    }

    public DataTableBuilder(Action<DataTableBuilderColumnMapping> mapping)
    {
        DataTable = new DataTable();
        // The callback's Column calls add columns straight into DataTable before the constructor
        // returns.
        mapping(new DataTableBuilderColumnMapping(DataTable));
    }

    public void Add(params object[] values)
    {
        // Values fill columns in order; DataTable throws if there are more values than columns.
        DataTable.Rows.Add(values);
    }

    /// <summary>
    /// Exists only so collection initializers compile; enumerating the builder throws.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        throw new NotSupportedException();
    }

    public class DataTableBuilderColumnMapping
    {
        private readonly DataTable _table;

        internal DataTableBuilderColumnMapping(DataTable table)
        {
            _table = table;
        }

        public DataTableBuilderColumnMapping Column<T>(string name, int maxLength = -1)
        {
            var column = _table.Columns.Add(name, typeof(T));
            // MaxLength is set only when T is string, where -1 means no limit; for other types,
            // byte[] included, maxLength has no effect.
            if (typeof(T) == typeof(string))
            {
                column.MaxLength = maxLength;
            }

            return this;
        }

        public DataTableBuilderColumnMapping Boolean(string name) => Column<bool>(name);
        public DataTableBuilderColumnMapping Short(string name) => Column<short>(name);
        public DataTableBuilderColumnMapping Integer(string name) => Column<int>(name);
        public DataTableBuilderColumnMapping Long(string name) => Column<long>(name);
        public DataTableBuilderColumnMapping Double(string name) => Column<double>(name);
        public DataTableBuilderColumnMapping String(string name, int maxLength = -1) => Column<string>(name, maxLength);
        public DataTableBuilderColumnMapping Binary(string name, int maxLength = -1) => Column<byte[]>(name, maxLength);
    }

    public static implicit operator DataTable(DataTableBuilder b) => b.DataTable;
}
