/*
 * Exposes a full-MDM user task definition to the API layer by index-based reads and change events.
 * It layers two interface views on the business-process-item base: the input-command members and
 * the name. GetValue asks the base first and then tests each interface member in turn. The first
 * match sets the value and stops the search. ProcessPropertyChangedEvent maps full-MDM property
 * names to the same metadata members, so reads and notifications share one key for each member.
 */
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class UserTaskDefinitionImpl : BusinessProcessItemDefinitionImpl, IUserTaskDefinitionImpl
{
    /// <summary>
    /// Конструктор для объекта архитектурной модели.
    /// </summary>
    internal UserTaskDefinitionImpl(ObjectManager objectManager, IUserTaskDefinition fullMdmUserTaskDefinition)
        : base(objectManager, Meta.UserTaskDefinition, fullMdmUserTaskDefinition)
    {
        // Keeps the typed wrapper that every read below uses; the base gets the same object.
        UserTaskDefinition = fullMdmUserTaskDefinition;
    }
    
    public IUserTaskDefinition UserTaskDefinition { get; }
    
    /// <summary>
    /// Same wrapped object under its naming interface, for callers that need only that view.
    /// </summary>
    public IAbleToHaveName AbleToHaveName => UserTaskDefinition;
    
    /// <summary>
    /// Same wrapped object under its input-command interface view.
    /// </summary>
    public IBusinessProcessItemDefinitionWithInputCommand BusinessProcessItemDefinitionWithInputCommand => UserTaskDefinition;
    
    /// <inheritdoc />
    protected override bool GetValue(byte index, out object? value)
    {
        // Inherited members resolve first; the checks below run only for indexes the base does not
        // know.
        if (base.GetValue(index, out value))
        {
            return true;
        }

        // Interface members are matched with both the concrete metadata type and the index, unlike
        // the one-argument Match used for a class's own members.
        if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputStatusValue.Match(Meta.UserTaskDefinition, index))
        {
            // The status is cast to byte before boxing, so readers get a byte, not the property's
            // declared type.
            value = (byte)UserTaskDefinition.InputStatusValue;
            return true;
        }
        
        if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandName.Match(Meta.UserTaskDefinition, index))
        {
            // Read through the interface cast rather than directly on the wrapper, so the
            // interface's InputCommandName is the one returned.
            value = ((IBusinessProcessItemDefinitionWithInputCommand)UserTaskDefinition).InputCommandName;
            return true;
        }
        
        if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode.Match(Meta.UserTaskDefinition, index))
        {
            value = UserTaskDefinition.InputCommandIconCode;
            return true;
        }
        
        if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation.Match(Meta.UserTaskDefinition, index))
        {
            value = UserTaskDefinition.InputEventHeaderFoundation;
            return true;
        }
        
        if (Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader.Match(Meta.UserTaskDefinition, index))
        {
            value = UserTaskDefinition.InputNotificationHeader;
            return true;
        }
        
        if (Meta.IntfAbleToHaveName.Name.Match(Meta.UserTaskDefinition, index))
        {
            value = UserTaskDefinition.Name;
            return true;
        }
        
        // No base or interface member matched, which tells the caller the index belongs to no
        // member of this type.
        return false;
    }

    /// <inheritdoc />
    protected override bool SetValue(byte index, object? value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        return false;
    }

    /// <inheritdoc />
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        // Base events are queued first; each check below is independent and queues one event when
        // its name matches.
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        // Each event pairs the concrete metadata type with the interface member, the same key that
        // GetValue matches on.
        if (propertyName == nameof(IBusinessProcessItemDefinitionWithInputCommand.InputStatusValue))
        {
            EnqueuePropertyEvent(Meta.UserTaskDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputStatusValue);
        }
        
        if (propertyName == nameof(IBusinessProcessItemDefinitionWithInputCommand.InputCommandName))
        {
            EnqueuePropertyEvent(Meta.UserTaskDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandName);
        }
        
        if (propertyName == nameof(IBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode))
        {
            EnqueuePropertyEvent(Meta.UserTaskDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode);
        }
        
        if (propertyName == nameof(IBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation))
        {
            EnqueuePropertyEvent(Meta.UserTaskDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation);
        }
        
        if (propertyName == nameof(IBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader))
        {
            EnqueuePropertyEvent(Meta.UserTaskDefinition, Meta.IntfBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader);
        }
        
        if (propertyName == nameof(IAbleToHaveName.Name))
        {
            EnqueuePropertyEvent(Meta.UserTaskDefinition, Meta.IntfAbleToHaveName.Name);
        }
    }
}
