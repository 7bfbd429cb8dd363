/*
 * Builds and runs searches over runtime classifiers. A SearchQuery carries a condition tree,
 * joins, ordering columns and a distinct flag, and it dispatches on its classifier. A class goes
 * straight to SearchRepository, and an interface is expanded into one query per persistent
 * implementor. A null classifier marks a combined SearchQueryGroup that the repository handles as
 * a whole. SearchRepository shares the object repository's storage builder and transaction manager
 * and forwards every call to a SearchMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Search.Join;
using Welletec.Polynom.Engine.Core.Entity.Search.OrderBy;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.Entity.Search
{
    internal class SearchQuery : ISearchQuery
    {
        private readonly CoreObjectManager _manager;

        public SearchQuery(IRunTimeClassifier classifier, CoreObjectManager manager)
        {
            _manager = manager;
            Classifier = classifier;
            ConditionTree = new SearchConditionTree(this);
            Joins = new JoinCollection(this);
            OrderByColumns = new OrderByColumnCollection(this);
        }

        /// <summary>
        /// Creates a query over another classifier that reuses the source query's condition tree,
        /// joins and order-by collections by reference, so the same filters apply to each
        /// implementor and later changes show in both. The cast throws InvalidCastException if the
        /// source's ObjectManager is not a CoreObjectManager.
        /// </summary>
        public SearchQuery(IRunTimeClassifier classifier, ISearchQuery query)
        {
            _manager = (CoreObjectManager)query.ObjectManager;
            Classifier = classifier;
            ConditionTree = query.ConditionTree;
            Joins = query.Joins;
            OrderByColumns = query.OrderByColumns;
            // The distinct flag is carried over only from SearchQuery instances; any other
            // ISearchQuery implementation leaves it false.
            IsDistinct = query is SearchQuery source && source.IsDistinct;
        }

        private SearchRepository SearchRepository => (SearchRepository)_manager.SearchRepository;
        public ICoreObjectManager ObjectManager => _manager;
        public IRunTimeModelManager ModelManager => _manager.ModelManager;

        public bool IsDistinct { get; set; }

        public IRunTimeClassifier Classifier { get; protected set; }
        public ISearchConditionTree ConditionTree { get; }
        public IJoinCollection Joins { get; protected set; }
        public IOrderByColumnCollection OrderByColumns { get; }

        private bool IsDisposed { get; set; }
        public void Dispose()
        {
            Dispose(true);
        }

        public int Count()
        {
            // A null classifier is how a SearchQueryGroup reaches this point, because the groups
            // built below pass null; the repository then receives no class and counts the group as
            // a whole.
            switch (Classifier)
            {
                case null:
                    return SearchRepository.ExecuteQueryCount(this, null);
                case IRunTimeClass cls:
                    return SearchRepository.ExecuteQueryCount(this, cls);
                case IRunTimeInterface iface:
                    // Implementors that are not persistent are dropped, and an interface with none
                    // left counts as 0.
                    var implementors = iface.Implementors.Where(t => t.IsPersistent).ToList();

                    if (!implementors.Any())
                        return 0;

                    var impQuery = new SearchQuery(implementors.First(), this);

                    // Folds the implementor queries into left-nested unions with unionAll false.
                    // For implementors A, B and C the result is Group(Group(A, B), C), and its
                    // null classifier sends the final Count to the repository once.
                    impQuery = implementors.Skip(1).Aggregate(impQuery,
                        (current, implementor) =>
                            new SearchQueryGroup(null, _manager,
                                SelectGroupType.Union,
                                current,
                                new SearchQuery(implementor, this), false)
                    );

                    return impQuery.Count();
            }

            // Reached for a classifier that is neither null, a class nor an interface.
            return 0;
        }

        public IReadOnlyList<CoreObjectIdentifier> Execute()
        {
            switch (Classifier)
            {
                case null:
                    return SearchRepository.ExecuteSearchQuery(this, null);
                case IRunTimeClass cls:
                    return SearchRepository.ExecuteSearchQuery(this, cls);
                case IRunTimeInterface iface:
                    var implementors = iface.Implementors.Where(t => t.IsPersistent).ToList();

                    if (!implementors.Any())
                        return Array.Empty<CoreObjectIdentifier>();

                    var impQuery = new SearchQuery(implementors.First(), this);

                    impQuery = implementors.Skip(1).Aggregate(impQuery,
                        (current, implementor) =>
                            new SearchQueryGroup(null, _manager,
                                SelectGroupType.Union,
                                current,
                                new SearchQuery(implementor, this), false)
                    );

                    // Uses the same union expansion as Count and returns the identifiers from one
                    // combined query.
                    return impQuery.Execute();
            }

            return Array.Empty<CoreObjectIdentifier>();
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. The exception for a
        /// null classifier is therefore raised on the first MoveNext, not at the call.
        /// </summary>
        public IEnumerable<TCoreObject> Execute<TCoreObject>(DataObjectLoadType loadType = DataObjectLoadType.Full)
            where TCoreObject : ICoreObject
        {
            switch (Classifier)
            {
                case IRunTimeClass cls:
                    {
                        var result = SearchRepository.ExecuteSearchQuery<TCoreObject>(this, cls, loadType);

                        foreach (var coreObject in result)
                        {
                            yield return coreObject;
                        }

                        break;
                    }
                case IRunTimeInterface iface:
                    {
                        var implementors = iface.Implementors.Where(t => t.IsPersistent).ToList();

                        // Each persistent implementor is queried separately, and its objects are
                        // yielded in implementor order. The results are concatenated rather than
                        // combined into the single union query that Count and Execute build.
                        foreach (var implementor in implementors)
                        {
                            var result = SearchRepository.ExecuteSearchQuery<TCoreObject>(this, implementor, loadType);

                            foreach (var coreObject in result)
                            {
                                yield return coreObject;
                            }
                        }

                        break;
                    }
                case null:
                    throw new InvalidOperationException("Combined queries not supported for objects.");
            }
            yield break;
        }

        /// <summary>
        /// Mirrors the generic Execute but yields DataObject records from the repository's untyped
        /// overload, with the same deferred execution and per-implementor concatenation.
        /// </summary>
        public IEnumerable<DataObject> ExecuteAsData(DataObjectLoadType loadType = DataObjectLoadType.Full)
        {
            switch (Classifier)
            {
                case IRunTimeClass cls:
                    {
                        var result = SearchRepository.ExecuteSearchQuery(this, cls, loadType);

                        foreach (var coreObject in result)
                        {
                            yield return coreObject;
                        }

                        break;
                    }
                case IRunTimeInterface iface:
                    {
                        var implementors = iface.Implementors.Where(t => t.IsPersistent).ToList();

                        foreach (var implementor in implementors)
                        {
                            var result = SearchRepository.ExecuteSearchQuery(this, implementor, loadType);

                            foreach (var coreObject in result)
                            {
                                yield return coreObject;
                            }
                        }

                        break;
                    }
                case null:
                    throw new InvalidOperationException("Combined queries not supported for objects.");
            }
            yield break;
        }

        private void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }
    }

    /// <summary>
    /// The base constructor gives the group its own empty condition tree, joins and ordering, while
    /// the two operand queries keep theirs. UnionAll is stored as passed; the interface expansion
    /// in SearchQuery always passes false.
    /// </summary>
    internal class SearchQueryGroup : SearchQuery, ISearchQueryGroup
    {
        public SearchQueryGroup(IRunTimeClassifier classifier, CoreObjectManager manager, SelectGroupType selectType,
            ISearchQuery leftSearchQuery, ISearchQuery rightSearchQuery, bool unionAll) : base(classifier, manager)
        {
            SelectType = selectType;
            LeftSearchQuery = leftSearchQuery;
            RightSearchQuery = rightSearchQuery;
            UnionAll = unionAll;
        }

        public SelectGroupType SelectType { get; }
        public ISearchQuery LeftSearchQuery { get; }
        public ISearchQuery RightSearchQuery { get; }
        public bool UnionAll { get; }
    }

    internal class SearchRepository : Repository
    {
        public SearchRepository(CoreObjectRepository objectRepository)
        {
            ObjectRepository = objectRepository;
            // The storage builder and transaction manager are the same instances the object
            // repository holds; only the mapper is created here, from that storage builder.
            base.StorageBuilder = ObjectRepository.StorageBuilder;
            base.Mapper = new SearchMapper(StorageBuilder);
            base.TransactionManager = ObjectRepository.TransactionManager;
        }

        private CoreObjectRepository ObjectRepository { get; }

        /// <summary>
        /// These new properties hide the base ones and return the base values cast to the concrete
        /// types; the casts throw InvalidCastException if other types were stored.
        /// </summary>
        public new CoreObjectStorageBuilder StorageBuilder => (CoreObjectStorageBuilder) base.StorageBuilder;

        public new SearchMapper Mapper => (SearchMapper) base.Mapper;

        public new Manager.Transaction.CoreObjectTransactionManager TransactionManager =>
            (Manager.Transaction.CoreObjectTransactionManager) base.TransactionManager;

        public Runtimemodel.Interfaces.IRunTimeModelManager ModelManager => ObjectRepository.ModelManager;

        public new CoreObjectManager ObjectManager => ObjectRepository.ObjectManager;

        public int ExecuteQueryCount(ISearchQuery searchQuery, IRunTimeClass cls)
        {
            return Mapper.ExecuteQueryCount(searchQuery, cls);
        }

        public IReadOnlyList<CoreObjectIdentifier> ExecuteSearchQuery(ISearchQuery searchQuery, IRunTimeClass cls)
        {
            return Mapper.ExecuteQuery(searchQuery, cls);
        }

        public IEnumerable<TCoreObject> ExecuteSearchQuery<TCoreObject>(ISearchQuery searchQuery, IRunTimeClass cls,
            DataObjectLoadType loadType) where TCoreObject : ICoreObject
        {
            // The object-loading overloads also hand the object repository to the mapper, together
            // with the requested load type.
            return Mapper.ExecuteQuery<TCoreObject>(ObjectRepository, searchQuery, cls, loadType);
        }

        public IEnumerable<DataObject> ExecuteSearchQuery(ISearchQuery searchQuery, IRunTimeClass cls,
            DataObjectLoadType loadType)
        {
            return Mapper.ExecuteQuery(ObjectRepository, searchQuery, cls, loadType);
        }
    }
}
