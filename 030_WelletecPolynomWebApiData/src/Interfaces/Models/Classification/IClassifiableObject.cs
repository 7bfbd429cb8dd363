/*
 * Base contract for classification items: a named object with icon, access rights and write
 * access, plus a path given as a list of named objects.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    [JsonDerivedType(typeof(ClassifiableObject))]
    [JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface IClassifiableObject : INamedObject, IHaveIcon, IHaveAccessRight, IHaveWriteAccess
    {
        List<INamedObject> Path { get; set; }
    }
}
