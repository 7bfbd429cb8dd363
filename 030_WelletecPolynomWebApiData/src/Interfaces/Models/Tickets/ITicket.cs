using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Models.Tickets;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;

/// <summary>
/// Интерфейс Заявки
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Ticket))]
public interface ITicket : INamedObject, IPropertyValueOwner, IHaveDescription
{
    /// <summary>
    /// Можно ли редактировать название 
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - название можно менять;<br/>
    /// <see langword="false"/> - название менять нельзя.
    /// </value>
    bool CanEditName { get; set; }

    /// <summary>
    /// Можно ли менять описание
    /// </summary>  
    /// <value>
    /// <see langword="true"/> - описание можно менять;<br/>
    /// <see langword="false"/> - описание менять нельзя.
    /// </value>
    bool CanEditDescription { get; set; }

    /// <summary>
    /// Состояние заявки
    /// </summary>
    TicketStatus Status { get; set; }

    /// <summary>
    /// Можно ли менять приоритет
    /// </summary>  
    /// <value>
    /// <see langword="true"/> - приоритет можно менять;<br/>
    /// <see langword="false"/> - приоритет менять нельзя.
    /// </value>
    bool CanEditPriority { get; set; }

    /// <summary>
    /// Приоритет заявки
    /// </summary>
    TicketPriority Priority { get; set; }

    /// <summary>
    /// Создатель
    /// </summary>
    IUser? Creator { get; set; }

    /// <summary>
    /// Можно ли менять ответственного за выполнение
    /// </summary>  
    /// <value>
    /// <see langword="true"/> - ответственный за выполнение можно менять;<br/>
    /// <see langword="false"/> - ответственный за выполнение менять нельзя.
    /// </value>
    bool CanEditCurrentAccountableUser { get; set; }

    /// <summary>
    /// Ответственный за выполнение
    /// </summary>
    IUser? CurrentAccountableUser { get; set; }

    /// <summary>
    /// Дата создания
    /// </summary>
    DateTime DateOfCreation { get; set; }

    /// <summary>
    /// Дата окончания
    /// </summary>
    DateTime? DateOfCompletion { get; set; }

    /// <summary>
    /// Дата начала
    /// </summary>
    DateTime? DateOfStart { get; set; }

    /// <summary>
    /// Можно ли менять ожидаемую дату
    /// </summary>  
    /// <value>
    /// <see langword="true"/> - ожидаемая дата окончания можно менять;<br/>
    /// <see langword="false"/> - ожидаемая дата окончания менять нельзя.
    /// </value>
    bool CanEditPlannedDateOfCompletion { get; set; }

    /// <summary>
    /// Ожидаемая дата окончания
    /// </summary>
    DateTime? PlannedDateOfCompletion { get; set; }

    /// <summary>
    /// Можно ли менять номер
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - номер можно менять;<br/>
    /// <see langword="false"/> - номер менять нельзя.
    /// </value>
    bool CanEditNumber { get; set; }

    /// <summary>
    /// Номер заявки
    /// </summary>
    string Number { get; set; }

    /// <summary>
    /// Характер
    /// </summary>
    TicketNature Nature { get; set; }

    /// <summary>
    /// Можно ли менять характер
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - характер можно менять;<br/>
    /// <see langword="false"/> - характер менять нельзя.
    /// </value>
    bool CanEditNature { get; set; }

    /// <summary>
    /// Единица структуры, для которой создавалась заявка
    /// </summary>
    IClassificationObject? StructureItem { get; set; }

    /// <summary>
    /// Место объекта в которой создавалась заявка
    /// </summary>
    string? StructureItemLocation { get; set; }

    /// <summary>
    /// Можно ли менять место в структуре
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - место в структуре можно менять;<br/>
    /// <see langword="false"/> - место в структуре менять нельзя.
    /// </value>
    bool CanEditStructureItemLocation { get; set; }

    /// <summary>
    /// Объект заявки
    /// </summary>
    IClassificationObject? TicketObject { get; set; }

    /// <summary>
    /// Место объкта
    /// </summary>
    string? ObjectLocation { get; set; }

    /// <summary>
    /// Можно ли менять место объекта
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - место объекта можно менять;<br/>
    /// <see langword="false"/> - место объекта менять нельзя.
    /// </value>
    bool CanEditObjectLocation { get; set; }

    /// <summary>
    /// Можно ли удалять заявку
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - заявку можно удалить;<br/>
    /// <see langword="false"/> - заявку нельзя удалить.
    /// </value>
    bool CanDelete { get; set; }

    /// <summary>
    /// Можно ли отозвать заявку
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - заявку можно отозвать;<br/>
    /// <see langword="false"/> - заявку нельзя отозвать.
    /// </value>
    bool CanRevoke { get; set; }

    /// <summary>
    /// Можно ли редактировать прикрепленные файлы
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - файлы можно редактировать;<br/>
    /// <see langword="false"/> - файлы редактировать нельзя.
    /// </value>
    bool CanEditAttachments { get; set; }

    /// <summary>
    /// Можно ли редактировать дополнительные свойства
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - дополнительные свойства можно редактировать;<br/>
    /// <see langword="false"/> - дополнительные свойства редактировать нельзя.
    /// </value>
    bool CanEditAdditionalProperties { get; set; }

    /// <summary>
    /// Можно ли добавлять этапы согласования
    /// </summary>    
    /// <value>
    /// <see langword="true"/> - этапы согласования можно добавлять;<br/>
    /// <see langword="false"/> - этапы согласования добавлять нельзя.
    /// </value>
    bool CanAddApprovementStage { get; set; }
}
