/*
 * Describes an index on a table: its key columns, its included columns, and flags for clustering,
 * uniqueness, custom origin and compression. The driver comes from the owning table, which the
 * constructor requires, and both column lists start empty and grow through the Add methods.
 */
using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Orm.Interfaces;
using System.Collections.Generic;
using System;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class Index : RelationalElement, IIndex
    {
        protected Index(string name, ITable table)
            : base(name)
        {
            Table = table ?? throw new ArgumentNullException(nameof(table));
            Columns = new List<IColumn>();
            IncludeColumns = new List<IColumn>();
        }

        public override IDriver Driver => Table.Driver;

        public ITable Table { get; }

        public bool IsClustered { get; set; }

        public bool IsUnique { get; set; }

        public bool IsCustom { get; set; }

        public TypeIndexCompression Compression { get; set; }

        public List<IColumn> Columns { get; }

        public List<IColumn> IncludeColumns { get; }

        public void AddColumn(IColumn column)
        {
            Columns.Add(column);
        }

        public void AddColumns(IEnumerable<IColumn> columns)
        {
            Columns.AddRange(columns);
        }

        public void AddIncludeColumn(IColumn column)
        {
            IncludeColumns.Add(column);
        }

        /// <summary>
        /// Goes through the Name setter, which rejects null. A name-keyed collection keeps the
        /// index under its old key unless the index is removed and re-added, as Schema.RenameTable
        /// does for tables.
        /// </summary>
        public void Rename(string newName)
        {
            Name = newName;
        }
    }
}
