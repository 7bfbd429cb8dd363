/*
 * Places a standard reference in the classification tree. The reference alone is both its default
 * location and its only possible location, and ClassificationTree is its only location producer.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences
{
    class StandardReferenceLocationableObjectInfo : LocationableObjectInfo
    {
        public StandardReferenceLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        /// <summary>
        /// This throws InvalidCastException if the wrapped object does not implement IReference.
        /// </summary>
        internal IReference Reference => (IReference)LocateableApiObject;

        public override Location DefaultLocation => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { Reference });

        public override System.Collections.Generic.IEnumerable<Type> GetLocationProducers()
        {
            return new[] { typeof(ClassificationTree) };
        }

        public override System.Collections.Generic.IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            // The result is always one location, whichever producer type is passed in.
            return new[] { DefaultLocation };
        }
    }
}
