using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    /// <summary>
    /// База данных PostgreSQL: the model of its schemas.
    /// </summary>
    internal class PostgreSqlDatabase : Database
    {
        public PostgreSqlDatabase(IDriver driver)
            : base(driver)
        {
        }

        public override ISchema CreateSchema(string name)
        {
            var schema = new PostgreSqlSchema(name, this);
            Add(schema);
            return schema;
        }

        public override string ToCommandText() => string.Empty;

        public override string ToAlterText() => string.Empty;

        public override string ToCreateText() => $"CREATE DATABASE {FormatName} WITH ENCODING = 'UTF8'";

        public override string ToDropText() => $"DROP DATABASE {FormatName}";
    }
}
