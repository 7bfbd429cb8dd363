/*
 * Loads the target side of a to-many association for a batch of owners and files each result row
 * under its owner. Each row carries an owner oid and a target oid. The owner oid, paired with
 * ObjectClass's type id, selects a collection from DataObjectCollections, and rows whose owner has
 * no entry there are ignored. Each kept row becomes a data object in the shared dataObjects map,
 * and its identifier is added once to the owner's collection, which must be a
 * SimpleDataObjectCollection.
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
    internal class ManyAssociatedDataObjectReader : DataObjectReader
    {
        public IDictionary<CoreObjectIdentifier, DataObjectCollection> DataObjectCollections { private set; get; }
        /// <summary>
        /// The owners' class. Its TypeId is paired with each row's owner oid to build the lookup
        /// key, so every owner in the result set is read as an instance of this one class.
        /// </summary>
        public IRunTimeClass ObjectClass { private set; get; }

        public ManyAssociatedDataObjectReader(CoreObjectRepository repository,
            IDictionary<CoreObjectIdentifier, DataObjectCollection> dataObjectCollections, IRunTimeClass objectClass,
            IRunTimeClass targetClass, IRunTimeAssociationEnd associationEnd, DataObjectLoadType loadType)
            : base(repository, targetClass, loadType, associationEnd)
        {
            DataObjectCollections = dataObjectCollections;
            ObjectClass = objectClass;
        }

        public override void Read(IDataReader reader, IDictionary<CoreObjectIdentifier, DataObject> dataObjects)
        {
            int ownerOidOrdinal = reader.GetOrdinal(CoreObjectCommandBuilder.OwnerOidAlias);
            int oidOrdinal = reader.GetOrdinal(StorageBuilder.Oid);

            while (reader.Read())
            {
                int ownerOid = Driver.ConvertToInt32(reader[ownerOidOrdinal]);
                var ownerIdentifier = CoreObjectIdentifier.Create(ObjectClass.TypeId, ownerOid);
                DataObjectCollection dataCollection;
                if (DataObjectCollections.TryGetValue(ownerIdentifier, out dataCollection))
                {
                    int oid = Driver.ConvertToInt32(reader[oidOrdinal]);
                    var identifier = CoreObjectIdentifier.Create(TargetClass.TypeId, oid);
                    DataObject dataObject = Mapper.TryCreateDataObject(Repository, TargetClass, oid, reader, LoadType);
                    // Indexer assignment, so a target reached through several owners is kept only
                    // once in the map, and a later row replaces the earlier entry.
                    dataObjects[dataObject.Identifier] = dataObject;
                    if (!dataCollection.Contains(identifier))
                        ((SimpleDataObjectCollection)dataCollection).Add(dataObject.Identifier);
                }
            }
        }
    }
}
