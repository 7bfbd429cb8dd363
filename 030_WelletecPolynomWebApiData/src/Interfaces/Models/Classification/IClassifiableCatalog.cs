/*
 * Catalog in the classification structure: a classifiable object with a class id and a structure
 * position, plus an item count.
 */
using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    [JsonDerivedType(typeof(ClassifiableCatalog))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IClassifiableCatalog : IClassifiableObject, IHaveClassId, IStructureItem
    {
        int Count { get; set; }

        /// <summary>
        /// Hides IClassifiableObject.Path with the same type; a single public property in the class
        /// can satisfy both.
        /// </summary>
        new List<INamedObject> Path { get; set; }
    }
}
