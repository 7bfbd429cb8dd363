/*
 * Base for mappers that work on CoreObject storage. It exposes the model manager and a storage
 * builder cast to CoreObjectStorageBuilder. It also has helpers that add association parameters,
 * refill an object from a DataObject, and bulk-delete through a virtual table. Its exception
 * handler logs each error and turns ORM uniqueness errors into core ones that carry schema info.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    #region Using Directives

    using Runtimemodel.Interfaces;
    using Engine.Core.Entity.Object;
    using Orm.DbContext;
    using System;
    using Orm.Interfaces;
    using System.Data;
    using Exceptions;
    using Welletec.Polynom.Tools.Log;
    using Welletec.Polynom.Engine.DataLayer;

    #endregion

    internal abstract class CoreObjectMapperAbstract : Mapper
    {
        #region Constructors

        protected CoreObjectMapperAbstract(CoreObjectStorageBuilder storageBuilder)
            : base((StorageBuilder)storageBuilder)
        {
            ;
        }

        #endregion

        #region Properties

        protected IRunTimeModelManager ModelManager { get { return StorageBuilder.ModelManager; } }
        protected CoreObjectStorageBuilder StorageBuilder { get { return (CoreObjectStorageBuilder)base.StorageBuilder; } }

        #endregion

        #region Methods

        protected void CreateAssociationParameter(IDbCommand command,
                                                     IRunTimeClassifierMember member, int? objectId, short? classId)
        {
            try
            {
                // Both parts of the association must be set. If either is null, both parameters
                // are null; for example, objectId 5 with classId null writes null to both columns.
                if (objectId != null && classId != null)
                {
                    // The column names come from the member; the object id goes in as Int32 and
                    // the class id as Int16.
                    Driver.CreateParameter(command, StorageBuilder.DerivedNames.AssociationColumnNameOid(member),
                        DbType.Int32, objectId.Value);
                    Driver.CreateParameter(command, StorageBuilder.DerivedNames.AssociationColumnNameCid(member),
                        DbType.Int16, classId.Value);
                }
                else
                {
                    Driver.CreateParameter(command, StorageBuilder.DerivedNames.AssociationColumnNameOid(member),
                        DbType.Int32, null);
                    Driver.CreateParameter(command, StorageBuilder.DerivedNames.AssociationColumnNameCid(member),
                        DbType.Int16, null);
                }

            }
            catch (Exception ex)
            {
                throw Global.ExceptionHandler(ex);
            }
        }

        protected void RefreshObjectData(CoreObject obj, DataObject dataObject, bool force)
        {
            try
            {
                obj.FillThisFromDataObject(dataObject, force);
                // The object is marked loaded only after the fill succeeds.
                obj.SetLoaded();
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        protected void ExecuteDelete(ITransactionScope scope, QueryManyData data)
        {
            try
            {
                // The steps run in order: the WHERE rows are bulk-copied into a virtual table,
                // then the delete command that refers to it runs, then the table is dropped.
                Database.CreateVirtualTable(scope, data.WhereData.Table);
                data.WhereData.Table.CreateBulkCopyQuery().Execute(scope, data.WhereData.Reader, 5);
                using (var q = Database.CreateQuery(scope, data.CommandText, 60))
                {
                    q.ExecuteNonQuery();
                    Database.DropTable(scope.Connection, scope.Transaction, data.WhereData.Table);
                }
            }
            catch (Exception ex)
            {
                throw ExceptionHandler(ex);
            }
        }

        public override Exception ExceptionHandler(Exception ex)
        {
            Logger.Current.Error(ex);

            // An exception that is already a core uniqueness error is returned as is, so it is not
            // wrapped twice.
            if (ex is UniquenessWriteCoreException)
                return ex;

            // Other exceptions go through the driver's translation first; only a resulting
            // UniquenessWriteException gets wrapped with the schema.
            ex = Driver.ExceptionHandler(ex);
            var uex = ex as Orm.Exceptions.UniquenessWriteException;
            if (uex != null)
            {
                var coreException = new UniquenessWriteCoreException(uex);
                coreException.SetSchemaInfo(Schema);
                return coreException;
            }
            return ex;
        }

        #endregion
    }
}
