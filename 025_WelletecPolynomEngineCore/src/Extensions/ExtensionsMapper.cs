/*
 * Loads objects, identifiers, counts and attribute values that sit on the far side of model
 * associations, by building SQL through an ExtensionsCommandBuilder and running it against the
 * storage driver. Most methods first work out which runtime classes can hold the associated
 * objects, then run one query per class, handing each data reader to a callback or a
 * DataObjectReader that fills shared dictionaries. Large or mixed-type identifier sets are
 * bulk-copied into a temporary "virtual" table that the query joins, and that table is dropped
 * once the reader is done. Database errors inside the fetch helpers are passed through
 * ExceptionHandler and the result is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

using Welletec.Polynom.Engine.Core.Interfaces;

using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Concurrency.Data;

namespace Welletec.Polynom.Engine.Core.Extensions
{
    /// <summary>
    /// Mapper that adds association-navigation and partial-attribute queries on top of
    /// CoreObjectMapper's driver, database and model access.
    /// </summary>
    class ExtensionsMapper : CoreObjectMapper
    {
        #region Constructors

        /// <summary>
        /// The builder is created from the same StorageBuilder that the base class receives, so the
        /// SQL it produces uses the same column and table naming the base mapper reads back, such
        /// as StorageBuilder.Oid.
        /// </summary>
        public ExtensionsMapper(StorageBuilder storageBuilder)
            : base(storageBuilder)
        {
            Builder = new ExtensionsCommandBuilder(storageBuilder);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Produces the SQL text and where-data tables for every query in this class; it is set
        /// once in the constructor and never replaced.
        /// </summary>
        public ExtensionsCommandBuilder Builder { get; }

        #endregion

        #region Methods

        #region GetObjectIdentifier

        /// <summary>
        /// Finds the first object reachable from owner through targetRole and returns its
        /// identifier, or CoreObjectIdentifier.Empty when no candidate class yields a row.
        /// </summary>
        public CoreObjectIdentifier GetObjectIdentifier(ICoreObject owner, IRunTimeRole targetRole)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));
            if (targetRole == null)
                throw new ArgumentNullException(nameof(targetRole));

            // All candidate-class queries run inside one read-only ReadCommitted scope, so they
            // share its connection and transaction.
            using (var transactionScope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted))
            {
                transactionScope.Open();

                // Classes are tried in the order the lookup returns them; the first class whose
                // query returns a row decides the result. For example, if candidate classes A and
                // B exist and only B has a matching row, A's query returns nothing and B's oid is
                // combined with B's ShortClassId.
                foreach (var objectClass in GetAssociatedObjectClasses(transactionScope, owner, targetRole))
                {
                    using (var queryEx = Database.CreateQuery(transactionScope, 60))
                    {
                        Builder.BuildSelectAssociatedObject(queryEx, owner.TypeInfo, objectClass, targetRole.AssociationEnd, owner.Identifier, DataObjectLoadType.WithPropertiesWithoutCollections);

                        using (var reader = queryEx.ExecuteReader(5))
                        {
                            if (reader.Read())
                            {
                                // The identifier pairs the class of the query that matched with
                                // the oid read back, so the type part comes from the class being
                                // looped over and not from the row.
                                var oid = Driver.ConvertToInt32(reader[StorageBuilder.Oid]);

                                return CoreObjectIdentifier.Create(objectClass.ShortClassId, oid);
                            }
                        }
                    }
                }
                return CoreObjectIdentifier.Empty;
            }
        }

        #endregion

        #region TryFetchIdentifierByRole

        /// <summary>
        /// Returns whether an associated row exists and, when a non-zero oid is found, outputs its
        /// identifier; identifier is Empty on every other path.
        /// </summary>
        public bool TryFetchIdentifierByRole(CoreObjectRepository repository, CoreObjectIdentifier objectIdentifier,
            IRunTimeClass runTimeClass, IRunTimeRole targetRole, out CoreObjectIdentifier identifier)
        {
            if (targetRole == null)
                throw new ArgumentNullException("targetRole");

            using (var transactionScope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted))
            {
                transactionScope.Open();

                var objClasses = GetAssociatedObjectClasses(transactionScope, objectIdentifier, runTimeClass, targetRole);

                // With no candidate class there is nothing to join, so the answer falls back to
                // whether the owner object itself exists in runTimeClass; the out value stays
                // Empty.
                if (objClasses.Count == 0)
                {
                    identifier = CoreObjectIdentifier.Empty;
                    return ExistsObject(repository, runTimeClass, objectIdentifier.ObjectId);
                }

                bool exists = false;

                identifier = CoreObjectIdentifier.Empty;
                foreach (var objectClass in objClasses)
                {
                    using (var queryEx = Database.CreateQuery(transactionScope, 60))
                    {
                        Builder.BuildTrySelectAssociatedObject(queryEx, runTimeClass, objectClass,
                            targetRole.AssociationEnd, objectIdentifier.ObjectId, DataObjectLoadType.WithPropertiesWithoutCollections);

                        using (var reader = queryEx.ExecuteReader(5))
                        {
                            // Any row counts as existence even if its oid is 0. Example: class A
                            // returns a row with oid 0 and class B returns nothing, so the method
                            // returns true with an Empty identifier.
                            if (reader.Read())
                            {
                                exists = true;

                                var oid = Driver.ConvertToInt32(reader[StorageBuilder.Oid]);

                                // An oid of 0 is treated as no object in this class; continue
                                // leaves the using blocks, disposing the reader and query, and
                                // moves to the next class.
                                if (oid == 0)
                                    continue;

                                identifier = CoreObjectIdentifier.Create(objectClass.ShortClassId, oid);

                                return true;
                            }
                        }
                    }
                }
                return exists;
            }
        }

        #endregion

        #region GetObjectIdentifiers

        /// <summary>
        /// Collects the identifiers of every object associated with owner through targetRole,
        /// across all candidate classes, into one list.
        /// </summary>
        public List<CoreObjectIdentifier> GetObjectIdentifiers(ICoreObject owner, IRunTimeRole targetRole)
        {
            var identifiers = new List<CoreObjectIdentifier>();

            using (var transactionScope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted))
            {
                transactionScope.Open();

                foreach (var objectClass in GetAssociatedObjectClasses(transactionScope, owner, targetRole))
                {
                    // The callback reads all rows of each class's result; identifiers take their
                    // type from tgtClass, the class being queried, so one owner can yield
                    // identifiers of several types.
                    FetchAssociatedObjects(transactionScope, owner.Identifier, owner.TypeInfo, objectClass,
                        targetRole.AssociationEnd, DataObjectLoadType.WithPropertiesWithoutCollections,
                        (cls, tgtClass, reader) =>
                        {
                            // The ordinal is looked up once per result set rather than once per
                            // row.
                            var idOrdinal = reader.GetOrdinal(StorageBuilder.Oid);

                            while (reader.Read())
                            {
                                var oid = Driver.ConvertToInt32(reader[idOrdinal]);

                                identifiers.Add(CoreObjectIdentifier.Create(tgtClass.ShortClassId, oid));
                            }
                        });
                }
                return identifiers;
            }
        }

        #endregion

        #region FetchAssociatedObjects

        /// <summary>
        /// Loads the objects associated with a list of owners through targetRole into collection,
        /// keyed by identifier; an empty owners list issues no query.
        /// </summary>
        public void FetchAssociatedObjects(IReadonlyTransactionScope transactionScope,
            CoreObjectRepository repository, IList<ICoreObject> owners, IRunTimeClass ownerClass,
            IRunTimeRole targetRole, IRunTimeClass targetClass,
            IDictionary<CoreObjectIdentifier, ICoreObject> collection,
            DataObjectLoadType loadType = DataObjectLoadType.Normal)
        {
            if (ownerClass == null)
                throw new ArgumentNullException("ownerClass");
            if (targetClass == null)
                throw new ArgumentNullException("targetClass");

            var ownerCount = owners.Count;

            // Shared row reader: each row becomes an object through TryCreateObject, rows yielding
            // null are skipped, and an identifier already in collection keeps its first object.
            Action<IRunTimeClass, IRunTimeClass, IDataReader> readObjects = (cls, tgtClass, reader) =>
            {
                var idOrdinal = reader.GetOrdinal(StorageBuilder.Oid);

                while (reader.Read())
                {
                    var oid = Driver.ConvertToInt32(reader[idOrdinal]);
                    var obj = TryCreateObject(repository, tgtClass, oid, reader, loadType);

                    if (obj != null && !collection.ContainsKey(obj.Identifier))
                        collection.Add(obj.Identifier, obj);
                }
            };

            // One owner goes to the single-identifier overload; two or more go to the collection
            // overload below, which may bulk-copy them.
            if (ownerCount > 0)
            {
                if (ownerCount == 1)
                {
                    FetchAssociatedObjects(transactionScope, owners[0].Identifier, ownerClass,
                        targetClass, targetRole.AssociationEnd, loadType, readObjects);
                }
                else
                {
                    FetchAssociatedObjects(transactionScope,
                        owners.Select(o => o.Identifier).ToList(), ownerClass,
                        targetClass, targetRole.AssociationEnd, loadType, readObjects);
                }
            }
        }

        /// <summary>
        /// Runs one association query for a set of owner identifiers and hands the open reader to
        /// readObjects.
        /// </summary>
        private void FetchAssociatedObjects(IReadonlyTransactionScope transactionScope,
            IReadOnlyCollection<CoreObjectIdentifier> ownerIds,
            IRunTimeClass ownerClass, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd,
            DataObjectLoadType loadType, Action<IRunTimeClass, IRunTimeClass, IDataReader> readObjects)
        {
            try
            {
                if (ownerIds.Count == 0)
                    return;

                using (var queryEx = Database.CreateQuery(transactionScope, 60))
                {
                    ITable virtualTable = null;

                    // Direct path only when the count is within MaxDirectFetchIdentifierCount and
                    // all ids share one TypeId. For example, three ids all of type 5 (limit at
                    // least 3) are put straight into the query, while ids of types 5 and 7 always
                    // take the virtual-table path whatever their count.
                    if (ownerIds.Count <= MaxDirectFetchIdentifierCount && ownerIds.Select(t => t.TypeId).Distinct().Count() == 1)
                    {
                        Builder.BuildSelectAssociatedObjectsByIdentifiers(queryEx, ownerClass, targetClass, targetEnd, loadType, ownerIds);
                    }
                    else
                    {
                        // The builder returns both the command text and a where-data table
                        // definition; the command joins that table instead of listing the ids.
                        var queryData = Builder.BuildSelectAssociatedObjectsByIds(queryEx, ownerClass, targetClass, targetEnd, loadType);

                        // The ids are loaded into the where-data reader before the table is
                        // created and bulk-copied, since the bulk copy streams from that reader.
                        queryData.WhereData.SetData(ownerIds);
                        queryEx.SetCommandText(queryData.CommandText);

                        // The table must exist on the scope's connection and transaction before
                        // the bulk copy fills it and before the query that joins it is executed.
                        Database.CreateVirtualTable(transactionScope.Connection, transactionScope.Transaction,
                            queryData.WhereData.Table);

                        virtualTable = queryData.WhereData.Table;

                        queryData.WhereData.Table.CreateBulkCopyQuery().Execute(transactionScope,
                            queryData.WhereData.Reader, 5);
                    }

                    using (var reader = queryEx.ExecuteReader(5))
                    {
                        readObjects(ownerClass, targetClass, reader);
                    }

                    // virtualTable is set only on the bulk-copy path, so the drop runs only when a
                    // table was created, and only after the reader has been disposed.
                    if (virtualTable != null)
                    {
                        Database.DropTable(transactionScope.Connection, transactionScope.Transaction,
                            virtualTable);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Same two-path query as the overload above, but the owner ids are the keys of
        /// dataObjectCollections and rows are turned into DataObjects by dataObjectReader.
        /// </summary>
        private void FetchAssociatedDataObjects(IReadonlyTransactionScope transactionScope,
            IDictionary<CoreObjectIdentifier, DataObjectCollection> dataObjectCollections,
            IRunTimeClass ownerClass, DataObjectReader dataObjectReader,
            IDictionary<CoreObjectIdentifier, DataObject> dataObjects)
        {
            try
            {
                if (dataObjectCollections.Count == 0)
                    return;

                using (var queryEx = Database.CreateQuery(transactionScope, 60))
                {
                    ITable virtualTable = null;

                    // The decision uses the collection keys, so each owner that has a data
                    // collection contributes exactly one id to the query.
                    if (dataObjectCollections.Count <= MaxDirectFetchIdentifierCount && dataObjectCollections.Keys.Select(t => t.TypeId).Distinct().Count() == 1)
                    {
                        Builder.BuildSelectAssociatedObjectsByIdentifiers(queryEx, ownerClass, dataObjectReader.TargetClass,
                            dataObjectReader.AssociationEnd, dataObjectReader.LoadType, dataObjectCollections.Keys.ToList());
                    }
                    else
                    {
                        var queryData = Builder.BuildSelectAssociatedObjectsByIds(queryEx, ownerClass, dataObjectReader.TargetClass,
                            dataObjectReader.AssociationEnd, dataObjectReader.LoadType);

                        queryData.WhereData.SetData(dataObjectCollections.Keys.ToList());
                        queryEx.SetCommandText(queryData.CommandText);

                        Database.CreateVirtualTable(transactionScope.Connection, transactionScope.Transaction,
                            queryData.WhereData.Table);

                        virtualTable = queryData.WhereData.Table;

                        queryData.WhereData.Table.CreateBulkCopyQuery().Execute(transactionScope,
                            queryData.WhereData.Reader, 5);
                    }

                    using (var reader = queryEx.ExecuteReader(5))
                    {
                        // The reader writes the loaded data objects into dataObjects and,
                        // depending on its type, links them to the owners' collections.
                        dataObjectReader.Read(reader, dataObjects);
                    }

                    if (virtualTable != null)
                    {
                        Database.DropTable(transactionScope.Connection, transactionScope.Transaction,
                            virtualTable);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        #endregion

        #region GetAssociatedObjectClasses

        /// <summary>
        /// Returns the distinct set of runtime classes that the owners' targetRole actually points
        /// to, so later queries can skip classes that hold nothing.
        /// </summary>
        protected IReadOnlyCollection<IRunTimeClass> GetAssociatedObjectClasses(IReadonlyTransactionScope transactionScope
            , IReadOnlyCollection<ICoreObject> owners, IRunTimeClass ownerClass, IRunTimeRole targetRole)
        {
            var classes = new HashSet<IRunTimeClass>();

            // For a single-valued role the class is read from each owner's in-memory member
            // reference, so no database query is made; empty references are skipped.
            if (!targetRole.IsMultiple)
            {
                foreach (var owner in owners)
                {
                    var reference = owner.GetMemberReference(targetRole);

                    if (!reference.IsEmpty())
                    {
                        ModelManager.TryGetClass(reference.TypeId, out var runTimeClass);

                        // The HashSet keeps each class once even when many owners reference
                        // objects of the same class.
                        classes.Add(runTimeClass);
                    }
                }
                return classes;
            }

            // Multi-valued roles need the database: no owners gives an empty set, one owner uses
            // the single-identifier lookup, and two or more owners use one bulk query.
            switch (owners.Count)
            {
                case 0 :
                    return classes;
                case 1 :
                    return GetAssociatedObjectClasses(transactionScope, owners.Select(t => t.Identifier).First(),
                        ownerClass, targetRole);
                default:
                {
                    var targetEnd = targetRole.AssociationEnd;

                    FetchAssociatedObjectClasses(owners.Select(t => t.Identifier).ToList() , ownerClass,
                        targetEnd, reader =>
                        {
                            // The column holding the associated object's class id is named from
                            // the association end, so the ordinal depends on targetEnd.
                            var toc = reader.GetOrdinal(StorageBuilder.AssociationColumnNameCid(targetEnd));

                            while (reader.Read())
                            {
                                var cid = reader[toc];

                                // Rows whose class id is DBNull are skipped, and class ids that
                                // ModelManager cannot resolve are skipped as well, so only known
                                // classes are returned.
                                if (!ReferenceEquals(cid, DBNull.Value))
                                {
                                    var tid = Convert.ToInt16(cid);
                                    if (ModelManager.TryGetClass(tid, out var runTimeClass))
                                        classes.Add(runTimeClass);
                                }
                            }
                        });

                    return classes;
                }
            }
        }

        /// <summary>
        /// Runs the class-id query for many owners on a connection it opens itself, outside any
        /// caller transaction; the virtual table and the query use that connection with a null
        /// transaction.
        /// </summary>
        private void FetchAssociatedObjectClasses(IReadOnlyList<CoreObjectIdentifier> ownerIds,
            IRunTimeClass ownerClass, IRunTimeAssociationEnd targetEnd, Action<IDataReader> readClasses)
        {
            try
            {
                using (var connection = Driver.CreateConnection())
                {
                    Driver.OpenConnection(connection, 5);

                    var queryData = Builder.BuildSelectAssociatedObjectClassesByIds(ownerClass, targetEnd);

                    queryData.WhereData.SetData(ownerIds.ToList());
                    Database.CreateVirtualTable(connection, null, queryData.WhereData.Table);

                    // Owner ids are bulk-copied into the temporary table before the query that
                    // joins it is created and run on the same connection.
                    queryData.WhereData.Table.CreateBulkCopyQuery().Execute(connection,
                        queryData.WhereData.Reader, 5);

                    using (var queryEx = Database.CreateQuery(connection, queryData.CommandText, 60))
                    {
                        using (var reader = queryEx.ExecuteReader(5))
                        {
                            readClasses(reader);
                        }
                        // The table is dropped after the reader's using block ends, while the
                        // query object is still in scope.
                        Database.DropTable(connection, null, queryData.WhereData.Table);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        #endregion

        #region FetchRoleAssociatedObjects

        /// <summary>
        /// Loads, for each owner, the single object reached through targetRole and stores it in
        /// collection under the owner's identifier; collection must already contain the owner keys
        /// to be filled.
        /// </summary>
        public void FetchRoleAssociatedObjects(IReadonlyTransactionScope transactionScope,
            CoreObjectRepository repository, IReadOnlyList<ICoreObject> owners, IRunTimeClass ownerClass,
            IRunTimeRole targetRole, IDictionary<CoreObjectIdentifier, ICoreObject> collection,
            DataObjectLoadType loadType = DataObjectLoadType.Normal)
        {
            if (owners == null)
                throw new ArgumentNullException("owners");
            if (targetRole == null)
                throw new ArgumentNullException("targetRole");
            if (collection == null)
                throw new ArgumentNullException("collection");

            Action<IRunTimeClass, IRunTimeClass, IDataReader> readObjects = (objectClass, tgtClass, reader) =>
            {
                try
                {
                    // Each row carries the owner's oid under OwnerOidAlias next to the target's
                    // own oid, which lets a row be matched back to its owner.
                    var ownOidOrdinal = reader.GetOrdinal(CoreObjectCommandBuilder.OwnerOidAlias);
                    var oidOrdinal = reader.GetOrdinal(StorageBuilder.Oid);

                    using (var createdObjects = new ManagedDictionary<CoreObjectIdentifier, DataObject>(0))
                    {
                        while (reader.Read())
                        {
                            var ownOid = Driver.ConvertToInt32(reader[ownOidOrdinal]);
                            // The owner identifier is built from objectClass, the first callback
                            // argument, which the query helper passes as ownerClass, so the type
                            // id matches the keys the caller put in collection.
                            var objIdentifier = CoreObjectIdentifier.Create(objectClass.TypeId, ownOid);

                            // Rows for owners the caller did not ask for are ignored.
                            if (!collection.ContainsKey(objIdentifier))
                                continue;

                            var oid = Driver.ConvertToInt32(reader[oidOrdinal]);

                            // The row fills the data object only when the repository creates it
                            // and TryFill allows filling; CompleteFill in finally ends the fill
                            // state even if FillDataObject throws.
                            if (repository.TryCreateDataObject(tgtClass, oid, out var dataObject) && dataObject.TryFill())
                            {
                                try
                                {
                                    FillDataObject(dataObject, reader, loadType);
                                }
                                finally
                                {
                                    dataObject.CompleteFill();
                                }
                            }

                            // Keyed by owner, so if an owner has several rows the last one read is
                            // the one kept.
                            createdObjects[objIdentifier] = dataObject;
                        }
                        // Turning data objects into core objects runs in parallel over a snapshot
                        // list; writes to collection are serialised by locking it, since several
                        // threads assign keys.
                        Parallel.ForEach(createdObjects.ToList(), pair =>
                        {
                            var obj = TryCreateObject(repository, pair.Value);

                            lock (collection)
                                collection[pair.Key] = obj;
                        });
                    }
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            };

            using (var ownerIds = new ManagedBag<CoreObjectIdentifier>(owners.Count))
            {
                ownerIds.AddRange(owners.Select(t => t.Identifier));

                // With one implementing class there is no need to ask the database which classes
                // are used; with more, the set is narrowed to the classes the owners actually
                // reference.
                var classes = targetRole.Classifier.Implementors;

                if (classes.Count > 1)
                    classes = GetAssociatedObjectClasses(transactionScope, owners, ownerClass, targetRole);

                foreach (var runTimeClass in classes)
                {
                    if (ownerIds.Count == 1)
                    {
                        FetchAssociatedObjects(transactionScope, ownerIds[0], ownerClass,
                            runTimeClass, targetRole.AssociationEnd, loadType, readObjects);
                    }
                    else
                    {
                        FetchAssociatedObjects(transactionScope, ownerIds, ownerClass,
                            runTimeClass, targetRole.AssociationEnd, loadType, readObjects);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the many-valued targetRole for several owners: picks the target classes by
        /// multiplicity kind, then loads each class with the reader type that fits ordering and
        /// association class shape. An empty dataCollections returns before any query.
        /// </summary>
        public void FetchRoleAssociatedObjects(IReadonlyTransactionScope transactionScope,
            ExtensionsRepository repository,
            IReadOnlyCollection<ICoreObject> owners,
            IRunTimeClass ownerClass,
            IRunTimeRole targetRole,
            IDictionary<CoreObjectIdentifier, IManyEndMember> collection,
            IDictionary<CoreObjectIdentifier, DataObjectCollection> dataCollections,
            IDictionary<CoreObjectIdentifier, DataObject> dataObjects,
            DataObjectLoadType loadType = DataObjectLoadType.Normal)
        {
            if (owners == null)
                throw new ArgumentNullException("owners");
            if (targetRole == null)
                throw new ArgumentNullException("targetRole");
            if (collection == null)
                throw new ArgumentNullException("collection");

            if (dataCollections.Count == 0)
                return;

            IReadOnlyCollection<IRunTimeClass> classes;

            // Many-to-many through an association end first loads the association-class objects,
            // and the target classes come from what those objects point to.
            if (targetRole.Kind == MultiplicityKind.ManyToManyAssociationEnd)
            {
                classes = PrefetchToAssociationMembers(transactionScope, repository, owners, dataObjects, ownerClass,
                    targetRole, loadType);
            }
            else
            {
                // For an association-class role every implementor is queried; for other kinds the
                // classes are looked up from the owners.
                classes = targetRole.Kind == MultiplicityKind.ManyToManyAssociationClass
                    ? targetRole.Classifier.Implementors
                    : GetAssociatedObjectClasses(transactionScope, owners, ownerClass, targetRole);
            }

            foreach (var runTimeClass in classes)
            {
                // Ordered compositions use an ordered reader, which takes precedence over the
                // association-class branch.
                if (targetRole.IsOrdered && targetRole.Association.Type == RunTimeAssociationType.Composition)
                {
                    FetchOrderedRoleAssociatedObjects(transactionScope, repository, dataCollections, dataObjects,
                        ownerClass, targetRole, runTimeClass, loadType);
                }
                else
                {
                    if (targetRole.Kind == MultiplicityKind.ManyToManyAssociationClass)
                    {
                        FetchManyAssociationClassObjects(transactionScope, repository, dataCollections, dataObjects,
                            ownerClass, targetRole, runTimeClass, targetRole.AssociationClassInfo.TargetEnd, loadType);

                        // In a cyclic hierarchy both ends belong to the same class hierarchy, so
                        // objects are fetched a second time through the source end to catch links
                        // stored the other way round.
                        if (targetRole.AssociationClassInfo.IsCyclicHierarchy)
                        {
                            FetchManyAssociationClassObjects(transactionScope, repository, dataCollections, dataObjects,
                                ownerClass, targetRole, runTimeClass, targetRole.AssociationClassInfo.SourceEnd, loadType);
                        }
                    }
                    else
                    {
                        FetchManyAssociatedObjects(transactionScope, repository, dataCollections, dataObjects, ownerClass,
                            targetRole, runTimeClass, loadType);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the association-class objects linking owners to targetRole's targets, stores any
        /// newly created collections in the repository when the lock can be taken, and returns the
        /// target classes those objects reference.
        /// </summary>
        private IReadOnlyCollection<IRunTimeClass> PrefetchToAssociationMembers(IReadonlyTransactionScope transactionScope
            , ExtensionsRepository repository, IReadOnlyCollection<ICoreObject> owners
            , IDictionary<CoreObjectIdentifier, DataObject> dataObjects
            , IRunTimeClass ownerClass, IRunTimeRole targetRole, DataObjectLoadType loadType)
        {
            var associationClass = targetRole.Association.AssociationClass;
            // The association-class role is found on the owner class by the association class's
            // name and cast to IRunTimeRole.
            var associationClassRole = (IRunTimeRole)ownerClass[targetRole.AssociationClassInfo.AssociationClass.Name];

            using (var tgtIds = new ManagedBag<ICoreObject>(0))
            using (var collection = new ManagedDictionary<CoreObjectIdentifier, IManyEndMember>(0))
            using (var dataCollections = new ManagedDictionary<CoreObjectIdentifier, DataObjectCollection>(0))
            {
                // The repository fills dataCollections with the owners whose association-class
                // collections need fetching; a null value means the owner has no collection yet.
                repository.CheckNeedFetchManyEndObjectsByClass(tgtIds, ownerClass, owners, associationClassRole,
                    collection, dataCollections);

                using (var rDataCollections = new ManagedDictionary<CoreObjectIdentifier, DataObjectCollection>(0))
                using (var rDataObjects = new ManagedDictionary<CoreObjectIdentifier, DataObject>(0))
                using (var newDataCollections = new ManagedDictionary<CoreObjectIdentifier, DataObjectCollection>(0))
                {
                    foreach (var pair in dataCollections)
                    {
                        var dataCollection = pair.Value;

                        // Owners with no collection, or whose collection is not complete for
                        // loadType, are queued in rDataCollections; new collections are also kept
                        // in newDataCollections so they can be registered afterwards.
                        if (dataCollection == null ||
                            !repository.ObjectRepository.DataCollectionComplete(dataCollection, rDataObjects, loadType))
                        {
                            if (dataCollection == null)
                            {
                                dataCollection =
                                    repository.ObjectRepository.CreateDataObjectCollectionByRole(associationClassRole);
                                newDataCollections.Add(pair.Key, dataCollection);
                            }

                            rDataCollections.Add(pair.Key, dataCollection);
                        }
                    }

                    if (rDataCollections.Count > 0)
                    {
                        FetchManyAssociationClassObjects(transactionScope, repository, rDataCollections, rDataObjects,
                            ownerClass, associationClassRole, associationClass,
                            associationClassRole.AssociationClassInfo.TargetEnd, loadType);

                        if (associationClassRole.AssociationClassInfo.IsCyclicHierarchy)
                        {
                            FetchManyAssociationClassObjects(transactionScope, repository, rDataCollections, rDataObjects,
                                ownerClass, associationClassRole, associationClass,
                                associationClassRole.AssociationClassInfo.SourceEnd, loadType);
                        }

                        // The write lock is tried for only 2 ms. If it is taken, new collections
                        // are stored in the repository at the role's index; if not, they are only
                        // placed in the local dictionary and the fetched data is still returned.
                        if (repository.ObjectRepository.DataCollectionTryEnterWriteLock(TimeSpan.FromMilliseconds(2)))
                        {
                            try
                            {
                                foreach (var pair in newDataCollections)
                                {
                                    repository.ObjectRepository.UpdateDataObjectCollection(pair.Key,
                                        associationClassRole.Index,
                                        pair.Value);

                                    dataCollections[pair.Key] = pair.Value;
                                }
                            }
                            finally
                            {
                                repository.ObjectRepository.DataCollectionExitWriteLock();
                            }
                        }
                        else
                        {
                            foreach (var pair in newDataCollections)
                                dataCollections[pair.Key] = pair.Value;
                        }
                    }

                    // Fetched association-class data objects overwrite any entries with the same
                    // key in the caller's dataObjects.
                    foreach (var pair in rDataObjects)
                        dataObjects[pair.Key] = pair.Value;

                    var targetAssociationEnd = associationClass[targetRole.AssociationEnd.Name];
                    var validClasses = new HashSet<IRunTimeClass>((IEnumerable<IRunTimeClass>)targetRole.Classifier.Implementors);

                    // Each association-class object's value at the target end is read as an
                    // ObjectIdentifier and mapped to its runtime class; after Distinct, only
                    // classes among the role's implementors are returned.
                    return rDataObjects.Values.Select(t => (ObjectIdentifier)t.GetValue(targetAssociationEnd))
                        .Select(t => repository.ModelManager.TryGetClass(t.TypeId, out var cls) ? cls : null)
                        .Distinct()
                        .Where(t => validClasses.Contains(t))
                        .ToList();
                }
            }
        }

        /// <summary>
        /// Picks the reader by how many owner collections are being filled: one uses the
        /// single-collection reader, more use the multi-owner reader with the shared query, and
        /// zero does nothing.
        /// </summary>
        public void FetchManyAssociatedObjects(IReadonlyTransactionScope transactionScope,
            ExtensionsRepository repository,
            IDictionary<CoreObjectIdentifier, DataObjectCollection> dataCollections,
            IDictionary<CoreObjectIdentifier, DataObject> dataObjects,
            IRunTimeClass ownerClass, IRunTimeRole targetRole, IRunTimeClass targetClass,
            DataObjectLoadType loadType = DataObjectLoadType.Normal)
        {
            var targetEnd = targetRole.AssociationEnd;
            switch (dataCollections.Count)
            {
                case 1:
                    {
                        var reader = new AssociatedDataObjectReader(repository.ObjectRepository,
                            dataCollections.Values.First(), targetClass, targetRole, targetEnd, loadType);

                        FetchDataObjectCollection(transactionScope, dataCollections.Keys.First(), ownerClass, reader, dataObjects);
                    }
                    break;
                case 0:
                    break;
                default:
                    {
                        var reader = new ManyAssociatedDataObjectReader(repository.ObjectRepository, dataCollections, ownerClass,
                            targetClass, targetEnd, loadType);

                        FetchAssociatedDataObjects(transactionScope, dataCollections, ownerClass, reader, dataObjects);
                    }
                    break;
            }
        }

        /// <summary>
        /// Same dispatch as FetchManyAssociatedObjects but with association-class readers, and with
        /// the end to follow passed in by the caller so either end of a cyclic association can be
        /// used.
        /// </summary>
        public void FetchManyAssociationClassObjects(IReadonlyTransactionScope transactionScope,
            ExtensionsRepository repository, IDictionary<CoreObjectIdentifier, DataObjectCollection> dataCollections,
            IDictionary<CoreObjectIdentifier, DataObject> dataObjects,
            IRunTimeClass ownerClass, IRunTimeRole targetRole, IRunTimeClass targetClass, IRunTimeAssociationEnd targetEnd,
            DataObjectLoadType loadType = DataObjectLoadType.Normal)
        {
            switch (dataCollections.Count)
            {
                case 0:
                    break;
                case 1:
                    {
                        var reader = new AssociationClassDataObjectReader(repository.ObjectRepository, dataCollections.Values.First(),
                            targetClass, targetRole, targetEnd, loadType);

                        FetchDataObjectCollection(transactionScope, dataCollections.Keys.First(), ownerClass, reader, dataObjects);
                    }
                    break;
                default:
                    {
                        var reader = new ManyAssociationClassDataObjectReader(repository.ObjectRepository,
                            dataCollections, targetClass, targetEnd, loadType);

                        FetchAssociatedDataObjects(transactionScope, dataCollections, ownerClass, reader, dataObjects);
                    }
                    break;
            }
        }

        /// <summary>
        /// Always uses the multi-owner ordered reader, even for one collection; an empty dictionary
        /// returns inside FetchAssociatedDataObjects before any query.
        /// </summary>
        private void FetchOrderedRoleAssociatedObjects(IReadonlyTransactionScope transactionScope,
            ExtensionsRepository repository, IDictionary<CoreObjectIdentifier, DataObjectCollection> dataObjectCollections,
            IDictionary<CoreObjectIdentifier, DataObject> dataObjects,
            IRunTimeClass ownerClass, IRunTimeRole targetRole, IRunTimeClass targetClass,
            DataObjectLoadType loadType = DataObjectLoadType.Normal)
        {
            var reader = new ManyOrderedAssociatedDataObjectReader(repository.ObjectRepository, dataObjectCollections,
                targetClass, targetRole, targetRole.AssociationEnd, loadType);

            FetchAssociatedDataObjects(transactionScope, dataObjectCollections, ownerClass, reader, dataObjects);
        }

        #endregion

        #region GetAssociatedObjectsCount
        /// <summary>
        /// Counts, in one query, the targetClass objects associated with the given owners through
        /// targetRole; a null scalar result is returned as 0.
        /// </summary>
        public int GetAssociatedObjectsCount(IEnumerable<ICoreObject> owners, IRunTimeRole targetRole, IRunTimeClass targetClass)
        {
            if (targetClass == null)
                throw new ArgumentNullException("targetClass");
            
            var queryData = Builder.BuildCountAssociatedObjects(targetClass, targetRole.AssociationEnd);

            // All owner identifiers are loaded into the where-data reader before a connection is
            // opened, so owners is enumerated once.
            queryData.WhereData.Reader.SetData(owners.Select(o => o.Identifier).ToList());

            // Uses its own connection with no transaction; the virtual table is created, filled,
            // queried and dropped on that one connection.
            using (var connection = Driver.CreateConnection())
            {
                Driver.OpenConnection(connection, 5);

                Database.CreateVirtualTable(connection, null, queryData.WhereData.Table);
                queryData.WhereData.Table.CreateBulkCopyQuery().Execute(connection, queryData.WhereData.Reader, 5);

                using (var queryEx = Database.CreateQuery(connection, queryData.CommandText, 60))
                {
                    var count = queryEx.ExecuteScalarAsInteger(5);

                    Database.DropTable(connection, null, queryData.WhereData.Table);

                    return count ?? 0;
                }
            }
        }
        #endregion

        #region FetchAttribute

        /// <summary>
        /// Loads only the given primitive attributes for objects of cls found in fetchOwners,
        /// writing them into fresh data objects and pushing them to the repository and the global
        /// data object.
        /// </summary>
        public void FetchAttributes(CoreObjectRepository repository, IRunTimeClass cls,
            IDictionary<CoreObjectIdentifier, CoreObject> fetchOwners, ISet<IRunTimeAttribute> attributes)
        {
            try
            {
                var data = Builder.BuildSelectObjectAttributesByIds(cls, attributes);

                data.WhereData.Reader.SetData(fetchOwners.Keys.ToList());

                // The whole transaction, including table creation, bulk copy and read, sits inside
                // the retry, so each attempt rebuilds the virtual table in a new scope.
                RetryHelper.Retry(() =>
                {
                    using (var transactionScope = Driver.EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted))
                    {
                        transactionScope.Open();

                        Database.CreateVirtualTable(transactionScope, data.WhereData.Table);
                        data.WhereData.Table.CreateBulkCopyQuery().Execute(transactionScope,
                            data.WhereData.Reader, 5);

                        using (var queryEx =
                            Database.CreateQuery(transactionScope, data.CommandText, 60))
                        {
                            using (var reader = queryEx.ExecuteReader(5))
                            {
                                var ordinal = reader.GetOrdinal(StorageBuilder.Oid);

                                while (reader.Read())
                                {
                                    var oid = Driver.ConvertToInt32(reader[ordinal]);


                                    // Keys are built with cls.TypeId, so only owners of exactly
                                    // that class match; rows for ids not in fetchOwners are
                                    // skipped.
                                    if (!fetchOwners.TryGetValue(CoreObjectIdentifier.Create(cls.TypeId, oid),
                                        out var coreObject))
                                        continue;

                                    // A new DataObject is built from the owner's current data
                                    // object and only the requested attributes are assigned onto
                                    // it; CompleteFill in finally closes the fill even if an
                                    // assignment throws.
                                    var dataObject = new DataObject(coreObject.AsDataObject());

                                    try
                                    {
                                        foreach (var attribute in attributes)
                                        {
                                            AssignDataObjectPrimitiveAttribute(dataObject, attribute, reader);
                                        }
                                    }
                                    finally
                                    {
                                        dataObject.CompleteFill();
                                    }

                                    // The repository is updated with the new data object before
                                    // the core object is moved to the global data object.
                                    repository.UpdateDataObject(dataObject);

                                    coreObject.UpdateToGlobalDataObject();
                                }
                            }
                            // The temporary table is dropped on the scope's connection and
                            // transaction after the reader has been disposed.
                            Database.DropTable(transactionScope.Connection, transactionScope.Transaction, data.WhereData.Table);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        #endregion

        #endregion
    }
}
