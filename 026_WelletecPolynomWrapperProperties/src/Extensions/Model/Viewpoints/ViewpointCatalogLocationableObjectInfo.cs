/*
 * Describes where a viewpoint catalog and a viewpoint group can be placed: each class wraps an API
 * object, casts it to its specific interface, and names the classification tree as its one
 * location producer. Both offer exactly one location, with the wrapped object as the path.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints
{
    internal class ViewpointCatalogLocationableObjectInfo : LocationableObjectInfo
    {
        public ViewpointCatalogLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the constructor received an
        /// IViewpointCatalog.
        /// </summary>
        internal IViewpointCatalog ViewpointCatalog => (IViewpointCatalog)LocateableApiObject;

        /// <summary>
        /// Built anew on every read, with the catalog as the only path element.
        /// </summary>
        public override Location DefaultLocation => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { ViewpointCatalog });

        public override IEnumerable<Type> GetLocationProducers() => new[] { typeof(ClassificationTree) };

        /// <summary>
        /// Gives the same single location whatever producer type is passed; the argument is not
        /// read.
        /// </summary>
        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            var result = new List<Location>();
            result.Add(new Location(typeof(ClassificationTree), new ILocateableApiObject[] { ViewpointCatalog }));
            return result;
        }
    }

    internal class ViewpointCatalogNodeLocationableObjectInfo : LocationableObjectInfo
    {
        public ViewpointCatalogNodeLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException unless the constructor received an IViewpointGroup.
        /// </summary>
        internal IViewpointGroup ViewpointGroup => (IViewpointGroup)LocateableApiObject;

        public override Location DefaultLocation => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { ViewpointGroup });

        public override IEnumerable<Type> GetLocationProducers() => new[] { typeof(ClassificationTree) };

        /// <summary>
        /// Reuses DefaultLocation, so the possible and default locations stay identical.
        /// </summary>
        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer) => new List<Location>() { DefaultLocation };
    }
}
