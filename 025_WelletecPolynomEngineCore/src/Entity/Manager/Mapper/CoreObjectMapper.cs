/*
 * Reads, refreshes, inserts, updates, reorders and deletes persistent core objects against the
 * data store. Reads go through the repository's Vault, and repository.TryCreateObject(s) turns the
 * returned data objects into core objects; RefreshObjects then copies fresh data onto those
 * instances through RefreshObjectData. Writes use SQL built by the CoreObjectCommandBuilder
 * created in the constructor, grouped by class and run inside the caller's transaction scope. Most
 * public instance methods catch every exception and rethrow whatever ExceptionHandler returns,
 * while the static fetch helpers let exceptions pass through unchanged.
 */
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Exceptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Data;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper;

internal class CoreObjectMapper : CoreObjectMapperAbstract
{
    public const int MaxDirectFetchIdentifierCount = 2000;

    public CoreObjectMapper(CoreObjectStorageBuilder storageBuilder) : base(storageBuilder)
    {
        // The command builder is created from the same storage builder as the base mapper, so both
        // work against the same storage description.
        Builder = new CoreObjectCommandBuilder(storageBuilder);
    }

    private CoreObjectCommandBuilder Builder { get; }

    public override void Close()
    {

    }

    /// <summary>
    /// Uses the NonPersisted load type. The result is false for abstract or non-persistent classes,
    /// because FetchObject returns null for them, and also when the vault has no data for the
    /// identifier.
    /// </summary>
    public bool ExistsObject(CoreObjectRepository repository, IRunTimeClass cls, int objectId)
    {
        try
        {
            return FetchObject(repository, cls, objectId, DataObjectLoadType.NonPersisted) != null;
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    private static DataObject? FetchDataObject(CoreObjectRepository repository, IRunTimeClass cls, int objectId, DataObjectLoadType loadType = DataObjectLoadType.Default)
    {
        if (cls.IsAbstract || !cls.IsPersistent)
        {
            return null;
        }

        // A one-element identifier list is sent, so the dictionary holds at most that object;
        // FirstOrDefault gives null when the vault returned nothing for it.
        return repository.Vault.FetchObjectsByIdentifiers([CoreObjectIdentifier.Create(cls.ShortClassId, objectId)], loadType).Values.FirstOrDefault();
    }

    public static ICoreObject? FetchObject(CoreObjectRepository repository, IRunTimeClass cls, int objectId, DataObjectLoadType loadType = DataObjectLoadType.Default)
    {
        // Repeats the check in FetchDataObject so that TryCreateObject is never reached for these
        // classes and the result is plainly null.
        if (cls.IsAbstract || !cls.IsPersistent)
        {
            return null;
        }

        var dataObject = FetchDataObject(repository, cls, objectId, loadType);

        return CoreObjectRepository.TryCreateObject(repository, dataObject);
    }

    /// <summary>
    /// Appends the created objects to the caller's list without clearing it, and returns the raw
    /// data keyed by identifier. RefreshObjects needs that dictionary to pair each created object
    /// with its fetched data.
    /// </summary>
    private static IReadOnlyDictionary<CoreObjectIdentifier, DataObject> FetchObjectByIdentifiers(CoreObjectRepository repository, IReadOnlyList<CoreObjectIdentifier> identityCollection, DataObjectLoadType loadType, List<ICoreObject> collection)
    {
        var dataCollection = repository.Vault.FetchObjectsByIdentifiers(identityCollection, loadType);
        var objectCollection = repository.TryCreateObjects(dataCollection.Values);

        collection.AddRange(objectCollection);

        return dataCollection;
    }

    /// <summary>
    /// Results are appended to the caller's collection, which keeps what it already held. The
    /// identifier-to-data dictionary from the private overload is discarded here.
    /// </summary>
    public void FetchObjectByIdentifiers(CoreObjectRepository repository, IRunTimeClass cls, IReadOnlyList<CoreObjectIdentifier> identityCollection, List<ICoreObject> collection, DataObjectLoadType loadType = DataObjectLoadType.Default)
    {
        try
        {
            FetchObjectByIdentifiers(repository, identityCollection, loadType, collection);
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    public static void FetchAssociatedObjects(CoreObjectRepository repository, ICoreObject owner, IRunTimeRole targetRole, IManyEndMember manyEndMember, DataObjectLoadType loadType = DataObjectLoadType.Default)
    {
        ArgumentNullException.ThrowIfNull(owner);
        ArgumentNullException.ThrowIfNull(targetRole);
        ArgumentNullException.ThrowIfNull(manyEndMember);

        // Many-to-many ends and other many ends use different vault queries. Only one owner
        // identifier is passed, so First takes that owner's result; it throws if the vault returns
        // an empty dictionary.
        var collection = manyEndMember is ManyToManyEndMember
            ? repository.Vault.FetchManyToManyObjects(targetRole, [owner.Identifier], loadType).Values.First()
            : repository.Vault.FetchOneToManyObjects(targetRole, [owner.Identifier], loadType).Values.First();

        // The member's internal item list is loaded from the fetched data collection.
        manyEndMember.InternalItems.FromDataCollection(collection);
    }

    public static void FetchAssociationClassObjects(CoreObjectRepository repository, ICoreObject owner, IRunTimeRole ownerRole, IRunTimeClass associationClass, IManyEndMember manyEndMember, DataObjectLoadType loadType = DataObjectLoadType.Default)
    {
        ArgumentNullException.ThrowIfNull(associationClass);

        // Association-class members are always loaded through the many-to-many query keyed by
        // ownerRole, whatever the member type. associationClass is only checked for null.
        var collection = repository.Vault.FetchManyToManyObjects(ownerRole, [owner.Identifier], loadType).Values.First();
        manyEndMember.InternalItems.FromDataCollection(collection);
    }

    public static object? FetchPrimitiveAttributeData(CoreObjectRepository repository, IRunTimeClass runTimeClass, int objectId, IRunTimeAttribute attribute)
    {
        // Non-persistent classes or attributes and derived attributes have no stored value to
        // read, so null is returned without querying.
        if (!runTimeClass.IsPersistent || !attribute.IsPersistent || attribute.IsDerived)
        {
            return null;
        }

        var identityCollection = new List<CoreObjectIdentifier>
        {
            CoreObjectIdentifier.Create(runTimeClass.ShortClassId, objectId)
        };

        // Only this attribute is passed as the member list for the load.
        var data = repository.Vault.FetchObjectsByIdentifiers(identityCollection, DataObjectLoadType.Default, [attribute]);
        // Null is returned when the object is missing or the value is absent, and also when the
        // stored value is null, so callers cannot tell these cases apart.
        return data.Values.FirstOrDefault()?.TryGetValue(attribute, out var value) == true ? value : null;
    }

    public void RefreshDataObject(CoreObjectRepository repository, ICoreObject obj, bool raiseException, bool force)
    {
        // Wraps the single object in the class → identifier → object shape that RefreshObjects
        // expects.
        var collection = new Dictionary<IRunTimeClass, Dictionary<CoreObjectIdentifier, ICoreObject>>
        {
            [obj.TypeInfo] = new() { [obj.Identifier] = obj }
        };

        RefreshObjects(repository, collection, raiseException, force);
    }

    /// <summary>
    /// For each class group, the identifiers are fetched fresh and RefreshObjectData is applied to
    /// the instances the repository returns for that data, not to the dictionary values passed in.
    /// With raiseException set, any identifier without data throws InvalidObjectStateException.
    /// </summary>
    public void RefreshObjects(CoreObjectRepository repository, Dictionary<IRunTimeClass, Dictionary<CoreObjectIdentifier, ICoreObject>> collection, bool raiseException, bool force)
    {
        try
        {
            foreach (var (_, itemCollection) in collection)
            {
                if (itemCollection.Count == 0)
                {
                    continue;
                }

                // The bag is disposed at the end of each class iteration by the using declaration.
                using var itemKeys = new ManagedBag<CoreObjectIdentifier>(itemCollection.Count, true);
                itemKeys.AddRange(itemCollection.Select(t => t.Key));

                var dataObjects = new List<ICoreObject>(itemKeys.Count);
                var dataCollection = FetchObjectByIdentifiers(repository, itemKeys, DataObjectLoadType.Default, dataObjects);

                // This check runs before any refresh in the group, so one missing identifier
                // aborts the whole group with none of its objects refreshed. Groups handled in
                // earlier iterations stay refreshed.
                if (raiseException)
                {
                    foreach (var identifier in itemKeys)
                    {
                        if (!dataCollection.ContainsKey(identifier))
                        {
                            throw new InvalidObjectStateException(identifier);
                        }
                    }
                }

                // The cast throws if the repository returns an ICoreObject that is not a
                // CoreObject.
                foreach (CoreObject item in dataObjects)
                {
                    if (dataCollection.TryGetValue(item.Identifier, out var dataObject))
                    {
                        // Passes force through unchanged.
                        RefreshObjectData(item, dataObject, force);
                    }
                    else if (raiseException)
                    {
                        throw new InvalidObjectStateException(item.Identifier);
                    }
                }
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    /// <summary>
    /// createObjectOrderIndex maps each object to per-role index values and is handed to the
    /// builder with each class group. An empty list returns before any query is built.
    /// </summary>
    public void InsertObjects(ITransactionScope scope, IReadOnlyList<ICoreObject> collection, ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>> createObjectOrderIndex)
    {
        try
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            if (collection.Count == 0)
            {
                return;
            }

            // Objects are grouped by runtime class so that each class gets one bulk copy into its
            // own table.
            foreach (var (cls, items) in collection.GroupBy(obj => obj.TypeInfo))
            {
                var queryData = Builder.BuildInsertObjectsQuery(cls, items.ToList(), createObjectOrderIndex);
                // The builder returns both the target table and a reader over the rows; the bulk
                // copy streams that reader within the scope's transaction.
                var query = queryData.Table.CreateBulkCopyQuery();
                query.Execute(scope, queryData.Reader);
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    public void InsertAssociationClassObjects(ITransactionScope scope, IReadOnlyList<ICoreObject> collection, ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>> orderIndex)
    {
        try
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            if (collection.Count == 0)
            {
                return;
            }

            foreach (var (cls, items) in collection.GroupBy(obj => obj.TypeInfo))
            {
                // Same flow as InsertObjects, with rows built by the association-class variant of
                // the builder.
                var queryData = Builder.BuildInsertAssociationClassObjectsQuery(cls, items.ToList(), orderIndex);
                var query = queryData.Table.CreateBulkCopyQuery();
                query.Execute(scope, queryData.Reader);
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    public void UpdateObjects(ITransactionScope scope, ModifiedMemberCollection modifiedMembers)
    {
        try
        {
            if (modifiedMembers == null)
            {
                throw new ArgumentNullException(nameof(modifiedMembers));
            }

            if (modifiedMembers.Count == 0)
            {
                return;
            }

            // One command is created for the whole call and reused for every instance, which is
            // why its parameters are cleared before each row.
            using var cmd = Driver.CreateCommand(scope.Connection, scope.Transaction);
            using var collection = modifiedMembers.GetInfosByClass();
            foreach (var (classId, bag) in collection)
            {
                // Class ids the model does not know, and classes without a mapped table, are
                // skipped silently, so their changes are not written.
                if (ModelManager.TryGetClass(classId, out var cls) && TryGetTable(cls.PersistentName, out var table))
                {
                    try
                    {
                        foreach (var instance in bag)
                        {
                            var identifier = instance.Identifier;

                            // Clearing stops parameters bound for the previous instance from
                            // leaking into this row's update.
                            cmd.Parameters.Clear();
                            Builder.BuildUpdateObjectQuery(cmd, table, instance);
                            // Binds the instance's object id under the OID name after the builder
                            // has prepared the command.
                            Driver.CreateParameter(cmd, "OID", DbType.Int32, identifier.ObjectId);

                            foreach (var (member, memberValue) in instance)
                            {
                                if (!member.IsDerived)
                                {
                                    if (member is IRunTimeAttribute attribute)
                                    {
                                        var columnName = attribute.PersistentName;
                                        // Each attribute's parameter takes the name and type of
                                        // its mapped column.
                                        var column = table.Columns[columnName];
                                        Driver.CreateParameter(cmd, column.Name, column.Type, memberValue);

                                    }
                                    else if (member is IRunTimeRole role)
                                    {
                                        // Only single-valued roles of non-transient associations
                                        // without an association class are written by this loop.
                                        // Multi-valued and association-class roles are not written
                                        // here.
                                        if (!role.IsMultiple && role.Association.AssociationClass == null && !role.Association.IsTransient)
                                        {
                                            // The value may be a loaded object or a bare
                                            // identifier. An empty one of either, or any other
                                            // value, binds null id and type parameters, which
                                            // clears the link.
                                            if (memberValue is IIdentificable identificable && !identificable.IsEmpty())
                                            {
                                                CreateAssociationParameter(cmd, role, identificable.ObjectId, identificable.TypeId);
                                            }
                                            else if (memberValue is CoreObjectIdentifier valueIdentifier && !valueIdentifier.IsEmpty)
                                            {
                                                CreateAssociationParameter(cmd, role, valueIdentifier.ObjectId, valueIdentifier.TypeId);
                                            }
                                            else
                                            {
                                                CreateAssociationParameter(cmd, role, null, null);
                                            }
                                        }
                                    }
                                }
                            }

                            Driver.ExecuteNonQuery(cmd);
                        }
                    }
                    finally
                    {
                        // Runs even when an update throws, so the shared command is left without
                        // stale parameters.
                        cmd.Parameters.Clear();
                    }
                }
            }

            // The per-class bags are disposed only after all updates succeed; the outer collection
            // is disposed by its using declaration.
            foreach (var value in collection.Values)
            {
                value.Dispose();
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    public void UpdateOrdered(ITransactionScope scope, ManyEndChangeOrderedCollection collection)
    {
        try
        {
            // Each owner's moved items are handled in turn, in the collection's enumeration order.
            foreach (var (identifier, item) in collection)
            {
                UpdateOrdered(scope, identifier, item);
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    private void UpdateOrdered(ITransactionScope scope, CoreObjectIdentifier owner, ManyEndMoveItemDataCollection collection)
    {
        try
        {
            foreach (var (member, value) in collection)
            {
                var role = (IRunTimeRole)member;
                // An association-class role is swapped for its to-many end role, so the ordering
                // of that end is the one that gets updated.
                if (role.Kind == MultiplicityKind.ToAssociationClass)
                {
                    role = role.GetToManyEndRole();
                }
                var associationEnd = role.AssociationEnd;
                // Ends that are not ordered are skipped. One query is reused for every moved item,
                // rebuilt each time with the item, the owner and its new index.
                if (associationEnd.IsOrdered)
                {
                    using var query = Database.CreateQuery(scope, 60);
                    foreach (var item in value)
                    {
                        Builder.BuildUpdateOrderedQuery(query, associationEnd, item.Identifier, owner, item.NewIndex);
                        query.ExecuteNonQuery();
                    }
                }
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    private void DeleteObjectsOverVirtualTable(ITransactionScope scope, IRunTimeClass cls,
        IReadOnlyList<CoreObjectIdentifier> identifiers)
    {
        // The builder receives the full identifier list, so the delete runs as a single statement
        // driven by the identifier set.
        var queryData = Builder.BuildDeleteObjectQuery(cls, identifiers);
        try
        {
            ExecuteDelete(scope, queryData);
        }
        finally
        {
            // The identifier data attached to the where clause is cleared even when the delete
            // throws.
            queryData.WhereData.ClearData();
        }
    }

    private void DeleteObjects(ITransactionScope scope, IRunTimeClass cls, IReadOnlyList<CoreObjectIdentifier> identifiers)
    {
        // Builds one parameterised statement and executes it once per identifier.
        var queryData = Builder.BuildDeleteObjectQuery(cls);
        using var query = Builder.Database.CreateQuery(scope.Connection, scope.Transaction, queryData.CommandText, 60);
        // The initial parameter value is replaced by each object id before execution.
        var param = queryData.CreateParameter(query, "OID", Guid.Empty);
        var type = queryData.GetType("OID");

        foreach (var identifier in identifiers)
        {
            Driver.SetValue(param, type, identifier.ObjectId);
            query.ExecuteNonQuery();
        }
    }

    public void DeleteObjects(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
    {
        try
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            if (collection.Count == 0)
            {
                return;
            }

            // Identifiers are grouped by type id so that each class's table is handled separately.
            using var dictionary = collection.GroupToManagedDictionary(obj => obj.TypeId, t => t);
            foreach (var (classId, instancts) in dictionary)
            {
                // Identifiers whose class id the model does not know are not deleted.
                if (ModelManager.TryGetClass(classId, out var cls))
                {
                    // The strategy depends on the count: 11 identifiers go through one
                    // virtual-table delete, while 10 identifiers run ten single-row deletes.
                    if (instancts.Count > 10)
                    {
                        DeleteObjectsOverVirtualTable(scope, cls, instancts);
                    }
                    else
                    {
                        DeleteObjects(scope, cls, instancts);
                    }
                }
            }

            // The grouped lists are disposed after all deletes succeed; the dictionary itself is
            // disposed by its using declaration.
            foreach (var instancts in dictionary.Values)
            {
                instancts.Dispose();
            }
        }
        catch (Exception e)
        {
            throw ExceptionHandler(e);
        }
    }

    public bool TryFetchIdentifierByRole(CoreObjectRepository repository, ICoreObject coreObject, IRunTimeRole targetRole, bool raise, out CoreObjectIdentifier identifier)
    {
        ArgumentNullException.ThrowIfNull(targetRole);

        // Refreshes the object first, without force, raising only if raise is set, so the one-end
        // member reflects stored data before it is read.
        RefreshDataObject(repository, coreObject, raise, false);
        // The casts throw if the object is not a CoreObject or if the role's member is not a
        // one-end member.
        var member = (IOneEndMember)((CoreObject)coreObject).GetMember(targetRole);
        identifier = CoreObjectIdentifier.Empty;
        // If the member still needs a fetch after the refresh, the method returns false and
        // identifier stays Empty.
        if (member.NeedFetch)
        {
            return false;
        }

        identifier = member.Identifier;

        return true;
    }
}
