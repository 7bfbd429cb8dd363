/*
 * Exposes one pair of similar characters, a source symbol and a similar symbol, to API clients
 * with read, write and change notification. Reads and writes are matched by member index after the
 * model-object base has declined. A change reported on either symbol is queued as the matching
 * property event.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;


internal sealed class SimilarCharactersImpl : ModelObjectImpl, ISimilarCharactersImpl
{
	internal SimilarCharactersImpl(ObjectManager objectManager, ISimilarCharacters fullMdmSimilarCharacters) : 
		base(objectManager, Meta.SimilarCharacters, fullMdmSimilarCharacters, true)
	{
		SimilarCharacters = fullMdmSimilarCharacters;
	}

	
	#region ISimilarCharactersImpl Members
	
	public ISimilarCharacters SimilarCharacters { get; }

	#endregion ISimilarCharactersImpl Members

	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if(base.ExecuteOperation(operationImpl, index))
			return true;
		return false;
	}
	
	protected override bool GetValue(byte index, out object? value)
	{
		if (base.GetValue(index, out value))
			return true;
		else if (Meta.SimilarCharacters.SourceSymbol.Match(index))
        {
			value = SimilarCharacters.SourceSymbol;
			return true;
        }
		if (Meta.SimilarCharacters.SimilarSymbol.Match(index))
        {
			value = SimilarCharacters.SimilarSymbol;
			return true;
        }
		return false;
	}
	
	protected override bool SetValue(byte index, object? value)
	{
		if (base.SetValue(index, value))
			return true;
		else if (Meta.SimilarCharacters.SourceSymbol.Match(index))
		{
			var oldValue = SimilarCharacters.SourceSymbol;
			// The value must be a boxed char, because unboxing null or any other type throws
			// before the wrapped object is touched.
			var newValue = (char)value;
			// The symbol is written only when it differs, so setting the current symbol leaves the
			// wrapped object untouched while still reporting the index as handled.
			if (oldValue != newValue)
				SimilarCharacters.SourceSymbol = newValue;
			return true;
		}
		else if (Meta.SimilarCharacters.SimilarSymbol.Match(index))
		{
			var oldValue = SimilarCharacters.SimilarSymbol;
			var newValue = (char)value;
			if (oldValue != newValue)
				SimilarCharacters.SimilarSymbol = newValue;
			return true;
		}
        // False tells the caller that neither the base nor this class knows the index.
        return false;
	}
	
	// Called by base class
	protected override void ProcessPropertyChangedEvent(Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		// Only the two symbol properties add events here, and other names end after the base
		// handler.
		switch(propertyName)
		{
			case nameof(SimilarCharacters.SourceSymbol): 
				EnqueuePropertyEvent(Meta.SimilarCharacters.SourceSymbol);
				break;
			case nameof(SimilarCharacters.SimilarSymbol): 
				EnqueuePropertyEvent(Meta.SimilarCharacters.SimilarSymbol);
				break;
		}
	}
}
