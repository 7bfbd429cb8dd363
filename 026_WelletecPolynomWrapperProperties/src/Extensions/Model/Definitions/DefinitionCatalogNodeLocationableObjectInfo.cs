/*
 * Supplies location info for a definition group. DefinitionsTree is the only producer it reports,
 * and the default location names that tree with the group itself as the object.
 * GetPossibleLocations ignores the producer it is given and always returns just that default.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions
{
    public class DefinitionCatalogNodeLocationableObjectInfo : LocationableObjectInfo
    {
        /// <summary>
        /// The cast throws InvalidCastException if the wrapped object is not an IDefinitionGroup.
        /// </summary>
        internal IDefinitionGroup DefinitionGroup => (IDefinitionGroup)LocateableApiObject;
        public override Location DefaultLocation => new Location(typeof(DefinitionsTree), (ILocateableApiObject)DefinitionGroup);

        public DefinitionCatalogNodeLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        public override IEnumerable<System.Type> GetLocationProducers()
        {
            return new[]
                       {
                           typeof(DefinitionsTree)
                       };
        }

        public override IEnumerable<Location> GetPossibleLocations(System.Type locationProducer)
        {
            return new[] { DefaultLocation };
        }
    }
}
