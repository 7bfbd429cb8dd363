/*
 * Reads, inserts, updates and deletes member-level access rights in the ScMemberRight table. Each
 * row ties a subject (class id plus object id), a target object (class id plus object id) and a
 * member name to an integer right value. Every read builds its query through a base-class helper
 * and runs inside Driver.Retry, using a read-committed read-only scope obtained for the current
 * attempt. Two reads merge into a shared MemberRightCollection and record progress in a
 * FetchFlagHelper, while the remaining Fetch overloads fill dictionaries the caller supplies.
 * Writes run on a scope the caller already owns: Insert uses bulk copy, and Update and Delete
 * prepare one parameterized command and run it for every leaf of the collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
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

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
	/// <summary>
	/// Gets Database, Driver, GetTable and the shared query builders from
	/// MemberRightMapperAbstract. The same key, AccessControlStorageBuilder.ScMemberRight, is
	/// passed both to scope selection and to query building, so the scope and the SQL always refer
	/// to one table.
	/// </summary>
	internal class MemberRightMapper: MemberRightMapperAbstract
	{
		/// <summary>
		/// Both dependencies go straight to the base class, and this class declares no fields of
		/// its own.
		/// </summary>
		public MemberRightMapper(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository)
			: base(storageBuilder, accessControlRepository)
		{
		}

		/// <summary>
		/// Returns the distinct class ids of target objects for which the given subject has at
		/// least one member-right row. The set is empty when no row matches.
		/// </summary>
		public HashSet<short> GetClassesIdsForMemberRights(CoreObjectIdentifier subjectId)
		{
			// The set is created outside the retried delegate, so ids read during a failed attempt
			// stay in it. Because it is a set, a repeated attempt adds no duplicates.
			var fetchCollection = new HashSet<short>();

			QueryData queryData = BuildGetClassesIdsBySubjectQuery(AccessControlStorageBuilder.ScMemberRight);

			// Driver.Retry passes an attempt number into the delegate, and that number is
			// forwarded to EnsureReadonlyTransactionScope.
			Driver.Retry(delegate(int attempt)
			             {
				             try
				             {
					             using (IReadonlyTransactionScope scope =
						             AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight,
							                                                             attempt, IsolationLevel.ReadCommitted))
					             {
						             // The scope is opened before CreateQuery uses it. The nested
						             // using blocks then dispose the reader, the query and the
						             // scope in that order.
						             scope.Open();
						             using (IQuery query = Database.CreateQuery(scope, queryData.CommandText,
						                                                        60))
						             {
							             // The subject's object id and class id together identify
							             // the subject. Both are bound before ExecuteReader runs.
							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid,
							                                       subjectId.ObjectId);

							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid,
							                                       subjectId.TypeId);
							             using (IDataReader reader = query.ExecuteReader(5))
							             {
								             // The ordinal is resolved once per result set rather
								             // than by column name on every row.
								             int classIdOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);

								             while (reader.Read())
								             {
									             // Convert.ToInt16 throws for DBNull or for a value
									             // outside the short range. Such an exception goes
									             // through ExceptionHandler below like any other
									             // failure.
									             var classId = Convert.ToInt16(reader[classIdOrdinal]);
									             fetchCollection.Add(classId);
								             }
							             }
						             }
					             }
				             }
				             catch (Exception e)
				             {
					             // Any failure, including a conversion error, is replaced by the
					             // exception that ExceptionHandler returns, and that one is thrown
					             // out of the delegate to Driver.Retry.
					             throw ExceptionHandler(e);
				             }
			             }, 1000, 5, null);


			return fetchCollection;
		}

		/// <summary>
		/// Builds the single-object read. It calls the shared BuildGetRightQuery with the
		/// member-name column as the only extra select column, so each returned row carries its
		/// member name.
		/// </summary>
		private QueryData BuildGetMemberRightQuery()
		{
			var selectColumns = new List<string>
			                    {
				                    AccessControlStorageBuilder.ScMemberName
			                    };

			return BuildGetRightQuery(AccessControlStorageBuilder.ScMemberRight, selectColumns);
		}

		/// <summary>
		/// Loads every member-right row into globalCollection. For each row it marks the subject as
		/// being fetched both for the whole target class and for the exact target object.
		/// </summary>
		public void Fetch(MemberRightCollection globalCollection, FetchFlagHelper flags)
		{
			// This query takes no parameters because BuildSelectAllQuery reads the whole table.
			QueryData queryData = BuildSelectAllQuery(AccessControlStorageBuilder.ScMemberRight);

			Driver.Retry(delegate(int attempt)
			             {
				             try
				             {
					             using (IReadonlyTransactionScope scope =
						             AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight,
							                                                             attempt, IsolationLevel.ReadCommitted))
					             {
						             scope.Open();
						             using (IQuery query = Database.CreateQuery(scope, queryData.CommandText,
						                                                        60))
						             {
							             using (IDataReader reader = query.ExecuteReader(5))
							             {
								             // All six ordinals are looked up once, before the row
								             // loop starts.
								             int subjectOidOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);

								             int subjectCidOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectCid);

								             int classIdOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);

								             int objectIdOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScObjectId);

								             int memberNameOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);

								             int valueOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScValue);

								             while (reader.Read())
								             {
									             int subjectOid =
										             Driver.ConvertToInt32(reader[subjectOidOrdinal]);

									             var subjectCid =
										             Driver.ConvertToInt16(reader[subjectCidOrdinal]);

									             var classId =
										             Convert.ToInt16(reader[classIdOrdinal]);

									             int objectId =
										             Driver.ConvertToInt32(reader[objectIdOrdinal]);

									             // Each member name is stored as returned by
									             // StringInternator.Instance.Add, not as the raw
									             // string that was read.
									             string memberName =
										             StringInternator.Instance.Add(Convert.ToString(reader[memberNameOrdinal]));

									             var rightValue =
										             Convert.ToInt32(reader[valueOrdinal]);

									             // The raw integer is wrapped in Right. For a row
									             // with subject class 3, subject object 42, class 10
									             // and object 7, the identifiers become Create(3, 42)
									             // and Create(10, 7), with the type id first.
									             var right = new Right(rightValue);
									             var subject = CoreObjectIdentifier.Create(subjectCid, subjectOid);
									             var objectIdentifier = CoreObjectIdentifier.Create(classId, objectId);
									             // Both flags are set on every row, even when several
									             // rows repeat the same subject and class. They are
									             // set before the right is added.
									             flags.SetFetching(subject, classId);
									             flags.SetFetching(subject, classId, objectIdentifier);
									             // This path adds with Add, while the per-object
									             // overload further down uses SkipOrAdd.
									             globalCollection.Add(subject, objectIdentifier, memberName, right);
								             }
							             }
						             }
					             }
				             }
				             catch (Exception e)
				             {
					             throw ExceptionHandler(e);
				             }
			             }, 1000, 5, null);
		}

		/// <summary>
		/// По ключу задачи
		/// </summary>
		public void Fetch(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId,
		                         Dictionary<string, Right> collection)
		{
			// Reads one subject's rights on one object into collection, keyed by member name. All
			// four identifying values are bound, so only rows for that exact subject and object
			// pair match.
			QueryData queryData = BuildGetMemberRightQuery();

			Driver.Retry(delegate(int attempt)
			             {
				             try
				             {
					             using (IReadonlyTransactionScope scope =
						             AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight,
							                                                             attempt, IsolationLevel.ReadCommitted))
					             {
						             scope.Open();
						             using (IQuery query = Database.CreateQuery(scope, queryData.CommandText,
						                                                        60))
						             {
							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid,
							                                       subjectId.ObjectId);

							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid,
							                                       subjectId.TypeId);

							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScClassId,
							                                       objectId.TypeId);

							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScObjectId,
							                                       objectId.ObjectId);

							             // The inherited ReadMemberRights executes the query and
							             // fills collection inside the same scope.
							             ReadMemberRights(query, collection);
						             }
					             }
				             }
				             catch (Exception e)
				             {
					             throw ExceptionHandler(e);
				             }
			             }, 1000, 5, null);
		}

		/// <summary>
		/// По ключу класса
		/// </summary>
		public void Fetch(CoreObjectIdentifier subjectId, int classId,
		                         Dictionary<int, Dictionary<string, Right>> fetchCollection)
		{
			// Class-level read that filters only by subject and target class id. Rows for every
			// object of that class are returned, and ReadMemberRights fills the nested int-keyed
			// dictionary.
			QueryData queryData = BuildGetRightsBySubjectAndClassQuery(AccessControlStorageBuilder.ScMemberRight);

			Driver.Retry(delegate(int attempt)
			             {
				             try
				             {
					             using (IReadonlyTransactionScope scope =
						             AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight,
							                                                             attempt, IsolationLevel.ReadCommitted))
					             {
						             scope.Open();
						             using (IQuery query = Database.CreateQuery(scope, queryData.CommandText,
						                                                        60))
						             {
							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid,
							                                       subjectId.ObjectId);

							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid,
							                                       subjectId.TypeId);

							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScClassId, classId);

							             ReadMemberRights(query, fetchCollection);
						             }
					             }
				             }
				             catch (Exception e)
				             {
					             throw ExceptionHandler(e);
				             }
			             }, 1000, 5, null);
		}

		/// <summary>
		/// По классу и идентификатору задачи
		/// </summary>
		public void Fetch(CoreObjectIdentifier objectId, MemberRightCollection globalCollection,
		                         FetchFlagHelper flags)
		{
			// Reads the rights every subject holds on one object and merges them into
			// globalCollection. It skips any subject whose pair with this object is already
			// flagged as being fetched.
			QueryData queryData = BuildGetRightsByObjectQuery(AccessControlStorageBuilder.ScMemberRight);
			// Holds the subjects claimed by this call. It lives outside the retried delegate, so a
			// subject claimed in a failed attempt is still treated as claimed on the next attempt.
			var loadedSubjects = new HashSet<CoreObjectIdentifier>();

			Driver.Retry(delegate(int attempt)
			             {
				             try
				             {
					             using (IReadonlyTransactionScope scope =
						             AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight,
							                                                             attempt, IsolationLevel.ReadCommitted))
					             {
						             scope.Open();
						             using (IQuery query = Database.CreateQuery(scope, queryData.CommandText,
						                                                        60))
						             {
							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScClassId,
							                                       objectId.TypeId);

							             queryData.CreateParameter(query, AccessControlStorageBuilder.ScObjectId,
							                                       objectId.ObjectId);
							             using (IDataReader reader = query.ExecuteReader(5))
							             {
								             int subjectOidOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);

								             int subjectCidOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectCid);

								             int memberNameOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);

								             int valueOrdinal =
									             reader.GetOrdinal(AccessControlStorageBuilder.ScValue);

								             while (reader.Read())
								             {
									             int subjectOid =
										             Driver.ConvertToInt32(reader[subjectOidOrdinal]);

									             var subjectCid =
										             Driver.ConvertToInt16(reader[subjectCidOrdinal]);

									             CoreObjectIdentifier subject = CoreObjectIdentifier.Create(subjectCid, subjectOid);
									             // Only a subject's first row consults the flags. If
									             // the pair is already flagged, that row is skipped;
									             // the subject is not recorded, so its later rows are
									             // checked again and skipped too. Otherwise this call
									             // flags the pair and records the subject, so its
									             // later rows are not filtered by the flag this call
									             // has just set.
									             if (!loadedSubjects.Contains(subject))
									             {
										             if (flags.IsFetching(subject, objectId)) continue;
										             flags.SetFetching(subject, objectId);
										             loadedSubjects.Add(subject);
									             }
									             string memberName =
										             StringInternator.Instance.Add(Convert.ToString(reader[memberNameOrdinal]));

									             var rightValue =
										             Convert.ToInt32(reader[valueOrdinal]);

									             var right = new Right(rightValue);

									             // Unlike the full-table load, entries enter the
									             // shared collection through SkipOrAdd.
									             globalCollection.SkipOrAdd(subject, objectId, memberName, right);
								             }
							             }
						             }
					             }
				             }
				             catch (Exception e)
				             {
					             throw ExceptionHandler(e);
				             }
			             }, 1000, 5, null);
		}

		/// <summary>
		/// По списку ключей задачи и идентификатору объекта
		/// </summary>
		public void Fetch(List<CoreObjectIdentifier> subjectIds, CoreObjectIdentifier objectId,
		                         Dictionary<int, Dictionary<string, Right>> fetchCollection)
		{
			// Reads the rights of several subjects on one object. The subject ids are staged in a
			// virtual table held in the query's WhereData instead of being bound one parameter per
			// subject.
			QueryManyData queryData = BuildGetRightsBySubjectsAndIdentifierQuery(AccessControlStorageBuilder.ScMemberRight);
			// The reader is filled once, outside the retry, and the same data is bulk-copied on
			// every attempt.
			queryData.WhereData.Reader.SetData(subjectIds);

			Driver.Retry(delegate(int attempt)
			{
				// This overload has no try/catch, so exceptions leave the delegate as thrown
				// instead of going through ExceptionHandler.
				using (IReadonlyTransactionScope scope =
						AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight,
																						attempt, IsolationLevel.ReadCommitted))
				{
					scope.Open();
					// The virtual table must exist before the bulk copy fills it, and both steps
					// must come before the query that reads it. All three run on the same scope.
					Database.CreateVirtualTable(scope, queryData.WhereData.Table);

					queryData.WhereData.Table.CreateBulkCopyQuery().Execute(scope, queryData.WhereData.Reader, 5);
					using (IQuery query = Database.CreateQuery(scope, queryData.CommandText,
															60))
					{
						queryData.CreateParameter(query, AccessControlStorageBuilder.ScClassId,
												objectId.TypeId);

						queryData.CreateParameter(query, AccessControlStorageBuilder.ScObjectId,
												objectId.ObjectId);
						using (IDataReader reader = query.ExecuteReader(5))
						{
							// Only the subject object id column is read. The subject class id is
							// not, so rows are told apart purely by object id.
							int subjectOidOrdinal =
									reader.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);

							int memberNameOrdinal =
									reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);

							int valueOrdinal =
									reader.GetOrdinal(AccessControlStorageBuilder.ScValue);

							while (reader.Read())
							{
								int subjectOid =
										Driver.ConvertToInt32(reader[subjectOidOrdinal]);
								string memberName =
										StringInternator.Instance.Add(Convert.ToString(reader[memberNameOrdinal]));

								var rightValue =
										Convert.ToInt32(reader[valueOrdinal]);

								var right = new Right(rightValue);
								// fetchCollection is passed by ref to the inherited
								// AddMemberRightCollection, together with the subject object id,
								// the member name and the right.
								AddMemberRightCollection(subjectOid, memberName, right, ref fetchCollection);
							}
						}
						// The staged table is dropped after the reader closes, while the query and
						// scope are still open. The drop uses the scope's own connection and
						// transaction.
						Database.DropTable(scope.Connection, scope.Transaction, queryData.WhereData.Table);
					}
				}
			}, 1000, 5, null);
		}

		/// <summary>
		/// По члассу и идентификатору задачи, и списку идентификаторов объектов.
		/// </summary>
		public void Fetch(CoreObjectIdentifier subjectId, int classId, List<CoreObjectIdentifier> identifiers,
		                         Dictionary<int, Dictionary<string, Right>> fetchCollection)
		{
			// Reads one subject's rights on a chosen set of objects of one class. The object
			// identifiers are staged in a virtual table, and the subject and class are bound as
			// parameters.
			QueryManyData queryData = BuildGetRightsBySubjectAndClassIdentifiersQuery(AccessControlStorageBuilder.ScMemberRight);
			// As in the multi-subject overload, the staged data is set once and bulk-copied again
			// on each attempt, and exceptions are not routed through ExceptionHandler.
			queryData.WhereData.Reader.SetData(identifiers);

			Driver.Retry(delegate(int attempt)
			             {
				             using (IReadonlyTransactionScope scope =
					             AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScMemberRight,
						                                                             attempt, IsolationLevel.ReadCommitted))
				             {
					             scope.Open();
					             Database.CreateVirtualTable(scope, queryData.WhereData.Table);

					             queryData.WhereData.Table.CreateBulkCopyQuery().Execute(scope, queryData.WhereData.Reader, 5);
					             using (IQuery query = Database.CreateQuery(scope, queryData.CommandText,
					                                                        60))
					             {
						             queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectOid,
						                                       subjectId.ObjectId);

						             queryData.CreateParameter(query, AccessControlStorageBuilder.ScSubjectCid,
						                                       subjectId.TypeId);

						             queryData.CreateParameter(query, AccessControlStorageBuilder.ScClassId, classId);

						             // ReadMemberRights consumes the whole result before the
						             // staged table is dropped.
						             ReadMemberRights(query, fetchCollection);
						             Database.DropTable(scope.Connection, scope.Transaction, queryData.WhereData.Table);
					             }
				             }
			             }, 1000, 5, null);
		}

		/// <summary>
		/// Wraps the collection in a MemberRightDataReader over the member-right table, so that
		/// bulk copy can read its entries as rows.
		/// </summary>
		private BulkCopyQueryData BuildInsertMemberRightsQuery(MemberRightCollection collection)
		{
			var queryData = new BulkCopyQueryData(new MemberRightDataReader(GetTable(AccessControlStorageBuilder.ScMemberRight)));
			queryData.Reader.SetData(collection);
			return queryData;
		}

		/// <summary>
		/// Inserts every entry of collection as a new row, through the inherited bulk-copy Insert
		/// and inside the caller's scope.
		/// </summary>
		public void Insert(ITransactionScope scope, MemberRightCollection collection)
		{
			BulkCopyQueryData queryData = BuildInsertMemberRightsQuery(collection);

			Insert(scope, queryData);
		}

		/// <summary>
		/// Builds an UPDATE that sets the value column where subject oid, subject cid, class id,
		/// object id and member name all equal parameters named after their columns, joined with
		/// AND. Each column is also registered on queryData, so Update can create its parameters
		/// and look up their DbType by column name.
		/// </summary>
		private QueryData BuildUpdateMemberRightQuery()
		{
			var queryData = new QueryData();

			ITable table = GetTable(AccessControlStorageBuilder.ScMemberRight);

			ISqlUpdateBuilder updateCommand = table.CreateUpdateCommand();

			//Columns
			IColumn column = table.Columns[AccessControlStorageBuilder.ScValue];
			updateCommand.AddColumn(column);
			queryData.AddParameter(column);

			//Where
			column = table.Columns[AccessControlStorageBuilder.ScSubjectOid];
			updateCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			column = table.Columns[AccessControlStorageBuilder.ScSubjectCid];
			updateCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			column = table.Columns[AccessControlStorageBuilder.ScClassId];
			updateCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			column = table.Columns[AccessControlStorageBuilder.ScObjectId];
			updateCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			column = table.Columns[AccessControlStorageBuilder.ScMemberName];
			updateCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			// The command text is generated only after all five conditions have been added.
			queryData.CommandText = updateCommand.ToCommandText();
			return queryData;
		}

		/// <summary>
		/// Runs the prepared UPDATE once per member entry, walking the nesting subject, then class
		/// id, then object id, then member name to Right. One subject with two class ids, one
		/// object each and three members per object runs the command six times. It uses the
		/// caller's scope, so commit or rollback stays with the caller.
		/// </summary>
		public void Update(ITransactionScope scope, MemberRightCollection collection)
		{
			try
			{
				QueryData queryData = BuildUpdateMemberRightQuery();
				using (IQuery query = Database.CreateQuery(scope.Connection, scope.Transaction, queryData.CommandText,
				                                           60))
				{
					// Parameters are created once with placeholder values. Each execution
					// overwrites them through Driver.SetValue.
					IDbDataParameter subjectOidParameter = queryData.CreateParameter(query,
					                                                                 AccessControlStorageBuilder.ScSubjectOid,
					                                                                 RunTimeConst.EmptyObjectId);

					// Each column's DbType is looked up once and passed to every SetValue call for
					// that parameter.
					DbType subjectOidType = queryData.GetType(AccessControlStorageBuilder.ScSubjectOid);

					IDbDataParameter subjectCidParameter = queryData.CreateParameter(query,
					                                                                 AccessControlStorageBuilder.ScSubjectCid,
					                                                                 RunTimeConst.EmptyClassId);

					DbType subjectCidType = queryData.GetType(AccessControlStorageBuilder.ScSubjectCid);

					IDbDataParameter classIdParameter = queryData.CreateParameter(query,
					                                                              AccessControlStorageBuilder.ScClassId,
					                                                              RunTimeConst.EmptyClassId);

					DbType classIdType = queryData.GetType(AccessControlStorageBuilder.ScClassId);

					IDbDataParameter objectIdParameter = queryData.CreateParameter(query,
					                                                               AccessControlStorageBuilder.ScObjectId,
					                                                               RunTimeConst.EmptyObjectId);

					DbType objectIdType = queryData.GetType(AccessControlStorageBuilder.ScObjectId);

					IDbDataParameter memberNameParameter = queryData.CreateParameter(query,
					                                                                 AccessControlStorageBuilder.ScMemberName,
					                                                                 string.Empty);

					DbType memberNameType = queryData.GetType(AccessControlStorageBuilder.ScMemberName);

					IDbDataParameter valueParameter = queryData.CreateParameter(query,
					                                                            AccessControlStorageBuilder.ScValue, 0);

					DbType valueType = queryData.GetType(AccessControlStorageBuilder.ScValue);
					foreach (var rightCollectionOuterItem in collection)
					{
						// Outer parameters are set once per nesting level and stay in place while
						// the inner loops run. Each ExecuteNonQuery therefore sees the current
						// subject, class and object.
						Driver.SetValue(subjectOidParameter, subjectOidType, rightCollectionOuterItem.Key.ObjectId);
						Driver.SetValue(subjectCidParameter, subjectCidType, rightCollectionOuterItem.Key.TypeId);
						foreach (var rightCollectionClassIdItem in rightCollectionOuterItem.Value)
						{
							Driver.SetValue(classIdParameter, classIdType, rightCollectionClassIdItem.Key);
							foreach (var rightCollectionObjectIdItem in rightCollectionClassIdItem.Value)
							{
								Driver.SetValue(objectIdParameter, objectIdType, rightCollectionObjectIdItem.Key);
								foreach (var rightCollectionMemberNameItem in rightCollectionObjectIdItem.Value)
								{
									Driver.SetValue(memberNameParameter, memberNameType,
									                rightCollectionMemberNameItem.Key);

									Right right = rightCollectionMemberNameItem.Value;
									Driver.SetValue(valueParameter, valueType, right.Value);
									// The returned row count is not checked. An entry with no
									// matching row changes nothing and raises no error.
									query.ExecuteNonQuery();
								}
							}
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
		/// Uses the same five-column WHERE as the update command but sets no column. It removes
		/// only rows that match the full key.
		/// </summary>
		private QueryData BuildDeleteMemberRightQuery()
		{
			var queryData = new QueryData();

			ITable table = GetTable(AccessControlStorageBuilder.ScMemberRight);

			ISqlDeleteBuilder deleteCommand = table.CreateDeleteCommand();

			//Where
			IColumn column = table.Columns[AccessControlStorageBuilder.ScSubjectOid];
			deleteCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			column = table.Columns[AccessControlStorageBuilder.ScSubjectCid];
			deleteCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
			queryData.AddParameter(column);

			column = table.Columns[AccessControlStorageBuilder.ScClassId];
			deleteCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			column = table.Columns[AccessControlStorageBuilder.ScObjectId];
			deleteCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			column = table.Columns[AccessControlStorageBuilder.ScMemberName];
			deleteCommand.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal,
			                                      column.Name);
			queryData.AddParameter(column);

			queryData.CommandText = deleteCommand.ToCommandText();

			return queryData;
		}

		/// <summary>
		/// Deletes one row per member entry, walking the same four-level nesting as Update. The
		/// Right values are never read.
		/// </summary>
		public void Delete(ITransactionScope scope, MemberRightCollection collection)
		{
			try
			{
				QueryData queryData = BuildDeleteMemberRightQuery();
				using (IQuery query = Database.CreateQuery(scope.Connection, scope.Transaction, queryData.CommandText,
				                                           60))
				{
					IDbDataParameter subjectOidParameter = queryData.CreateParameter(query,
					                                                                 AccessControlStorageBuilder.ScSubjectOid,
					                                                                 RunTimeConst.EmptyObjectId);

					DbType subjectOidType = queryData.GetType(AccessControlStorageBuilder.ScSubjectOid);

					IDbDataParameter subjectCidParameter = queryData.CreateParameter(query,
					                                                                 AccessControlStorageBuilder.ScSubjectCid,
					                                                                 RunTimeConst.EmptyClassId);

					DbType typeSubjectCidType = queryData.GetType(AccessControlStorageBuilder.ScSubjectCid);

					IDbDataParameter classIdParameter = queryData.CreateParameter(query,
					                                                              AccessControlStorageBuilder.ScClassId,
					                                                              RunTimeConst.EmptyClassId);

					DbType classIdType = queryData.GetType(AccessControlStorageBuilder.ScClassId);

					IDbDataParameter objectIdParameter = queryData.CreateParameter(query,
					                                                               AccessControlStorageBuilder.ScObjectId,
					                                                               RunTimeConst.EmptyObjectId);

					DbType objectIdType = queryData.GetType(AccessControlStorageBuilder.ScObjectId);

					IDbDataParameter memberNameParameter = queryData.CreateParameter(query,
					                                                                 AccessControlStorageBuilder.ScMemberName,
					                                                                 string.Empty);

					DbType memberNameType = queryData.GetType(AccessControlStorageBuilder.ScMemberName);

					foreach (var collectionOuterItem in collection)
					{
						Driver.SetValue(subjectOidParameter, subjectOidType, collectionOuterItem.Key.ObjectId);
						Driver.SetValue(subjectCidParameter, typeSubjectCidType, collectionOuterItem.Key.TypeId);
						foreach (var collectionClassIdItem in collectionOuterItem.Value)
						{
							Driver.SetValue(classIdParameter, classIdType, collectionClassIdItem.Key);
							foreach (var collectionObjectIdItem in collectionClassIdItem.Value)
							{
								Driver.SetValue(objectIdParameter, objectIdType, collectionObjectIdItem.Key);
								foreach (var collectionMemberNameItem in collectionObjectIdItem.Value)
								{
									Driver.SetValue(memberNameParameter, memberNameType,
									                collectionMemberNameItem.Key);

									// Runs once for each member name under the current subject,
									// class and object.
									query.ExecuteNonQuery();
								}
							}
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
		/// Removes member rights for the listed identifiers through the base-class Delete,
		/// restricted to the member-right table.
		/// </summary>
		public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
		{
			Delete(scope, AccessControlStorageBuilder.ScMemberRight, collection);
		}
	}
}
