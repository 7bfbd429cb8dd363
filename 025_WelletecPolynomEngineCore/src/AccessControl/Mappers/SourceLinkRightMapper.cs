/*
 * Reads, writes and removes source-link right rows stored in the ScSourceLinkRight table. Each
 * read runs inside Driver.Retry, which hands an attempt value on to EnsureReadonlyTransactionScope
 * for a read-only, read-committed scope. The read runs a query from a base-class helper or a local
 * builder and pours the rows into a caller-owned collection keyed by subject, class id, tag and
 * object id. Writes run in a scope the caller supplies, with no retry. Update and Delete prepare
 * one parameterized command and re-execute it per leaf of the nested collection, while Insert
 * hands the whole collection to a bulk-copy reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders;
using Welletec.Polynom.Engine.Core.AccessControl.Repositories;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
	/// <summary>
	/// Source-link specialisation of RightMapperAbstract. Every query it issues targets the
	/// ScSourceLinkRight table, and generic select, insert and delete plumbing is reused from the
	/// base class.
	/// </summary>
	internal class SourceLinkRightMapper : RightMapperAbstract
	{
		public SourceLinkRightMapper(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository) : base(storageBuilder, accessControlRepository)
		{
		}

		/// <summary>
		/// Returns the distinct class ids for which the given subject has at least one source-link
		/// right row. It returns an empty set when the subject has none.
		/// </summary>
		public HashSet<short> GetClassIds(CoreObjectIdentifier subjectId)
		{
			// The set lives outside the retry lambda, so ids read during an attempt that later
			// fails stay in it. Because it is a HashSet, re-reading the same rows on the next
			// attempt adds no duplicates.
			var classIds = new HashSet<short>();
			// The query is built once, before retrying, and reused by every attempt. Only the
			// command and its parameter values are recreated per attempt.
			var query = BuildGetClassesIdsBySubjectQuery(AccessControlStorageBuilder.ScSourceLinkRight);
			Driver.Retry(attempt =>
			{
				try
				{
					using (var transactionScope =
						       AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScSourceLinkRight, attempt, IsolationLevel.ReadCommitted))
					{
						transactionScope.Open();

						// Parameters are bound below by the same column-name constants used when
						// the query was built, so binding follows names rather than call order.
						using (var cmd = Database.CreateQuery(transactionScope, query.CommandText, 60))
						{
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);

							using (var reader = cmd.ExecuteReader(5))
							{
								// The column ordinal is resolved once before the loop, so each row
								// is read by index instead of by name lookup.
								var number = reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);
								while (reader.Read())
								{
									// Convert.ToInt16 throws on a value outside the short range,
									// and that exception reaches ExceptionHandler below.
									var value = Convert.ToInt16(reader[number]);
									classIds.Add(value);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Any failure, including one from opening the scope, is passed through
					// ExceptionHandler and the result is thrown. Driver.Retry sees that exception.
					throw ExceptionHandler(ex);
				}
			});
			return classIds;
		}

		/// <summary>
		/// Builds a SELECT of the value column restricted by equality on all five key columns:
		/// subject class, subject object, class id, tag and object id. Each condition is AND-ed.
		/// Each key column is also registered as a parameter so callers can bind it by column name.
		/// </summary>
		private QueryData BuildFetchSourceLinkRightQuery()
		{
			var queryData = new QueryData();
			var table = GetTable(AccessControlStorageBuilder.ScSourceLinkRight);
			var builder = table.CreateSelectCommand();
			builder.AddColumn(table.Columns[AccessControlStorageBuilder.ScValue]);
			var column = table.Columns[AccessControlStorageBuilder.ScSubjectCid];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScSubjectOid];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScClassId];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScTag];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScObjectId];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			queryData.CommandText = builder.ToCommandText();
			return queryData;
		}

		/// <summary>
		/// Loads every row of the table in one pass. For each row it marks the subject/class pair
		/// and the subject/object pair as fetched in flags, then adds the right to the global
		/// collection.
		/// </summary>
		public void Fetch(SourceLinkRightByObjectCollection globalCollection, FetchFlagHelper flags)
		{
			// BuildSelectAllQuery takes no parameters, so the command is executed without binding
			// any values.
			var query = BuildSelectAllQuery(AccessControlStorageBuilder.ScSourceLinkRight);

			Driver.Retry(attempt =>
			{
				try
				{
					using (var transactionScope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScSourceLinkRight, attempt, IsolationLevel.ReadCommitted))
					{
						transactionScope.Open();

						using (var cmd = Database.CreateQuery(transactionScope, query.CommandText, 60))
						{
							using (var dr = cmd.ExecuteReader(5))
							{
								// All six ordinals are resolved once, before reading, and used for
								// every row.
								var numberSubjectOid = dr.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);
								var numberSubjectCid = dr.GetOrdinal(AccessControlStorageBuilder.ScSubjectCid);
								var numberClassId = dr.GetOrdinal(AccessControlStorageBuilder.ScClassId);
								var numberObjectId = dr.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
								var numberTag = dr.GetOrdinal(AccessControlStorageBuilder.ScTag);
								var numberValue = dr.GetOrdinal(AccessControlStorageBuilder.ScValue);

								while (dr.Read())
								{
									var subjectOid = Driver.ConvertToInt32(dr[numberSubjectOid]);
									// The subject identifier is rebuilt from its stored class part
									// and object part. For example, a subject class of 3 and a
									// subject object of 42 give CoreObjectIdentifier.Create(3,
									// 42).
									var subjectId = CoreObjectIdentifier.Create(Driver.ConvertToInt16(dr[numberSubjectCid]), subjectOid);
									var classId = Convert.ToInt16(dr[numberClassId]);
									var tag = Driver.ConvertToGuid(dr[numberTag]);
									var objectId = Driver.ConvertToInt32(dr[numberObjectId]);
									// The object identifier pairs the row's class id with its
									// object id, for use only by the object-level flag below.
									CoreObjectIdentifier objectCoreId = CoreObjectIdentifier.Create(classId, objectId);
									var value = Convert.ToInt32(dr[numberValue]);
									Right right = new Right(value);
									// Both the class-level and object-level markers are set for
									// every row. A class with many objects is therefore marked
									// once per row, not once per class.
									flags.SetFetching(subjectId, classId);
									flags.SetFetching(subjectId, classId, objectCoreId);
									globalCollection.Add(subjectId, classId, tag, objectId, right);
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
		/// Looks up the right for one subject, object and tag. When a row exists, its value becomes
		/// the result and is also cached in globalCollection.
		/// </summary>
		internal Right Fetch(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag,
			SourceLinkRightCollection globalCollection)
		{
			var query = BuildFetchSourceLinkRightQuery();
			return Driver.Retry(attempt =>
			{
				// Created inside the lambda so each attempt starts from the same default. If no
				// row matches, the caller receives this all-true right and nothing is added to the
				// collection.
				var right = new Right(true, true, true);
				try
				{
					using (var transactionScope =
					       AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScSourceLinkRight, attempt, IsolationLevel.ReadCommitted))
					{
						transactionScope.Open();

						using (var cmd = Database.CreateQuery(transactionScope, query.CommandText, 60))
						{
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
							// The object identifier is split into its type part, bound as the
							// class id, and its object part, bound as the object id.
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScTag, tag);
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);

							// A null result means the query matched no row. Only a non-null value
							// replaces the default right.
							var rightValue = cmd.ExecuteScalarAsInteger(5);
							if (rightValue != null)
							{
								right = new Right(rightValue.Value);
								globalCollection.Add(subjectId, objectId, tag, right);
							}
						}
					}
				}
				catch (Exception ex)
				{
					throw ExceptionHandler(ex);
				}

				return right;
			});
		}

		/// <summary>
		/// Loads every right the subject holds on objects of one class, across all tags, into the
		/// collection.
		/// </summary>
		public void Fetch(CoreObjectIdentifier subjectId, short classId, SourceLinkRightCollection globalCollection)
		{
			var query = BuildGetRightsBySubjectAndClassQuery(AccessControlStorageBuilder.ScSourceLinkRight);

			Driver.Retry(attempt =>
			{
				try
				{
					using (var transactionScope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScSourceLinkRight, attempt, IsolationLevel.ReadCommitted))
					{
						transactionScope.Open();

						using (var cmd = Database.CreateQuery(transactionScope, query.CommandText, 60))
						{
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectOid, subjectId.ObjectId);
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectCid, subjectId.TypeId);
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, classId);

							// The reader is declared outside the try so the finally block can
							// close it even when GetOrdinal or Read throws partway through the
							// rows.
							IDataReader dr = null;
							try
							{
								dr = cmd.ExecuteReader(5);

								var numberTag = dr.GetOrdinal(AccessControlStorageBuilder.ScTag);
								var numberObjectId = dr.GetOrdinal(AccessControlStorageBuilder.ScObjectId);
								var numberValue = dr.GetOrdinal(AccessControlStorageBuilder.ScValue);

								while (dr.Read())
								{
									var tag = Driver.ConvertToGuid(dr[numberTag]);
									var objectId = Driver.ConvertToInt32(dr[numberObjectId]);
									var value = Convert.ToInt32(dr[numberValue]);
									var right = new Right(value);

									// The class id comes from the argument rather than the row,
									// because the query already filtered on that class.
									globalCollection.Add(subjectId, classId, tag, objectId, right);
								}
							}
							finally
							{
								if (dr != null)
									dr.Close();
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
		/// Loads every right held on one object, across all subjects and tags, into the given
		/// collection.
		/// </summary>
		public void Fetch(CoreObjectIdentifier objectId, SourceLinkRightCollection collection)
		{
			var query = BuildGetRightsByObjectQuery(AccessControlStorageBuilder.ScSourceLinkRight);

			Driver.Retry(attempt =>
			{
				try
				{
					using (var transactionScope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScSourceLinkRight, attempt, IsolationLevel.ReadCommitted))
					{
						transactionScope.Open();

						using (var cmd = Database.CreateQuery(transactionScope, query.CommandText, 60))
						{
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, objectId.TypeId);
							query.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, objectId.ObjectId);

							using (var dr = cmd.ExecuteReader(5))
							{
								var numberTag = dr.GetOrdinal(AccessControlStorageBuilder.ScTag);
								var numberSubjectOid = dr.GetOrdinal(AccessControlStorageBuilder.ScSubjectOid);
								var numberSubjectCid = dr.GetOrdinal(AccessControlStorageBuilder.ScSubjectCid);
								var numberValue = dr.GetOrdinal(AccessControlStorageBuilder.ScValue);

								while (dr.Read())
								{
									var subjectOid = Driver.ConvertToInt32(dr[numberSubjectOid]);
									var subjectId = CoreObjectIdentifier.Create(Driver.ConvertToInt16(dr[numberSubjectCid]), subjectOid);
									var tag = Driver.ConvertToGuid(dr[numberTag]);
									var value = Convert.ToInt32(dr[numberValue]);
									Right right = new Right(value);
									// The object identifier passed in is reused for each row,
									// since the query filtered on its class and object parts.
									collection.Add(subjectId, objectId, tag, right);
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
		/// Builds an UPDATE that sets the value column for the single row matching all five key
		/// columns. The value is registered as a parameter along with the keys.
		/// </summary>
		private QueryData BuildUpdateSourceLinkRightQuery()
		{
			QueryData queryData = new QueryData();
			var table = GetTable(AccessControlStorageBuilder.ScSourceLinkRight);
			var builder = table.CreateUpdateCommand();
			var column = table.Columns[AccessControlStorageBuilder.ScValue];
			builder.AddColumn(column);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScSubjectOid];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScSubjectCid];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScClassId];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScTag];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScObjectId];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);

			queryData.CommandText = builder.ToCommandText();
			return queryData;
		}

		/// <summary>
		/// Writes each right in the collection over its existing row, inside the caller's scope. A
		/// leaf with no matching row changes nothing.
		/// </summary>
		public void Update(ITransactionScope scope, SourceLinkRightCollection collection)
		{
			try
			{
				var query = BuildUpdateSourceLinkRightQuery();

				using (var cmd = Database.CreateQuery(scope, query.CommandText, 60))
				{
					// Parameters are created once with placeholder values and their column types
					// captured. The loops below only overwrite values, so the same command object
					// is reused for every row.
					var subjOidparameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectOid, RunTimeConst.EmptyObjectId);
					var subjOidType = query.GetType(AccessControlStorageBuilder.ScSubjectOid);

					var subjCidparameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectCid, RunTimeConst.EmptyClassId);
					var subjCidType = query.GetType(AccessControlStorageBuilder.ScSubjectCid);

					var scParameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
					var scType = query.GetType(AccessControlStorageBuilder.ScClassId);

					var tagParameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScTag, Guid.Empty);
					var tagType = query.GetType(AccessControlStorageBuilder.ScTag);

					var objectIdParameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, Guid.Empty);
					var objectIdType = query.GetType(AccessControlStorageBuilder.ScObjectId);

					var valueParameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScValue, 0);
					var valueType = query.GetType(AccessControlStorageBuilder.ScValue);

					// The collection is nested as subject, then class id, then tag, then object id
					// mapped to a right. The outer parameters are set only when their level
					// changes.
					foreach (var enumSubj in collection)
					{
						Driver.SetValue(subjOidparameter, subjOidType, enumSubj.Key.ObjectId);
						Driver.SetValue(subjCidparameter, subjCidType, enumSubj.Key.TypeId);

						foreach (var enumSc in enumSubj.Value)
						{
							Driver.SetValue(scParameter, scType, enumSc.Key);
							foreach (var enumTag in enumSc.Value)
							{
								Driver.SetValue(tagParameter, tagType, enumTag.Key);
								foreach (var listObj in enumTag.Value)
								{
									Driver.SetValue(objectIdParameter, objectIdType, listObj.Key);

									// listObj.Value is the Right, and its Value is the integer
									// stored in the value column.
									var rightValue = listObj.Value.Value;
									Driver.SetValue(valueParameter, valueType, rightValue);

									// One statement runs per leaf. For example, two subjects each
									// holding one class, one tag and three objects give six
									// executions.
									cmd.ExecuteNonQuery();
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

		/// <summary>
		/// Wraps the collection in a SourceLinkRightDataReader over the table's schema, so the base
		/// Insert can stream the rows as a bulk copy instead of issuing one statement per row.
		/// </summary>
		private BulkCopyQueryData BuildInsertSourceLinkRightsQuery(SourceLinkRightCollection collection)
		{
			var queryData = new BulkCopyQueryData(new SourceLinkRightDataReader(GetTable(AccessControlStorageBuilder.ScSourceLinkRight)));

			queryData.Reader.SetData(collection);

			return queryData;
		}

		/// <summary>
		/// Adds new rows for every right in the collection, using the caller's scope through the
		/// base bulk insert.
		/// </summary>
		public void Insert(ITransactionScope scope, SourceLinkRightCollection collection)
		{
			var query = BuildInsertSourceLinkRightsQuery(collection);

			base.Insert(scope, query);
		}

		/// <summary>
		/// Builds a DELETE restricted by equality on all five key columns, so each execution
		/// removes at most the row for one subject, class, tag and object.
		/// </summary>
		private QueryData BuildDeleteSourceLinkRightQuery()
		{
			QueryData queryData = new QueryData();
			var table = GetTable(AccessControlStorageBuilder.ScSourceLinkRight);
			var builder = table.CreateDeleteCommand();
			var column = table.Columns[AccessControlStorageBuilder.ScSubjectCid];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScSubjectOid];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScClassId];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScTag];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);
			column = table.Columns[AccessControlStorageBuilder.ScObjectId];
			builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
			queryData.AddParameter(column);

			queryData.CommandText = builder.ToCommandText();
			return queryData;
		}

		/// <summary>
		/// Removes one row per leaf of the collection inside the caller's scope. The right values
		/// in the leaves are ignored; only the keys are bound.
		/// </summary>
		public void Delete(ITransactionScope scope, SourceLinkRightCollection collection)
		{
			try
			{
				var query = BuildDeleteSourceLinkRightQuery();

				using (var cmd = Database.CreateQuery(scope, query.CommandText, 60))
				{
					var subjOidparameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectOid, RunTimeConst.EmptyObjectId);
					var subjOidType = query.GetType(AccessControlStorageBuilder.ScSubjectOid);

					var subjCidparameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScSubjectCid, RunTimeConst.EmptyClassId);
					var subjCidType = query.GetType(AccessControlStorageBuilder.ScSubjectCid);

					var scParameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
					var scType = query.GetType(AccessControlStorageBuilder.ScClassId);

					var tagParameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScTag, Guid.Empty);
					var tagType = query.GetType(AccessControlStorageBuilder.ScTag);

					var objectIdParameter = query.CreateParameter(cmd, AccessControlStorageBuilder.ScObjectId, Guid.Empty);
					var objectIdType = query.GetType(AccessControlStorageBuilder.ScObjectId);

					foreach (var enumSubj in collection)
					{
						Driver.SetValue(subjOidparameter, subjOidType, enumSubj.Key.ObjectId);
						Driver.SetValue(subjCidparameter, subjCidType, enumSubj.Key.TypeId);

						foreach (var enumSc in enumSubj.Value)
						{
							Driver.SetValue(scParameter, scType, enumSc.Key);
							foreach (var enumTag in enumSc.Value)
							{
								Driver.SetValue(tagParameter, tagType, enumTag.Key);
								foreach (var listObj in enumTag.Value)
								{
									Driver.SetValue(objectIdParameter, objectIdType, listObj.Key);

									// A failing row is logged here before being rethrown. The
									// outer catch then wraps it through ExceptionHandler, and no
									// later rows are attempted.
									try
									{
										cmd.ExecuteNonQuery();
									}
									catch (Exception exception)
									{
										Tools.Log.Logger.Current.Error(exception);
										throw;
									}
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

		/// <summary>
		/// Deletes by identifier through the base class, passing the source-link table name. How
		/// the identifiers are matched is decided there.
		/// </summary>
		public void Delete(ITransactionScope scope, IReadOnlyList<CoreObjectIdentifier> collection)
		{
			base.Delete(scope, AccessControlStorageBuilder.ScSourceLinkRight, collection);
		}
	}
}
