/*
 * Works out where a classification element can be shown in tree views. The wrapped object is
 * treated as an IElement. Its default location is the classification tree under its owner group.
 * Possible locations are built for the requested producer from the element's parent groups,
 * reference-entry items and scopes. Each location path starts with the element itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    internal class ClassificationItemLocationableObjectInfo : LocationableObjectInfo
    {
        public ClassificationItemLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        
        /// <summary>
        /// The cast throws InvalidCastException if the wrapped object is not an IElement.
        /// </summary>
        internal IElement Element => (IElement)this.LocateableApiObject;

        public override Location DefaultLocation => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Element, Element.OwnerGroup });

        public override IEnumerable<Type> GetLocationProducers()
        {
            return new[] { typeof(ClassificationTree), typeof(ScopeTree) };
        }

        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            var res = new List<Location>();

            // Subclasses of ClassificationTree also match, but the locations built here still name
            // ClassificationTree itself as the producer.
            if (locationProducer == typeof(ClassificationTree) || locationProducer.IsSubclassOf(typeof(ClassificationTree)))
            {
                res.AddRange(Element.ParentGroups.Select(node => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Element, node as ILocateableApiObject })));
                // Parent groups that are reference entries add one extra location per item of
                // their data, after the plain parent-group locations.
                foreach (var referenceEntry in Element.ParentGroups.OfType<IReferenceEntry>())
                {
                    res.AddRange(referenceEntry.ReferenceEntryItemData.Select(referenceEntryItem => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Element, referenceEntryItem })));
                }
            }
            else if(locationProducer == typeof(ScopeTree))
            {
                // Each scope gives one element→scope path, then one element→parent→scope path per
                // parent group; with 2 scopes and 3 parents that is 8 locations.
                foreach (var scope in Element.Scopes)
                {
                    res.Add(new Location(typeof(ScopeTree), new ILocateableApiObject[] { Element, scope as ILocateableApiObject }));
                    res.AddRange(Element.ParentGroups.Select(parent => new Location(typeof(ScopeTree), new ILocateableApiObject[] { Element, parent as ILocateableApiObject, scope as ILocateableApiObject })));
                }
            }
            // Any other producer type yields an empty list.
            return res;
        }
    }
}
