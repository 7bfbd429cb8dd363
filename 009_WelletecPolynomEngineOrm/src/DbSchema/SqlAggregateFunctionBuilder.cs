/*
 * Builds the select-list item for an aggregate: the function name, then the quoted column or a
 * literal zero in parentheses, then a quoted alias chosen by the function kind. The text is built
 * once and cached in Command, so setting Column or Alias after the first ToCommandText call does
 * not change the output.
 */
using System.Text;
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal class SqlAggregateFunctionBuilder : SqlCommandBuilder, ISqlAggregateFunctionBuilder
    {
        private readonly AggregateFunction _aggregateFunction;

        public SqlAggregateFunctionBuilder(IDriver driver, AggregateFunction aggregateFunction = AggregateFunction.Count)
            : base(driver)
        {
            _aggregateFunction = aggregateFunction;
            // Each kind gets a default alias; any other enum value leaves Alias null until it is
            // set.
            switch (aggregateFunction)
            {
                case AggregateFunction.Count:
                    Alias = "RECORDCOUNT";
                    break;
                case AggregateFunction.Max:
                    Alias = "MAXVALUE";
                    break;
                case AggregateFunction.Min:
                    Alias = "MINVALUE";
                    break;
                case AggregateFunction.None:
                    Alias = "VALUE";
                    break;
            }
        }

        public string Alias { get; set; }

        public IColumn Column { get; set; }

        public override string ToCommandText()
        {
            if (Command != null)
                return Command;

            var builder = new StringBuilder(256);
            builder.Append(GetAggregateFunctionName());
            builder.Append(' ');
            builder.Append(Dialect.OpenParen);
            // Without a column the argument is 0. For example, Count with no column gives COUNT, a
            // space, the dialect's parentheses around 0, a space and the quoted RECORDCOUNT.
            if (Column == null)
                builder.Append('0');
            else
                builder.Append(Dialect.Quote(Column.Table.Name)).Append('.').Append(Dialect.Quote(Column.Name));
            builder.Append(Dialect.ClosedParen);
            builder.Append(' ').Append(Dialect.Quote(Alias));
            return Command = builder.ToString();
        }

        private string GetAggregateFunctionName()
        {
            switch (_aggregateFunction)
            {
                case AggregateFunction.Count:
                    return "COUNT";

                case AggregateFunction.Max:
                    return "MAX";

                case AggregateFunction.Min:
                    return "MIN";

                // None renders as COUNT while keeping the alias VALUE.
                case AggregateFunction.None:
                    return "COUNT";

                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
