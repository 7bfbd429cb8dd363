using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition;

/// <summary>Запрос на удаление колонки из заголовка таблицы.</summary>
public class RemoveColumnRequest : WebApiRequest, IRemoveColumnRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Identifier { get; set; } = null!;

    /// <inheritdoc/>
    public IIdentifiableObject ColumnIdentifier { get; set; } = null!;
}
