/*
 * Reads and writes the default rights of class members. Each right is a row of class id, member
 * name and integer value in one access-control table. The two Fetch overloads load either every
 * row or the rows of one class into a DefaultClassMemberRightCollection. Each runs inside
 * Driver.Retry and opens a fresh read-only ReadCommitted scope on every attempt. Insert
 * bulk-copies a collection, while Update and Delete build one parameterised command and run it
 * once per class/member pair, all three inside a scope the caller supplies and without retry.
 * Errors go through the inherited ExceptionHandler, and the exception it returns is thrown.
 */
using Welletec.Polynom.Tools.Log;
using System.Data;
using Welletec.Polynom.Common.Internator;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Mappers.DataReaders;
using Welletec.Polynom.Engine.Core.AccessControl.Repositories;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers;

internal class DefaultClassMemberRightMapper : RightMapperAbstract
{
    public DefaultClassMemberRightMapper(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository)
        : base(storageBuilder, accessControlRepository)
    {
    }

    /// <summary>
    /// Loads every stored row into globalCollection and marks in flags each class id that occurs in
    /// the result. A class with no rows gets no mark. Rows are added as they are read, and nothing
    /// removes the rows of a failed attempt before the body runs again.
    /// </summary>
    public void Fetch(DefaultClassMemberRightCollection globalCollection, FetchFlagHelper flags)
    {
        var data = BuildSelectAllQuery(AccessControlStorageBuilder.ScDefaultClassMemberRight);
        Driver.Retry(attempt =>
        {
            try
            {
                // The attempt number is handed to the repository when the scope is created, and
                // the using declaration disposes the scope at the end of each attempt.
                using var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultClassMemberRight, attempt, IsolationLevel.ReadCommitted);
                scope.Open();
                using var command = Database.CreateQuery(scope, data.CommandText);
                using var reader = command.ExecuteReader();
                // Ordinals are resolved once from the column names, so the loop reads by index. A
                // missing column makes GetOrdinal throw before any row is read.
                var idxClase = reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);
                var idxMemberName = reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
                var idxValue = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
                while (reader.Read())
                {
                    // Convert.ToInt32 throws on DBNull, while Convert.ToString turns DBNull into
                    // an empty string. The member name stored is the value returned by the shared
                    // StringInternator, not the raw string.
                    var classTypeId = Convert.ToInt32(reader[idxClase]);
                    var memberName = StringInternator.Instance.Add(Convert.ToString(reader[idxMemberName]));
                    var right = new Right(Convert.ToInt32(reader[idxValue]));
                    flags.SetFetching(classTypeId);
                    globalCollection.Add(classTypeId, memberName, right);
                }
            }
            catch (Exception ex)
            {
                // ExceptionHandler returns the exception to throw, so the failure leaves the
                // lambda and reaches Driver.Retry.
                throw ExceptionHandler(ex);
            }
        }, 1000, 5);
    }

    /// <summary>
    /// Loads only the rows of one class, using a query parameterised on the class id. Unlike the
    /// full fetch it sets no fetch flags and never reads the class column, so every row is added
    /// under the classId argument.
    /// </summary>
    public void Fetch(int classId, DefaultClassMemberRightCollection globalCollection)
    {
        var data = BuildGetRightsByClassQuery(AccessControlStorageBuilder.ScDefaultClassMemberRight);
        Driver.Retry(attempt =>
        {
            try
            {
                using var scope = AccessCtrlRepository.EnsureReadonlyTransactionScope(AccessControlStorageBuilder.ScDefaultClassMemberRight, attempt, IsolationLevel.ReadCommitted);
                scope.Open();
                using var command = Database.CreateQuery(scope, data.CommandText);
                data.CreateParameter(command, AccessControlStorageBuilder.ScClassId, classId);
                using var reader = command.ExecuteReader();
                var idxMemberName = reader.GetOrdinal(AccessControlStorageBuilder.ScMemberName);
                var idxValue = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
                while (reader.Read())
                {
                    var memberName = StringInternator.Instance.Add(Convert.ToString(reader[idxMemberName]));
                    var value = Convert.ToInt32(reader[idxValue]);
                    var right = new Right(value);
                    globalCollection.Add(classId, memberName, right);
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }, 1000, 5);
    }

    /// <summary>
    /// Binds the collection to a DefaultClassMemberRightDataReader built over the table definition,
    /// so Insert streams the rows to the bulk copy through that reader.
    /// </summary>
    private BulkCopyQueryData BuildInsertDefaultClassMemberRightsQuery(DefaultClassMemberRightCollection collection)
    {
        var result = new BulkCopyQueryData(new DefaultClassMemberRightDataReader(GetTable(AccessControlStorageBuilder.ScDefaultClassMemberRight)));
        result.Reader.SetData(collection);
        return result;
    }

    public void Insert(ITransactionScope scope, DefaultClassMemberRightCollection collection)
    {
        var query = BuildInsertDefaultClassMemberRightsQuery(collection);
        Insert(scope, query);
    }

    /// <summary>
    /// Builds an UPDATE that sets the value column where both class id and member name match. Each
    /// AddParameter registers a column so that CreateParameter and GetType can later find it by
    /// column name.
    /// </summary>
    private QueryData BuildUpdateDefaultClassMemberRightsQuery()
    {
        var result = new QueryData();
        var table = GetTable(AccessControlStorageBuilder.ScDefaultClassMemberRight);
        var command = table.CreateUpdateCommand();
        var column = table.Columns[AccessControlStorageBuilder.ScValue];
        command.AddColumn(column);
        result.AddParameter(column);
        column = table.Columns[AccessControlStorageBuilder.ScClassId];
        command.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
        result.AddParameter(column);
        column = table.Columns[AccessControlStorageBuilder.ScMemberName];
        command.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
        result.AddParameter(column);
        result.CommandText = command.ToCommandText();
        return result;
    }

    /// <summary>
    /// Runs the update once per member of each class, reusing one command and rebinding its
    /// parameters each time. The parameters start with placeholder values (empty class id, empty
    /// string, 0), which are overwritten before every execution. The affected-row count is not
    /// checked, so a pair with no stored row changes nothing and raises no error. An empty
    /// collection runs no statement.
    /// </summary>
    public void Update(ITransactionScope scope, DefaultClassMemberRightCollection collection)
    {
        try
        {
            var queryData = BuildUpdateDefaultClassMemberRightsQuery();
            using var command = Database.CreateQuery(scope, queryData.CommandText);
            var paramClassId = queryData.CreateParameter(command, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
            var typeClassId = queryData.GetType(AccessControlStorageBuilder.ScClassId);
            var paramMemberName = queryData.CreateParameter(command, AccessControlStorageBuilder.ScMemberName, string.Empty);
            var typeMemberName = queryData.GetType(AccessControlStorageBuilder.ScMemberName);
            var paramValue = queryData.CreateParameter(command, AccessControlStorageBuilder.ScValue, 0);
            var typeValue = queryData.GetType(AccessControlStorageBuilder.ScValue);
            foreach (var rights in collection)
            {
                // The class id is bound once per outer entry and stays bound while all members of
                // that class are executed.
                Driver.SetValue(paramClassId, typeClassId, rights.Key);
                foreach (var memberKvp in rights.Value)
                {
                    Driver.SetValue(paramMemberName, typeMemberName, memberKvp.Key);
                    var right = memberKvp.Value;
                    Driver.SetValue(paramValue, typeValue, right.Value);
                    command.ExecuteNonQuery();
                }
            }
        }
        catch (Exception ex)
        {
            throw ExceptionHandler(ex);
        }
    }

    /// <summary>
    /// Uses the same WHERE clause as the update, without a SET part, so each execution removes the
    /// row of one class/member pair.
    /// </summary>
    private QueryData BuildDeleteDefaultClassMemberRightRightQuery()
    {
        var result = new QueryData();
        var table = GetTable(AccessControlStorageBuilder.ScDefaultClassMemberRight);
        var command = table.CreateDeleteCommand();
        var column = table.Columns[AccessControlStorageBuilder.ScClassId];
        command.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
        result.AddParameter(column);
        column = table.Columns[AccessControlStorageBuilder.ScMemberName];
        command.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Equal, column.Name);
        result.AddParameter(column);
        result.CommandText = command.ToCommandText();
        return result;
    }

    public void Delete(ITransactionScope scope, DefaultClassMemberRightCollection collection)
    {
        try
        {
            var data = BuildDeleteDefaultClassMemberRightRightQuery();
            using var command = Database.CreateQuery(scope, data.CommandText);
            var paramClassId = data.CreateParameter(command, AccessControlStorageBuilder.ScClassId, RunTimeConst.EmptyClassId);
            var typeClassId = data.GetType(AccessControlStorageBuilder.ScClassId);
            var paramMemberName = data.CreateParameter(command, AccessControlStorageBuilder.ScMemberName, string.Empty);
            var typeMemberName = data.GetType(AccessControlStorageBuilder.ScMemberName);
            foreach (var rights in collection)
            {
                Driver.SetValue(paramClassId, typeClassId, rights.Key);
                foreach (var memberKvp in rights.Value)
                {
                    Driver.SetValue(paramMemberName, typeMemberName, memberKvp.Key);
                    // A failing row is logged here and rethrown, and the outer handler then
                    // converts it. The first failure stops the remaining deletes, while the
                    // earlier ones stay in the caller's scope.
                    try
                    {
                        command.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        Logger.Current.Error(e);
                        throw;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            throw ExceptionHandler(ex);
        }
    }
}
