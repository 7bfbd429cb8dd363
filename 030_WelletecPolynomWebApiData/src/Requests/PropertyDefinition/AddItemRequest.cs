using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;

/// <summary>Запрос на добавление значения в список определений свойства перечислений. </summary>
public class AddItemRequest : WebApiRequest, IAddItemRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Identifier { get; set; } = null!;

    /// <inheritdoc/>
    public string? StringValue { get; set; }

    /// <inheritdoc/>
    public int? IntegerValue { get; set; }

    /// <inheritdoc/>
    public double? DoubleValue { get; set; }

    /// <inheritdoc/>
    public bool? BoolValue { get; set; }

    /// <inheritdoc/>
    public string? Description { get; set; }
}
