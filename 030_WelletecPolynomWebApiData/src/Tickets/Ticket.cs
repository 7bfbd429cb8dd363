using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Security;

namespace Welletec.Polynom.Web.Api.Data.Tickets;

/// <summary>
/// Задание
/// </summary>
public class Ticket : NamedObject
{
    /// <summary>
    /// Доступно ли переименовывание
    /// </summary>
    public bool CanEditName { get; set; }

    /// <summary>
    /// Описание задания
    /// </summary>
    public string? Description { get; set; }

    /// <summary>
    /// Доступно ли редактирование описания
    /// </summary>
    public bool CanEditDescription { get; set; }

    /// <summary>
    /// Статус
    /// </summary>
    public TicketStatus Status { get; set; }

    /// <summary>
    /// Приоритет
    /// </summary>
    public TicketPriority Priority { get; set; }

    /// <summary>
    /// Доступно ли редактирование приоритета
    /// </summary>
    public bool CanEditPriority { get; set; }

    /// <summary>
    /// Автор
    /// </summary>
    public User? Creator { get; set; }

    /// <summary>
    /// Ответственный
    /// </summary>
    public User? CurrentAccountableUser { get; set; }

    /// <summary>
    /// Доступно ли назначение ответственного
    /// </summary>
    public bool CanEditCurrentAccountableUser { get; set; }

    /// <summary>
    /// Дата создания
    /// </summary>
    public DateTime DateOfCreation { get; set; }

    /// <summary>
    /// Дата завершения. Может быть пустой, например, если статус задания - открыт.
    /// </summary>
    public DateTime? DateOfCompletion { get; set; }
    /// <summary>
    /// Дата начала
    /// </summary>
    public DateTime? DateOfStart { get; set; }

    /// <summary>
    /// Плановая дата завершения
    /// </summary>
    public DateTime? PlannedDateOfCompletion { get; set; }
    /// <summary>
    /// Доступно ли редактирование поля Плановая дата завершения
    /// </summary>
    public bool CanEditPlannedDateOfCompletion { get; set; }

    /// <summary>
    /// Номер билета
    /// </summary>
    public string? Number { get; set; }

    /// <summary>
    /// Доступно ли переименовывание номера задания
    /// </summary>
    public bool CanEditNumber { get; set; }

    /// <summary>
    /// Признак заявка/запрос/инцидент
    /// </summary>
    public TicketNature Nature { get; set; }

    /// <summary>
    /// Доступно ли переименовывание признака заявка/запрос/инцидент
    /// </summary>
    public bool CanEditNature { get; set; }

    /// <summary>
    /// Объект классификации инфраструктуры
    /// </summary>
    public ClassificationObject? StructureItem { get; set; }

    /// <summary>
    /// Местоположение ИЕИ в инфраструктуре
    /// </summary>
    public string? StructureItemLocation { get; set; }

    /// <summary>
    /// Доступно ли редактирование местоположения ИЕИ в инфраструктуре
    /// </summary>
    public bool CanEditStructureItemLocation { get; set; }

    /// <summary>
    /// Оборудование
    /// </summary>
    public ClassificationObject? TicketObject { get; set; }

    /// <summary>
    /// Местоположение ИЕИ
    /// </summary>
    public string? ObjectLocation { get; set; }

    /// <summary>
    /// Доступно ли редактирование местоположения ИЕИ
    /// </summary>
    public bool CanEditObjectLocation { get; set; }

    /// <summary>
    /// Можно ли удалить задание
    /// </summary>
    public bool CanDelete { get; set; }

    /// <summary>
    /// Может ли пользователь отменить свое задание
    /// </summary>
    public bool CanRevoke { get; set; }

    /// <summary>
    /// Может ли пользователь отредактировать вложения
    /// </summary>
    public bool CanEditAttachments { get; set; }

    /// <summary>
    /// Может ли пользователь отредактировать дополнительные свойства
    /// </summary>
    public bool CanEditAdditionalProperties { get; set; }

    /// <summary>
    /// A permission flag computed on the server, like the other Can properties, telling the client
    /// whether the user may add an approval stage to this ticket. DateOfCreation is not nullable,
    /// so a ticket without one holds DateTime.MinValue; the other dates are nullable and may be
    /// absent.
    /// </summary>
    public bool CanAddApprovementStage { get; set; }
}
