/*
 * Name-keyed, insertion-ordered collection of foreign keys, with all behaviour inherited from
 * RelationalElementCollection.
 */
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal class ForeignKeyCollection : RelationalElementCollection<IForeignKey>, IForeignKeyCollection;
}
