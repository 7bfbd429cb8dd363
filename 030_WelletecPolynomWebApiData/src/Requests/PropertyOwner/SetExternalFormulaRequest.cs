using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на установку выражения через внешний параметр для свойства с значением типа "Выражение через внешний параметр"
/// (<see cref="Welletec.Polynom.Web.Api.Data.Interfaces.Enums.PropertyValueType.ExternalFormula"/>) и типом значения свойства "Таблица"
/// (<see cref="Welletec.Polynom.Api.Metadata.Models.PropertyValueType.TableProperty"/>).
/// </summary>
#pragma warning disable CS0618
public class SetExternalFormulaRequest : WebApiRequest, ISetExternalFormulaRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Definition { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }
}
#pragma warning restore CS0618
