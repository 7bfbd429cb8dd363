namespace Welletec.Polynom.Wrapper.Tickets;

/// <summary>
/// Прокси-класс для типа ITicketMessageData
///</summary>
public static class ITicketMessageDataProxy
{
    /// <summary>
    /// Классификатор, представляющий данный тип в RunTimeModel
    /// </summary>
    public static Engine.Runtimemodel.Interfaces.IRunTimeInterface RunTimeInterface()
    {
        // The classifier is looked up by this fixed GUID on every call and nothing is cached, so
        // each property below repeats the lookup. Changing the GUID points every member at a
        // different classifier.
        return Engine.Runtimemodel.Classes.RunTimeModelManagerFactory.GetRunTimeInterface(System.Guid.Parse("ded391d3-dfca-be10-d942-8c659fbe000a"));
    }

    /// <summary>
    /// Атрибут Body описанный в классификаторе ITicketMessageData, представленный в RunTimeModel
    /// </summary>
    public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeBody
    {
        // Members are taken by position in AllMembers, not by name. Positions 1 to 7 must follow
        // the classifier's member order, and index 0 is not used by this class. If members are
        // reordered, these properties silently return the wrong attribute or fail the cast.
        get => (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[1];
    }

    /// <summary>
    /// Атрибут DateOfCreation описанный в классификаторе ITicketMessageData, представленный в RunTimeModel
    /// </summary>
    public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeDateOfCreation
    {
        get => (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[2];
    }

    /// <summary>
    /// Атрибут IsEdited описанный в классификаторе ITicketMessageData, представленный в RunTimeModel
    /// </summary>
    public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeIsEdited
    {
        get => (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[3];
    }

    /// <summary>
    /// Атрибут MessageType описанный в классификаторе ITicketMessageData, представленный в RunTimeModel
    /// </summary>
    public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeMessageType
    {
        get => (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[4];
    }

    /// <summary>
    /// Атрибут Header описанный в классификаторе ITicketMessageData, представленный в RunTimeModel
    /// </summary>
    public static Engine.Runtimemodel.Interfaces.IRunTimeAttribute AttributeHeader
    {
        get => (Engine.Runtimemodel.Interfaces.IRunTimeAttribute)RunTimeInterface().AllMembers[5];
    }

    /// <summary>
    /// Роль Owner описанная в классификаторе ITicketMessageData, представленная в RunTimeModel
    /// </summary>
    public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleOwner
    {
        // Positions 6 and 7 are cast to IRunTimeRole, so they must hold roles. An attribute at
        // either position makes the cast throw InvalidCastException.
        get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[6];
    }

    /// <summary>
    /// Роль Author описанная в классификаторе ITicketMessageData, представленная в RunTimeModel
    /// </summary>
    public static Engine.Runtimemodel.Interfaces.IRunTimeRole RoleAuthor
    {
        get => (Engine.Runtimemodel.Interfaces.IRunTimeRole)RunTimeInterface().AllMembers[7];
    }
}
