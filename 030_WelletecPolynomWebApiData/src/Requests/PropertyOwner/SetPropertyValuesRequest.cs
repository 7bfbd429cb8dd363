using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на установку свойствам объекта (<see cref="ISetPropertyValuesRequest.Owner"/>) определенных значений (<see cref="ISetPropertyValuesRequest.Properties"/>).
/// </summary>
public class SetPropertyValuesRequest : WebApiRequest, ISetPropertyValuesRequest
{
    /// <summary>Инициализирует новый экземпляр <see cref="SetPropertyValuesRequest"/>.</summary>
    public SetPropertyValuesRequest()
    {
    }

    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }

    /// <inheritdoc/>
    public IAblePropertyValuesRequest Values { get; set; } = new AblePropertyValuesRequest();

    /// <inheritdoc/>
    public List<IPropertyValueItem> Properties { get; set; } = [];

    /// <inheritdoc/>
    public List<IIdentifiableObject> AddedOwnConcepts { get; set; } = [];

    /// <inheritdoc/>
    public List<IIdentifiableObject> DeletedOwnConcepts { get; set; } = [];

    /// <inheritdoc/>
    public List<IIdentifiableObject> DeletedOwnProperties { get; set; } = [];

    /// <inheritdoc/>
    public List<IIdentifiableObject> DeletedDynamicProperties { get; set; } = [];
}
