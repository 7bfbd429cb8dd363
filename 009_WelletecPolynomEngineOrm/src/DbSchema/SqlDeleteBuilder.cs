/*
 * Produces a DELETE statement from the From and Where builders that subclasses assign. Both must
 * be set before ToCommandText, which rebuilds the text on every call.
 */
using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class SqlDeleteBuilder : SqlCommandBuilder, ISqlDeleteBuilder
    {
        protected SqlDeleteBuilder(IDriver driver) : base(driver)
        {
        }

        public ISqlFromBuilder From { get; protected set; }
        public ISqlWhereBuilder Where { get; protected set; }

        public override string ToCommandText()
        {
            var result = new StringBuilder();
            result.Append("DELETE ");
            // For example, a From text of FROM t gives DELETE FROM t, followed by a space and the
            // Where text.
            result.Append(From.ToCommandText()).Append(" ");
            result.Append(Where.ToCommandText());
            return result.ToString();
        }
    }
}
