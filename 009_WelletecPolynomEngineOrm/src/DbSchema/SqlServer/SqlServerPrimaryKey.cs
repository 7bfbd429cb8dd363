using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Первичный ключ SQL-сервера
    /// </summary>
    class SqlServerPrimaryKey : PrimaryKey
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="table">Таблица владелец</param>
        public SqlServerPrimaryKey(string name, ITable table)
            : base(name, table)
        { }

        /// <summary>
        /// Сформировать текст sql-инструкции для первичного ключа
        /// </summary>
        public override string ToCommandText()
        {
            if (Columns.Count == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder("CONSTRAINT ");
            sb.Append(FormatName);
            sb.Append(" PRIMARY KEY ");
            // CLUSTERED or NONCLUSTERED is always written explicitly, so the server default never
            // decides.
            sb.Append(IsClustered ? "CLUSTERED" : "NONCLUSTERED");
            sb.Append(" ( ");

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
                    // The separator puts the space before the comma, for example "a ,b"; SQL
                    // Server accepts it.
                    sb.Append(" ,").Append(column.FormatName);
                }
            }

            sb.Append(" )");

            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для первичного ключа для его изменения
        /// </summary>
        public override string ToAlterText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ToDropText());
            sb.Append(ToCreateText());

            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для первичного ключа для его создания
        /// </summary>
        public override string ToCreateText()
        {
            if (Columns.Count == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder("ALTER TABLE ");
            sb.Append(Table.FullName);
            sb.Append(" ADD ").Append(ToCommandText());
            sb.Append(";"); //for oracle driver

            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для первичного ключа для его удаления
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
