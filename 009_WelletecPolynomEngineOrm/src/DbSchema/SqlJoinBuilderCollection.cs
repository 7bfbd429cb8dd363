/*
 * Keeps a query's joins keyed by alias and picks a distinct default alias when the same table is
 * joined more than once. Derived classes create the concrete join in the abstract Add overload and
 * register it through the protected Add, which rejects a second join with an alias already in use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal abstract class SqlJoinBuilderCollection : ISqlJoinBuilderCollection
{
    private readonly Dictionary<string, ISqlJoinBuilder> _joinsByAlias = new Dictionary<string, ISqlJoinBuilder>();

    protected SqlJoinBuilderCollection(ISqlCommandBuilder owner)
    {
        Owner = owner ?? throw new ArgumentNullException(nameof(owner));
    }

    #region Public Properties

    /// <summary>
    /// Returns null when index is out of range. Positions follow the dictionary's enumeration of
    /// its values.
    /// </summary>
    public ISqlJoinBuilder this[int index] => _joinsByAlias.Values.ElementAtOrDefault(index);

    /// <summary>
    /// Throws KeyNotFoundException for an unknown alias.
    /// </summary>
    public ISqlJoinBuilder this[string alias] => _joinsByAlias[alias];


    public ISqlCommandBuilder Owner { get; }

    #endregion

    #region Public Methods

    public ISqlJoinBuilder Add(ITable joinedTable, JoinType type = JoinType.Inner)
    {
        // Counts the earlier joins of the same table, plus one if it is also the FROM table of a
        // select owner. For example, Orders already joined once and also used in FROM gives 2, so
        // the alias becomes Orders_2, while a first use gives plain Orders.
        int sql_comm_builder_type = _joinsByAlias.Values.Count(j => j.JoinedTable == joinedTable) +
                                    (Owner is ISqlSelectBuilder select && select.From.Table == joinedTable ? 1 : 0);
        var alias = sql_comm_builder_type == 0 ? joinedTable.Name : $"{joinedTable.Name}_{sql_comm_builder_type}";
        return Add(joinedTable, alias, type);
    }

    public abstract ISqlJoinBuilder Add(ITable joinedTable, string alias, JoinType type = JoinType.Inner);


    protected void Add(ISqlJoinBuilder join)
    {
        // Dictionary.Add throws ArgumentException when the alias is already taken.
        _joinsByAlias.Add(join.Alias, join);
    }

    public bool Contains(ITable table)
    {
        return _joinsByAlias.Values.Any(item => item.JoinedTable == table);
    }

    public bool Contains(ISqlJoinBuilder join)
    {
        return _joinsByAlias.Values.Contains(join);
    }

    #endregion

    #region GenericIEnumerable<ISqlJoinBuilder> Members


    public IEnumerator<ISqlJoinBuilder> GetEnumerator()
    {
        foreach (KeyValuePair<string, ISqlJoinBuilder> pair in _joinsByAlias)
            yield return pair.Value;
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
