using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;

/// <summary>Запрос на добавления колонки в заголовок таблицы.</summary>
public class AddColumnRequest : WebApiRequest, IAddColumnRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Identifier { get; set; } = null!;

    /// <inheritdoc/>
    public IIdentifiableObject ColumnIdentifier { get; set; } = null!;
}
