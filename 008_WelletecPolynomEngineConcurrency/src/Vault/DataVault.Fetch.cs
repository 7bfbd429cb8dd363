using System.Data;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.DataLayer.Collections;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.DataLayer
{
    /// <summary>
    /// Object loading: reads the rows of the class tables (one table per persistent class, keyed by
    /// OID, a column per persistent attribute and an OID/CID pair per single-valued role, named
    /// after the end as 025's DerivedColumnNames does) into the vault's data objects and collections.
    /// </summary>
    public partial class DataVault
    {
        private const string OidColumn = "OID";
        private const string IsPermanentColumn = "ISPERMANENT";

        /// <summary> Rows read per IN list. </summary>
        private const int BatchSize = 500;

        private static string OidColumnName(IRunTimeAssociationEnd end) => end.PersistentName.ToUpper() + "_OID";

        private static string CidColumnName(IRunTimeAssociationEnd end) => end.PersistentName.ToUpper() + "_CID";

        private static string IndexColumnName(IRunTimeAssociationEnd end) => end.PersistentName.ToUpper() + "_INDEX";

        /// <summary>
        /// For a role that runs through an association class, the owner's role toward the association
        /// class objects; any other role is returned as it is.
        /// </summary>
        public static IRunTimeRole GetToAssociationClassRole(IRunTimeRole role)
        {
            var end = role.AssociationClassInfo?.AssociationClassEnd;
            return end != null && role.Owner.TryGetRole(end, out var toAssociationClass) ? toAssociationClass : role;
        }

        /// <summary>
        /// A row fills these members: stored attributes and roles with their own OID/CID columns (an association
        /// class's own end roles have them; a role toward the association class has not).
        /// </summary>
        private static bool HasColumn(IRunTimeClassifierMember member) =>
            member.IsPersistent && !member.IsDerived &&
            (member is not IRunTimeRole role || (!role.IsMultiple && (role.AssociationClassInfo == null || role.Kind != MultiplicityKind.ToAssociationClass)));

        /// <summary> The members a load of the class reads, with the extra members the caller asks for. </summary>
        public IEnumerable<IRunTimeClassifierMember> GetMembersForFullLoad(DataObjectLoadType loadType, IRunTimeClass cls,
            IEnumerable<IRunTimeClassifierMember> members = null)
        {
            var result = cls.AllMembers.Where(HasColumn);
            return members == null ? result : result.Union(members.Where(cls.ContainsMember));
        }

        /// <summary>
        /// The classifiers whose all-instances lists hold objects of the class: the class, its superclasses, their
        /// main interfaces (IXxxData, which the model lists in no AllSuperInterfaces) and the super interfaces.
        /// </summary>
        public bool TryGetAllInstanceClassifiers(IRunTimeClass cls, out IReadOnlyList<IRunTimeClassifier> classifiers)
        {
            var list = new List<IRunTimeClassifier> { cls };
            list.AddRange(cls.AllSuperClasses);
            list.AddRange(list.OfType<IRunTimeClass>().Select(c => c.MainInterface).Where(i => i != null).ToList());
            list.AddRange(cls.AllSuperInterfaces);
            classifiers = list;
            return cls.IsPersistent;
        }

        /// <summary> The concrete persistent classes whose objects are instances of the classifier. </summary>
        private static IEnumerable<IRunTimeClass> GetStoredClasses(IRunTimeClassifier classifier)
        {
            var classes = classifier is IRunTimeClass cls
                ? new[] { cls }.Concat(cls.AllSubClasses)
                : classifier.Implementors.SelectMany(c => new[] { c }.Concat(c.AllSubClasses));
            return classes.Distinct().Where(c => c.IsPersistent && !c.IsAbstract && !string.IsNullOrEmpty(c.PersistentName));
        }

        public IReadOnlyList<DataObject> FetchAllInstances(IRunTimeClassifier classifier, DataObjectLoadType loadType)
        {
            var result = new List<DataObject>();
            foreach (var cls in GetStoredClasses(classifier))
                ReadRows(cls, null, null, reader => result.Add(CreateOrUpdateDataObject(cls, ReadOid(reader), reader, loadType, null)));
            return result;
        }

        /// <summary>
        /// The data of the objects; cached objects that hold the requested members are not read
        /// again. Identifiers with no row are left out.
        /// </summary>
        public IReadOnlyDictionary<CoreObjectIdentifier, DataObject> FetchObjectsByIdentifiers(IEnumerable<CoreObjectIdentifier> identifiers,
            DataObjectLoadType loadType, IEnumerable<IRunTimeClassifierMember> members = null)
        {
            var result = new Dictionary<CoreObjectIdentifier, DataObject>();
            var requested = members?.ToList();
            foreach (var group in identifiers.Distinct().GroupBy(identifier => identifier.TypeId))
            {
                if (!ModelManager.TryGetClass(group.Key, out var cls) || cls.IsAbstract || !cls.IsPersistent)
                    continue;

                var needed = requested?.Where(cls.ContainsMember).ToList() ?? GetMembersForFullLoad(loadType, cls).ToList();
                var toRead = new List<int>();
                foreach (var identifier in group)
                {
                    if (TryGetDataObject(identifier, out var cached) && cached.IsLoaded(needed))
                        result[identifier] = cached;
                    else
                        toRead.Add(identifier.ObjectId);
                }

                if (toRead.Count > 0)
                    ReadRows(cls, OidColumn, toRead, reader =>
                    {
                        var dataObject = CreateOrUpdateDataObject(cls, ReadOid(reader), reader, loadType, requested);
                        result[dataObject.Identifier] = dataObject;
                    });
            }

            return result;
        }

        /// <summary>
        /// The objects on the far end of each owner's single-valued role, keyed by owner; owners whose
        /// role is empty are left out.
        /// </summary>
        public IReadOnlyDictionary<CoreObjectIdentifier, DataObject> FetchOneToOneObjects(IRunTimeRole role,
            IEnumerable<CoreObjectIdentifier> ownerIds, DataObjectLoadType loadType)
        {
            var owners = FetchObjectsByIdentifiers(ownerIds, loadType, [role]);
            var targets = owners.Values
                .Select(owner => owner.GetValue(role) is CoreObjectIdentifier id ? (owner.Identifier, id) : (owner.Identifier, CoreObjectIdentifier.Empty))
                .Where(pair => !pair.Item2.Equals(CoreObjectIdentifier.Empty))
                .ToList();
            var objects = FetchObjectsByIdentifiers(targets.Select(pair => pair.Item2), loadType);
            var result = new Dictionary<CoreObjectIdentifier, DataObject>();
            foreach (var (owner, target) in targets)
                if (objects.TryGetValue(target, out var dataObject))
                    result[owner] = dataObject;
            return result;
        }

        /// <summary>
        /// The many-end items of each owner: the objects whose role back to the owner points at it,
        /// in the order of the end's INDEX column when the role is ordered. Every owner gets a
        /// collection, empty when nothing links to it, and the vault keeps it.
        /// </summary>
        public IReadOnlyDictionary<CoreObjectIdentifier, DataObjectCollection> FetchOneToManyObjects(IRunTimeRole role,
            IEnumerable<CoreObjectIdentifier> ownerIds, DataObjectLoadType loadType)
        {
            var result = CreateCollections(role, ownerIds);
            var end = role.AssociationEnd;
            var backEnd = end.OtherEnd;
            foreach (var cls in GetStoredClasses(end.Classifier).Where(c => c.TryGetRole(backEnd, out _)))
            {
                var orderBy = role.IsOrdered ? IndexColumnName(end) : null;
                ReadRows(cls, OidColumnName(backEnd), result.Keys.Select(id => id.ObjectId).Distinct().ToList(), reader =>
                {
                    var owner = ReadIdentifier(reader, backEnd);
                    if (!result.TryGetValue(owner, out var collection))
                        return;
                    var dataObject = CreateOrUpdateDataObject(cls, ReadOid(reader), reader, loadType, null);
                    AddItem(collection, new CoreObjectIdentifierEx(dataObject.Identifier), CoreObjectIdentifierEx.Empty);
                }, orderBy);
            }

            StoreCollections(role, result);
            return result;
        }

        /// <summary>
        /// The many-end items of each owner through the association class: one association object
        /// per link, holding the owner's end and the item's end. Each item is kept with the
        /// association object that links it.
        /// </summary>
        public IReadOnlyDictionary<CoreObjectIdentifier, DataObjectCollection> FetchManyToManyObjects(IRunTimeRole role,
            IEnumerable<CoreObjectIdentifier> ownerIds, DataObjectLoadType loadType)
        {
            var result = CreateCollections(role, ownerIds);
            var associationClass = role.Association?.AssociationClass ?? role.AssociationClassInfo?.AssociationClass;
            if (associationClass == null)
                return result;

            // A role toward the association class reads its items through the far end of the association.
            var end = role.Kind == MultiplicityKind.ToAssociationClass ? role.AssociationClassInfo.TargetEnd : role.AssociationEnd;
            var ownerEnd = end.OtherEnd;
            var orderBy = role.IsOrdered ? IndexColumnName(end) : null;
            var targets = new List<CoreObjectIdentifier>();
            foreach (var cls in GetStoredClasses(associationClass))
            {
                ReadRows(cls, OidColumnName(ownerEnd), result.Keys.Select(id => id.ObjectId).Distinct().ToList(), reader =>
                {
                    var owner = ReadIdentifier(reader, ownerEnd);
                    if (!result.TryGetValue(owner, out var collection))
                        return;
                    var link = CreateOrUpdateDataObject(cls, ReadOid(reader), reader, loadType, null);
                    var target = ReadIdentifier(reader, end);
                    targets.Add(target);
                    AddItem(collection, new CoreObjectIdentifierEx(target), new CoreObjectIdentifierEx(link.Identifier));
                }, orderBy);
            }

            FetchObjectsByIdentifiers(targets, loadType);
            StoreCollections(role, result);
            return result;
        }

        private static Dictionary<CoreObjectIdentifier, DataObjectCollection> CreateCollections(IRunTimeRole role, IEnumerable<CoreObjectIdentifier> ownerIds)
        {
            var result = new Dictionary<CoreObjectIdentifier, DataObjectCollection>();
            foreach (var owner in ownerIds)
                result[owner] = CreateDataObjectCollectionByRole(role, 0);
            return result;
        }

        private void StoreCollections(IRunTimeRole role, Dictionary<CoreObjectIdentifier, DataObjectCollection> collections)
        {
            foreach (var (owner, collection) in collections)
                UpdateDataObjectCollection(owner, role.Index, collection);
        }

        private static void AddItem(DataObjectCollection collection, CoreObjectIdentifierEx item, CoreObjectIdentifierEx link)
        {
            switch (collection)
            {
                case BaseAssociatedDataObjectCollection associated:
                    associated.Add(item, link);
                    break;
                case OrderedDataObjectCollection ordered:
                    ordered.Add(item);
                    break;
                case SimpleDataObjectCollection simple:
                    simple.Add(item);
                    break;
            }
        }

        /// <summary>
        /// Puts the row into the object's cached data (created when the vault lacks it): every member
        /// with a column in the row, and the permanent flag.
        /// </summary>
        public DataObject CreateOrUpdateDataObject(IRunTimeClass cls, int objectId, IDataReader reader, DataObjectLoadType loadType,
            IEnumerable<IRunTimeClassifierMember> members)
        {
            var identifier = CoreObjectIdentifier.Create(cls.ShortClassId, objectId);
            var dataObject = GetExistsDataObject(identifier) ?? new DataObject(cls, objectId);
            var ordinals = GetOrdinals(reader);

            if (ordinals.TryGetValue(IsPermanentColumn, out var permanentOrdinal) && !reader.IsDBNull(permanentOrdinal))
                dataObject.IsPermanent = Convert.ToBoolean(reader.GetValue(permanentOrdinal));

            foreach (var member in GetMembersForFullLoad(loadType, cls, members).Where(HasColumn))
            {
                if (member is IRunTimeRole role)
                {
                    if (ordinals.TryGetValue(OidColumnName(role.AssociationEnd), out _))
                        dataObject.SetValue(member, ReadIdentifier(reader, role.AssociationEnd, ordinals));
                }
                else if (ordinals.TryGetValue(member.PersistentName, out var ordinal))
                {
                    // A Guid is stored as NULL when empty (the driver's ConvertToGuid reads it back).
                    dataObject.SetValue(member, member is IRunTimePrimitiveAttribute { DataType: RunTimePrimitiveDataType.Guid }
                        ? Driver.ConvertToGuid(reader.GetValue(ordinal))
                        : reader.IsDBNull(ordinal) ? null : Driver.GetValue(reader, ordinal));
                }
            }

            UpdateDataObjectValues(dataObject, false);
            return dataObject;
        }

        private static Dictionary<string, int> GetOrdinals(IDataReader reader)
        {
            var ordinals = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < reader.FieldCount; i++)
                ordinals.TryAdd(reader.GetName(i), i);
            return ordinals;
        }

        private int ReadOid(IDataReader reader) => Driver.ConvertToInt32(reader[OidColumn]);

        private CoreObjectIdentifier ReadIdentifier(IDataReader reader, IRunTimeAssociationEnd end, Dictionary<string, int> ordinals = null)
        {
            ordinals ??= GetOrdinals(reader);
            if (!ordinals.TryGetValue(OidColumnName(end), out var oid) || !ordinals.TryGetValue(CidColumnName(end), out var cid)
                || reader.IsDBNull(oid) || reader.IsDBNull(cid))
                return CoreObjectIdentifier.Empty;
            return CoreObjectIdentifier.Create(Driver.ConvertToInt16(reader.GetValue(cid)), Driver.ConvertToInt32(reader.GetValue(oid)));
        }

        /// <summary>
        /// Reads the class table's rows, all of them or those whose key column holds one of the
        /// values (in batches), and hands each row to the action.
        /// </summary>
        private void ReadRows(IRunTimeClass cls, string keyColumn, IReadOnlyList<int> keys, Action<IDataReader> action, string orderBy = null)
        {
            var dialect = Driver.Dialect;
            var from = $"SELECT * FROM {dialect.Quote(Driver.SchemaName)}.{dialect.Quote(cls.PersistentName)}";
            var order = orderBy == null ? string.Empty : $" ORDER BY {dialect.Quote(orderBy)}";

            using var scope = EnsureReadonlyTransactionScope(IsolationLevel.ReadCommitted);
            scope.Open();
            if (keys == null)
            {
                using var command = scope.CreateCommand(from + order);
                using var reader = Driver.ExecuteReader(command);
                while (reader.Read())
                    action(reader);
                return;
            }

            for (var start = 0; start < keys.Count; start += BatchSize)
            {
                var batch = keys.Skip(start).Take(BatchSize).ToList();
                using var command = scope.CreateCommand();
                var names = new List<string>(batch.Count);
                for (var i = 0; i < batch.Count; i++)
                {
                    Driver.CreateParameter(command, "p" + i, DbType.Int32, batch[i]);
                    names.Add(dialect.FormatNameForParameter("p" + i));
                }

                command.CommandText = $"{from} WHERE {dialect.Quote(keyColumn)} IN ({string.Join(", ", names)}){order}";
                using var reader = Driver.ExecuteReader(command);
                while (reader.Read())
                    action(reader);
            }
        }
    }
}
