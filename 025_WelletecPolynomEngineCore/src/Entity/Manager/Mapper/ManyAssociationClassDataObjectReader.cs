/*
 * Loads rows of a to-many association whose link is described by extra association columns, and
 * files each row under its owner. Unlike the plain variant, this reader takes the owner's class id
 * from each row, so owners of different classes can share one result set. Each row yields two
 * identifiers: one for the data object built for TargetClass from the oid column, and a second one
 * built from the association oid and cid columns. The owner's collection must be an
 * AssociatedDataObjectCollection. It pairs the second identifier with the first, once for each
 * distinct association identifier.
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
    internal class ManyAssociationClassDataObjectReader : DataObjectReader
    {
        public IDictionary<CoreObjectIdentifier, DataObjectCollection> DataObjectCollections { private set; get; }

        public ManyAssociationClassDataObjectReader(CoreObjectRepository repository,
            IDictionary<CoreObjectIdentifier, DataObjectCollection> dataObjectCollections, IRunTimeClass targetClass, IRunTimeAssociationEnd associationEnd, DataObjectLoadType loadType)
            : base(repository, targetClass, loadType, associationEnd)
        {
            DataObjectCollections = dataObjectCollections;
        }

        public override void Read(IDataReader reader, IDictionary<CoreObjectIdentifier, DataObject> dataObjects)
        {
            int oidOrdinal = reader.GetOrdinal(StorageBuilder.Oid);
            int ownerOidOrdinal = reader.GetOrdinal(CoreObjectCommandBuilder.OwnerOidAlias);
            int ownerCidOrdinal = reader.GetOrdinal(CoreObjectCommandBuilder.OwnerCidAlias);
            // The association oid and cid column names are derived from AssociationEnd, so the
            // query must select those columns under exactly these names.
            int avoidOrdinal=reader.GetOrdinal(Mapper.StorageBuilder.AssociationColumnNameOid(AssociationEnd));
            int acidOrdinal=reader.GetOrdinal(Mapper.StorageBuilder.AssociationColumnNameCid(AssociationEnd));

            while (reader.Read())
            {
                int ownerOid = Driver.ConvertToInt32(reader[ownerOidOrdinal]);
                var ownerIdentifier=CoreObjectIdentifier.Create(Driver.ConvertToInt16(reader[ownerCidOrdinal]), ownerOid);
                DataObjectCollection dataCollection;
                if (DataObjectCollections.TryGetValue(ownerIdentifier, out dataCollection))
                {
                    int oid = Driver.ConvertToInt32(reader[oidOrdinal]);
                    int avoid=Driver.ConvertToInt32(reader[avoidOrdinal]);
                    var aidentifier = CoreObjectIdentifier.Create(Driver.ConvertToInt16(reader[acidOrdinal]), avoid);
                    DataObject dataObject = Mapper.TryCreateDataObject(Repository, TargetClass, oid, reader, LoadType);
                    dataObjects[dataObject.Identifier] = dataObject;
                    // The duplicate check uses the association identifier, not the target's, so
                    // two links to the same target are both kept, while a repeated link row is
                    // added only once.
                    if (!dataCollection.Contains(aidentifier))
                        ((AssociatedDataObjectCollection)dataCollection).Add(aidentifier, dataObject.Identifier);
                }
            }
        }
    }
}
