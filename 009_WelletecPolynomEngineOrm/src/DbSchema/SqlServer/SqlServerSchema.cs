using System.Text;
using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.SqlServer
{
    /// <summary>
    /// Схема базы данных SQL-сервера
    /// </summary>
    class SqlServerSchema : Schema
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name"></param>
        /// <param name="database"></param>
        public SqlServerSchema(string name, IDatabase database)
            : base(name, database)
        { }

        /// <summary>
        /// Создать таблицу
        /// </summary>
        /// <param name="name">Название</param>
        public override ITable CreateTable(string name)
        {
            SqlServerTable table = new SqlServerTable(name, this);
            AddTable(table);
            return table;
        }

        /// <summary>
        /// Создать виртуальную таблицу
        /// </summary>
        /// <param name="name">Название</param>
        /// <returns></returns>
        public override ITable CreateVirtualTable(string name)
        {
            // A virtual table is not added to the schema, so it never shows up in generated DDL.
            return new SqlServerTable(name, this) { IsVirtual = true };
        }

        /// <summary>
        /// Создать представление
        /// </summary>
        /// <param name="name">Название представление</param>
        /// <returns></returns>
        public override IView CreateView(string name)
        {
            SqlServerView view = new SqlServerView(name, this);
            AddView(view);
            return view;
        }
        public override ISqlSelectGroupBuilder CreateSqlSelectGroupBuilder(SelectGroupType selectType, ISqlSelectBuilder leftSelectBuilder, ISqlSelectBuilder rightSelectBuilder, bool unionAll)
        {
            return new SqlServerSelectGroupBuilder(Driver, selectType, leftSelectBuilder, rightSelectBuilder, unionAll);
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для схемы базы данных
        /// </summary>
        public override string ToCommandText()
        {
            return string.Empty;
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для схемы базы данных для изменения
        /// </summary>
        public override string ToAlterText()
        {
            // Schemas have nothing to alter, so an empty string means no statement.
            return string.Empty;
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для схемы базы данных для его создания
        /// </summary>
        public override string ToCreateText()
        {
            // No semicolon here, unlike keys; CREATE SCHEMA must be the only statement in its
            // batch on SQL Server.
            StringBuilder sb = new StringBuilder("CREATE SCHEMA ");
            sb.Append(FormatName);

            return sb.ToString();
        }

        /// <summary>
        /// Сформировать текст sql-инструкции для схемы базы данных для его удаления
        /// </summary>
        public override string ToDropText()
        {
            StringBuilder sb = new StringBuilder("DROP SCHEMA ");
            sb.Append(FormatName);

            return sb.ToString();
        }
    }
}
