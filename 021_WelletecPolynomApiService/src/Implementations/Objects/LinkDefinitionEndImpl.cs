/*
 * Wraps one model link definition end and serves it to the API service through byte-index
 * dispatch, where each incoming index is checked against descriptors under Meta.LinkDefinitionEnd.
 * Every override first hands the index to ModelObjectImpl and only runs its own checks when the
 * base returns false. Operations turn parameter impls back into model objects, call the wrapped
 * object, and convert returned model objects to ApiObjectData through ObjectManager. Change
 * notifications from the wrapped object are translated back into queued property events that use
 * the same descriptors GetValue and SetValue match on.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Welletec.Polynom.Common.Subscriptions;

using Welletec.Polynom.Api.Metadata.Meta;

using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	/// <summary>
	/// Each dispatch method returns true when it recognised the index and false otherwise, so
	/// callers can tell whether the index belonged to this type.
	/// </summary>
	internal class LinkDefinitionEndImpl : ModelObjectImpl, ILinkDefinitionEndImpl
	{
		/// <summary>
		/// The same wrapped instance goes to the base constructor, together with the
		/// Meta.LinkDefinitionEnd type descriptor, and into LinkDefinitionEnd, so base and derived
		/// logic act on one object.
		/// </summary>
		internal LinkDefinitionEndImpl(ObjectManager objectManager, Welletec.Polynom.Api.ILinkDefinitionEnd fullMdmLinkDefinitionEnd) :
			base(objectManager, Meta.LinkDefinitionEnd, fullMdmLinkDefinitionEnd, true)
		{
			LinkDefinitionEnd = fullMdmLinkDefinitionEnd;
		}

		#region Wrapped FullMdm object

		/// <summary>
		/// Every operation, value, collection and event in this class goes to this instance. It is
		/// assigned once in the constructor and has no setter.
		/// </summary>
		public Welletec.Polynom.Api.ILinkDefinitionEnd LinkDefinitionEnd { get; }

		#endregion
		#region Wrapped FullMdm Interfaces objects

		/// <summary>
		/// These facet properties all return LinkDefinitionEnd itself typed as one of its
		/// interfaces, so no separate object backs any facet.
		/// </summary>
		public Welletec.Polynom.Api.IAbleToHaveChangeableName AbleToHaveChangeableName => LinkDefinitionEnd;

		public Welletec.Polynom.Api.IAbleToHaveDescription AbleToHaveDescription => LinkDefinitionEnd;

		public Welletec.Polynom.Api.IAbleToHaveId AbleToHaveId => LinkDefinitionEnd;

		public Welletec.Polynom.Api.IAbleToHaveName AbleToHaveName => LinkDefinitionEnd;

		public Welletec.Polynom.Api.IAbsoluteCodeableApiObject AbsoluteCodeableApiObject => LinkDefinitionEnd;

		public Welletec.Polynom.Api.ICodeableApiObject CodeableApiObject => LinkDefinitionEnd;

		#endregion
		#region ExecuteOperation

		/// <summary>
		/// Descriptors are tested one after another and the first match handles the call, ending it
		/// with ReturnResult or ReturnVoid. An index that matches nothing returns false rather than
		/// throwing.
		/// </summary>
		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			// The base check runs first, so an inherited operation wins if its descriptor would
			// also match the index.
			if (base.ExecuteOperation(operationImpl, index)) return true;
			if (Meta.LinkDefinitionEnd.CreateLinkByOtherEndLinkableItemAndThisEndLinkableItem.Match(index))
			{
				// Parameters are read by position. A missing impl stays null through the ?. chain
				// and reaches the wrapped call as null. EnsureValidOrNull runs only on impls that
				// are present.
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				var thisEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(1);
				thisEndLinkableItem?.EnsureValidOrNull(nameof(thisEndLinkableItem));
				// The created link is turned into ApiObjectData before it is returned, so the
				// caller receives data rather than the model object.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(LinkDefinitionEnd.CreateLink(otherEndLinkableItem?.Linkable, thisEndLinkableItem?.Linkable)));
			}
			if (Meta.LinkDefinitionEnd.CreateLinkByOtherEndLinkableItemAndThisEndLinkableItems.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				// In the bulk form the second parameter arrives as ApiObjectData entries rather
				// than impls, so each entry is resolved through ObjectManager before use.
				var thisEndLinkableItemsCodes = operationImpl.GetParam<IReadOnlyCollection<Api.DataContract.Objects.ApiObjectData>>(1);
				var thisEndLinkableItems = new List<Welletec.Polynom.Api.ILinkable>();

				if (thisEndLinkableItemsCodes != null)
				{
					foreach (var thisEndLinkableItemsCode in thisEndLinkableItemsCodes)
					{
						// An entry that does not resolve adds null here, and the filter below
						// drops it. For example, three entries with one unresolved give a list of
						// three, and the wrapped call sees two items.
						thisEndLinkableItems.Add(ObjectManager.GetObjectImpl<ILinkableImpl>(thisEndLinkableItemsCode, true)?.Linkable);
					}
				}
				// Where is lazy, so the filter runs only when the wrapped call enumerates it. A
				// null parameter collection leaves the list empty and passes an empty sequence.
				var selectedItems = thisEndLinkableItems.Where(item => item != null);

				// This bulk form sends nothing back: only ReturnVoid follows the call.
				LinkDefinitionEnd.CreateLink(otherEndLinkableItem?.Linkable, selectedItems);
				return operationImpl.ReturnVoid();
			}
			if (Meta.LinkDefinitionEnd.DeleteLinkByOtherEndLinkableItemAndThisEndLinkableItem.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				var thisEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(1);
				thisEndLinkableItem?.EnsureValidOrNull(nameof(thisEndLinkableItem));
				LinkDefinitionEnd.DeleteLink(otherEndLinkableItem?.Linkable, thisEndLinkableItem?.Linkable);
				return operationImpl.ReturnVoid();
			}
			if (Meta.LinkDefinitionEnd.DeleteLinksByOtherEndLinkableItem.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				LinkDefinitionEnd.DeleteLinks(otherEndLinkableItem?.Linkable);
				return operationImpl.ReturnVoid();
			}
			if (Meta.LinkDefinitionEnd.GetLinkByLinkableItem.Match(index))
			{
				var linkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				linkableItem?.EnsureValidOrNull(nameof(linkableItem));
				// The found link is converted the same way as a created one.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(LinkDefinitionEnd.GetLink(linkableItem?.Linkable)));
			}
			if (Meta.LinkDefinitionEnd.AddScopeByLinkScope.Match(index))
			{
				var linkScope = operationImpl.GetParamImpl<ILinkScopeImpl>(0);
				linkScope?.EnsureValidOrNull(nameof(linkScope));
				// AddScope's result is handed to ReturnResult as it is, without ApiObjectData
				// conversion; only results that are model objects are converted in this method.
				return operationImpl.ReturnResult(LinkDefinitionEnd.AddScope(linkScope?.LinkScope));
			}
			if (Meta.LinkDefinitionEnd.RemoveScopeByLinkScope.Match(index))
			{
				var linkScope = operationImpl.GetParamImpl<ILinkScopeImpl>(0);
				linkScope?.EnsureValidOrNull(nameof(linkScope));
				return operationImpl.ReturnResult(LinkDefinitionEnd.RemoveScope(linkScope?.LinkScope));
			}
			if (Meta.LinkDefinitionEnd.CanCreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				var thisEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(1);
				thisEndLinkableItem?.EnsureValidOrNull(nameof(thisEndLinkableItem));
				return operationImpl.ReturnResult(LinkDefinitionEnd.CanCreateLinkInstance(otherEndLinkableItem?.Linkable, thisEndLinkableItem?.Linkable));
			}
			// The items are resolved and filtered exactly as for the bulk CreateLink, and the
			// check's result is returned directly.
			if (Meta.LinkDefinitionEnd.CanCreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				var thisEndLinkableItemsCodes = operationImpl.GetParam<IReadOnlyCollection<Api.DataContract.Objects.ApiObjectData>>(1);
				var thisEndLinkableItems = new List<Welletec.Polynom.Api.ILinkable>();

				if (thisEndLinkableItemsCodes != null)
				{
					foreach (var thisEndLinkableItemsCode in thisEndLinkableItemsCodes)
					{
						thisEndLinkableItems.Add(ObjectManager.GetObjectImpl<ILinkableImpl>(thisEndLinkableItemsCode, true)?.Linkable);
					}
				}
				var selectedItems = thisEndLinkableItems.Where(item => item != null);

				return operationImpl.ReturnResult(LinkDefinitionEnd.CanCreateLinkInstances(otherEndLinkableItem?.Linkable, selectedItems));
			}
			if (Meta.LinkDefinitionEnd.CreateLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				var thisEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(1);
				thisEndLinkableItem?.EnsureValidOrNull(nameof(thisEndLinkableItem));
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(LinkDefinitionEnd.CreateLinkInstance(otherEndLinkableItem?.Linkable,
					thisEndLinkableItem?.Linkable)));
			}
			// This mirrors the bulk CreateLink branch but calls CreateLinkInstances, and it also
			// answers with ReturnVoid.
			if (Meta.LinkDefinitionEnd.CreateLinkInstancesByOtherEndLinkableItemAndThisEndLinkableItems.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				var thisEndLinkableItemsCodes = operationImpl.GetParam<IReadOnlyCollection<Api.DataContract.Objects.ApiObjectData>>(1);
				var thisEndLinkableItems = new List<Welletec.Polynom.Api.ILinkable>();

				if (thisEndLinkableItemsCodes != null)
				{
					foreach (var thisEndLinkableItemsCode in thisEndLinkableItemsCodes)
					{
						thisEndLinkableItems.Add(ObjectManager.GetObjectImpl<ILinkableImpl>(thisEndLinkableItemsCode, true)?.Linkable);
					}
				}
				var selectedItems = thisEndLinkableItems.Where(item => item != null);

				LinkDefinitionEnd.CreateLinkInstances(otherEndLinkableItem?.Linkable, selectedItems);
				return operationImpl.ReturnVoid();
			}
			if (Meta.LinkDefinitionEnd.DeleteLinkInstanceByOtherEndLinkableItemAndThisEndLinkableItem.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				var thisEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(1);
				thisEndLinkableItem?.EnsureValidOrNull(nameof(thisEndLinkableItem));
				LinkDefinitionEnd.DeleteLinkInstance(otherEndLinkableItem?.Linkable, thisEndLinkableItem?.Linkable);
				return operationImpl.ReturnVoid();
			}
			if (Meta.LinkDefinitionEnd.DeleteLinkInstancesByOtherEndLinkableItem.Match(index))
			{
				var otherEndLinkableItem = operationImpl.GetParamImpl<ILinkableImpl>(0);
				otherEndLinkableItem?.EnsureValidOrNull(nameof(otherEndLinkableItem));
				LinkDefinitionEnd.DeleteLinkInstances(otherEndLinkableItem?.Linkable);
				return operationImpl.ReturnVoid();
			}
			if (Meta.LinkDefinitionEnd.ContainsByConcept.Match(index))
			{
				// This parameter is read as the concrete ConceptImpl rather than an interface, and
				// the model concept is taken from it only after validation.
				var conceptImpl = operationImpl.GetParamImpl<ConceptImpl>(0);
				conceptImpl.EnsureValidOrNull(nameof(conceptImpl));
				var concept = conceptImpl?.Concept;
				return operationImpl.ReturnResult(LinkDefinitionEnd.Contains(concept));
			}
			if (Meta.LinkDefinitionEnd.CanAddScopeByLinkScope.Match(index))
			{
				var linkScope = operationImpl.GetParamImpl<ILinkScopeImpl>(0);
				linkScope?.EnsureValidOrNull(nameof(linkScope));
				return operationImpl.ReturnResult(LinkDefinitionEnd.CanAddScope(linkScope?.LinkScope));
			}
			if (Meta.LinkDefinitionEnd.CanRemoveScopeByLinkScope.Match(index))
			{
				var linkScope = operationImpl.GetParamImpl<ILinkScopeImpl>(0);
				linkScope?.EnsureValidOrNull(nameof(linkScope));
				return operationImpl.ReturnResult(LinkDefinitionEnd.CanRemoveScope(linkScope?.LinkScope));
			}
			// None of this type's operation descriptors matched, so the caller may try elsewhere.
			return false;
		}

		#endregion
		#region GetMemberCollection

		/// <summary>
		/// For Scopes or Links, a CollectionImpl is built over the wrapped collection under the
		/// given collectionId, and its IsAlive result becomes the return value. A false return can
		/// therefore come either from an unknown index or from a collection that is not alive.
		/// </summary>
		public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
		{
			if (base.GetMemberCollection(operationImpl, index, collectionId)) return true;
			if (Meta.LinkDefinitionEnd.Scopes.Match(index))
			{
				return new Collections.CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry,
					this, LinkDefinitionEnd.Scopes, collectionId).IsAlive();
			}
			if (Meta.LinkDefinitionEnd.Links.Match(index))
			{
				return new Collections.CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry,
					this, LinkDefinitionEnd.Links, collectionId).IsAlive();
			}
			return false;
		}

		#endregion
		#region GetValue

		/// <summary>
		/// value is always assigned through the base call, so the false path at the end leaves
		/// whatever the base set. Members declared on interfaces are matched with the two-argument
		/// Match that also takes Meta.LinkDefinitionEnd, while the type's own members use the
		/// one-argument form.
		/// </summary>
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value)) return true;
			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.LinkDefinitionEnd, index))
			{
				value = LinkDefinitionEnd.Name;
				return true;
			}
			if (Meta.LinkDefinitionEnd.Multiplicity.Match(index))
			{
				// Multiplicity leaves as a boxed int rather than the enum; SetValue casts incoming
				// values straight to LinkEndMultiplicity.
				value = (int)LinkDefinitionEnd.Multiplicity;
				return true;
			}
			if (Meta.IntfCodeableApiObject.Code.Match(Meta.LinkDefinitionEnd, index))
			{
				value = LinkDefinitionEnd.Code;
				return true;
			}
			if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.LinkDefinitionEnd, index))
			{
				value = LinkDefinitionEnd.Description;
				return true;
			}
			if (Meta.LinkDefinitionEnd.FullName.Match(index))
			{
				value = LinkDefinitionEnd.FullName;
				return true;
			}
			if (Meta.LinkDefinitionEnd.ShortName.Match(index))
			{
				value = LinkDefinitionEnd.ShortName;
				return true;
			}
			if (Meta.LinkDefinitionEnd.IsMultiple.Match(index))
			{
				value = LinkDefinitionEnd.IsMultiple;
				return true;
			}
			if (Meta.LinkDefinitionEnd.Definition.Match(index))
			{
				// Model-object properties such as Definition and OtherEnd are converted to
				// ApiObjectData, unlike scalar properties, which are returned as they are.
				value = ObjectManager.GetApiObjectData(LinkDefinitionEnd.Definition);
				return true;
			}
			if (Meta.LinkDefinitionEnd.OtherEnd.Match(index))
			{
				value = ObjectManager.GetApiObjectData(LinkDefinitionEnd.OtherEnd);
				return true;
			}
			if (Meta.LinkDefinitionEnd.Aggregate.Match(index))
			{
				value = LinkDefinitionEnd.Aggregate;
				return true;
			}
			if (Meta.LinkDefinitionEnd.RefersAs.Match(index))
			{
				value = LinkDefinitionEnd.RefersAs;
				return true;
			}
			if (Meta.LinkDefinitionEnd.JoinPointsCount.Match(index))
			{
				// JoinPointsCount is also sent through GetApiObjectData rather than returned
				// directly.
				value = ObjectManager.GetApiObjectData(LinkDefinitionEnd.JoinPointsCount);
				return true;
			}
			if (Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode.Match(Meta.LinkDefinitionEnd, index))
			{
				value = LinkDefinitionEnd.AbsoluteCode;
				return true;
			}
			if (Meta.LinkDefinitionEnd.ComplexConditionForScopesRestriction.Match(index))
			{
				value = ObjectManager.GetApiObjectData(LinkDefinitionEnd.ComplexConditionForScopesRestriction);
				return true;
			}
			if (Meta.LinkDefinitionEnd.FinalScope.Match(index))
			{
				value = ObjectManager.GetApiObjectData(LinkDefinitionEnd.FinalScope);
				return true;
			}
			if (Meta.IntfAbleToHaveId.Id.Match(Meta.LinkDefinitionEnd, index))
			{
				value = LinkDefinitionEnd.Id;
				return true;
			}
			// Read-only members such as FullName, ShortName and IsMultiple are handled here but
			// have no branch in SetValue.
			return false;
		}

		#endregion
		#region SetValue

		/// <summary>
		/// Each branch casts value to the property type, so a value of the wrong type throws
		/// InvalidCastException. The wrapped setter runs only when the new value differs, yet the
		/// method still returns true because the index was recognised. For example, setting Name
		/// from "A" to "A" skips the setter and returns true; string != compares contents.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value)) return true;
			if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.LinkDefinitionEnd, index))
			{
				var oldValue = LinkDefinitionEnd.Name;
				var newValue = (string)value;
				if (oldValue != newValue) LinkDefinitionEnd.Name = newValue;
				return true;
			}
			if (Meta.LinkDefinitionEnd.Multiplicity.Match(index))
			{
				var oldValue = LinkDefinitionEnd.Multiplicity;
				// Unboxing a null value to this enum, or to bool below, throws
				// NullReferenceException instead of reaching the setter.
				var newValue = (Welletec.Polynom.Api.LinkEndMultiplicity)value;
				if (oldValue != newValue) LinkDefinitionEnd.Multiplicity = newValue;
				return true;
			}
			if (Meta.IntfCodeableApiObject.Code.Match(Meta.LinkDefinitionEnd, index))
			{
				var oldValue = LinkDefinitionEnd.Code;
				var newValue = (string)value;
				if (oldValue != newValue) LinkDefinitionEnd.Code = newValue;
				return true;
			}
			if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.LinkDefinitionEnd, index))
			{
				var oldValue = LinkDefinitionEnd.Description;
				var newValue = (string)value;
				if (oldValue != newValue) LinkDefinitionEnd.Description = newValue;
				return true;
			}
			if (Meta.LinkDefinitionEnd.Aggregate.Match(index))
			{
				var oldValue = LinkDefinitionEnd.Aggregate;
				var newValue = (bool)value;
				if (oldValue != newValue) LinkDefinitionEnd.Aggregate = newValue;
				return true;
			}
			if (Meta.LinkDefinitionEnd.RefersAs.Match(index))
			{
				var oldValue = LinkDefinitionEnd.RefersAs;
				var newValue = (string)value;
				if (oldValue != newValue) LinkDefinitionEnd.RefersAs = newValue;
				return true;
			}
			// Only Name, Multiplicity, Code, Description, Aggregate and RefersAs are writable
			// here; other indexes fall through to false.
			return false;
		}

		#endregion
		#region ProcessPropertyChangedEvent

		/// <summary>
		/// The base handles the notification first. The switch then compares propertyName with
		/// exact, case-sensitive nameof strings of the wrapped interface and queues the matching
		/// descriptor. Interface-declared members use the two-argument EnqueuePropertyEvent, as in
		/// GetValue.
		/// </summary>
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
			switch (propertyName)
			{
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.Name):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd, Meta.IntfAbleToHaveChangeableName.Name);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.Multiplicity):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.Multiplicity);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.Code):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd, Meta.IntfCodeableApiObject.Code);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.Description):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd, Meta.IntfAbleToHaveDescription.Description);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.FullName):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.FullName);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.ShortName):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.ShortName);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.IsMultiple):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.IsMultiple);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.Definition):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.Definition);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.OtherEnd):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.OtherEnd);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.Aggregate):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.Aggregate);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.RefersAs):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.RefersAs);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.JoinPointsCount):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.JoinPointsCount);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.AbsoluteCode):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd, Meta.IntfAbsoluteCodeableApiObject.AbsoluteCode);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.ComplexConditionForScopesRestriction):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.ComplexConditionForScopesRestriction);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.FinalScope):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd.FinalScope);
					break;
				case nameof(Welletec.Polynom.Api.ILinkDefinitionEnd.Id):
					EnqueuePropertyEvent(Meta.LinkDefinitionEnd, Meta.IntfAbleToHaveId.Id);
					break;
				// Names not listed, such as collection changes, receive only the base handling.
				default:
					break;
			}
		}

		#endregion
	}
}
