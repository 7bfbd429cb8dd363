/*
 * One column stored in hierarchical table settings: the property qualifier it shows, and the
 * measure unit its values are displayed in.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// TableColumnDefinition is the registered implementation; other types serialize with the members
/// of this interface and both of its bases.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Models.TableView.TableColumnDefinition))]
public interface ITableColumnDefinition : IHaveId, IAccessControlObject
{
	/// <summary>
	/// Id of the property qualifier
	/// </summary>
	IPropertyQualifier PropertyQualifier { get; set; }

	/// <summary>
	/// Measure unit
	/// </summary>
	IMeasureUnit MeasureUnit { get; set; }
}
