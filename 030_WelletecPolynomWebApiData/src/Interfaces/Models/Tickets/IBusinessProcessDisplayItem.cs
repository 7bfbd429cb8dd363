using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Models.Tickets;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;

/// <summary>
/// Интерфейс этапа бизнес-процесса
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(BusinessProcessDisplayItem))]
public interface IBusinessProcessDisplayItem : IAccessControlObject
{
    /// <summary>
    /// Текущий пользователь, который ответственен за выполнение этапа
    /// </summary>
    IUser? CurrentAccountableUser { get; set; }

    /// <summary>
    /// Указывает что можно задавать текущего ответственного за выполнение этапа
    /// </summary>
    bool CanSetCurrentAccountableUser { get; set; }

    /// <summary>
    /// Суть работы, которая выполняется на этом этапе
    /// </summary>
    string NatureOfWork { get; set; }

    /// <summary>
    /// Название задачи
    /// </summary>
    string TaskName { get; set; }

    /// <summary>
    /// Указывает завершен или нет этап бизнес процесса
    /// </summary>
    bool IsCompleted { get; set; }

    /// <summary>
    /// Дата завершения
    /// </summary>
    DateTime? DateOfCompletion { get; set; }

    /// <summary>
    /// Указывает можно ли удалить этап
    /// </summary>
    bool CanDelete { get; set; }

    /// <summary>
    /// Перечень допустимых исполнителей для данного этапа
    /// </summary>
    List<IUser>? AvailableAccountableUsers { get; set; }
}
