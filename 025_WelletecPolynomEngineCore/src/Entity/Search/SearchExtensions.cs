/*
 * Fluent helpers for building search queries. Select turns a CLR type into a classifier and gets a
 * query from the object manager. The other methods either change that query and return the same
 * instance, or wrap it in a new group query. Every failed type or member lookup throws
 * ArgumentException whose message is the parameter name. Join returns an IJoin that an On overload
 * completes, handing back the owning query.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Search;

#nullable enable
public static class SearchExtensions
{
    public static ISearchQuery Select(this ICoreObjectManager manager, Type type)
    {
        // Select resolves with TryGetClassifier, while Where, OrWhere, Join and the first On
        // resolve with TryGetClass.
        if (!manager.ModelManager.TryGetClassifier(type, out var classifier))
        {
            throw new ArgumentException(nameof(type));
        }

        return manager.CreateSearchQuery(classifier);
    }

    public static ISearchQuery Distinct(this ISearchQuery query)
    {
        // Mutates the query in place, so any other reference to the same query also sees the flag.
        query.IsDistinct = true;
        return query;
    }

    public static ISearchQuery IgnoreCase(this ISearchQuery searchQuery)
    {
        var condition = searchQuery.ConditionTree.Root;
        // For a binary root, only the right-hand side is flagged and the left side is left
        // unchanged; any other root gets the flag itself.
        if (condition is BinarySearchCondition binary)
        {
            binary.RightCondition.IgnoreCase = true;
        }
        else
        {
            condition.IgnoreCase = true;
        }

        return searchQuery;
    }

    public static ISearchQuery Where(this ISearchQuery query, Type type, string memberName, ComparisonMethod compMethod, object value)
    {
        if (!query.ModelManager.TryGetClass(type, out var @class))
        {
            throw new ArgumentException(nameof(type));
        }

        if (!@class.TryGetMember(memberName, out var member))
        {
            throw new ArgumentException(nameof(memberName));
        }

        // The new condition is joined with And; OrWhere differs only in joining with Or.
        query.ConditionTree.Add(member, compMethod, value, LogicalOperator.And);
        return query;
    }

    public static ISearchQuery OrWhere(this ISearchQuery query, Type type, string memberName, ComparisonMethod compMethod, object value)
    {
        if (!query.ModelManager.TryGetClass(type, out var @class))
        {
            throw new ArgumentException(nameof(type));
        }

        if (!@class.TryGetMember(memberName, out var member))
        {
            throw new ArgumentException(nameof(memberName));
        }

        query.ConditionTree.Add(member, compMethod, value, LogicalOperator.Or);
        return query;
    }

    public static ISearchQuery UnionWith(this ISearchQuery query, ISearchQuery otherQuery, bool unionAll = false)
    {
        // Builds a new group query instead of changing either input; unionAll is passed through,
        // while IntersectWith and ExceptWith always pass false.
        return query.ObjectManager.CreateSearchQueryGroup(SelectGroupType.Union, query, otherQuery, unionAll);
    }

    public static ISearchQuery IntersectWith(this ISearchQuery query, ISearchQuery otherQuery)
    {
        return query.ObjectManager.CreateSearchQueryGroup(SelectGroupType.Intersect, query, otherQuery, false);
    }

    public static ISearchQuery ExceptWith(this ISearchQuery query, ISearchQuery otherQuery)
    {
        return query.ObjectManager.CreateSearchQueryGroup(SelectGroupType.Except, query, otherQuery, false);
    }

    public static IJoin Join(this ISearchQuery query, Type type)
    {
        if (!query.ModelManager.TryGetClass(type, out var @class))
        {
            throw new ArgumentException(nameof(type));
        }

        return query.Joins.Add(@class);
    }

    public static ISearchQuery On(this IJoin join, Type type, string memberName)
    {
        if (!join.Owner.ModelManager.TryGetClass(type, out var @class))
        {
            throw new ArgumentException(nameof(type));
        }

        if (!@class.TryGetMember(memberName, out var member))
        {
            throw new ArgumentException(nameof(memberName));
        }

        // Only the member is given here, whereas the other overload also passes a key member from
        // the joined classifier.
        join.Conditions.Add(member, ComparisonMethod.Equals);
        return join.Owner;
    }

    public static ISearchQuery On(this IJoin join, string keyMemberName, Type type, string memberName)
    {
        // The key member is looked up on the joined classifier, not on the query's own class.
        if (!join.Classifier.TryGetMember(keyMemberName, out var keyMember))
        {
            throw new ArgumentException(nameof(keyMemberName));
        }

        if (!join.Owner.ModelManager.TryGetClassifier(type, out var classifier))
        {
            throw new ArgumentException(nameof(type));
        }

        if (!classifier.TryGetMember(memberName, out var member))
        {
            throw new ArgumentException(nameof(memberName));
        }

        join.Conditions.Add(member, ComparisonMethod.Equals, keyMember);
        return join.Owner;
    }
}
