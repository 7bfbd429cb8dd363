/*
 * Exposes a wrapped IAppointedConcept to the API layer by sending numeric member indices to it.
 * Operations, property reads and property writes each let ModelObjectImpl try the index first.
 * Only when the base returns false are the AppointedConcept descriptors in Meta.Meta tried in
 * turn. A false result from any of these methods means neither this class nor its base knows the
 * index. Object references read from the wrapped concept are turned into API data through
 * ObjectManager. Change notifications raised by the wrapped object are turned back into queued
 * property events keyed by the same descriptors.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class AppointedConceptImpl : ModelObjectImpl, IAppointedConceptImpl
	{
		/// <summary>
		/// The wrapped object goes to the base together with the AppointedConcept descriptor. It is
		/// also kept here under its specific interface, through which every member below is read or
		/// written.
		/// </summary>
		internal AppointedConceptImpl(ObjectManager objectManager, IAppointedConcept fullMdmAppointedConcept) :
			base(objectManager, Meta.Meta.AppointedConcept, fullMdmAppointedConcept, true)
		{
			AppointedConcept = fullMdmAppointedConcept;
		}

		public IAppointedConcept AppointedConcept { get; }

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			#region public ApiObjectProxy<ModelObject> GetOverlappedAppointedConceptByConceptAppointer(ApiObjectProxy<ConceptAppointer> conceptAppointer)
			if (Meta.Meta.AppointedConcept.GetOverlappedAppointedConceptByConceptAppointer.Match(index))
			{
				// Parameter 0 is resolved to its implementation object. A null result is allowed
				// and flows through as a null ConceptAppointer, while a non-null one is validated
				// first under the parameter's name.
				var conceptAppointer = operationImpl.GetParamImpl<IConceptAppointerImpl>(0);
				conceptAppointer?.EnsureValidOrNull(nameof(conceptAppointer));
				// The wrapped lookup receives the unwrapped ConceptAppointer, and ObjectManager
				// converts its result before it is returned to the operation.
				return operationImpl.ReturnResult(ObjectManager.GetApiObjectData(AppointedConcept.GetOverlappedAppointedConcept(conceptAppointer?.ConceptAppointer)));
			}
			#endregion

			return false;
		}

		protected override bool GetValue(byte index, out object value)
		{
			// The base is asked first, so an index it recognises is never reinterpreted by the
			// checks below.
			if (base.GetValue(index, out value))
				return true;

			#region public bool IsMandatory { get; }
			if (Meta.Meta.AppointedConcept.IsMandatory.Match(index))
			{
				value = AppointedConcept.IsMandatory;
				return true;
			}
			#endregion

			#region public bool IsInheritable { get; }
			if (Meta.Meta.AppointedConcept.IsInheritable.Match(index))
			{
				value = AppointedConcept.IsInheritable;
				return true;
			}
			#endregion

			#region public int Position { get; }
			if (Meta.Meta.AppointedConcept.Position.Match(index))
			{
				value = AppointedConcept.Position;
				return true;
			}
			#endregion

			#region public bool IsDisabled { get; }
			if (Meta.Meta.AppointedConcept.IsDisabled.Match(index))
			{
				value = AppointedConcept.IsDisabled;
				return true;
			}
			#endregion

			#region public bool IsPredefined { get; }
			if (Meta.Meta.AppointedConcept.IsPredefined.Match(index))
			{
				value = AppointedConcept.IsPredefined;
				return true;
			}
			#endregion

			#region public ApiObjectProxy<ModelClass> Concept { get; }
			// References are not returned raw: ObjectManager converts the wrapped Concept into API
			// object data.
			if (Meta.Meta.AppointedConcept.Concept.Match(index))
			{
				value = ObjectManager.GetApiObjectData(AppointedConcept.Concept);
				return true;
			}
			#endregion

			#region public ApiObjectProxy<ConceptAppointer> ConceptAppointer { get; }
			if (Meta.Meta.AppointedConcept.ConceptAppointer.Match(index))
			{
				value = ObjectManager.GetApiObjectData(AppointedConcept.ConceptAppointer);
				return true;
			}
			#endregion

			return false;
		}

		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;

			#region public bool IsMandatory { get; }
			// IsPredefined, Concept and ConceptAppointer have no branch in this method, so writes
			// to those indices fall through to false just like unknown ones.
			if (Meta.Meta.AppointedConcept.IsMandatory.Match(index))
			{
				bool currentValue = AppointedConcept.IsMandatory;
				// The unboxing cast requires a boxed bool, so a null or differently typed value
				// throws InvalidCastException before anything is written.
				bool newValue = (bool)value;
				// The setter is called only when the value actually differs; for example, writing
				// true over true returns true without touching the wrapped concept.
				if (currentValue != newValue)
					AppointedConcept.IsMandatory = newValue;
				return true;
			}
			#endregion

			#region public bool IsInheritable { get; }
			if (Meta.Meta.AppointedConcept.IsInheritable.Match(index))
			{
				bool currentValue = AppointedConcept.IsInheritable;
				bool newValue = (bool)value;
				if (currentValue != newValue)
					AppointedConcept.IsInheritable = newValue;
				return true;
			}
			#endregion

			#region public int Position { get; }
			if (Meta.Meta.AppointedConcept.Position.Match(index))
			{
				int currentValue = AppointedConcept.Position;
				// As with the flags, the value must be a boxed int; a boxed long, for example,
				// fails the cast.
				int newValue = (int)value;
				if (currentValue != newValue)
					AppointedConcept.Position = newValue;
				return true;
			}
			#endregion

			#region public bool IsDisabled { get; }
			if (Meta.Meta.AppointedConcept.IsDisabled.Match(index))
			{
				bool currentValue = AppointedConcept.IsDisabled;
				bool newValue = (bool)value;
				if (currentValue != newValue)
					AppointedConcept.IsDisabled = newValue;
				return true;
			}
			#endregion

			return false;
		}

		protected override void ProcessPropertyChangedEvent(Welletec.Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			// Base properties are handled first, and property names not listed in the switch are
			// ignored here.
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				case nameof(IAppointedConcept.IsMandatory):
					EnqueuePropertyEvent(Meta.Meta.AppointedConcept.IsMandatory);
					break;
				case nameof(IAppointedConcept.IsInheritable):
					EnqueuePropertyEvent(Meta.Meta.AppointedConcept.IsInheritable);
					break;
				case nameof(IAppointedConcept.Position):
					EnqueuePropertyEvent(Meta.Meta.AppointedConcept.Position);
					break;
				case nameof(IAppointedConcept.IsDisabled):
					EnqueuePropertyEvent(Meta.Meta.AppointedConcept.IsDisabled);
					break;
				case nameof(IAppointedConcept.IsPredefined):
					EnqueuePropertyEvent(Meta.Meta.AppointedConcept.IsPredefined);
					break;
				case nameof(IAppointedConcept.Concept):
					EnqueuePropertyEvent(Meta.Meta.AppointedConcept.Concept);
					break;
				case nameof(IAppointedConcept.ConceptAppointer):
					EnqueuePropertyEvent(Meta.Meta.AppointedConcept.ConceptAppointer);
					break;
			}
		}
	}
}
