using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на установку связанных свойств «Ссылка», «Выражение через внешний параметр» и т.д. указанному владельцу
/// (<see cref="ISetLinkedPropertyValuesRequest.Owner"/>).
/// </summary>
public class SetLinkedPropertyValuesRequest : WebApiRequest, ISetLinkedPropertyValuesRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }

    /// <inheritdoc/>
    public List<ILinkedPropertyValueItem> Properties { get; set; } = null!;
}
