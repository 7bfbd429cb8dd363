/*
 * Static checks that the migration code runs against the storage schema and data. Two of them
 * throw UnexpectedStructureStateException when a table is missing, or is present when it should
 * not be. The third runs a top-1 parameterised select to test whether any row matches a set of
 * column values.
 */
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Orm.Interfaces.Types;
using Welletec.Polynom.Sql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.FastMigration.Contracts.Exceptions;

namespace Welletec.Polynom.FastMigration
{
    internal static class PolynomSqlHelper
    {
        public static void CheckTableExists(
            IPolynomSql polynomSql,
            string tableName,
            out ITable table,
            IReadOnlyList<string>? columns = null)
        {
            if (!polynomSql.TryGetTable(tableName, out table))
            {
                throw new UnexpectedStructureStateException($"Не удалось получить таблицу [{tableName}]");
            }

            // A null list checks only that the table exists.
            if (columns != null)
            {
                foreach (var columnName in columns)
                {
                    // Column names are compared with ordinal, case-sensitive Equals, and the first
                    // missing name stops the check.
                    if (table.Columns.FirstOrDefault(c => c.Name.Equals(columnName)) == null)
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
            // Throws when the table is present, the reverse of CheckTableExists.
            if (polynomSql.TryGetTable(tableName, out _))
            {
                throw new UnexpectedStructureStateException($"Таблица [{tableName}] уже существует");
            }
        }

        public static bool IsThereDataInTable(
            IPolynomSql polynomSql,
            ITable table,
            IDictionary<string, object> values)
        {
            var selectBuilder = table.CreateSelectCommand();

            var parameters = new Dictionary<string, (DbType, object)>();
            var parametersIteration = 0;
            foreach (var pair in values)
            {
                // Parameters are named p0, p1 and so on in dictionary order. For example, {A: 1,
                // B: "x"} gives A = p0 AND B = p1, where p0 is typed by column A's Type and bound
                // to 1.
                var paramName = $"p{parametersIteration++}";
                var column = table.Columns[pair.Key];
                // Each pair is ANDed into the condition tree. An empty dictionary adds no
                // condition, so any row in the table counts as a match.
                selectBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                    new ColumnInfo(column),
                    ComparisonMethod.Equal,
                    paramName);
                parameters.Add(paramName, (column.Type, pair.Value));
            }

            // At most one row is fetched because only existence matters, and the first successful
            // Read returns true.
            selectBuilder.SetTop(1);

            using var transaction = polynomSql.BeginTransaction(IsolationLevel.ReadCommitted);
            using IPolynomSqlSelect select = transaction.CreateSqlSelect(selectBuilder.ToCommandText());
            foreach (var paramPair in parameters)
            {
                select.SetParameterValue(paramPair.Key, paramPair.Value.Item1, paramPair.Value.Item2);
            }

            using var reader = select.Select();
            while (reader.Read())
            {
                return true;
            }

            return false;
        }
    }
}
