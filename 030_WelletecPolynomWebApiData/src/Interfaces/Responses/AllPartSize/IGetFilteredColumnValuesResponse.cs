/*
 * Defines a response that carries a combination count and per-table filter results, plus the
 * inherited property owner, value, definition and measure entity containers.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetFilteredColumnValuesResponse))]

public interface IGetFilteredColumnValuesResponse : IPropertyOwnerContainer, IPropertyValueContainer, IPropertyDefinitionContainer
  , IMeasureEntityContainer

{

    /// <summary>
    /// Declared as long, so counts above 2,147,483,647, where multiplying column value counts can
    /// easily end up, still fit.
    /// </summary>
    long TotalCombinations { get; set; }
    /// <summary>
    /// Each entry is one table's result, identified by its TableAbsoluteCode.
    /// </summary>
    List<ITableFilterResult> Results { get; set; }

}
