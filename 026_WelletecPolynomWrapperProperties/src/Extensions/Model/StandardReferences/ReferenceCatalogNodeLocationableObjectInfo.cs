/*
 * Describes where a group node can be shown in the classification tree, in the same way as the
 * catalog version. The default location holds the group alone. The possible locations begin with
 * that default and then add, for each reference entry item of the group, the item alone and the
 * group followed by the item.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    class ReferenceCatalogNodeLocationableObjectInfo : LocationableObjectInfo
    {
        public ReferenceCatalogNodeLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        /// <summary>
        /// The cast throws if the wrapped object is not an IGroup, so DefaultLocation and
        /// GetPossibleLocations fail the same way.
        /// </summary>
        internal IGroup Group => (IGroup)LocateableApiObject;

        public override Location DefaultLocation => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Group });

        public override IEnumerable<Type> GetLocationProducers()
        {
            return new[] { typeof(ClassificationTree) };
        }

        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            // A group with no entries yields just this single location, and a group with three
            // entries yields seven.
            var result = new List<Location>
            {
                DefaultLocation
            };

            foreach ( var references in Group.ReferenceEntryItemData )
            {
                result.Add(new Location(typeof(ClassificationTree), new ILocateableApiObject[] { references }));
                result.Add(new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Group, references }));
            }
            return result;
        }
    }
}
