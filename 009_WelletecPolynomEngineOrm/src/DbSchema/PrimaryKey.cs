/*
 * Describes a table's primary key and its columns; the driver comes from the owning table, which
 * the constructor requires. Adding a column through either Add method sets that column object's
 * Nullable flag to false, so key columns do not stay nullable.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class PrimaryKey : RelationalElement, IPrimaryKey
    {
        protected PrimaryKey(string name, ITable table)
            : base(name)
        {
            Table = table ?? throw new ArgumentNullException(nameof(table));
            Columns = new List<IColumn>();
        }

        public ITable Table { get; }

        public override IDriver Driver => Table.Driver;

        public List<IColumn> Columns { get; }

        public bool IsClustered { get; set; }

        public void AddColumn(IColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException(nameof(column));
            }

            if (column.Nullable)
            {
                column.Nullable = false;
            }

            Columns.Add(column);
        }

        public void AddColumns(IEnumerable<IColumn> columns)
        {
            // Materializes the sequence once, since it is walked twice: once to clear Nullable and
            // once by AddRange.
            var getColumns = columns as IList<IColumn> ?? columns.ToList();
            
            foreach (var getColumn in getColumns)
            {
                if (getColumn.Nullable)
                {
                    getColumn.Nullable = false;
                }
            }

            Columns.AddRange(getColumns);
        }

    }
}
