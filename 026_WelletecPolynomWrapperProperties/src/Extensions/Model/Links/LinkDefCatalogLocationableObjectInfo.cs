/*
 * Describes where a link-definition catalog can be shown. LinkDefClassificationTree is the only
 * location producer it reports. The only location it offers pairs that tree type with the catalog
 * as its single object.
 */
using System;
using System.Collections.Generic;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using JetBrains.Annotations;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    /// <inheritdoc />
    public class LinkDefCatalogLocationableObjectInfo: LocationableObjectInfo
    {
        /// <inheritdoc />
        public LinkDefCatalogLocationableObjectInfo(ILocateableApiObject locateableApiObject) : 
            base(locateableApiObject)
        {
        }

        internal ILinkDefCatalog DefinitionCatalog
        {
            get
            {
                // The cast throws InvalidCastException unless the wrapped object is an
                // ILinkDefCatalog, as it is when LinkDefCatalog passes itself in.
                return (ILinkDefCatalog)LocateableApiObject;
            }
        }
        /// <inheritdoc />
        public override Location DefaultLocation
        {
            get
            {
                // A new Location is built on each read, with the catalog as its only object.
                Location cur = new Location(typeof(TreeView.LinkDefClassificationTree),
                    new ILocateableApiObject[] { DefinitionCatalog });
                return cur;
            }
        }

        /// <inheritdoc />
        [NotNull]
        public override IEnumerable<Type> GetLocationProducers()
        {
            yield return typeof(TreeView.LinkDefClassificationTree);
        }

        /// <inheritdoc />
        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            // The locationProducer argument is not checked, so any type yields this same single
            // default location.
            yield return DefaultLocation;
        }
    }
}
