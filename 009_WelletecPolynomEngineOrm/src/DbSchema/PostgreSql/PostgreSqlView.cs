using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema.PostgreSql
{
    internal class PostgreSqlView : View
    {
        public PostgreSqlView(string name, ISchema schema)
            : base(name, schema)
        {
        }

        public override ISqlSelectBuilder CreateSelectCommand()
        {
            var select = new PostgreSqlSelectBuilder(Driver);
            select.From.AddTable(this);
            return select;
        }
    }
}
