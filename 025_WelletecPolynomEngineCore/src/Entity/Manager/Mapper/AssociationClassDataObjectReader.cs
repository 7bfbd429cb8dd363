/*
 * Loads association-class objects from a result set. Each row holds the association object's own
 * oid and the oid and class id of the object at the other end. The columns for the other end are
 * named by the storage builder from the association end. The mapper builds the association object,
 * which goes into the caller's dictionary. The collection records which association object belongs
 * to each associated identifier.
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
    internal class AssociationClassDataObjectReader : DataObjectReader
    {
        public DataObjectCollection DataCollection { get; }
        public IRunTimeRole TargetRole { get; }

        public AssociationClassDataObjectReader(CoreObjectRepository repository, DataObjectCollection dataCollection, IRunTimeClass targetClass, IRunTimeRole targetRole, IRunTimeAssociationEnd associationEnd, DataObjectLoadType loadType) : base(repository, targetClass, loadType, associationEnd)
        {
            DataCollection = dataCollection;
            TargetRole = targetRole;
        }

        public override void Read(IDataReader reader, IDictionary<CoreObjectIdentifier, DataObject> dataObjects)
        {
            var oidField = reader.GetOrdinal(StorageBuilder.Oid);
            // Ordinals are looked up once before the loop. GetOrdinal throws if a column derived
            // from the association end is missing from the result set.
            var associatedOidField = reader.GetOrdinal(Repository.StorageBuilder.AssociationColumnNameOid(AssociationEnd));
            var associatedCidField = reader.GetOrdinal(Repository.StorageBuilder.AssociationColumnNameCid(AssociationEnd));
            var assocCollection = (AssociatedDataObjectCollection)DataCollection;

            while (reader.Read())
            {
                var oid = Driver.ConvertToInt32(reader[oidField]);
                var associatedOid = Driver.ConvertToInt32(reader[associatedOidField]);
                // The class id is read as Int16 and the oid as Int32. Combining both keeps objects
                // of different classes that share an oid apart.
                var associatedCid = Driver.ConvertToInt16(reader[associatedCidField]);
                var associatedId = CoreObjectIdentifier.Create(associatedCid, associatedOid);

                var result = Mapper.TryCreateDataObject(Repository, TargetClass, oid, reader, LoadType);
                dataObjects[result.Identifier] = result;
                // Only the first row for an associated identifier is paired in the collection.
                // Later rows still replace the object in the dictionary but leave the pairing
                // unchanged.
                if (!assocCollection.Contains(associatedId))
                {
                    assocCollection.Add(associatedId, result.Identifier);
                }
            }
        }
    }
}
