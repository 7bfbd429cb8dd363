using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на установку выражения для свойства с типом "Вычисляемое" (<see cref="ApiModels.PropertyValueType.FormulaProperty"/>).
/// </summary>
#pragma warning disable CS0618
public class SetFormulaPropertyValueRequest : WebApiRequest, ISetFormulaPropertyValueRequest
{
    /// <inheritdoc/>
    public List<IFormulaPropertyValueItem> Properties { get; set; } = null!;

    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }
}
#pragma warning restore CS0618
