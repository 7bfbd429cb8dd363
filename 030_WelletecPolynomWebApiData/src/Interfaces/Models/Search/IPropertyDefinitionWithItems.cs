/*
 * Describes a property definition together with the item lists needed to build a search condition
 * on it: enumeration items of each value kind, set items, measure units and table columns. It
 * joins the plain definition, group membership and qualifier contracts.
 */
using ElementType = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums.IEnumPropertyDefinitionItem;
using EnumStringType = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums.IEnumStringItem;
using EnumBoolType = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums.IEnumBoolItem;
using EnumIntType = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums.IEnumIntItem;
using EnumDoubleType = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums.IEnumDoubleItem;
using SetType = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.ISetPropertyDefinitionItem;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

/// <summary>
/// The concrete class is registered without a type discriminator, so a value written through this
/// interface carries that class's properties, and a runtime type that is not listed falls back to
/// the interface's own members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Search.PropertyDefinitionWithItems))]
public interface IPropertyDefinitionWithItems : IPropertyDefinition, IBaseGroupMember, IPropertyQualifier
{
    /// <summary>
    /// None of these lists is declared nullable, but nothing here requires any of them to be
    /// non-empty or to match the property's value kind.
    /// </summary>
    List<ElementType> EnumItems { get; set; }
    List<EnumStringType> EnumStringItems { get; set; }
    List<EnumBoolType> EnumBoolItems { get; set; }
    List<EnumIntType> EnumIntItems { get; set; }
    List<EnumDoubleType> EnumDoubleItems { get; set; }
    List<SetType> SetItems { get; set; }
    List<IMeasureUnit> MeasureUnits { get; set; } 
    List<IPropertyDefinition> TableColumns { get; set; }
}
