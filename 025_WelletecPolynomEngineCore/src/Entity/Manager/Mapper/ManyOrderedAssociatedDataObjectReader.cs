/*
 * Loads the targets of an ordered to-many association for several owners at once. Each target goes
 * into its owner's OrderedDataObjectCollection at a numeric position. The position comes from the
 * role's index column, and a running counter is used when that column is null. A target that is
 * already in the collection is not added again. A position that is already taken is moved up to
 * the next free one, so no two entries share a key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Data;
using Welletec.Polynom.Engine.Orm.DbContext;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Mapper
{
    internal class ManyOrderedAssociatedDataObjectReader : DataObjectReader
    {
        public IDictionary<CoreObjectIdentifier, DataObjectCollection> DataCollections { private set; get; }
        public IRunTimeRole TargetRole { private set; get; }

        public ManyOrderedAssociatedDataObjectReader(CoreObjectRepository repository,
            IDictionary<CoreObjectIdentifier, DataObjectCollection> dataCollections, IRunTimeClass targetClass,
            IRunTimeRole targetRole, IRunTimeAssociationEnd associationEnd, DataObjectLoadType loadType)
            : base(repository, targetClass, loadType, associationEnd)
        {
            DataCollections = dataCollections;
            TargetRole = targetRole;
        }

        public override void Read(IDataReader reader, IDictionary<CoreObjectIdentifier, DataObject> dataObjects)
        {
            int ownerOidOrdinal = reader.GetOrdinal(CoreObjectCommandBuilder.OwnerOidAlias);
            int ownerCidOrdinal = reader.GetOrdinal(CoreObjectCommandBuilder.OwnerCidAlias);
            int oidOrdinal = reader.GetOrdinal(StorageBuilder.Oid);
            int indexOrdinal = reader.GetOrdinal(CoreObjectStorageBuilder.IndexColumnName(TargetRole));

            // This index is used for unknown index values in index column
            int index = 0;
            while (reader.Read())
            {
                int ownerOid = Driver.ConvertToInt32(reader[ownerOidOrdinal]);
                var ownerCid = Driver.ConvertToInt16(reader[ownerCidOrdinal]);
                DataObjectCollection dataCollection;
                if (DataCollections.TryGetValue(CoreObjectIdentifier.Create(ownerCid, ownerOid), out dataCollection))
                {
                    index++;
                    var orderedDataCollection = (OrderedDataObjectCollection) dataCollection;
                    int oid = Driver.ConvertToInt32(reader[oidOrdinal]);
                    object indexObject = reader[indexOrdinal];
                    int sourceIndex = indexObject != DBNull.Value ? Convert.ToInt32(indexObject) : index;
                    var identifier = CoreObjectIdentifier.Create(TargetClass.TypeId, oid);
                    DataObject dataObject = Mapper.TryCreateDataObject(Repository, TargetClass, oid, reader, LoadType);
                    dataObjects[dataObject.Identifier] = dataObject;
                    // The data object has already been stored in the map at this point, so a
                    // duplicate row refreshes the object without changing its position.
                    if (orderedDataCollection.Contains(identifier)) continue;
                    while (orderedDataCollection.ContainsKey(sourceIndex)) sourceIndex++;
                    orderedDataCollection.Add(sourceIndex, dataObject.Identifier);
                }
            }
        }
    }
}
