/*
 * Provides structure checks and a row-existence check on top of the SQL layer. The check methods
 * throw UnexpectedStructureStateException when a table is missing, when it lacks a listed column,
 * or when it already exists. IsThereDataInTable builds a parameterised top-1 select to find out
 * whether some row matches every given column value.
 */
using Welletec.Polynom.FastMigration.Contracts.Exceptions;
using Welletec.Polynom.Engine.Common.Search;
using System.Data;
using Welletec.Polynom.Sql;

namespace Welletec.Polynom.FastMigration
{
    internal static class PolynomSqlHelper
    {
        /// <summary>
        /// When columns is null, only the table's existence is checked. Column names are compared
        /// with string.Equals, which is ordinal and case-sensitive.
        /// </summary>
        public static void CheckTableExists(
            IPolynomSql polynomSql,
            string tableName,
            out Engine.Orm.Interfaces.ITable table,
            IReadOnlyList<string>? columns = null)
        {
            if (!polynomSql.TryGetTable(tableName, out table))
            {
                throw new UnexpectedStructureStateException($"Не удалось получить таблицу [{tableName}]");
            }

            if (columns is not null)
            {
                foreach (string columnName in columns)
                {
                    if (table.Columns.FirstOrDefault(c => c.Name.Equals(columnName)) is null)
                    {
                        throw new UnexpectedStructureStateException($"Не удалось получить столбец [{columnName}] для таблицы [{tableName}]");
                    }
                }
            }
        }

        public static void CheckTableDoesntExist(
            IPolynomSql polynomSql,
            string tableName)
        {
            if (polynomSql.TryGetTable(tableName, out _))
            {
                throw new UnexpectedStructureStateException($"Таблица [{tableName}] уже существует");
            }
        }

        // ReSharper disable PossibleMultipleEnumeration
        public static bool IsThereDataInTable(IPolynomSql polynomSql, Engine.Orm.Interfaces.ITable table, IDictionary<string, object> values)
        {
            Engine.Orm.Interfaces.ISqlSelectBuilder selectBuilder = table.CreateSelectCommand();

            // Each entry gets a parameter named p0, p1, and so on, and the conditions are joined
            // with And. For example, {Id: 5, Name: "x"} compares Id with p0 and Name with p1.
            var parameters = new Dictionary<string, (DbType dbType, object value)>();
            int i = 0;

            foreach (var column in values)
            {
                string parameterName = $"p{i++}";
                Engine.Orm.Interfaces.IColumn polynomColumn = table.Columns[column.Key];
                selectBuilder.Where.ConditionTree.Add(
                    LogicalOperator.And,
                    new Engine.Orm.Interfaces.ColumnInfo(polynomColumn),
                    ComparisonMethod.EqualTo,
                    parameterName);
                // Each value is bound with its column's DbType, which is stored alongside the
                // value.
                parameters.Add(parameterName, (polynomColumn.Type, column.Value));
            }

            // One row is enough to answer the question.
            selectBuilder.SetTop(1);

            using IPolynomSqlTransaction transaction = polynomSql.BeginTransaction(IsolationLevel.ReadCommitted);
            using IPolynomSqlSelect sqlSelect = transaction.CreateSqlSelect(selectBuilder.ToCommandText());

            foreach (var parameter in parameters)
            {
                sqlSelect.SetParameterValue(parameter.Key, parameter.Value.dbType, parameter.Value.value);
            }

            using IPolynomSqlReader polynomSqlReader = sqlSelect.Select();
            // Read returns true when at least one matching row exists.
            return polynomSqlReader.Read();
        }
        // ReSharper restore PossibleMultipleEnumeration
    }
}
