/*
 * Exposes a wrapped business process command to the API through index-based dispatch. Operations,
 * reads and writes go to the base ModelObjectImpl first. This class handles an index only when the
 * base reports false. Name, icon code and comment flag are read from the wrapped
 * IBusinessProcessCommand, and the one operation runs the command with a caller comment. Property
 * changes on the wrapped object become queued API property events for the same three members.
 */
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class BusinessProcessCommandImpl : ModelObjectImpl, IBusinessProcessCommandImpl
{
    /// <summary>
    /// The wrapped command is kept in a typed property, so the members below need no cast of the
    /// object handed to the base constructor.
    /// </summary>
    internal BusinessProcessCommandImpl(ObjectManager objectManager, IBusinessProcessCommand fullMdmBusinessProcessCommand)
        : base(objectManager, Meta.BusinessProcessCommand, fullMdmBusinessProcessCommand, true)
    {
        BusinessProcessCommand = fullMdmBusinessProcessCommand;
    }

    public IBusinessProcessCommand BusinessProcessCommand { get; }

    public IAbleToHaveName AbleToHaveName => BusinessProcessCommand;

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;

        // Parameter 0 is the comment string; what the caller gets back is the result of
        // ReturnVoid.
        if (Meta.BusinessProcessCommand.ExecuteByComment.Match(index))
        {
            var comment = operationImpl.GetParam<System.String>(0);
            BusinessProcessCommand.Execute(comment);
            return operationImpl.ReturnVoid();
        }

        return false;          
    }


    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;

        // Name belongs to the name-bearing interface, so it is matched against this index in the
        // context of the command meta rather than as a member of Meta.BusinessProcessCommand.
        if (Meta.IntfAbleToHaveName.Name.Match(Meta.BusinessProcessCommand, index))
        {
            value = BusinessProcessCommand.Name;
            return true;
        }


        if (Meta.BusinessProcessCommand.IconCode.Match(index))
        {
            value = BusinessProcessCommand.IconCode;
            return true;
        }

        if (Meta.BusinessProcessCommand.IsUserCommentNeeded.Match(index))
        {
            value = BusinessProcessCommand.IsUserCommentNeeded;
            return true;
        }

        return false;
    }

    /// <summary>
    /// This type adds no writable member, so any index the base rejects yields false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;

        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        switch (propertyName)
        {
            // The labels use nameof on the wrapper interface, so a renamed property there stays in
            // step at compile time; names with no case queue nothing beyond what the base did.
            case nameof(IBusinessProcessCommand.Name):
                EnqueuePropertyEvent(Meta.BusinessProcessCommand, Meta.IntfAbleToHaveName.Name);
                break;
            case nameof(IBusinessProcessCommand.IconCode):
                EnqueuePropertyEvent(Meta.BusinessProcessCommand.IconCode);
                break;
            case nameof(IBusinessProcessCommand.IsUserCommentNeeded):
                EnqueuePropertyEvent(Meta.BusinessProcessCommand.IsUserCommentNeeded);
                break;
        }
    }
}
