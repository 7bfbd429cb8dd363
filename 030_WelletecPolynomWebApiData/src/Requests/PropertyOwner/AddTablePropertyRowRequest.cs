using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на добавление строки для свойства с типом "Таблица" (<see cref="Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.IProperty"/>).
/// </summary>
#pragma warning disable CS0618
public class AddTablePropertyRowRequest : WebApiRequest, IAddTablePropertyRowRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject Concept { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject Definition { get; set; }
}
#pragma warning restore CS0618
