/*
 * Describes how a property definition can be compared: its type, its display name and the compare
 * operations it offers. PropertyDefinitionMetadata is the registered subtype.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Metadata;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(PropertyDefinitionMetadata))]
public interface IPropertyDefinitionMetadata
{
    PropertyType PropertyType { get; set; }
    bool IsComparable { get; set; }
    /// <summary>
    /// Elements are ICompareOperationMetadata, which registers no subtype, and IsComparable is a
    /// separate flag that is not derived from this list.
    /// </summary>
    List<ICompareOperationMetadata> CompareOperationsMetadata { get; set; }
    string DisplayName { get; set; }
}
