using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Ссылка на внешний ключ
    /// </summary>
    class SqlServerForeignKey : ForeignKey
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="table">Таблица владелец</param>
        public SqlServerForeignKey(string name, ITable table)
            : base(name, table)
        { }

        /// <summary>
        /// Сформировать текст sql-инструкции для ссылки на внешний ключ
        /// </summary>
        public override string ToCommandText()
        {
            // Builds only the constraint clause, with no ALTER TABLE prefix, so it can be embedded
            // in CREATE TABLE; the column lists must be the same length and in matching order.
            StringBuilder sb = new StringBuilder("CONSTRAINT ");
            sb.Append(FormatName);
            sb.Append(" FOREIGN KEY ( ");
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
            sb.Append(" ) ");
            sb.Append(" REFERENCES ").Append(ReferencedTable.FullName).Append(" ( ");
            first = true;
            foreach (var column in ReferencedColumns)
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
            sb.Append(" ) ");
            // Without cascade, deleting a referenced row fails while rows still point at it.
            if (IsDeleteCascade)
                sb.Append("ON DELETE CASCADE");

            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для изменения ссылки на внешний ключ
        /// </summary>
        public override string ToAlterText()
        {
            StringBuilder sb = new StringBuilder();
            // Drop comes before create because the constraint name cannot exist twice.
            sb.Append(ToDropText());
            sb.Append(ToCreateText());
            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для создания ссылки на внешний ключ
        /// </summary>
        public override string ToCreateText()
        {
            // A key with no columns produces no statement, so ToAlterText gives only the drop.
            if (Columns.Count == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder("ALTER TABLE ");
            sb.Append(Table.FullName);
            sb.Append(" ADD ").Append(ToCommandText());
            sb.Append(";"); //for oracle driver

            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для удаления ссылки на внешний ключ
        /// </summary>
        public override string ToDropText()
        {
            StringBuilder sb = new StringBuilder("ALTER TABLE ");
            sb.Append(Table.FullName);
            sb.Append(" DROP CONSTRAINT ");
            sb.Append(FormatName);
            sb.Append(";"); //for oracle driver
            return sb.ToString();
        }
    }
}
