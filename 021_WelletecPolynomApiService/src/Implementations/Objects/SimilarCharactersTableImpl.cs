/*
 * Exposes a table of similar-character pairs to API clients. Clients can add a pair, delete by
 * source character, list the pairs as a collection and toggle whether the table is used. Calls
 * reach the model-object base first and are handled here only when it declines. Operations pass
 * their char parameters straight to the wrapped table and return no value, and a change to
 * UseTable is queued as a property event.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;


internal sealed class SimilarCharactersTableImpl : ModelObjectImpl, ISimilarCharactersTableImpl
{
	internal SimilarCharactersTableImpl(ObjectManager objectManager, ISimilarCharactersTable fullMdmSimilarCharactersTable) : 
		base(objectManager, Meta.SimilarCharactersTable, fullMdmSimilarCharactersTable, true)
	{
		SimilarCharactersTable = fullMdmSimilarCharactersTable;
	}

	
	#region ISimilarCharactersTableImpl Members
	
	public ISimilarCharactersTable SimilarCharactersTable { get; }

	#endregion ISimilarCharactersTableImpl Members

	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if(base.ExecuteOperation(operationImpl, index))
			return true;
		else if (Meta.SimilarCharactersTable.AddSimilarCharactersBySourceAndSimilar.Match(index))
		{
			// Parameter 0 is the source character and parameter 1 the similar one, so swapping
			// them would record the pair the other way round.
			char source = operationImpl.GetParam<char>(0);
			char similar = operationImpl.GetParam<char>(1);
			SimilarCharactersTable.AddSimilarCharacters(source, similar);
			return operationImpl.ReturnVoid();
		}
		else if (Meta.SimilarCharactersTable.DeleteSimilarCharactersBySource.Match(index))
		{
			char source = operationImpl.GetParam<char>(0);
			SimilarCharactersTable.DeleteSimilarCharacters(source);
			return operationImpl.ReturnVoid();
		}
		return false;
	}
	
	public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
	{
		if(base.GetMemberCollection(operationImpl, index, collectionId))
			return true;
		else if (Meta.SimilarCharactersTable.SimilarCharactersItems.Match(index))
		{
			// Each request builds a new collection wrapper over the table's items, owned by this
			// object, and returns whether it is alive.
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				SimilarCharactersTable.SimilarCharactersItems, collectionId).IsAlive();
		}
		return false;
	}
	
	protected override bool GetValue(byte index, out object? value)
	{
		if (base.GetValue(index, out value))
			return true;
		else if (Meta.SimilarCharactersTable.UseTable.Match(index))
        {
			value = SimilarCharactersTable.UseTable;
			return true;
        }
		return false;
	}
	
	protected override bool SetValue(byte index, object? value)
	{
		if (base.SetValue(index, value))
			return true;
		else if (Meta.SimilarCharactersTable.UseTable.Match(index))
		{
			var oldValue = SimilarCharactersTable.UseTable;
			// The value must be a boxed bool, because null or another type makes the cast throw.
			var newValue = (Boolean)value;
			// UseTable is written only when it changes, and an equal value is still reported as
			// handled.
			if (oldValue != newValue)
				SimilarCharactersTable.UseTable = newValue;
			return true;
		}
        return false;
	}
	
	// Called by base class
	protected override void ProcessPropertyChangedEvent(Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		switch(propertyName)
		{
			case nameof(SimilarCharactersTable.UseTable): 
				EnqueuePropertyEvent(Meta.SimilarCharactersTable.UseTable);
				break;
		}
	}
}
