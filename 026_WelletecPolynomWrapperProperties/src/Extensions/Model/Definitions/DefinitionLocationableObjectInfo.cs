/*
 * Supplies location info for a single definition. DefinitionsTree is its only producer, and every
 * producer passed to GetPossibleLocations gets back just the default location in that tree.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions
{
    public class DefinitionLocationableObjectInfo : LocationableObjectInfo
    {
        internal IDefinition Definition => (IDefinition)LocateableApiObject;
        /// <summary>
        /// Unlike the group variant, the definition is passed to Location inside a one-element
        /// array.
        /// </summary>
        public override Location DefaultLocation => new Location(typeof(DefinitionsTree), new[] { Definition });

        public DefinitionLocationableObjectInfo(ILocateableApiObject locateableApiObject) : base(locateableApiObject)
        {
        }

        public override IEnumerable<Type> GetLocationProducers()
        {
            return new[]
                       {
                           typeof(DefinitionsTree)
                       };
        }

        public override IEnumerable<Location> GetPossibleLocations(Type locationProducer)
        {
            return new[] { DefaultLocation };
        }
    }
}
