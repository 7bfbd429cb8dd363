/*
 * Shapes one object returned by a property search: a classifiable object with access right and
 * icon, plus a table row, classification paths, applicability and nested results.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.PropertySearchResultObject))]
public interface IPropertySearchResultObject: IClassifiableObject, IHaveAccessRight, IHaveIcon
{
    INamedObject TableRow { get;set; }
    /// <summary>
    /// Each inner list is one path of named objects. The outer list, like InnerObjects, may be
    /// null, while TableRow is declared non-nullable.
    /// </summary>
    List<List<INamedObject>>? MultiClassificationPaths { get; set; }
    Applicability Applicability { get; set; }
    List<IPropertySearchResultObject>? InnerObjects { get; set; }
}
