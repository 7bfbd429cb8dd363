/*
 * Adapts a contract property source from the Polynom API to the service's index-driven object
 * protocol. Each override first gives the base class a chance and then tests the incoming byte
 * index against metadata descriptors in turn, calling the wrapped ContractPropertySource for the
 * first one that matches. Client-side impl objects are unwrapped into API objects on the way in,
 * and object results are turned into ApiObjectData on the way out. GetValue, SetValue and
 * ProcessPropertyChangedEvent cover the same property set, so that reads, writes and change
 * notifications all resolve to the same descriptors. A false return means no handler matched, and
 * the caller can then try elsewhere.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Abstract base for impls whose model object is a contract property source; the long interface
/// list is satisfied by the projection properties below, which all hand back the same underlying
/// object.
/// </summary>
internal abstract class ContractPropertySourceImpl : ModelObjectImpl, IContractPropertySourceImpl, ISinglePropertyValueOwnerImpl, IPropertyValueOwnerImpl, IObjectImpl, IEntityImpl, IPropertyQualifierImpl, IAbleToHaveIdImpl, IAbsoluteCodeableApiObjectImpl, IFormulaTargetQualifierImpl, ISearchConditionTargetQualifierImpl
{
	/// <summary>
	/// The same source object is passed to the base constructor and kept here, so base and derived
	/// handlers always act on one instance.
	/// </summary>
	internal ContractPropertySourceImpl(ObjectManager objectManager, ApiObjectMeta apiObjectMeta, Welletec.Polynom.Api.IContractPropertySource fullMdmContractPropertySource) : base(objectManager, apiObjectMeta, fullMdmContractPropertySource, true)
	{
		// Kept strongly typed so that the interface projections and dispatch handlers can call its
		// members directly.
		ContractPropertySource = fullMdmContractPropertySource;
	}

	public Welletec.Polynom.Api.IContractPropertySource ContractPropertySource { get; }

	/// <summary>
	/// Unlike the neighbouring projections, this one uses an explicit cast; GetValue uses the same
	/// cast when reading Id.
	/// </summary>
	public Welletec.Polynom.Api.IAbleToHaveId AbleToHaveId => (Welletec.Polynom.Api.IAbleToHaveId)ContractPropertySource;

	/// <summary>
	/// Each of these projections returns ContractPropertySource itself, viewed through the
	/// interface named by the property, rather than a separate object.
	/// </summary>
	public Welletec.Polynom.Api.IAbsoluteCodeableApiObject AbsoluteCodeableApiObject => ContractPropertySource;

	public Welletec.Polynom.Api.IFormulaTargetQualifier FormulaTargetQualifier => ContractPropertySource;

	public Welletec.Polynom.Api.IPropertyQualifier PropertyQualifier => ContractPropertySource;

	/// <summary>
	/// ModelPropertyQualifier is never assigned in this class, so unless something else sets it
	/// it stays null; ModelPropertyValueOwner is the wrapper behind the source.
	/// </summary>
	public Wrapper.Properties.Extensions.Model.Ownership.IPropertyQualifier ModelPropertyQualifier { get; }

	public Welletec.Polynom.Api.IPropertyValueOwner PropertyValueOwner => ContractPropertySource;

	/// <summary>
	/// Resolved through GetWrapper on every access instead of being stored, so it always reflects
	/// whatever wrapper the source currently exposes.
	/// </summary>
	public Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner ModelPropertyValueOwner => ContractPropertySource.GetWrapper<Wrapper.Properties.Extensions.Model.Ownership.IPropertyValueOwner>();

	public Welletec.Polynom.Api.ISearchConditionTargetQualifier SearchConditionTargetQualifier => ContractPropertySource;

	public Welletec.Polynom.Api.ISinglePropertyValueOwner SinglePropertyValueOwner => ContractPropertySource;

	/// <summary>
	/// Dispatches one client operation by index. Parameters are read by position from
	/// operationImpl, and the answer is sent through ReturnResult or ReturnVoid, whose boolean is
	/// passed straight back. A false return means neither the base nor any branch here claimed the
	/// index.
	/// </summary>
	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if (base.ExecuteOperation(operationImpl, index)) { return true; }

		// Assigns a single property value from raw client data. When the data parameter is absent,
		// null is passed on to AssignPropertyValue instead of a built value.
		if(Meta.Meta.IntfSinglePropertyValueOwner.AssignPropertyValueByData.Match(index))
		{
			Welletec.Polynom.Api.IPropertyValueData? wrapperValueData = null;
			// Position 0 carries the value data, including its Hash block, which is forwarded
			// below.
			ApiPropValueData? propValueData = operationImpl.GetParam<ApiPropValueData>(0);
			if(propValueData is not null)
			{
				// The proxy is built against the wrapper-level property definition of this source,
				// so the raw value is interpreted with that definition's typing.
				Wrapper.Common.Extensions.Model.MetaInformation.Common.PropertyValueProxy pvProxy = PropertyValueImpl.CreatePropertyValueProxy(ObjectManager, GetWrapperPropertyDefinition(operationImpl), propValueData);
				// The second argument records whether the client actually sent ValueData; the hash
				// and signature are copied unchanged from the incoming data.
				wrapperValueData = ObjectManager.FullMdmFactory.CreatePropertyValueData(pvProxy, propValueData.ValueData is not null, propValueData.Hash.Hash, propValueData.Hash.Signature);
			}
			// The cast picks the ISinglePropertyValueOwner overload of AssignPropertyValue, and
			// the returned object is converted to ApiObjectData for the client.
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(((Welletec.Polynom.Api.ISinglePropertyValueOwner)ContractPropertySource).AssignPropertyValue(wrapperValueData)));
		}

		if(Meta.Meta.ContractPropertySource.SetDefaultMeasureUnitForAllValues.Match(index))
		{
			// This call starts work on the wrapper and hands its returned object to GetData,
			// so the client receives whatever the wrapper returns, not a completion of the work
			// itself.
			return operationImpl.ReturnResult(ObjectManager.GetData(ContractPropertySource.SetDefaultMeasureUnitForAllValues()));
		}

		// Hands back the data of a newly built operation object that wraps this source, not a
		// value read from the source.
		if(Meta.Meta.ContractPropertySource.SetIsUniqueAsync.Match(index))
		{
			return operationImpl.ReturnResult(new SetIsUniquePropertyAsyncOperationImpl(ObjectManager, ContractPropertySource).GetData());
		}

		// Mirrors the branch above, using the reset counterpart of the same operation object
		// pattern.
		if(Meta.Meta.ContractPropertySource.ResetIsUniqueAsync.Match(index))
		{
			return operationImpl.ReturnResult(new ResetIsUniquePropertyAsyncOperationImpl(ObjectManager, ContractPropertySource).GetData());
		}

		// Both parameters are optional. An owner is validated only when one was sent, and a
		// missing formula reaches SetFormula as null. Validation happens before the call so that
		// the source only receives checked objects.
		if(Meta.Meta.ContractPropertySource.SetFormulaByPropertyOwnerAndFormula.Match(index))
		{
			IPropertyOwnerImpl? propertyOwner = operationImpl.GetParamImpl<IPropertyOwnerImpl>(0);
			if(propertyOwner is not null)
			{
				propertyOwner.EnsureValidOrNull(nameof(propertyOwner));
			}
			FormulaImpl? formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
			// Called without a preceding null test, unlike the owner; the null-conditional on the
			// next line still turns an absent formula into null.
			formulaImpl.EnsureValidOrNull(nameof(formulaImpl));
			Welletec.Polynom.Api.IFormula? formulaa = formulaImpl?.Formula;
			ContractPropertySource.SetFormula(propertyOwner?.PropertyOwner, formulaa);
			return operationImpl.ReturnVoid();
		}

		if(Meta.Meta.ContractPropertySource.SetDisplayNameByNewDisplayName.Match(index))
		{
			// The display name is forwarded as received from position 0, with no trimming or
			// checks here.
			string newDisplayName = operationImpl.GetParam<string>(0);
			ContractPropertySource.SetDisplayName(newDisplayName);
			return operationImpl.ReturnVoid();
		}

		// Same parameter handling as the set-formula branch: appointer at position 0 is checked
		// only if present, and formula at position 1. The created appointed formula is returned as
		// ApiObjectData.
		if(Meta.Meta.IntfFormulaTargetQualifier.AddAppointedFormulaByFormulaAppointerAndFormula.Match(index))
		{
			IFormulaAppointerImpl? formulaAppointer = operationImpl.GetParamImpl<IFormulaAppointerImpl>(0);
			if(formulaAppointer is not null)
			{
				formulaAppointer.EnsureValidOrNull(nameof(formulaAppointer));
			}
			FormulaImpl? formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
			formulaImpl.EnsureValidOrNull(nameof(formulaImpl));
			Welletec.Polynom.Api.IFormula? formulaa = formulaImpl?.Formula;
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ContractPropertySource.AddAppointedFormula(formulaAppointer?.FormulaAppointer, formulaa)));
		}

		// The preview is a plain value, so it is returned without passing through
		// GetApiObjectData.
		if(Meta.Meta.ContractPropertySource.GetAutoGeneratedNamePreview.Match(index))
		{
			return operationImpl.ReturnResult(ContractPropertySource.GetAutoGeneratedNamePreview());
		}

		// Returns the source's property definition as object data. This is the API-level
		// definition, not the wrapper one used when building value proxies.
		if(Meta.Meta.IntfSinglePropertyValueOwner.GetPropertyDefinition.Match(index))
		{
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ContractPropertySource.GetPropertyDefinition()));
		}

		// A null appointer is passed through to GetAppointedFormula as null rather than rejected
		// here.
		if(Meta.Meta.IntfFormulaTargetQualifier.GetAppointedFormulaByFormulaAppointer.Match(index))
		{
			IFormulaAppointerImpl? formulaAppointer = operationImpl.GetParamImpl<IFormulaAppointerImpl>(0);
			if(formulaAppointer is not null)
			{
				formulaAppointer.EnsureValidOrNull(nameof(formulaAppointer));
			}
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(ContractPropertySource.GetAppointedFormula(formulaAppointer?.FormulaAppointer)));
		}

		// No operation matched, so the caller can continue its own dispatch.
		return false;
	}

	/// <summary>
	/// Builds a live collection view for a member collection under the caller-supplied
	/// collectionId. A new CollectionImpl is created on each request, and its IsAlive result
	/// becomes the return value.
	/// </summary>
	public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
	{
		if (base.GetMemberCollection(operationImpl, index, collectionId)) { return true; }

		if(Meta.Meta.ContractPropertySource.AllFormulas.Match(index))
		{
			// The collection is backed by the source's own AllFormulas and registered through
			// PropertiesModelRegistry, with this impl as its owner.
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ContractPropertySource.AllFormulas, collectionId).IsAlive();
		}

		if(Meta.Meta.ContractPropertySource.NestedContractPropertySourceWrappers.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, ContractPropertySource.NestedContractPropertySourceWrappers, collectionId).IsAlive();
		}

		// Returning false lets the caller report an unknown collection index.
		return false;
	}

	/// <summary>
	/// Reads one property by index into value. Object-valued properties go through GetValue's
	/// GetApiObjectData conversion, while booleans, Position and similar scalars are boxed as they
	/// are.
	/// </summary>
	protected override bool GetValue(byte index, out object? value)
	{
		if (base.GetValue(index, out value)) { return true; }

		// Members declared on an interface are matched with the ContractPropertySource meta passed
		// as context, whereas members declared on ContractPropertySource match on the index alone.
		if(Meta.Meta.IntfFormulaTargetQualifier.DisplayName.Match(Meta.Meta.ContractPropertySource, index))
		{
			value = ContractPropertySource.DisplayName;
			return true;
		}

		if(Meta.Meta.ContractPropertySource.DefaultPropertyValue.Match(index))
		{
			// The default value is a model object, so the client receives its ApiObjectData rather
			// than the raw reference.
			value = ObjectManager.GetApiObjectData(ContractPropertySource.DefaultPropertyValue);
			return true;
		}
		if(Meta.Meta.ContractPropertySource.DefaultMeasureUnit.Match(index))
		{
			value = ObjectManager.GetApiObjectData(ContractPropertySource.DefaultMeasureUnit);
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsMandatory.Match(index))
		{
			value = ContractPropertySource.IsMandatory;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsHidden.Match(index))
		{
			value = ContractPropertySource.IsHidden;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsSpecial.Match(index))
		{
			value = ContractPropertySource.IsSpecial;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsUnique.Match(index))
		{
			value = ContractPropertySource.IsUnique;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsIndexable.Match(index))
		{
			value = ContractPropertySource.IsIndexable;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsDefaultIfEmpty.Match(index))
		{
			value = ContractPropertySource.IsDefaultIfEmpty;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsDynamic.Match(index))
		{
			value = ContractPropertySource.IsDynamic;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsPublic.Match(index))
		{
			value = ContractPropertySource.IsPublic;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsDisplayedForSelection.Match(index))
		{
			value = ContractPropertySource.IsDisplayedForSelection;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsSetBeforeApplying.Match(index))
		{
			value = ContractPropertySource.IsSetBeforeApplying;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsUsedInModelFamiliesDefault.Match(index))
		{
			value = ContractPropertySource.IsUsedInModelFamiliesDefault;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsReadOnly.Match(index))
		{
			value = ContractPropertySource.IsReadOnly;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsNameManuallySet.Match(index))
		{
			value = ContractPropertySource.IsNameManuallySet;
			return true;
		}
		// Contract is also an interface-declared member and is converted to object data like the
		// other references.
		if(Meta.Meta.IntfFormulaTargetQualifier.Contract.Match(Meta.Meta.ContractPropertySource, index))
		{
			value = ObjectManager.GetApiObjectData(ContractPropertySource.Contract);
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsMandatoryEnabled.Match(index))
		{
			value = ContractPropertySource.IsMandatoryEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsHiddenEnabled.Match(index))
		{
			value = ContractPropertySource.IsHiddenEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsSpecialEnabled.Match(index))
		{
			value = ContractPropertySource.IsSpecialEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsUniqueEnabled.Match(index))
		{
			value = ContractPropertySource.IsUniqueEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsIndexableEnabled.Match(index))
		{
			value = ContractPropertySource.IsIndexableEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsDynamicEnabled.Match(index))
		{
			value = ContractPropertySource.IsDynamicEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsDisplayedForSelectionEnabled.Match(index))
		{
			value = ContractPropertySource.IsDisplayedForSelectionEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsSetBeforeApplyingEnabled.Match(index))
		{
			value = ContractPropertySource.IsSetBeforeApplyingEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsUsedInModelFamiliesDefaultEnabled.Match(index))
		{
			value = ContractPropertySource.IsUsedInModelFamiliesDefaultEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsReadOnlyEnabled.Match(index))
		{
			value = ContractPropertySource.IsReadOnlyEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsPublicEnabled.Match(index))
		{
			value = ContractPropertySource.IsPublicEnabled;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsDefaultEnabled.Match(index))
		{
			value = ContractPropertySource.IsDefaultEnabled;
			return true;
		}
		// Position is returned as a boxed int, and SetValue expects the same type back.
		if(Meta.Meta.ContractPropertySource.Position.Match(index))
		{
			value = ContractPropertySource.Position;
			return true;
		}
		if(Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.Meta.ContractPropertySource, index))
		{
			value = ContractPropertySource.AbsoluteCode;
			return true;
		}
		if(Meta.Meta.ContractPropertySource.IsDefaultIfEmptyEnabled.Match(index))
		{
			value = ContractPropertySource.IsDefaultIfEmptyEnabled;
			return true;
		}
		// PropertySource is an object reference and is converted with GetApiObjectData like
		// DefaultPropertyValue.
		if(Meta.Meta.ContractPropertySource.PropertySource.Match(index))
		{
			value = ObjectManager.GetApiObjectData(ContractPropertySource.PropertySource);
			return true;
		}
		if(Meta.Meta.IntfFormulaTargetQualifier.IsLinked.Match(Meta.Meta.ContractPropertySource, index))
		{
			value = ContractPropertySource.IsLinked;
			return true;
		}
		if(Meta.Meta.IntfAbleToHaveId.Id.Match(Meta.Meta.ContractPropertySource, index))
		{
			// Uses the same cast as the AbleToHaveId projection to reach Id.
			value = ((Welletec.Polynom.Api.IAbleToHaveId)ContractPropertySource).Id;
			return true;
		}
		// Unmatched indexes report false and leave value as whatever the base call assigned.
		return false;
	}

	/// <summary>
	/// Writes one property by index. The setter on the source is called only when the new value
	/// differs from the current one, so writing an unchanged value triggers no assignment. The
	/// branch still returns true in that case, because the index was handled.
	/// </summary>
	protected override bool SetValue(byte index, object? value)
	{
		if (base.SetValue(index, value)) { return true; }

		if(Meta.Meta.ContractPropertySource.DefaultPropertyValue.Match(index))
		{
			Welletec.Polynom.Api.IPropertyValue? oldValue = ContractPropertySource.DefaultPropertyValue;
			// Object data is resolved back to its impl and then to the API value. A null value
			// therefore becomes null and clears the default.
			Welletec.Polynom.Api.IPropertyValue? newValue = ObjectManager.GetObjectImpl<IPropertyValueImpl>((ApiObjectData?)value, true)?.PropertyValue;
			// These are interface-typed references, so != compares identity: the same underlying
			// object resolved again counts as unchanged.
			if(oldValue != newValue) { ContractPropertySource.DefaultPropertyValue = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.DefaultMeasureUnit.Match(index))
		{
			Welletec.Polynom.Api.IMeasureUnit? oldValue = ContractPropertySource.DefaultMeasureUnit;
			// Resolved the same way as the default value; null data clears the default measure
			// unit.
			Welletec.Polynom.Api.IMeasureUnit? newValue = ObjectManager.GetObjectImpl<IMeasureUnitImpl>((ApiObjectData?)value, true)?.MeasureUnit;
			if(oldValue != newValue) { ContractPropertySource.DefaultMeasureUnit = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsMandatory.Match(index))
		{
			bool oldValue = ContractPropertySource.IsMandatory;
			// Unboxing cast: the value must be a boxed bool. A null or any other type throws here
			// before the source is touched.
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsMandatory = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsHidden.Match(index))
		{
			bool oldValue = ContractPropertySource.IsHidden;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsHidden = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsSpecial.Match(index))
		{
			bool oldValue = ContractPropertySource.IsSpecial;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsSpecial = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsUnique.Match(index))
		{
			bool oldValue = ContractPropertySource.IsUnique;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsUnique = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsIndexable.Match(index))
		{
			bool oldValue = ContractPropertySource.IsIndexable;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsIndexable = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsDefaultIfEmpty.Match(index))
		{
			bool oldValue = ContractPropertySource.IsDefaultIfEmpty;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsDefaultIfEmpty = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsDynamic.Match(index))
		{
			bool oldValue = ContractPropertySource.IsDynamic;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsDynamic = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsPublic.Match(index))
		{
			bool oldValue = ContractPropertySource.IsPublic;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsPublic = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsDisplayedForSelection.Match(index))
		{
			bool oldValue = ContractPropertySource.IsDisplayedForSelection;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsDisplayedForSelection = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsSetBeforeApplying.Match(index))
		{
			bool oldValue = ContractPropertySource.IsSetBeforeApplying;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsSetBeforeApplying = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsUsedInModelFamiliesDefault.Match(index))
		{
			bool oldValue = ContractPropertySource.IsUsedInModelFamiliesDefault;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsUsedInModelFamiliesDefault = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsReadOnly.Match(index))
		{
			bool oldValue = ContractPropertySource.IsReadOnly;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsReadOnly = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.IsNameManuallySet.Match(index))
		{
			bool oldValue = ContractPropertySource.IsNameManuallySet;
			bool newValue = (bool)value;
			if(oldValue != newValue) { ContractPropertySource.IsNameManuallySet = newValue; }
			return true;
		}

		if(Meta.Meta.ContractPropertySource.Position.Match(index))
		{
			int oldValue = ContractPropertySource.Position;
			// Only a boxed int is accepted. For example, a boxed long holding 3 fails the unboxing
			// cast instead of being converted.
			int newValue = (int)value;
			if(oldValue != newValue) { ContractPropertySource.Position = newValue; }
			return true;
		}
		// Read-only members such as the Enabled flags, Contract or Id have no branch here, so
		// writes to them fall through to false.
		return false;
	}

	/// <summary>
	/// Turns a property-changed notification from the source into a queued client event. The base
	/// runs first, then the property name is mapped to its metadata descriptor. Names with no case
	/// are ignored.
	/// </summary>
	protected override void ProcessPropertyChangedEvent(Welletec.Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
	{
		// Base handling runs first so that events for inherited members are still queued.
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		// Every property that GetValue serves has a case here, so a property added to one should
		// also be added to the other.
		switch(propertyName)
		{
			// Interface members use the two-argument overload, with the ContractPropertySource
			// meta as context, matching how GetValue resolves them.
			case nameof(Welletec.Polynom.Api.IFormulaTargetQualifier.DisplayName):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource, Meta.Meta.IntfFormulaTargetQualifier.DisplayName);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.DefaultPropertyValue):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.DefaultPropertyValue);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.DefaultMeasureUnit):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.DefaultMeasureUnit);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsMandatory):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsMandatory);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsHidden):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsHidden);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsSpecial):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsSpecial);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsUnique):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsUnique);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsIndexable):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsIndexable);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsDefaultIfEmpty):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsDefaultIfEmpty);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsDynamic):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsDynamic);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsPublic):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsPublic);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsDisplayedForSelection):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsDisplayedForSelection);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsSetBeforeApplying):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsSetBeforeApplying);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsUsedInModelFamiliesDefault):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsUsedInModelFamiliesDefault);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsReadOnly):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsReadOnly);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsNameManuallySet):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsNameManuallySet);
				break;
			}
			// The name comes from IContractPropertySource, but the event is raised for the
			// interface descriptor, since GetValue serves Contract through that descriptor.
			case nameof(Welletec.Polynom.Api.IContractPropertySource.Contract):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource, Meta.Meta.IntfFormulaTargetQualifier.Contract);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsMandatoryEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsMandatoryEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsHiddenEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsHiddenEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsSpecialEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsSpecialEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsUniqueEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsUniqueEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsIndexableEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsIndexableEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsDynamicEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsDynamicEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsDisplayedForSelectionEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsDisplayedForSelectionEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsSetBeforeApplyingEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsSetBeforeApplyingEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsUsedInModelFamiliesDefaultEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsUsedInModelFamiliesDefaultEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsReadOnlyEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsReadOnlyEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsPublicEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsPublicEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsDefaultEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsDefaultEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.Position):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.Position);
				break;
			}
			case nameof(Welletec.Polynom.Api.IAbsoluteCodeableApiObject.AbsoluteCode):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource, Meta.Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.IsDefaultIfEmptyEnabled):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.IsDefaultIfEmptyEnabled);
				break;
			}
			case nameof(Welletec.Polynom.Api.IContractPropertySource.PropertySource):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource.PropertySource);
				break;
			}
			case nameof(Welletec.Polynom.Api.IFormulaTargetQualifier.IsLinked):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource, Meta.Meta.IntfFormulaTargetQualifier.IsLinked);
				break;
			}
			// Id is matched by the IAbleToHaveId member name and raised under the interface
			// descriptor, in line with the cast used when it is read.
			case nameof(Welletec.Polynom.Api.IAbleToHaveId.Id):
			{
				EnqueuePropertyEvent(Meta.Meta.ContractPropertySource, Meta.Meta.IntfAbleToHaveId.Id);
				break;
			}
		}
	}
	/// <summary>
	/// Supplies the wrapper-level property definition that PropertyValueImpl needs when
	/// AssignPropertyValueByData builds a value proxy; it is read from
	/// WrapperContractPropertySource on every call.
	/// </summary>
	Wrapper.Properties.Extensions.Model.PropertyDefinitions.IPropertyDefinition GetWrapperPropertyDefinition(SyncOverAsyncOperationImpl operationImpl)
	{
		return ContractPropertySource.WrapperContractPropertySource.GetPropertyDefinition();
	}
}
