/*
 * Generates SQL Server DDL for an index: creation text with UNIQUE, CLUSTERED, key and INCLUDE
 * columns and an optional DATA_COMPRESSION clause, a DROP INDEX statement, and alteration as a
 * drop followed by a create. Nothing is written inside table definitions, so the index comes into
 * being only through these separate statements.
 */
using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Индекс SQL-сервера
    /// </summary>
    class SqlServerIndex : Index
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="table">Таблица владелец</param>
        public SqlServerIndex(string name, ITable table)
            : base(name, table)
        { }

        /// <summary>
        /// Сформировать текст sql-инструкции для индекса
        /// </summary>
        public override string ToCommandText()
        {
            // Empty because the index is not part of CREATE TABLE text; ToCreateText creates it on
            // its own.
            return string.Empty;
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для индекса для изменения
        /// </summary>
        public override string ToAlterText()
        {
            StringBuilder sb = new StringBuilder();

            // The drop comes first so the new definition can reuse the same name; with no columns
            // the create part is empty and only the drop remains.
            sb.Append(ToDropText());
            sb.Append(ToCreateText());

            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для индекса для его создания
        /// </summary>
        public override string ToCreateText()
        {
            // An index without key columns produces no statement at all.
            if (Columns.Count == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder("CREATE ");

            // UNIQUE goes before CLUSTERED, giving for example 'CREATE UNIQUE CLUSTERED INDEX'.
            if (IsUnique)
                sb.Append("UNIQUE ");

            if (IsClustered)
                sb.Append("CLUSTERED ");

            sb.Append("INDEX ");
            sb.Append(FormatName);
            sb.Append(" ON ");
            sb.Append(Table.FullName);
            sb.Append(Dialect.OpenParen);

            bool first = true;
            foreach (var column in Columns)
            {
                if (first)
                {
                    sb.Append(column.FormatName);
                    first = false;
                }
                else
                {
                    sb.Append(", ").Append(column.FormatName);
                }
            }
            // With include columns, the key list is closed here and an INCLUDE list opened on a
            // new line; the closing paren after this block then ends whichever list is open. Key
            // columns A, B with include column C give the key list A, B followed by the INCLUDE
            // list C.
            if (IncludeColumns.Count > 0)
            {
                sb.Append(Dialect.ClosedParen).Append('\n');
                sb.Append("INCLUDE ").Append(Dialect.OpenParen);
                first = true;
                foreach (var column in IncludeColumns)
                {
                    if (first)
                    {
                        sb.Append(column.FormatName);
                        first = false;
                    }
                    else
                    {
                        sb.Append(", ").Append(column.FormatName);
                    }
                }
            }

            sb.Append(Dialect.ClosedParen);

            #region Compression settings

            // The clause is written only for a setting other than InRoot and a server major
            // version of 13 or higher; Row and Page map to ROW and PAGE, and any other value maps
            // to NONE.
            if (Compression != Enums.TypeIndexCompression.InRoot && Driver.DbMajorVersion >= 13)
            {
                string strCompression;
                switch (Compression)
                {
                    case Enums.TypeIndexCompression.Row:
                    strCompression = "ROW";
                    break;
                    case Enums.TypeIndexCompression.Page:
                    strCompression = "PAGE";
                    break;
                    default:
                    strCompression = "NONE";
                    break;
                }
                sb.Append($" WITH (DATA_COMPRESSION = {strCompression})");
            }

            #endregion

            sb.Append(';'); //for postgres driver

            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для индекса для его удаления
        /// </summary>
        public override string ToDropText()
        {
            // DROP INDEX names the owning table after ON, the form SQL Server uses for table
            // indexes.
            StringBuilder sb = new StringBuilder("DROP INDEX ");
            sb.Append(FormatName);
            sb.Append(" ON ");
            sb.Append(Table.FullName);
            sb.Append(';'); //for postgres driver
            return sb.ToString();
        }
    }
}
