using System.Collections.Generic;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на установку табличному свойству (<see cref="ApiModels.PropertyValueType.TableProperty"/>) значения (<see cref="SetTablePropertyValuesRequest.Cells"/>).
/// </summary>
#pragma warning disable CS0618
public class SetTablePropertyValuesRequest : WebApiRequest, ISetTablePropertyValuesRequest
{
    /// <inheritdoc/>
    public List<ITableCellValueRequest> Cells { get; set; } = [];

    /// <inheritdoc/>
    public IAblePropertyValuesRequest Values { get; set; } = new AblePropertyValuesRequest();

    /// <inheritdoc/>
    public IIdentifiableObject Owner { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject Concept { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject Definition { get; set; }
}
#pragma warning restore CS0618
