using System.Data;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders;
using Welletec.Polynom.Engine.Core.AccessControl.Repositories;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
    /// <summary>
    /// Reads and writes the personal rights of subjects on objects (SC_RIGHT: subject id and class,
    /// object class, object id, value).
    /// </summary>
    internal class RightMapper : RightMapperAbstract
    {
        private static string TableName => AccessControlStorageBuilder.ScRight;

        public RightMapper(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository)
            : base(storageBuilder, accessControlRepository)
        {
        }

        private void Read(string commandText, Action<IQuery> setParameters, Action<IDataReader> readRow)
        {
            Driver.Retry
                (
                    attempt =>
                    {
                        try
                        {
                            using (IReadonlyTransactionScope scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(TableName, attempt, IsolationLevel.ReadCommitted))
                            {
                                scope.Open();
                                using (IQuery query = Database.CreateQuery(scope, commandText, 60))
                                {
                                    setParameters?.Invoke(query);
                                    using (IDataReader reader = query.ExecuteReader(5))
                                    {
                                        while (reader.Read())
                                        {
                                            readRow(reader);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ExceptionHandler(ex);
                        }
                    }
                );
        }

        private static CoreObjectIdentifier Subject(IDataReader reader) =>
            new CoreObjectIdentifier(Convert.ToInt16(reader[AccessControlStorageBuilder.ScSubjectCid]), Convert.ToInt32(reader[AccessControlStorageBuilder.ScSubjectOid]));

        public HashSet<short> GetClassesIdsForRights(CoreObjectIdentifier subjectId)
        {
            var result = new HashSet<short>();
            QueryData data = BuildGetClassesIdsBySubjectQuery(TableName);
            Read(data.CommandText, query =>
            {
                data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
                data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
            }, reader => result.Add(Convert.ToInt16(reader[AccessControlStorageBuilder.ScClassId])));
            return result;
        }

        public void Fetch(RightCollection collection, FetchFlagHelper flags)
        {
            var table = GetTable(TableName);
            var select = table.CreateSelectCommand();
            select.AddColumns(table.Columns);
            Read(select.ToCommandText(), null, reader =>
            {
                var subjectId = Subject(reader);
                var classId = Convert.ToInt16(reader[AccessControlStorageBuilder.ScClassId]);
                flags.SetFetching(subjectId, classId);
                collection.SkipOrAdd(subjectId, new CoreObjectIdentifier(classId, Convert.ToInt32(reader[AccessControlStorageBuilder.ScObjectId])),
                    new Right(Convert.ToInt32(reader[AccessControlStorageBuilder.ScValue])));
            });
            flags.SetFetch();
        }

        public void Fetch(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, RightCollection collection, out Right right)
        {
            Right? found = null;
            QueryData data = BuildGetRightQuery(TableName);
            Read(data.CommandText, query =>
            {
                data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
                data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
                data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                data.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);
            }, reader => found = new Right(Convert.ToInt32(reader[AccessControlStorageBuilder.ScValue])));
            if (found != null)
            {
                collection.SkipOrAdd(subjectId, objectId, found.Value);
            }
            right = found ?? new Right(true, true, true);
        }

        public void Fetch(List<CoreObjectIdentifier> subjectIds, CoreObjectIdentifier objectId, RightCollection collection,
            FetchFlagHelper flags, ref Dictionary<CoreObjectIdentifier, Right> fetchCollection)
        {
            var wanted = subjectIds.ToHashSet();
            var result = fetchCollection;
            QueryData data = BuildGetRightsByObjectQuery(TableName);
            Read(data.CommandText, query =>
            {
                data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                data.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);
            }, reader =>
            {
                var subjectId = Subject(reader);
                if (!wanted.Contains(subjectId))
                {
                    return;
                }
                var right = new Right(Convert.ToInt32(reader[AccessControlStorageBuilder.ScValue]));
                collection.SkipOrAdd(subjectId, objectId, right);
                result[subjectId] = right;
            });
            foreach (var subjectId in subjectIds)
            {
                flags.SetFetching(subjectId, objectId);
            }
        }

        public void Fetch(CoreObjectIdentifier objectId, RightCollection collection, FetchFlagHelper flags)
        {
            QueryData data = BuildGetRightsByObjectQuery(TableName);
            Read(data.CommandText, query =>
            {
                data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                data.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);
            }, reader =>
            {
                var subjectId = Subject(reader);
                collection.SkipOrAdd(subjectId, objectId, new Right(Convert.ToInt32(reader[AccessControlStorageBuilder.ScValue])));
                flags.SetFetching(subjectId, objectId);
            });
            flags.SetFetching(objectId);
        }

        public void Fetch(CoreObjectIdentifier subjectId, int classId, RightCollection collection, FetchFlagHelper flags)
        {
            QueryData data = BuildGetRightsBySubjectAndClassQuery(TableName);
            Read(data.CommandText, query =>
            {
                data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
                data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
                data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, classId);
            }, reader => collection.SkipOrAdd(subjectId,
                new CoreObjectIdentifier((short)classId, Convert.ToInt32(reader[AccessControlStorageBuilder.ScObjectId])),
                new Right(Convert.ToInt32(reader[AccessControlStorageBuilder.ScValue]))));
            flags.SetFetching(subjectId, classId);
        }

        public void Insert(ITransactionScope scope, RightCollection collection)
        {
            var data = new BulkCopyQueryData(new RightDataReader(GetTable(TableName)));
            data.Reader.SetData(collection);
            Insert(scope, data);
        }

        private void ExecuteForEach(ITransactionScope scope, QueryData data, RightCollection collection, bool withValue)
        {
            try
            {
                using (IQuery cmd = Database.CreateQuery(scope, data.CommandText, 60))
                {
                    var subjectOid = data.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectOid, 0);
                    var subjectCid = data.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectCid, (short)0);
                    var classId = data.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, (short)0);
                    var objectId = data.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, 0);
                    var value = withValue ? data.CreateParameter(cmd, AccessControlStorageBuilder.ScValue, 0) : null;
                    foreach (var bySubject in collection)
                    {
                        Driver.SetValue(subjectOid, data.GetType(AccessControlStorageBuilder.ScSubjectOid), bySubject.Key.ObjectId);
                        Driver.SetValue(subjectCid, data.GetType(AccessControlStorageBuilder.ScSubjectCid), bySubject.Key.TypeId);
                        foreach (var byClass in bySubject.Value)
                        {
                            Driver.SetValue(classId, data.GetType(AccessControlStorageBuilder.ScClassId), byClass.Key);
                            foreach (var item in byClass.Value)
                            {
                                Driver.SetValue(objectId, data.GetType(AccessControlStorageBuilder.ScObjectId), item.Key);
                                if (withValue)
                                {
                                    Driver.SetValue(value, data.GetType(AccessControlStorageBuilder.ScValue), item.Value.Value);
                                }
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        private QueryData BuildKeyCondition(ITable table, ISqlWhereBuilder where, QueryData data)
        {
            foreach (var name in new[] { AccessControlStorageBuilder.ScSubjectOid, AccessControlStorageBuilder.ScSubjectCid,
                         AccessControlStorageBuilder.ScClassId, AccessControlStorageBuilder.ScObjectId })
            {
                IColumn column = table.Columns[name];
                data.AddParameter(column);
                where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
            }
            return data;
        }

        public void Update(ITransactionScope scope, RightCollection collection)
        {
            var table = GetTable(TableName);
            var data = new QueryData();
            ISqlUpdateBuilder builder = table.CreateUpdateCommand();
            IColumn column = table.Columns[AccessControlStorageBuilder.ScValue];
            builder.AddColumn(column);
            data.AddParameter(column);
            BuildKeyCondition(table, builder.Where, data);
            data.CommandText = builder.ToCommandText();
            ExecuteForEach(scope, data, collection, true);
        }

        public void Delete(ITransactionScope scope, RightCollection collection)
        {
            var table = GetTable(TableName);
            var data = new QueryData();
            ISqlDeleteBuilder builder = table.CreateDeleteCommand();
            BuildKeyCondition(table, builder.Where, data);
            data.CommandText = builder.ToCommandText();
            ExecuteForEach(scope, data, collection, false);
        }

        public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
        {
            Delete(scope, TableName, collection);
        }
    }
}
