/*
 * Exposes a wrapped multi-group object through the service's index-based protocol: operation
 * calls, member collections, property reads and writes, and change notifications each arrive with
 * a byte index that is tested against metadata entries. Each override first lets the base group
 * implementation handle the index and only then tries the members specific to this object,
 * returning false when nothing matched. Results that are API objects are converted with
 * ObjectManager.GetApiObjectData before they are handed back, while plain values are returned as
 * they are. Property changes raised by the wrapped object are turned into queued property events
 * keyed by the same metadata entries used for reads.
 */
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class MultiGroupImpl : BaseGroupImpl, IMultiGroupImpl
{
	internal MultiGroupImpl(ObjectManager objectManager, Metadata.Metas.ApiObjectMeta apiObjectMeta,
		IMultiGroup fullMdmMultiGroup) : base(objectManager, apiObjectMeta, fullMdmMultiGroup)
	{
		// The base receives the same object; this property keeps it typed as IMultiGroup so the
		// members below reach multi-group members without casting.
		MultiGroup = fullMdmMultiGroup;
	}

	public IMultiGroup MultiGroup { get; }

	/// <summary>
	/// Each capability view returns the same wrapped MultiGroup instance seen through one
	/// interface; no separate object is created for any of them.
	/// </summary>
	public IAbleToHaveClassId AbleToHaveClassId => MultiGroup;
	public IAbleToHaveIcon AbleToHaveIcon => MultiGroup;
	public IConceptAppointer ConceptAppointer => MultiGroup;
	/// <summary>
	/// The Model variants are not plain casts: GetWrapper is called on the wrapped group each time
	/// the property is read.
	/// </summary>
	public Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer ModelConceptAppointer => MultiGroup.GetWrapper<Wrapper.Properties.Extensions.Model.Concepts.Appointing.IConceptAppointer>();
	public IDeleteableApiObject DeleteableApiObject => MultiGroup;
	public IFormulaAppointer FormulaAppointer => MultiGroup;
	public Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer ModelFormulaAppointer => MultiGroup.GetWrapper<Wrapper.Properties.Extensions.Model.Formulas.IFormulaAppointer>();
	public IGroupWithSecurity GroupWithSecurity => MultiGroup;
	public IReferenceEntry ReferenceEntry => MultiGroup;
	public IStructureItemWithSecurity StructureItemWithSecurity => MultiGroup;
	public IStructureItemWithTableSettings StructureItemWithTableSettings => MultiGroup;

	/// <summary>
	/// Returns true once an index matched and a result or void return was passed to operationImpl.
	/// The checks run in order and the first matching metadata entry handles the call, so a base
	/// match wins over every entry below.
	/// </summary>
	public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
	{
		if (base.ExecuteOperation(operationImpl, index)) return true;

		if (Meta.IntfConceptAppointer.AddAppointedConceptByConcept.Match(index))
		{
			// Parameter 0 is read as its implementation object and validated before the wrapped
			// concept is taken from it.
			var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
			conceptImpl.EnsureValidOrNull();

			// The ?. access forwards null to the wrapped call when no concept implementation is
			// supplied.
			var concept = conceptImpl?.Concept;

			// The concept returned by the wrapped group goes through GetApiObjectData before it is
			// returned to the caller.
			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiGroup.AddAppointedConcept(concept)));
		}

		if (Meta.IntfConceptAppointer.RemoveAppointedConceptByConcept.Match(index))
		{
			var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
			conceptImpl.EnsureValidOrNull();

			var concept = conceptImpl?.Concept;

			// The removal result is returned directly, without the GetApiObjectData conversion
			// used by the add and get variants.
			return operationImpl.ReturnResult(MultiGroup.RemoveAppointedConcept(concept));
		}

		if (Meta.IntfConceptAppointer.RemoveConceptAndItsOwnRealizationsByConcept.Match(index))
		{
			var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
			conceptImpl.EnsureValidOrNull();

			var concept = conceptImpl?.Concept;

			return operationImpl.ReturnResult(MultiGroup.RemoveConceptAndItsOwnRealizations(concept));
		}

		if (Meta.IntfFormulaAppointer.EvaluateFormulasAsync.Match(index))
		{
			// This is the only operation here that converts its result with ObjectManager.GetData
			// instead of GetApiObjectData; the value converted is whatever EvaluateFormulasAsync
			// returns.
			return operationImpl.ReturnResult(ObjectManager.GetData(MultiGroup.EvaluateFormulasAsync()));
		}

		if (Meta.IntfStructureItemWithTableSettings.GetTableSettingsForUserByUser.Match(index))
		{
			// Same parameter pattern as the concept operations, but parameter 0 is a user; a null
			// implementation becomes a null user.
			var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
			userImpl.EnsureValidOrNull();

			var user = userImpl?.User;

			return operationImpl.ReturnResult(ObjectManager
				.GetApiObjectData(MultiGroup.GetTableSettingsForUser(user)));
		}

		if (Meta.IntfStructureItemWithTableSettings.CreateTableSettingsForUserByUser.Match(index))
		{
			var userImpl = operationImpl.GetParamImpl<UserImpl>(0);
			userImpl.EnsureValidOrNull();

			var user = userImpl?.User;

			return operationImpl.ReturnResult(ObjectManager
				.GetApiObjectData(MultiGroup.CreateTableSettingsForUser(user)));
		}

		if (Meta.IntfDeleteableApiObject.Delete.Match(index))
		{
			// Delete produces no value, so the operation reports completion with ReturnVoid.
			MultiGroup.Delete();

			return operationImpl.ReturnVoid();
		}

		if (Meta.IntfConceptAppointer.GetAppointedConceptByConcept.Match(index))
		{
			var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
			conceptImpl.EnsureValidOrNull();

			var concept = conceptImpl?.Concept;

			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiGroup.GetAppointedConcept(concept)));
		}

		if (Meta.IntfConceptAppointer.GetOverlappedAppointedConceptByAppointedConcept.Match(index))
		{
			var appointedConceptImpl = operationImpl.GetParamImpl<AppointedConceptImpl>(0);
			appointedConceptImpl.EnsureValidOrNull();

			var appointedConcept = appointedConceptImpl?.AppointedConcept;

			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiGroup.GetOverlappedAppointedConcept(appointedConcept)));
		}

		if (Meta.IntfFormulaAppointer.AddAppointedFormulaByFormulaTargetQualifierAndFormula.Match(index))
		{
			// Parameter 0 is typed by interface and accessed with ?. for both validation and
			// reading FormulaTargetQualifier; parameter 1 carries the formula.
			var formulaTargetQualifier = operationImpl.GetParamImpl<IFormulaTargetQualifierImpl>(0);
			formulaTargetQualifier?.EnsureValidOrNull();

			var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
			formulaImpl.EnsureValidOrNull();

			var formula = formulaImpl?.Formula;

			return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(MultiGroup.AddAppointedFormula(
				formulaTargetQualifier?.FormulaTargetQualifier, formula)));
		}

		// Takes the same two parameters as the add operation above but only queries the wrapped
		// group and returns its answer unconverted.
		if (Meta.IntfFormulaAppointer.CanAddAppointedFormulaByFormulaTargetQualifierAndFormula.Match(
			index))
		{
			var formulaTargetQualifier = operationImpl.GetParamImpl<IFormulaTargetQualifierImpl>(0);
			formulaTargetQualifier?.EnsureValidOrNull();

			var formulaImpl = operationImpl.GetParamImpl<FormulaImpl>(1);
			formulaImpl.EnsureValidOrNull();

			var formula = formulaImpl?.Formula;

			return operationImpl.ReturnResult(MultiGroup.CanAddAppointedFormula(
				formulaTargetQualifier?.FormulaTargetQualifier, formula));
		}

		if (Meta.IntfAbleToHaveClassId.RecalculateUniqueIdForInheritors.Match(index))
		{
			// Runs for its effect on the wrapped group and returns no value.
			MultiGroup.RecalculateUniqueIdForInheritors();

			return operationImpl.ReturnVoid();
		}

		if (Meta.IntfAbleToHaveClassId.GetEffectiveClassId.Match(index))
		{
			return operationImpl.ReturnResult(MultiGroup.GetEffectiveClassId());
		}

		// Unlike the interface-level entries above, this entry belongs to the MultiGroup metadata
		// itself.
		if (Meta.MultiGroup.RemoveMultiCatalogedItemByMultiCatalogedItem.Match(index))
		{
			var multiCatalogedItemImpl = operationImpl.GetParamImpl<MultiCatalogedItemImpl>(0);
			multiCatalogedItemImpl.EnsureValidOrNull();

			var multiCatalogedItem = multiCatalogedItemImpl?.MultiCatalogedItem;

			return operationImpl.ReturnResult(MultiGroup.RemoveMultiCatalogedItem(multiCatalogedItem));
		}


		// False tells the caller that neither the base nor this class recognised the index.
		return false;
	}

	/// <summary>
	/// Each match wraps one of the wrapped group's collections in a CollectionImpl owned by this
	/// object and identified by collectionId. The method returns that object's IsAlive() result,
	/// not a constant true.
	/// </summary>
	public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index,
		ApiObjectIdentifier collectionId)
	{
		if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;

		if (Meta.IntfConceptAppointer.AppointedConcepts.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.AppointedConcepts, collectionId).IsAlive();
		}

		if (Meta.IntfConceptAppointer.AllAppointedConcepts.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.AllAppointedConcepts, collectionId).IsAlive();
		}

		if (Meta.IntfConceptAppointer.EffectiveAppointedConcepts.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.EffectiveAppointedConcepts, collectionId).IsAlive();
		}

		if (Meta.IntfConceptAppointer.Concepts.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.Concepts, collectionId).IsAlive();
		}

		if (Meta.IntfConceptAppointer.SubAppointers.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.SubAppointers, collectionId).IsAlive();
		}

		if (Meta.IntfFormulaAppointer.AppointedFormulas.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.AppointedFormulas, collectionId).IsAlive();
		}

		if (Meta.IntfFormulaAppointer.AllAppointedFormulas.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.AllAppointedFormulas, collectionId).IsAlive();
		}

		if (Meta.IntfStructureItemWithTableSettings.UsersWithOwnTableSettings.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.UsersWithOwnTableSettings, collectionId).IsAlive();
		}

		if (Meta.MultiGroup.MultiCatalogedItems.Match(index))
		{
			return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this,
				MultiGroup.MultiCatalogedItems, collectionId).IsAlive();
		}

		return false;
	}

	/// <summary>
	/// Unlike the operation checks, property Match calls also receive Meta.MultiGroup, so the index
	/// is tested against this object type. Object-valued properties are converted with
	/// GetApiObjectData; flags, class id and icon code are returned as they are.
	/// </summary>
	protected override bool GetValue(byte index, out object value)
	{
		// The base call assigns value first; a later match here overwrites it, and on no match the
		// method returns false.
		if (base.GetValue(index, out value)) return true;

		if (Meta.IntfGroupWithSecurity.Security.Match(Meta.MultiGroup, index))
		{
			value = ObjectManager.GetApiObjectData(MultiGroup.Security);

			return true;
		}

		if (Meta.IntfReferenceEntry.IsEntry.Match(Meta.MultiGroup, index))
		{
			value = MultiGroup.IsEntry;

			return true;
		}

		if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.MultiGroup, index))
		{
			value = MultiGroup.ClassId;

			return true;
		}

		if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.MultiGroup, index))
		{
			value = MultiGroup.IconCode;

			return true;
		}

		if (Meta.IntfConceptAppointer.SuperAppointer.Match(Meta.MultiGroup, index))
		{
			value = ObjectManager.GetApiObjectData(MultiGroup.SuperAppointer);

			return true;
		}

		if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.MultiGroup, index))
		{
			value = MultiGroup.IsReverseOrder;

			return true;
		}

		if (Meta.IntfStructureItemWithTableSettings.TableSettings.Match(Meta.MultiGroup, index))
		{
			value = ObjectManager.GetApiObjectData(MultiGroup.TableSettings);

			return true;
		}

		if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.MultiGroup, index))
		{
			value = MultiGroup.TableSettingsAreOverriddenForCurrentUser;

			return true;
		}

		if (Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser.Match(Meta.MultiGroup, index))
		{
			value = ObjectManager.GetApiObjectData(MultiGroup.TableSettingsForCurrentUser);

			return true;
		}

		return false;
	}

	/// <summary>
	/// Each branch casts value to the property's type and writes only when the new value differs,
	/// so an unchanged value never reaches the wrapped setter. A wrong type throws
	/// InvalidCastException, and null cast to bool or int throws NullReferenceException.
	/// </summary>
	protected override bool SetValue(byte index, object value)
	{
		if (base.SetValue(index, value)) return true;

		// Security, SuperAppointer and the table-settings objects read in GetValue have no branch
		// here, so writes to them fall through to false.
		if (Meta.IntfReferenceEntry.IsEntry.Match(Meta.MultiGroup, index))
		{
			if (MultiGroup.IsEntry != (bool)value) MultiGroup.IsEntry = (bool)value;

			return true;
		}

		if (Meta.IntfAbleToHaveClassId.ClassId.Match(Meta.MultiGroup, index))
		{
			// The != on strings compares content, so an equal string built separately does not
			// trigger a write.
			if (MultiGroup.ClassId != (string)value) MultiGroup.ClassId = (string)value;

			return true;
		}

		if (Meta.IntfAbleToHaveIcon.IconCode.Match(Meta.MultiGroup, index))
		{
			if (MultiGroup.IconCode != (int)value) MultiGroup.IconCode = (int)value;

			return true;
		}

		if (Meta.IntfConceptAppointer.IsReverseOrder.Match(Meta.MultiGroup, index))
		{
			if (MultiGroup.IsReverseOrder != (bool)value) MultiGroup.IsReverseOrder = (bool)value;

			return true;
		}

		if (Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser.Match(Meta.MultiGroup, index))
		{
			if (MultiGroup.TableSettingsAreOverriddenForCurrentUser != (bool)value) MultiGroup.TableSettingsAreOverriddenForCurrentUser = (bool)value;

			return true;
		}

		// Name is settable here but is not among the properties read in GetValue.
		if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.MultiGroup, index))
		{
			if (MultiGroup.Name != (string)value) MultiGroup.Name = (string)value;

			return true;
		}

		return false;
	}

	/// <summary>
	/// The base handles its own properties first; this switch then maps wrapper property names,
	/// taken with nameof, to metadata entries and queues an event for each match. Names not listed,
	/// including Name, queue nothing here.
	/// </summary>
	protected override void ProcessPropertyChangedEvent(Common.Subscriptions.IPublisher publisher, string propertyName)
	{
		base.ProcessPropertyChangedEvent(publisher, propertyName);

		switch (propertyName)
		{
			// For example, a change reported as "Security" queues an event for
			// IntfGroupWithSecurity.Security on the MultiGroup metadata.
			case nameof(MultiGroup.Security):
				EnqueuePropertyEvent(Meta.MultiGroup, Meta.IntfGroupWithSecurity.Security);
				break;
			case nameof(MultiGroup.IsEntry):
				EnqueuePropertyEvent(Meta.MultiGroup, Meta.IntfReferenceEntry.IsEntry);
				break;
			case nameof(MultiGroup.ClassId):
				EnqueuePropertyEvent(Meta.MultiGroup, Meta.IntfAbleToHaveClassId.ClassId);
				break;
			case nameof(MultiGroup.IconCode):
				EnqueuePropertyEvent(Meta.MultiGroup, Meta.IntfAbleToHaveIcon.IconCode);
				break;
			case nameof(MultiGroup.SuperAppointer):
				EnqueuePropertyEvent(Meta.MultiGroup, Meta.IntfConceptAppointer.SuperAppointer);
				break;
			case nameof(MultiGroup.IsReverseOrder):
				EnqueuePropertyEvent(Meta.MultiGroup, Meta.IntfConceptAppointer.IsReverseOrder);
				break;
			case nameof(MultiGroup.TableSettings):
				EnqueuePropertyEvent(Meta.MultiGroup, Meta.IntfStructureItemWithTableSettings.TableSettings);
				break;
			case nameof(MultiGroup.TableSettingsAreOverriddenForCurrentUser):
				// Both table-settings entries on this line and below match GetValue entries, so a
				// client reading after the event sees the new value.
				EnqueuePropertyEvent(Meta.MultiGroup,
					Meta.IntfStructureItemWithTableSettings.TableSettingsAreOverriddenForCurrentUser);
				break;
			case nameof(MultiGroup.TableSettingsForCurrentUser):
				EnqueuePropertyEvent(Meta.MultiGroup,
					Meta.IntfStructureItemWithTableSettings.TableSettingsForCurrentUser);
				break;
		}
	}
}
