using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

/// <summary>
/// Запрос на установку формул
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetFormulaPropertyValueRequest))]
public interface ISetFormulaPropertyValueRequest : IWebApiRequest
{
    /// <summary>
    /// Владелец
    /// </summary>
    IIdentifiableObject Owner { get; set; }

    /// <summary>
    /// Values
    /// </summary>
    List<IFormulaPropertyValueItem> Properties { get; set; }
}
