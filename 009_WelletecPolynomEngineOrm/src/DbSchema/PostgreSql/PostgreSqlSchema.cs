/*
 * Represents a PostgreSQL schema. It creates tables and views bound to itself, creates select
 * group builders on its driver, and writes CREATE SCHEMA and DROP SCHEMA statements.
 */
using System.Text;
using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// Схема БД PostgreSql.
    /// </summary>
    internal class PostgreSqlSchema : Schema
    {
        public PostgreSqlSchema(string name, IDatabase database)
            : base(name, database)
        {
        }

        #region Методы

        public override ITable CreateTable(string name)
        {
            var table = new PostgreSqlTable(name, this);
            // Registers the new table with this schema through AddTable.
            AddTable(table);

            return table;
        }

        public override ITable CreateVirtualTable(string name)
        {
            // A virtual table gets this schema as its parent but is not passed to AddTable.
            var table = new PostgreSqlTable(name, this) { IsVirtual = true };

            return table;
        }

        public override IView CreateView(string name)
        {
            var view = new PostgreSqlView(name, this);
            AddView(view);

            return view;
        }

        public override ISqlSelectGroupBuilder CreateSqlSelectGroupBuilder(SelectGroupType selectType, ISqlSelectBuilder leftSelectBuilder, ISqlSelectBuilder rightSelectBuilder, bool unionAll)
        {
            return new PostgreSqlSelectGroupBuilder(Driver, selectType, leftSelectBuilder, rightSelectBuilder, unionAll);
        }

        public override string ToCommandText()
        {
            // не используется
            return string.Empty;
        }

        public override string ToAlterText()
        {
            // не используется
            return string.Empty;
        }

        public override string ToCreateText()
        {
            // Unlike the index and key scripts, this one has no trailing semicolon.
            var sb = new StringBuilder("CREATE SCHEMA ");
            sb.Append(FormatName);

            return sb.ToString();
        }

        public override string ToDropText()
        {
            // Without CASCADE, PostgreSQL refuses to drop a schema that still holds objects.
            var sb = new StringBuilder("DROP SCHEMA ");
            sb.Append(FormatName);

            return sb.ToString();
        }

        #endregion
    }
}
