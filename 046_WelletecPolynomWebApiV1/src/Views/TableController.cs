/*
 * Table view endpoints: each POST action asks the base class for an API instance with the
 * request's cancellation token, takes its table source and passes the bound request to one
 * matching method, so the controller holds no state of its own. Actions that yield data wrap the
 * result in a JsonResult, and actions that only change settings return an empty 200. Each route
 * segment is the action's own name through nameof, so renaming a method changes its URL.
 */
using Welletec.Polynom.Web.Api.Common;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Table;
using Welletec.Polynom.Web.Exceptions;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Polynom.Web.Api.V1.Views;

/// <summary>
/// Контроллер табличных представлений.
/// </summary>
[Authorize]
[ApiVersion("1")]
public class TableController : WebApiControllerBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TableController"/> class.
    /// </summary>
    /// <param name="authorizationService">Сервис авторизации.</param>
    /// <param name="services">Провайдер сервисов.</param>
    public TableController(IPolynomAuthorizationService authorizationService, IServiceProvider services)
        : base(authorizationService, services)
    {
    }

    /// <summary>
    /// Возвращает таблицу.
    /// </summary>
    [HttpPost(nameof(GetTable))]
    [Consumes("application/json")]
    [Produces("application/json")]
    public async Task<ActionResult<ITable>> GetTable([FromBody] IGetTableRequest request, CancellationToken cancellationToken)
    {
        // A missing body is rejected here, before the API is resolved; GetTable alone binds
        // explicitly with FromBody and makes this check.
        if (request == null) throw new RequestNullException();

        // MVC binds this token to the HTTP request, and it is passed to both API resolution and
        // the table query, so an aborted request can stop them if they observe it.
        var api = await GetApi(cancellationToken);
        var table = await api.GetTableSource().GetTableAsync(request, cancellationToken);
        // JsonResult writes JSON whatever the Accept header says, and it serializes the runtime
        // type of the returned object rather than only the members of the declared interface.
        return new JsonResult(table);
    }
    
    /// <summary>
    /// Возвращает значения для фильтра.
    /// </summary>
    [HttpPost(nameof(GetFilterValues))]
    public async Task<ActionResult<IPropertyValueContainer>> GetFilterValues(IGetFilterValuesRequest request, CancellationToken cancellationToken)
    {
        // The bound request goes unchanged to the table source, which produces the filter values
        // container.
        var api = await GetApi(cancellationToken);
        var result = await api.GetTableSource().GetFilterValues(request, cancellationToken);
        return new JsonResult(result);
    }

    /// <summary>
    /// Возвращает сведения о колонках.
    /// </summary>
    [HttpPost(nameof(GetColumnsInfo))]
    public async Task<ActionResult<IGetColumnsInfoResponse>> GetColumnsInfo(IGetColumnsInfoRequest request, CancellationToken cancellationToken)
    {
        // Forwards the request to GetColumnsInfoAsync; any exception from the table source reaches
        // the framework's error handling as it is.
        var api = await GetApi(cancellationToken);
        var result = await api.GetTableSource().GetColumnsInfoAsync(request, cancellationToken);
        return new JsonResult(result);
    }

    /// <summary>
    /// Возвращает настройки таблицы.
    /// </summary>
    [HttpPost(nameof(GetSettings))]
    public async Task<ActionResult<IHierarchicalTableSettings>> GetSettings(IGetTableSettingsRequest request, CancellationToken cancellationToken)
    {
        // Reads the hierarchical table settings; CreateTableColumnDefinition and
        // SetOverrideSettings also return this settings type.
        var api = await GetApi(cancellationToken);
        var settings = await api.GetTableSource().GetSettingsAsync(request, cancellationToken);
        return new JsonResult(settings);
    }

    /// <summary>
    /// Создаёт определение колонки таблицы.
    /// </summary>
    [HttpPost(nameof(CreateTableColumnDefinition))]
    public async Task<ActionResult<IHierarchicalTableSettings>> CreateTableColumnDefinition(ICreateTableColumnDefinitionRequest request, CancellationToken cancellationToken)
    {
        // Unlike DeleteTableColumnDefinition, creation sends back the settings produced by the
        // table source, so the client receives them in the same response.
        var api = await GetApi(cancellationToken);
        var settings = await api.GetTableSource().CreateTableColumnDefinitionAsync(request, cancellationToken);
        return new JsonResult(settings);
    }

    /// <summary>
    /// Удаляет определение колонки таблицы.
    /// </summary>
    [HttpPost(nameof(DeleteTableColumnDefinition))]
    public async Task<ActionResult> DeleteTableColumnDefinition(IDeleteTableColumnDefinitionRequest request, CancellationToken cancellationToken)
    {
        // Deletion returns no body; the empty 200 only confirms that the table source call
        // finished without throwing.
        var api = await GetApi(cancellationToken);
        await api.GetTableSource().DeleteTableColumnDefinitionAsync(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Устанавливает переопределённые настройки таблицы.
    /// </summary>
    [HttpPost(nameof(SetOverrideSettings))]
    public async Task<ActionResult<IHierarchicalTableSettings>> SetOverrideSettings(ISetOverrideSettingRequest request, CancellationToken cancellationToken)
    {
        // The override call returns settings, which are sent back as JSON, while the inheritance
        // call returns nothing.
        var api = await GetApi(cancellationToken);
        var result = await api.GetTableSource().SetOverrideTableSettingsAsync(request, cancellationToken);
        return new JsonResult(result);
    }

    /// <summary>
    /// Устанавливает наследование настроек таблицы.
    /// </summary>
    [HttpPost(nameof(SetInheritanceSettings))]
    public async Task<ActionResult> SetInheritanceSettings(ISetInheritanceSettings request, CancellationToken cancellationToken)
    {
        // Inheritance is switched through its own table source method and answers with an empty
        // 200.
        var api = await GetApi(cancellationToken);
        await api.GetTableSource().SetTableSettingsInheritanceAsync(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Изменяет единицу измерения колонки.
    /// </summary>
    [HttpPost(nameof(UpdateMeasureUnitOfColumn))]
    public async Task<ActionResult> UpdateMeasureUnitOfColumn(IUpdateMeasureUnitOfColumnRequest request, CancellationToken cancellationToken)
    {
        // The measure unit change is fully delegated; the controller itself checks neither the
        // column nor the unit.
        var api = await GetApi(cancellationToken);
        await api.GetTableSource().UpdateMeasureUnitOfColumnAsync(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Изменяет порядок колонок.
    /// </summary>
    [HttpPost(nameof(UpdatePositionOfColumns))]
    public async Task<ActionResult> UpdatePositionOfColumns(IUpdatePositionOfColumnsRequest request, CancellationToken cancellationToken)
    {
        // Shares its request type with UpdatePositionOfColumnsForUser; the two differ only in
        // which table source method receives the request.
        var api = await GetApi(cancellationToken);
        await api.GetTableSource().UpdatePositionOfColumnsAsync(request, cancellationToken);
        return Ok();
    }
    
    /// <summary>
    /// Изменяет порядок колонок для пользователя.
    /// </summary>
    [HttpPost(nameof(UpdatePositionOfColumnsForUser))]
    public async Task<ActionResult> UpdatePositionOfColumnsForUser(IUpdatePositionOfColumnsRequest request, CancellationToken cancellationToken)
    {
        // The per-user form of column reordering, sent to UpdatePositionOfColumnsForUserAsync.
        var api = await GetApi(cancellationToken);
        await api.GetTableSource().UpdatePositionOfColumnsForUserAsync(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Изменяет колонки для пользователя.
    /// </summary>
    [HttpPost(nameof(UpdateColumnsForUser))]
    public async Task<ActionResult> UpdateColumnsForUser(IUpdateColumnsForUserRequest request, CancellationToken cancellationToken)
    {
        // Per-user column changes go to UpdateColumnsForUserAsync, and a successful call yields an
        // empty 200.
        var api = await GetApi(cancellationToken);
        await api.GetTableSource().UpdateColumnsForUserAsync(request, cancellationToken);
        return Ok();
    }

    /// <summary>
    /// Сбрасывает настройки пользователя.
    /// </summary>
    [HttpPost(nameof(ResetSettingsForUser))]
    public async Task<ActionResult> ResetSettingsForUser(IResetSettingsForUserRequest request, CancellationToken cancellationToken)
    {
        // Calls ResetUserSettingsAsync, whose name differs from the action's; the route still
        // follows the action name ResetSettingsForUser.
        var api = await GetApi(cancellationToken);
        await api.GetTableSource().ResetUserSettingsAsync(request, cancellationToken);
        return Ok();
    }
}
