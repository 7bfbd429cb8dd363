using System.Data;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.AccessControl.Mappers
{
    /// <summary>
    /// Reads and writes the default right of whole classes (SC_DEFAULTCLSRGT: class id, value).
    /// </summary>
    internal class DefaultClassRightMapper : RightMapperAbstract
    {
        private static string TableName => AccessControlStorageBuilder.ScDefaultClassRight;

        public DefaultClassRightMapper(StorageBuilder storageBuilder, AccessControlRepository accessControlRepository)
            : base(storageBuilder, accessControlRepository)
        {
        }

        public void Fetch(DefaultClassRightCollection collection)
        {
            var table = GetTable(TableName);
            var select = table.CreateSelectCommand();
            select.AddColumns(table.Columns);
            var commandText = select.ToCommandText();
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
                                using (IDataReader reader = query.ExecuteReader(5))
                                {
                                    int classOrd = reader.GetOrdinal(AccessControlStorageBuilder.ScClassId);
                                    int valueOrd = reader.GetOrdinal(AccessControlStorageBuilder.ScValue);
                                    while (reader.Read())
                                    {
                                        collection.ReplaceOrAdd(Convert.ToInt32(reader[classOrd]), new Right(Convert.ToInt32(reader[valueOrd])));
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

        private void Execute(ITransactionScope scope, QueryData data, DefaultClassRightCollection collection, bool withValue)
        {
            try
            {
                using (IQuery cmd = Database.CreateQuery(scope, data.CommandText, 60))
                {
                    IDbDataParameter classIdParameter = data.CreateParameter(cmd, AccessControlStorageBuilder.ScClassId, 0);
                    DbType classIdDbType = data.GetType(AccessControlStorageBuilder.ScClassId);
                    IDbDataParameter valueParameter = withValue ? data.CreateParameter(cmd, AccessControlStorageBuilder.ScValue, 0) : null;
                    DbType valueDbType = withValue ? data.GetType(AccessControlStorageBuilder.ScValue) : DbType.Int32;
                    foreach (var item in collection)
                    {
                        Driver.SetValue(classIdParameter, classIdDbType, item.Key);
                        if (withValue)
                        {
                            Driver.SetValue(valueParameter, valueDbType, item.Value.Value);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public void Insert(ITransactionScope scope, DefaultClassRightCollection collection)
        {
            var table = GetTable(TableName);
            var data = new QueryData();
            data.AddParameter(table.Columns[AccessControlStorageBuilder.ScClassId]);
            data.AddParameter(table.Columns[AccessControlStorageBuilder.ScValue]);
            data.CommandText = table.CreateDefaultInsertCommandText();
            Execute(scope, data, collection, true);
        }

        public void Update(ITransactionScope scope, DefaultClassRightCollection collection)
        {
            var table = GetTable(TableName);
            var data = new QueryData();
            ISqlUpdateBuilder builder = table.CreateUpdateCommand();
            IColumn column = table.Columns[AccessControlStorageBuilder.ScValue];
            builder.AddColumn(column);
            data.AddParameter(column);
            column = table.Columns[AccessControlStorageBuilder.ScClassId];
            data.AddParameter(column);
            builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
            data.CommandText = builder.ToCommandText();
            Execute(scope, data, collection, true);
        }

        public void Delete(ITransactionScope scope, DefaultClassRightCollection collection)
        {
            var table = GetTable(TableName);
            var data = new QueryData();
            ISqlDeleteBuilder builder = table.CreateDeleteCommand();
            IColumn column = table.Columns[AccessControlStorageBuilder.ScClassId];
            data.AddParameter(column);
            builder.Where.ConditionTree.Add(LogicalOperator.And, new ColumnInfo(column), ComparisonMethod.Eq, column.Name);
            data.CommandText = builder.ToCommandText();
            Execute(scope, data, collection, false);
        }
    }
}
