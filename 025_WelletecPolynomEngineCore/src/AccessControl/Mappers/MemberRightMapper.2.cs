/*
 * Reads and writes rows of the member-rights table (ScMemberRight). Each row ties a subject (class
 * id plus object id) to a target object (class id plus object id), a member name and an integer
 * right value. The read methods share one pattern: build the query text through helpers of the
 * base mapper, then inside Driver.Retry open a read-only scope for the table, bind parameters,
 * stream the reader and fill a collection the caller owns. Two overloads first bulk-copy a list of
 * identifiers into a virtual table that the query joins against, and drop that table after
 * reading. Update and Delete run in a scope the caller supplies, without Driver.Retry, and walk
 * the nested MemberRightCollection so that one prepared command executes once per right. The
 * FetchFlagHelper records which subject/class and subject/object pairs have been loaded, and one
 * overload checks it to skip pairs already cached.
 */
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders;
using Welletec.Polynom.Engine.Core.AccessControl.Repositories;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
    /// <summary>
    /// Маппер по персональным правам. Соответствует таблице <b>SC_MBR_RIGHT</b>.
    /// </summary>
    internal class MemberRightMapper : MemberRightMapperAbstract
    {        
        public MemberRightMapper(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository)
            : base(storageBuilder, accessControlRepository)
        { }

        /// <summary>
        /// Получить идентификаторы классов для которых были заданы персональные права
        /// участнику безопасности <paramref name="subjectId"/>
        /// </summary>
        /// <param name="subjectId"></param>
        /// <returns></returns>
        public HashSet<Int16> GetClassesIdsForMemberRights(CoreObjectIdentifier subjectId)
        {
            // The set is the only result and is returned as filled. A subject with no member
            // rights yields an empty set, and a class id found on many rows appears once.
            var result = new HashSet<Int16>();
            // The query text is built once, outside the retried lambda, and reused by every run of
            // it. Parameters are bound inside the lambda because each run creates a new query
            // object.
            var queryData = BuildGetClassesIdsBySubjectQuery(AccessControlStorageBuilder.ScMemberRight);

            // The lambda argument is passed unchanged to EnsureReadonlyTransactionScope, which is
            // how each run obtains its scope. Every database resource is created and disposed
            // inside the lambda.
            Driver.Retry(_ =>
            {
                try
                {
                    // Open must come before CreateQuery. The scope, query and reader are nested
                    // usings, so they are disposed innermost first whether the lambda ends
                    // normally or throws.
                    using (var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight, _))
                    {
                        scope.Open();
                        using (var query = Database.CreateQuery(scope, queryData.CommandText))
                        {
                            // Only the subject's object id and class id are bound. The query
                            // therefore returns class ids across all target objects of that
                            // subject.
                            queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
                            queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
                            using (var reader = query.ExecuteReader())
                            {
                                // The ordinal is resolved once per reader rather than once per
                                // row. GetOrdinal fails if the query does not return that column.
                                var classIdOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);
                                while (reader.Read())
                                {
                                    // Convert.ToInt16 throws OverflowException for a stored value
                                    // outside -32768..32767. That exception passes through
                                    // ExceptionHandler like any other.
                                    var classId = Convert.ToInt16(reader[classIdOrdinal]);
                                    result.Add(classId);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every exception, including database and conversion errors, is replaced by
                    // whatever ExceptionHandler returns. It is thrown from inside the lambda, so
                    // Driver.Retry sees it.
                    throw ExceptionHandler(ex);
                }
            });

            return result;
        }

        /// <summary>
        /// Passes the member-name column to BuildGetRightQuery as the column list to select. The
        /// four-key Fetch overload binds subject oid, subject cid, class id and object id against
        /// this text.
        /// </summary>
        private QueryData BuildGetMemberRightQuery()
        {
            var columnsToSelect = new List<string> { AccessControlStorageBuilder.ScMemberName };
            var result = BuildGetRightQuery(AccessControlStorageBuilder.ScMemberRight, columnsToSelect);
            return result;
        }
        
        /// <summary>
        /// Извлечение всех персональных прав.
        /// </summary>
        /// <param name="globalCollection"></param>
        /// <param name="flags"></param>
        public void Fetch(MemberRightCollection globalCollection, FetchFlagHelper flags)
        {
            // Loads the whole table with no parameters, so the work grows with the number of
            // stored rights.
            var data = BuildSelectAllQuery(AccessControlStorageBuilder.ScMemberRight);

            Driver.Retry(_ =>
            {
                try
                {
                    using (var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight, _))
                    {
                        scope.Open();
                        using (var query = Database.CreateQuery(scope, data.CommandText))
                        {
                            using (var reader = query.ExecuteReader())
                            {
                                // All six ordinals are looked up before the loop, and every column
                                // is then read by ordinal.
                                var subjectOidOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);
                                var subjectCidOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectCid);
                                var classIdOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);
                                var objectIdOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
                                var memberOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
                                var valueOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
                                while (reader.Read())
                                {
                                    // Индексированые поля
                                    var subjectObjectId = Driver.ConvertToInt32(reader[subjectOidOrdinal]);
                                    Int16 subjectClassId = Driver.ConvertToInt16(reader[subjectCidOrdinal]);
                                    Int16 classId = Convert.ToInt16(reader[classIdOrdinal]);
                                    int objectId = Driver.ConvertToInt32(reader[objectIdOrdinal]);
                                    // Значения из БД перед конвертацией не проверяем на NULL, так как они должны соответствовать структуре таблицы "2 - NOT NULL not PK and NO DEFAULT unique constraint">
                                    var member = StringInternator.Instance.Add(Convert.ToString(reader[memberOrdinal]));
                                    // The raw integer is wrapped in Right without any range check,
                                    // so any int the column holds becomes a Right.
                                    var value = Convert.ToInt32(reader[valueOrdinal]);
                                    Right right = new Right(value);
                                    
                                    // Both identifiers are created with the class id first, then
                                    // the object id.
                                    var subjectId = CoreObjectIdentifier.Create(subjectClassId, subjectObjectId);
                                    var objectId2 = CoreObjectIdentifier.Create(classId, objectId);


                                    // Устанавливаем флаги прочитанности
                                    flags.SetFetching(subjectId, classId);
                                    // Two flags are set per row: one marks the subject's rights
                                    // for the whole class as loaded, the other marks them for this
                                    // particular object. A subject with several member rows on one
                                    // object sets the same flags once per row.
                                    flags.SetFetching(subjectId, classId, objectId2);


                                    // Uses Add, unlike the per-object cache overload, which uses
                                    // SkipOrAdd. What happens on an existing key is decided by
                                    // MemberRightCollection.
                                    globalCollection.Add(subjectId, objectId2, member, right);

                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            });
        }

        /// <summary>
        /// Извлечь индивидуальные права участника безопасности <paramref name="subjectId"/> для объекта
        /// <paramref name="objectId"/>. Права возвращаются в словаре
        /// <paramref name="collection"/>, где ключ, это имя права.
        /// </summary>
        /// <param name="subjectId"></param>
        /// <param name="objectId"></param>
        /// <param name="collection"></param>
        public void Fetch(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Dictionary<string, Right> collection)
        {
            // The query text is rebuilt on every call, outside the retried lambda.
            var data = BuildGetMemberRightQuery();

            Driver.Retry(_ =>
            {
                try
                {
                    using (var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight, _))
                    {
                        scope.Open();
                        using (var query = Database.CreateQuery(scope, data.CommandText))
                        {
                            // Every key part except the member name is bound, so the query returns
                            // all member names the subject has on this one object.
                            data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
                            data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
                            data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                            data.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);
                            // ReadMemberRights, from the base mapper, runs the query and fills the
                            // dictionary keyed by member name. The dictionary is the caller's and
                            // is not cleared here.
                            ReadMemberRights(query, collection);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            });
        }

        /// <summary>
        /// Извлечь индивидуальные права участника безопасности <paramref name="subjectId"/> для группы объектов
        /// класса <paramref name="classId"/>. Права возвращаются в словаре <paramref name="fetchCollection"/>, где ключ,
        /// это объект для которого заданы индивидуальные права.
        /// </summary>
        /// <param name="subjectId"></param>
        /// <param name="classId"></param>
        /// <param name="fetchCollection"></param>
        public void Fetch(CoreObjectIdentifier subjectId, int classId, Dictionary<int, Dictionary<string, Right>> fetchCollection)
        {
            // Filters by subject and class only. The result covers every object of that class for
            // which the subject has member rights.
            var data = BuildGetRightsBySubjectAndClassQuery(AccessControlStorageBuilder.ScMemberRight);

            Driver.Retry(_ =>
            {
                try
                {
                    using (var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight, _))
                    {
                        scope.Open();
                        using (var query = Database.CreateQuery(scope, data.CommandText))
                        {
                            data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
                            data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
                            data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, classId);
                            ReadMemberRights(query, fetchCollection);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            });
        }

        public void Fetch(CoreObjectIdentifier objectId, MemberRightCollection globalCollection, FetchFlagHelper flags)
        {
            // Fills the shared cache with every subject's member rights on one object. Subjects
            // whose rights for this object are already flagged as loaded are skipped.
            var data = BuildGetRightsByObjectQuery(AccessControlStorageBuilder.ScMemberRight);
            // Tracks the subjects accepted during this call. Example: subject S has rows for
            // members A and B and was not loaded before. On row A, S is not in the set and
            // IsFetching(S, object) is false, so the row is taken, S is added and the flag is set.
            // On row B the flag is now true, and only set membership lets B through. A subject T
            // flagged before the call is not in the set, so all of T's rows are skipped.
            var readSubjects = new HashSet<CoreObjectIdentifier>();

            Driver.Retry(_ =>
            {
                try
                {
                    using (var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight, _))
                    {
                        scope.Open();
                        using (var query = Database.CreateQuery(scope, data.CommandText))
                        {
                            // Only the target object is bound, so rows come back for every
                            // subject.
                            data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                            data.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);

                            using (var reader = query.ExecuteReader())
                            {
                                var subjectObjectIdOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);
                                var subjectClassIdOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectCid);
                                var memberOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
                                var valueOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
                                while (reader.Read())
                                {
                                    var subjectObjectId = Driver.ConvertToInt32(reader[subjectObjectIdOrdinal]);
                                    var subjectId = CoreObjectIdentifier.Create(Driver.ConvertToInt16(reader[subjectClassIdOrdinal]), subjectObjectId);
                                    // Проверяем значения в кэше, только если индивидуальные права
                                    // на данный объект для субъекта уже были кэшированы, то не кэшируем их снова
                                    if (readSubjects.Contains(subjectId) || !flags.IsFetching(subjectId, objectId))
                                    {
                                        // Adding and flagging on every accepted row is harmless:
                                        // the set ignores duplicates and the flag is simply set
                                        // again.
                                        readSubjects.Add(subjectId);
                                        // Устанавливаем флаги прочитанности
                                        flags.SetFetching(subjectId, objectId);

                                        // Значения из БД перед конвертацией не проверяем на NULL, так как они должны соответствовать структуре таблицы "2 - NOT NULL not PK and NO DEFAULT unique constraint">
                                        var member = StringInternator.Instance.Add(Convert.ToString(reader[memberOrdinal]));
                                        var value = Convert.ToInt32(reader[valueOrdinal]);
                                        Right right = new Right(value);

                                        // SkipOrAdd is used because the shared collection may
                                        // already hold an entry for this subject, object and
                                        // member.
                                        globalCollection.SkipOrAdd(subjectId, objectId, member, right);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ExceptionHandler(ex);
                }
            });
        }

        public void Fetch(List<CoreObjectIdentifier> subjectIds, CoreObjectIdentifier objectId, Dictionary<int, Dictionary<string, Right>> fetchCollection)
        {
            // Reads the rights of many subjects on one object. The subjects reach the query
            // through a virtual table rather than through query parameters.
            var data = BuildGetRightsBySubjectsAndIdentifierQuery(AccessControlStorageBuilder.ScMemberRight);
            // The list is given to the where-data reader before Driver.Retry, so every run of the
            // lambda bulk-copies the same identifiers.
            data.WhereData.Reader.SetData(subjectIds);

            // This overload has no try/catch, so exceptions reach Driver.Retry without passing
            // through ExceptionHandler.
            Driver.Retry(_ =>
            {
                using (var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight, _))
                {
                    scope.Open();

                    // Создадим виртульную таблицу
                    Database.CreateVirtualTable(scope, data.WhereData.Table);

                    // bulk-запрос, используется в запросе через join
                    var insertQuery = data.WhereData.Table.CreateBulkCopyQuery();
                    // The bulk copy must run after the virtual table is created and before the
                    // select, because the select joins against the table's rows.
                    insertQuery.Execute(scope, data.WhereData.Reader);

                    using (var query = Database.CreateQuery(scope, data.CommandText))
                    {
                        // Only the target object is bound as parameters; which subjects are
                        // matched comes from the join.
                        data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
                        data.CreateParameter(query, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);

                        using (var reader = query.ExecuteReader())
                        {
                            var subjectObjectIdOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);
                            var memberOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
                            var valueOrdinal = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
                            while (reader.Read())
                            {
                                // Only the subject's object id is read, not its class id, so
                                // results are grouped by object id alone.
                                var subjectObjectId = Driver.ConvertToInt32(reader[subjectObjectIdOrdinal]);

                                // Значения из БД перед конвертацией не проверяем на NULL, так как они должны соответствовать структуре таблицы "2 - NOT NULL not PK and NO DEFAULT unique constraint">
                                var member = StringInternator.Instance.Add(Convert.ToString(reader[memberOrdinal]));
                                var value = Convert.ToInt32(reader[valueOrdinal]);
                                Right right = new Right(value);

                                // Groups the row into fetchCollection under the subject object id,
                                // with the member name as the inner key.
                                AddMemberRightCollection(subjectObjectId, member, right, ref fetchCollection);
                            }
                        }

                        // The virtual table is dropped after the reader has been disposed, on the
                        // same connection and transaction that created it.
                        Database.DropTable(scope.Connection, scope.Transaction, data.WhereData.Table);
                    }
                }
            });
        }

        /// <summary>
        /// Извлекает для участника безопасности <paramref name="subjectId"/> индивидуальные права <paramref name="identifiers"/>
        /// объектов класса <paramref name="classId"/>.
        /// </summary>
        /// <param name="subjectId"></param>
        /// <param name="classId"></param>
        /// <param name="identifiers"></param>
        /// <param name="fetchCollection"></param>
        public void Fetch(CoreObjectIdentifier subjectId, int classId, List<CoreObjectIdentifier> identifiers, Dictionary<int, Dictionary<string, Right>> fetchCollection)
        {
            // Restricts one subject's rights in one class to a given list of object identifiers,
            // which reach the query through a joined virtual table.
            var data = BuildGetRightsBySubjectAndClassIdentifiersQuery(AccessControlStorageBuilder.ScMemberRight);
            // Same order as the subject-list overload: data is set before the retry, then on each
            // run the table is created, the rows are bulk-copied and the select runs. Like that
            // overload, it has no try/catch around the work.
            data.WhereData.Reader.SetData(identifiers);

            Driver.Retry(_ =>
            {
                using (var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight, _))
                {
                    scope.Open();

                    // Создадим виртульную таблицу
                    Database.CreateVirtualTable(scope, data.WhereData.Table);

                    // bulk-запрос, используется в запросе через join
                    var insertQuery = data.WhereData.Table.CreateBulkCopyQuery();
                    insertQuery.Execute(scope, data.WhereData.Reader);

                    using (var query = Database.CreateQuery(scope, data.CommandText))
                    {
                        // Subject and class are ordinary parameters; the list of objects arrives
                        // only through the joined table.
                        data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
                        data.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
                        data.CreateParameter(query, AccessControlStorageBuilder.ScClassId, classId);
                        ReadMemberRights(query, fetchCollection);

                        // The table is dropped once ReadMemberRights has finished, still inside
                        // the query's using block.
                        Database.DropTable(scope.Connection, scope.Transaction, data.WhereData.Table);
                    }
                }
            });
        }

        /// <summary>
        /// Wraps the collection in a MemberRightDataReader built on the table's schema, so the base
        /// Insert can stream it as a bulk copy.
        /// </summary>
        private BulkCopyQueryData BuildInsertMemberRightsQuery(MemberRightCollection collection)
        {
            BulkCopyQueryData result = new BulkCopyQueryData(
                new MemberRightDataReader(
                    GetTable(AccessControlStorageBuilder.ScMemberRight)));

            result.Reader.SetData(collection);

            return result;
        }


        /// <summary>
        /// Вставка индивидуальных прав <paramref name="collection"/>.
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="collection"></param>
        public void Insert(ITransactionScope scope, MemberRightCollection collection)
        {
            // Nothing here adds retry or exception wrapping; the caller's scope sets the
            // transaction boundaries.
            BulkCopyQueryData data = BuildInsertMemberRightsQuery(collection);
            Insert(scope, data);
        }


        private QueryData BuildUpdateMemberRightQuery()
        {
            // Builds an UPDATE that sets only the value column. Its WHERE clause joins five
            // equality conditions with AND (subject oid, subject cid, class id, object id and
            // member name), each compared with a parameter named after its column.
            var queryData = new QueryData();
            var table = GetTable(AccessControlStorageBuilder.ScMemberRight);
            var queryBuilder = table.CreateUpdateCommand();

            var valueColumn = table.Columns[AccessControlStorageBuilder.ScValue];
            queryBuilder.AddColumn(valueColumn);
            
            // Each column used in the statement is also registered as a parameter, so that
            // CreateParameter and GetType in Update can find it by column name.
            queryData.AddParameter(valueColumn);

            // Ограничения WHERE
            var subjectOidColumn = table.Columns[AccessControlStorageBuilder.ScSubjectOid];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(subjectOidColumn),
                ComparisonMethod.Equal,
                subjectOidColumn.Name);
            queryData.AddParameter(subjectOidColumn);


            var subjectCidColumn = table.Columns[AccessControlStorageBuilder.ScSubjectCid];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(subjectCidColumn),
                ComparisonMethod.Equal,
                subjectCidColumn.Name);
            queryData.AddParameter(subjectCidColumn);


            var classIdColumn = table.Columns[AccessControlStorageBuilder.ScClassId];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(classIdColumn),
                ComparisonMethod.Equal,
                classIdColumn.Name);
            queryData.AddParameter(classIdColumn);


            var objectIdColumn = table.Columns[AccessControlStorageBuilder.ScObjectId];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(objectIdColumn),
                ComparisonMethod.Equal,
                objectIdColumn.Name);
            queryData.AddParameter(objectIdColumn);

            var memberColumn = table.Columns[AccessControlStorageBuilder.ScMemberName];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(memberColumn),
                ComparisonMethod.Equal,
                memberColumn.Name);
            queryData.AddParameter(memberColumn);


            // The text is rendered once here, and Update reuses it for every right.
            queryData.CommandText = queryBuilder.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Обновить значения прав доступа. Обновляют только значение, если атрибуты совпадают полностью
        /// с точностью до строчного регистра (это стандарт СУБД).
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="collection"></param>
        public void Update(ITransactionScope scope, MemberRightCollection collection)
        {
            try
            {
                // One command is prepared for the whole collection and reused for every right;
                // only the parameter values change between runs.
                var queryData = BuildUpdateMemberRightQuery();
                using (IQuery command = Database.CreateQuery(scope.Connection, scope.Transaction, queryData.CommandText))
                {
                    // The RunTimeConst and empty-string values only create the parameters. Each
                    // one is overwritten through Driver.SetValue before the first ExecuteNonQuery,
                    // and the matching GetType result is passed along with every SetValue call.
                    var subjectOidParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScSubjectOid, RunTimeConst.EmptyObjectId);
                    var subjectOidType = queryData.GetType(AccessControlStorageBuilder.ScSubjectOid);
                    var subjectCidParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScSubjectCid, RunTimeConst.EmptyClassId);
                    var subjectCidType = queryData.GetType(AccessControlStorageBuilder.ScSubjectCid);
                    var classIdParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
                    var classIdType = queryData.GetType(AccessControlStorageBuilder.ScClassId);
                    var objectIdParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScObjectId, RunTimeConst.EmptyObjectId);
                    var objectIdType = queryData.GetType(AccessControlStorageBuilder.ScObjectId);
                    var memberParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScMemberName, string.Empty);
                    var memberType = queryData.GetType(AccessControlStorageBuilder.ScMemberName);
                    var valueParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScValue, 0);
                    var valueType = queryData.GetType(AccessControlStorageBuilder.ScValue);
                    // The collection nests as subject, then target class id, then target object
                    // id, then member name, then Right. Outer parameters are set once per level
                    // and the innermost ones once per leaf, so each leaf runs one UPDATE. Example:
                    // one subject with two objects of class 5, each holding three members, runs
                    // six statements.
                    foreach (var subjectIdData in collection)
                    {
                        Driver.SetValue(subjectOidParam, subjectOidType, subjectIdData.Key.ObjectId);
                        Driver.SetValue(subjectCidParam, subjectCidType, subjectIdData.Key.TypeId);
                        foreach (var objectClassData in subjectIdData.Value)
                        {
                            Driver.SetValue(classIdParam, classIdType, objectClassData.Key);
                            foreach (var objectIdData in objectClassData.Value)
                            {
                                Driver.SetValue(objectIdParam, objectIdType, objectIdData.Key);
                                foreach (var memberData in objectIdData.Value)
                                {
                                    Driver.SetValue(memberParam, memberType, memberData.Key);
                                    Right right = memberData.Value;
                                    Driver.SetValue(valueParam, valueType, right.Value);
                                    // The affected-row count is ignored. A right with no matching
                                    // row changes nothing and raises no error here.
                                    command.ExecuteNonQuery();
                                }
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


        private QueryData BuildDeleteMemberRightQuery()
        {
            // Builds a DELETE with the same five-column AND condition as the update and no value
            // column, so each run removes only rows that match one full key.
            var queryData = new QueryData();
            var table = GetTable(AccessControlStorageBuilder.ScMemberRight);
            var queryBuilder = table.CreateDeleteCommand();
            // Ограничения WHERE
            var subjectOidColumn = table.Columns[AccessControlStorageBuilder.ScSubjectOid];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(subjectOidColumn),
                ComparisonMethod.Equal,
                subjectOidColumn.Name);
            queryData.AddParameter(subjectOidColumn);


            var subjectCidColumn = table.Columns[AccessControlStorageBuilder.ScSubjectCid];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(subjectCidColumn),
                ComparisonMethod.Equal,
                subjectCidColumn.Name);
            queryData.AddParameter(subjectCidColumn);


            var classIdColumn = table.Columns[AccessControlStorageBuilder.ScClassId];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(classIdColumn),
                ComparisonMethod.Equal,
                classIdColumn.Name);
            queryData.AddParameter(classIdColumn);


            var objectIdColumn = table.Columns[AccessControlStorageBuilder.ScObjectId];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(objectIdColumn),
                ComparisonMethod.Equal,
                objectIdColumn.Name);
            queryData.AddParameter(objectIdColumn);

            var memberColumn = table.Columns[AccessControlStorageBuilder.ScMemberName];
            queryBuilder.Where.ConditionTree.Add(LogicalOperator.And,
                new ColumnInfo(memberColumn),
                ComparisonMethod.Equal,
                memberColumn.Name);
            queryData.AddParameter(memberColumn);

            queryData.CommandText = queryBuilder.ToCommandText();
            return queryData;
        }

        /// <summary>
        /// Удаление индивидуальных прав <paramref name="collection"/>.
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="collection"></param>
        public void Delete(ITransactionScope scope, MemberRightCollection collection)
        {
            try
            {
                // Uses the same prepared-command pattern as Update: one command, parameters
                // created with placeholders, and one ExecuteNonQuery per member leaf. The Right
                // values in the collection are not read.
                var queryData = BuildDeleteMemberRightQuery();
                using (IQuery command = Database.CreateQuery(scope.Connection, scope.Transaction, queryData.CommandText))
                {
                    var subjectOidParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScSubjectOid, RunTimeConst.EmptyObjectId);
                    var subjectOidType = queryData.GetType(AccessControlStorageBuilder.ScSubjectOid);
                    var subjectCidParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScSubjectCid, RunTimeConst.EmptyClassId);
                    var subjectCidType = queryData.GetType(AccessControlStorageBuilder.ScSubjectCid);
                    var classIdParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
                    var classIdType = queryData.GetType(AccessControlStorageBuilder.ScClassId);
                    var objectIdParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScObjectId, RunTimeConst.EmptyObjectId);
                    var objectIdType = queryData.GetType(AccessControlStorageBuilder.ScObjectId);
                    var memberParam = queryData.CreateParameter(command, AccessControlStorageBuilder.ScMemberName, string.Empty);
                    var memberType = queryData.GetType(AccessControlStorageBuilder.ScMemberName);
                    foreach (var subjectIdData in collection)
                    {
                        Driver.SetValue(subjectOidParam, subjectOidType, subjectIdData.Key.ObjectId);
                        Driver.SetValue(subjectCidParam, subjectCidType, subjectIdData.Key.TypeId);
                        foreach (var objectClassData in subjectIdData.Value)
                        {
                            Driver.SetValue(classIdParam, classIdType, objectClassData.Key);
                            foreach (var objectIdData in objectClassData.Value)
                            {
                                Driver.SetValue(objectIdParam, objectIdType, objectIdData.Key);
                                foreach (var memberData in objectIdData.Value)
                                {
                                    Driver.SetValue(memberParam, memberType, memberData.Key);
                                    // As in Update, the row count is discarded, so deleting a
                                    // right that is absent from the table has no visible effect.
                                    command.ExecuteNonQuery();
                                }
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

        public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
        {
            // Hands the identifiers and this table's name to the base Delete overload, which
            // decides how rows are matched.
            Delete(scope, AccessControlStorageBuilder.ScMemberRight, collection);
        }


    }
}
