using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal class ViewCollection : RelationalElementCollection<IView>
{ }
