/*
 * Loads the targets of an ordered association for a single owner into one
 * OrderedDataObjectCollection, keyed by position. Each row's position comes from the role's index
 * column, or from the Index counter when that column is null. The data object is stored in the
 * shared map for every row. A target that is already in the collection is skipped, and a taken
 * position is bumped to the next free one.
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
    internal class OrderedAssociatedDataObjectReader : DataObjectReader
    {
        /// <summary>
        /// This index is used for objects with unknown index values in the relevant column
        /// </summary>
        public int Index { get; private set; }

        public DataObjectCollection DataCollection { private set; get; }
        public IRunTimeRole TargetRole { private set; get; }

        public OrderedAssociatedDataObjectReader(CoreObjectRepository repository,
            DataObjectCollection dataCollection, IRunTimeClass targetClass,
            IRunTimeRole targetRole, IRunTimeAssociationEnd associationEnd, DataObjectLoadType loadType, int index)
            : base(repository, targetClass, loadType, associationEnd)
        {
            Index = index;
            DataCollection = dataCollection;
            TargetRole = targetRole;
        }

        public override void Read(IDataReader reader, IDictionary<CoreObjectIdentifier, DataObject> dataObjects)
        {
            int oidOrdinal = reader.GetOrdinal(StorageBuilder.Oid);
            int indexOrdinal = reader.GetOrdinal(CoreObjectStorageBuilder.IndexColumnName(TargetRole));

            var orderedDataCollection = (OrderedDataObjectCollection) DataCollection;
            while (reader.Read())
            {
                int oid = Driver.ConvertToInt32(reader[oidOrdinal]);
                var indexObject = reader[indexOrdinal];
                // This is a post-increment. With Index starting at 0, two null rows get positions
                // 0 and 1, and Index ends at 2.
                int sourceIndex = indexObject != DBNull.Value ? Convert.ToInt32(indexObject) : Index++;
                var identifier = CoreObjectIdentifier.Create(TargetClass.TypeId, oid);
                while (orderedDataCollection.ContainsKey(sourceIndex)) sourceIndex++;
                DataObject dataObject = Mapper.TryCreateDataObject(Repository, TargetClass, oid, reader, LoadType);
                dataObjects[dataObject.Identifier] = dataObject;
                if (orderedDataCollection.Contains(identifier)) continue;
                orderedDataCollection.Add(sourceIndex, dataObject.Identifier);
            }
        }
    }
}
