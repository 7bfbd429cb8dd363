/*
 * Name-keyed, insertion-ordered collection of indexes, with all behaviour inherited from
 * RelationalElementCollection.
 */
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal class IndexCollection : RelationalElementCollection<IIndex>, IIndexCollection;
}
