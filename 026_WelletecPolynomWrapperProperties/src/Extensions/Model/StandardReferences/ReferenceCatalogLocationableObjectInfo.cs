/*
 * Describes where a reference catalog can be shown in the classification tree. The default
 * location holds only the catalog. The list of possible locations gives the catalog alone and then
 * two more locations for each of its reference entry items: the item alone, and the catalog
 * followed by the item. Every location it produces names ClassificationTree as its producer.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    class ReferenceCatalogLocationableObjectInfo : LocationableObjectInfo
    {
        public ReferenceCatalogLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        /// <summary>
        /// A cast, not a conversion: this throws InvalidCastException if the wrapped object does
        /// not implement ICatalog.
        /// </summary>
        internal ICatalog Catalog => (ICatalog)LocateableApiObject;

        public override Location DefaultLocation => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { LocateableApiObject });

        public override IEnumerable<Type> GetLocationProducers()
        {
            return new[] { typeof(ClassificationTree) };
        }

        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            // The catalog-only location comes first, and the entry locations follow in enumeration
            // order. For example, a catalog with two entries yields 1 + 2 × 2 = 5 locations.
            var result = new List<Location>
            {
                new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Catalog })
            };
            foreach ( var references in Catalog.ReferenceEntryItemData )
            {
                result.Add(new Location(typeof(ClassificationTree), new ILocateableApiObject[] { references }));
                // The two-element path places the entry under its catalog, while the previous line
                // places the entry on its own.
                result.Add(new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Catalog, references }));
            }
            return result;
        }
    }
}
