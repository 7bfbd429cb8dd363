using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.TableView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// Only TableContractProperty is registered as a derived type, so other implementations serialize
/// as the base interface without extra members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TableContractProperty))]
public interface ITableContractProperty : INamedObject
{
    /// <summary>
    /// Указывает, что свойство выбрано для отображения в таблице
    /// </summary>
    /// <value>
    /// <see langword="true"/> - свойство выбрано для отображения в таблице;<br/>
    /// <see langword="false"/> - свойство не выбрано для отображения в таблице.
    /// </value>
    bool IsSelected { get; set; }
}
