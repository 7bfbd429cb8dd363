/*
 * Extends table settings with a link to the structure item that carries them.
 */
using Welletec.Polynom.Web.Api.Data.Models.TableView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UserTableSettings))]
public interface IUserTableSettings : ITableSettings
{
    /// <summary>
    /// It is get-only, so callers cannot reassign it through this interface.
    /// </summary>
    IStructureItemWithTableSettings StructureItem { get; }
}
