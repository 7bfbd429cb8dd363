/*
 * Resolves the ticket interface by a fixed identifier and exposes descriptors for its attributes
 * and roles. Code can then read or write ticket members through the engine without a concrete
 * ticket class. Every accessor calls RunTimeInterface anew and indexes into AllMembers at a
 * hard-coded position, so each number here is bound to the member order the model reports.
 * Attributes occupy positions 20 through 32 and roles 33 through 38, each taken once and in
 * ascending order. A swap between an attribute and a role makes the cast throw
 * InvalidCastException, while a swap between two attributes goes unnoticed and returns the wrong
 * member.
 */
using Welletec.Polynom.Engine.Core.Exceptions;
namespace Welletec.Polynom.Wrapper.Tickets;

public static class ITicketDataProxy
{
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        // The identifier must match the one the model registers for the ticket interface; what
        // happens when none matches is decided by the factory call.
        return Welletec.Polynom.Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(new Guid("2f87b075-7735-730a-9708-9b4b0c449044"));
    }

    /// <summary>
    /// Атрибут AttributeNumber: Псевдоним
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNumber
    {
        get
        {
            // Lowest position this proxy reads. Each accessor below adds one to the previous
            // index, so inserting a member earlier in the model's order shifts every index in this
            // class.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[20];
        }
    }

    /// <summary>
    /// Атрибут AttributeNumber_H1: Номер H1
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNumber_H1
    {
        get
        {
            // Positions 20, 21 and 22 hold the three number attributes side by side.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[21];
        }
    }

    /// <summary>
    /// Атрибут AttributeNumber_H2: Номер H2
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNumber_H2
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[22];
        }
    }

    /// <summary>
    /// Атрибут AttributeDateOfCreation: Дата создания
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDateOfCreation
    {
        get
        {
            // The date attributes sit at 23, 26, 27 and 28; status and priority, at 24 and 25,
            // fall between the creation date and the start date.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[23];
        }
    }

    /// <summary>
    /// Атрибут AttributeStatus: Статус
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeStatus
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[24];
        }
    }

    /// <summary>
    /// Атрибут AttributePriority: Приоритет
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributePriority
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[25];
        }
    }

    /// <summary>
    /// Атрибут AttributeDateOfStart: Дата начала
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDateOfStart
    {
        get
        {
            // Start, planned completion and completion dates are consecutive at 26, 27 and 28.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[26];
        }
    }

    /// <summary>
    /// Атрибут AttributePlannedDateOfCompletion: Запланированная дата выполнения
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributePlannedDateOfCompletion
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[27];
        }
    }

    /// <summary>
    /// Атрибут AttributeDateOfCompletion: Дата выполнения
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDateOfCompletion
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[28];
        }
    }

    /// <summary>
    /// Атрибут AttributeStructureItemLocation: Расположение структурного элемента
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeStructureItemLocation
    {
        get
        {
            // The two location attributes are at 29 and 31, with the nature attribute between them
            // at 30.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[29];
        }
    }

    /// <summary>
    /// Атрибут AttributeNature: Вид заявки
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNature
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[30];
        }
    }

    /// <summary>
    /// Атрибут AttributeObjectLocation: Расположение объекта
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeObjectLocation
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[31];
        }
    }

    /// <summary>
    /// Атрибут AttributeNumberUniquenessSupport: Выделение уникального номера
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeNumberUniquenessSupport
    {
        get
        {
            // Last attribute position; everything from 33 onward is read as a role.
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[32];
        }
    }

    /// <summary>
    /// First role position. It is cast to the role type, so an attribute left at 33 after a model
    /// change throws here.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTicketsManager
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[33];
        }
    }

    /// <summary>
    /// Position 34, cast to a role descriptor like the other role accessors.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleCreator
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[34];
        }
    }

    /// <summary>
    /// Position 35.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleBusinessProcess
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[35];
        }
    }

    /// <summary>
    /// Position 36.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleRecord
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[36];
        }
    }

    /// <summary>
    /// Position 37.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTicketUserOptions
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[37];
        }
    }

    /// <summary>
    /// Position 38 is the highest index this proxy reads.
    /// </summary>
    public static Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole RoleTicketUnreadStatusTokenData
    {
        get
        {
            return (Welletec.Polynom.Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[38];
        }
    }
}
