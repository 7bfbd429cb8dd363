using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyOwner;

/// <summary>
/// Запрос на удаление строки из свойства-таблицы (<see cref="Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.IProperty"/>).
/// </summary>
#pragma warning disable CS0618
public class RemoveTablePropertyRowRequest : AddTablePropertyRowRequest, IRemoveTablePropertyRowRequest
{
    /// <inheritdoc/>
    public int TargetRow { get; set; }
}
#pragma warning restore CS0618
