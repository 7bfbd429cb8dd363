/*
 * Exposes a wrapped IAppointedFormula through index-based dispatch. ModelObjectImpl handles an
 * index first, and the AppointedFormula descriptors are tried only when the base declines it.
 * Besides reading its three object references, the class supports deleting the formula and
 * replacing its Formula reference. Change notifications for those references are forwarded as
 * queued property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Api.DataContract.Objects;
using Meta = Welletec.Polynom.Api.Metadata.Meta;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal class AppointedFormulaImpl : ModelObjectImpl, IAppointedFormulaImpl
	{
		internal AppointedFormulaImpl(ObjectManager objectManager, IAppointedFormula fullMdmAppointedFormula) :
			base(objectManager, Meta.Meta.AppointedFormula, fullMdmAppointedFormula, true)
		{
			AppointedFormula = fullMdmAppointedFormula;
		}

		public IAppointedFormula AppointedFormula { get; }

		public IDeleteableApiObject DeleteableApiObject => AppointedFormula;

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperation(operationImpl, index))
				return true;

			#region void Delete()
			// The delete operation is found by the descriptor shared with other deleteable
			// objects. After the wrapped Delete call completes, the operation reports a void
			// result.
			if (Meta.Meta.IntfDeleteableApiObject.Delete.Match(index))
			{
                AppointedFormula.Delete();
				return operationImpl.ReturnVoid();
			}
			#endregion

			return false;
		}

		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
				return true;

			#region public ApiObjectProxy<Formula> Formula { get; }
			if (Meta.Meta.AppointedFormula.Formula.Match(index))
			{
				value = ObjectManager.GetApiObjectData(AppointedFormula.Formula);
				return true;
			}
			#endregion

			#region public ApiObjectProxy<FormulaAppointer> FormulaAppointer { get; }
			if (Meta.Meta.AppointedFormula.FormulaAppointer.Match(index))
			{
				value = ObjectManager.GetApiObjectData(AppointedFormula.FormulaAppointer);
				return true;
			}
			#endregion

			#region public ApiObjectProxy<FormulaTargetQualifier> FormulaTargetQualifier { get; }
			if (Meta.Meta.AppointedFormula.FormulaTargetQualifier.Match(index))
			{
				value = ObjectManager.GetApiObjectData(AppointedFormula.FormulaTargetQualifier);
				return true;
			}
			#endregion

			return false;
		}

		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
				return true;
			
			#region public ApiObjectProxy<Formula> Formula { get; }
			if (Meta.Meta.AppointedFormula.Formula.Match(index))
			{
				IFormula currentValue = AppointedFormula.Formula;
				// The incoming value must be ApiObjectData, which ObjectManager resolves to a
				// formula implementation. If that resolution is null, the null-conditional access
				// yields a null Formula.
				IFormula newValue = ObjectManager.GetObjectImpl<IFormulaImpl>((ApiObjectData)value, true)?.Formula;
				// References are compared by identity, so the assignment happens only when a
				// different formula object is supplied.
				if (!ReferenceEquals(currentValue, newValue))
					AppointedFormula.Formula = newValue;
				return true;
			}
			#endregion

			// FormulaAppointer and FormulaTargetQualifier can be read but have no write branch, so
			// writes to them return false.
			return false;
		}

		protected override void ProcessPropertyChangedEvent(Welletec.Polynom.Common.Subscriptions.IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);

			switch (propertyName)
			{
				case nameof(IAppointedFormula.Formula):
					EnqueuePropertyEvent(Meta.Meta.AppointedFormula.Formula);
					break;
				case nameof(IAppointedFormula.FormulaAppointer):
					EnqueuePropertyEvent(Meta.Meta.AppointedFormula.FormulaAppointer);
					break;
				case nameof(IAppointedFormula.FormulaTargetQualifier):
					EnqueuePropertyEvent(Meta.Meta.AppointedFormula.FormulaTargetQualifier);
					break;
			}
		}
	}
}
