using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на получение связанного свойства («Ссылка» или «Выражение через внешний параметр») объекта
/// (<see cref="IGetLinkedPropertyRequest.LinkedElement"/>) с его определением (<see cref="IGetLinkedPropertyRequest.Definition"/>).
/// </summary>
public class GetLinkedPropertyRequest : WebApiRequest, IGetLinkedPropertyRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject LinkedElement { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject Definition { get; set; }
}
