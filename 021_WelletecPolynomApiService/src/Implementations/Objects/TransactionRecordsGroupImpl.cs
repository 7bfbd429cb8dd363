/*
 * Presents a group of transaction records through the API. It extends the timed records group with
 * a name, a transaction result, a user, a result, a delete operation and a collection of child
 * groups. Each entry point first lets the base class try the member index and only then matches
 * this type's members, returning false when nothing matches. Property-change notifications from
 * the wrapped group are translated into queued property events keyed by the same metadata members
 * that the reads use.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Capabilities;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class TransactionRecordsGroupImpl : TimedRecordsGroupImpl, ITransactionRecordsGroupImpl
{
    internal TransactionRecordsGroupImpl(ObjectManager objectManager, ITransactionRecordsGroup fullMdmTransactionRecordsGroup)
        : base(objectManager, Meta.TransactionRecordsGroup, fullMdmTransactionRecordsGroup)
    {
        TransactionRecordsGroup = fullMdmTransactionRecordsGroup;
    }

    public ITransactionRecordsGroup TransactionRecordsGroup { get; }

    /// <summary>
    /// Exposes the wrapped group under its deletable capability; it is the same object as
    /// TransactionRecordsGroup.
    /// </summary>
    public IDeleteableApiObject DeleteableApiObject => TransactionRecordsGroup;

    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
            return true;
        // Delete is matched through the shared deletable-interface metadata rather than through
        // this type's own members.
        if (Meta.IntfDeleteableApiObject.Delete.Match(index))
        {
            TransactionRecordsGroup.Delete();
            return operationImpl.ReturnVoid();
        }
        return false;
    }

    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
            return true;
        // Builds a collection view over the wrapped group's child groups under the caller-supplied
        // identifier and reports whether that view is alive.
        if (Meta.TransactionRecordsGroup.TransactionRecordsGroups.Match(index))
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, TransactionRecordsGroup.TransactionRecordsGroups, collectionId).IsAlive();
        return false;
    }

    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
            return true;
        if (Meta.TransactionRecordsGroup.Name.Match(index))
        {
            value = TransactionRecordsGroup.Name;
            return true;
        }
        if (Meta.TransactionRecordsGroup.TransactionResult.Match(index))
        {
            // Enum values travel as bytes, so both TransactionResult here and Result below are
            // cast before being returned.
            value = (byte) TransactionRecordsGroup.TransactionResult;
            return true;
        }
        if (Meta.TransactionRecordsGroup.User.Match(index))
        {
            // The user is a wrapped object, so it is converted to API object data rather than
            // returned directly.
            value = ObjectManager.GetApiObjectData(TransactionRecordsGroup.User);
            return true;
        }
        if (Meta.TransactionRecordsGroup.Result.Match(index))
        {
            value = (byte) TransactionRecordsGroup.Result;
            return true;
        }
        return false;
    }

    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
            return true;
        return false;
    }

    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);
        // Cases use the property names raised by the wrapped group. Any other name produces no
        // event beyond what the base class queued.
        switch (propertyName)
        {
            case "Name":
                EnqueuePropertyEvent(Meta.TransactionRecordsGroup.Name);
                break;
            case "TransactionResult":
                EnqueuePropertyEvent(Meta.TransactionRecordsGroup.TransactionResult);
                break;
            case "User":
                EnqueuePropertyEvent(Meta.TransactionRecordsGroup.User);
                break;
            case "Result":
                EnqueuePropertyEvent(Meta.TransactionRecordsGroup.Result);
                break;
        }
    }
}
