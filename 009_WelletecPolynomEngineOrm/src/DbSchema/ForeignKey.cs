/*
 * Describes a foreign key on a table: the key's own columns, the referenced table and its columns,
 * and whether deletes cascade. The driver comes from the owning table, which the constructor
 * requires. Both column lists start empty and grow through the Add methods.
 */
using System.Collections.Generic;
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class ForeignKey : RelationalElement, IForeignKey
    {
        private readonly List<IColumn> _columns = new List<IColumn>();
        private readonly List<IColumn> _referencedColumns = new List<IColumn>();

        protected ForeignKey(string name, ITable table)
            : base(name)
        {
            Table = table ?? throw new ArgumentNullException(nameof(table));
        }

        public override IDriver Driver => Table.Driver;

        public ITable Table { get; }

        /// <summary>
        /// Both column properties return the backing lists themselves, so changes made through them
        /// are seen by the key.
        /// </summary>
        public IList<IColumn> Columns => _columns;

        public ITable ReferencedTable { get; set; }

        public IList<IColumn> ReferencedColumns => _referencedColumns;

        public bool IsDeleteCascade { get; set; }

        public void AddColumn(IColumn column)
        {
            _columns.Add(column);
        }

        public void AddColumns(IEnumerable<IColumn> columns)
        {
            _columns.AddRange(columns);
        }

        public void AddReferencedColumn(IColumn column)
        {
            _referencedColumns.Add(column);
        }

        public void AddReferencedColumns(IEnumerable<IColumn> referencedColumns)
        {
            _referencedColumns.AddRange(referencedColumns);
        }
    }
}
