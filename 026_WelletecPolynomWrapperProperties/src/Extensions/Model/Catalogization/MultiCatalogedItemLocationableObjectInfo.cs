/*
 * Describes where a multi-cataloged item can be placed: the classification tree is its only
 * location producer, and its only location is that tree with just the wrapped object as the path.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization
{
    public class MultiCatalogedItemLocationableObjectInfo : LocationableObjectInfo
    {
        public MultiCatalogedItemLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException when read if the wrapped object is not an
        /// IMultiCatalogedItem.
        /// </summary>
        internal IMultiCatalogedItem GroupPropertyOwner => (IMultiCatalogedItem)LocateableApiObject;

        /// <summary>
        /// A new Location is built on each read.
        /// </summary>
        public override Location DefaultLocation => new Location(typeof(ClassificationTree), new ILocateableApiObject[] { LocateableApiObject });

        public override IEnumerable<Type> GetLocationProducers()
        {
            return new Type[] { typeof(ClassificationTree) };
        }

        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            // The argument is ignored, so every producer type yields the default location.
            return new[] { DefaultLocation };
        }
    }
}
