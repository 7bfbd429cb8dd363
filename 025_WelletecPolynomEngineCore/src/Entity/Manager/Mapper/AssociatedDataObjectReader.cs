/*
 * Loads the objects at the far end of a plain association from a result set. Each row's oid
 * column, together with the target class's type id, gives an identifier. The mapper builds a data
 * object from the row, and that object is stored in the caller's dictionary under its own
 * identifier. The row's identifier is then added once to the owning collection.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Data;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    internal class AssociatedDataObjectReader : DataObjectReader
    {
        public DataObjectCollection DataCollection { get; }
        public IRunTimeRole TargetRole { get; }

        public AssociatedDataObjectReader(CoreObjectRepository repository, DataObjectCollection dataCollection, IRunTimeClass targetClass, IRunTimeRole targetRole, IRunTimeAssociationEnd associationEnd, DataObjectLoadType loadType) : base(repository, targetClass, loadType, associationEnd)
        {
            DataCollection = dataCollection;
            TargetRole = targetRole;
        }

        public override void Read(IDataReader reader, IDictionary<CoreObjectIdentifier, DataObject> dataObjects)
        {
            var oidField = reader.GetOrdinal(StorageBuilder.Oid);
            // The cast throws InvalidCastException unless the collection supplied to the
            // constructor is a SimpleDataObjectCollection.
            var simpleDataCollection = (SimpleDataObjectCollection)DataCollection;
            while (reader.Read())
            {
                var oid = Driver.ConvertToInt32(reader[oidField]);
                var id = CoreObjectIdentifier.Create(TargetClass.TypeId, oid);

                var result = Mapper.TryCreateDataObject(Repository, TargetClass, oid, reader, LoadType);
                // The indexer overwrites instead of throwing, so a row that repeats an identifier
                // replaces the earlier object.
                dataObjects[result.Identifier] = result;
                // The Contains check keeps the collection free of duplicates when the same oid
                // appears on more than one row.
                if (!simpleDataCollection.Contains(id))
                {
                    simpleDataCollection.Add(id);
                }
            }
        }
    }
}
