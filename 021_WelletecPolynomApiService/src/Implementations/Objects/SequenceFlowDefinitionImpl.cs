/*
 * Exposes a wrapped sequence flow definition through the service's indexed property model. Reads
 * go to the base first, then the index is matched against the CommandName and CommandIconCode
 * descriptors. Writes go only to the base. Change notifications from the wrapped object pass to
 * the base first, and the two command properties are then also queued as events keyed by their
 * descriptors.
 */
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class SequenceFlowDefinitionImpl : BusinessProcessItemDefinitionImpl, ISequenceFlowDefinitionImpl
{
	internal SequenceFlowDefinitionImpl(ObjectManager objectManager, ISequenceFlowDefinition fullMdmSequenceFlowDefinition)
		: base(objectManager, Metadata.Meta.Meta.SequenceFlowDefinition, fullMdmSequenceFlowDefinition)
	{
		SequenceFlowDefinition = fullMdmSequenceFlowDefinition;
	}

	public ISequenceFlowDefinition SequenceFlowDefinition { get; }

	/// <summary>
	/// Because the base is asked first, an index it claims never reaches the command checks. An
	/// index matched by neither returns false.
	/// </summary>
	protected override bool GetValue(byte index, out object? value)
	{
		if (base.GetValue(index, out value)) return true;

		if (Metadata.Meta.Meta.SequenceFlowDefinition.CommandName.Match(index)) { value = SequenceFlowDefinition.CommandName; return true; }
		if (Metadata.Meta.Meta.SequenceFlowDefinition.CommandIconCode.Match(index)) { value = SequenceFlowDefinition.CommandIconCode; return true; }

		return false;
	}

	protected override bool SetValue(byte index, object value)
	{
		if (base.SetValue(index, value)) return true;

		return false;
	}

	/// <summary>
	/// The base handler runs first for every name. Names other than the two command properties are
	/// handled only there.
	/// </summary>
	protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		switch (propertyName)
		{
			case nameof(ISequenceFlowDefinition.CommandName): EnqueuePropertyEvent(Metadata.Meta.Meta.SequenceFlowDefinition.CommandName); break;
			case nameof(ISequenceFlowDefinition.CommandIconCode): EnqueuePropertyEvent(Metadata.Meta.Meta.SequenceFlowDefinition.CommandIconCode); break;
		}
	}
}
