/*
 * Exposes a session records group to API clients by dispatching numeric member indexes to the
 * wrapped group. Every override first offers the index to the timed-records base class and only
 * then tests this class's own members. When nothing matches, it returns false, so the caller can
 * tell the index was not handled. Reads come from the wrapped group, transaction records groups
 * are served as a collection, and deletion goes straight to the wrapped group. Change
 * notifications for the group's own properties become queued property events.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;


internal class SessionRecordsGroupImpl : TimedRecordsGroupImpl, ISessionRecordsGroupImpl
{
	internal SessionRecordsGroupImpl(ObjectManager objectManager, ISessionRecordsGroup fullMdmSessionRecordsGroup) : 
		base(objectManager, Meta.SessionRecordsGroup, fullMdmSessionRecordsGroup)
	{
		SessionRecordsGroup = fullMdmSessionRecordsGroup;
	}
	
	#region ISessionRecordsGroupImpl Members
	
	public ISessionRecordsGroup SessionRecordsGroup { get; }

	#endregion ISessionRecordsGroupImpl Members

	#region IDeleteableApiObject Members

	public IDeleteableApiObject DeleteableApiObject { get => SessionRecordsGroup; }
	
	#endregion IDeleteableApiObject Members


	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if(base.ExecuteOperation(operationImpl, index))
			return true;
		else if (Meta.IntfDeleteableApiObject.Delete.Match(index))
		{
            // The wrapped group is deleted before the void result is produced, so if Delete
            // throws, no result is returned from here.
            SessionRecordsGroup.Delete();
			return operationImpl.ReturnVoid();
		}
		return false;
	}
	
	public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
	{
		if(base.GetMemberCollection(operationImpl, index, collectionId))
			return true;
		else if (Meta.SessionRecordsGroup.TransactionRecordsGroups.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				SessionRecordsGroup.TransactionRecordsGroups, collectionId).IsAlive();
		}
		return false;
	}
	
	protected override bool GetValue(byte index, out object? value)
	{
		if (base.GetValue(index, out value))
			return true;
		else if (Meta.SessionRecordsGroup.SessionResult.Match(index))
        {
			// SessionResult is converted to byte? before being handed out, so the client sees a
			// small number or null instead of the wrapped type.
			value = (byte?)SessionRecordsGroup.SessionResult;
			return true;
        }
		if (Meta.SessionRecordsGroup.User.Match(index))
        {
			value = ObjectManager.GetApiObjectData(SessionRecordsGroup.User);
			return true;
        }
		if (Meta.SessionRecordsGroup.ModuleName.Match(index))
        {
			value = SessionRecordsGroup.ModuleName;
			return true;
        }
		if (Meta.SessionRecordsGroup.MachineName.Match(index))
        {
			value = SessionRecordsGroup.MachineName;
			return true;
        }
		return false;
	}
	
	protected override bool SetValue(byte index, object? value)
	{
		// No property of this class is writable, so any index the base does not accept is reported
		// as unhandled.
		if (base.SetValue(index, value))
			return true;
		else 
        	return false;
	}
	
	// Called by base class
	protected override void ProcessPropertyChangedEvent(Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		// Each listed name enqueues the event for its matching meta member, and names not listed
		// only pass through the base handler.
		switch(propertyName)
		{
			case nameof(SessionRecordsGroup.SessionResult): 
				EnqueuePropertyEvent(Meta.SessionRecordsGroup.SessionResult);
				break;
			case nameof(SessionRecordsGroup.User): 
				EnqueuePropertyEvent(Meta.SessionRecordsGroup.User);
				break;
			case nameof(SessionRecordsGroup.ModuleName): 
				EnqueuePropertyEvent(Meta.SessionRecordsGroup.ModuleName);
				break;
			case nameof(SessionRecordsGroup.MachineName): 
				EnqueuePropertyEvent(Meta.SessionRecordsGroup.MachineName);
				break;
		}
	}
}
