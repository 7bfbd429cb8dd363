/*
 * Presents an evaluation property's formula settings to the API: Formula and UsePropertyValue can
 * be read and written, while AppointedFormula can only be read. Formula objects cross the boundary
 * as ApiObjectData, converted by the ObjectManager in both directions. All three members raise
 * queued property events when the wrapped info reports a change. As in the other implementations,
 * each call is offered to the base first.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using Welletec.Polynom.Wrapper.FullMdm.Base;
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.EventLogRecords;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Wrapper.Measurements;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Wrapper.Properties;
namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	[ApiObjectImpl]
	internal class EvaluationPropertyInfoImpl: ModelObjectImpl, IEvaluationPropertyInfoImpl
	{
		/// <summary>
		/// The metadata is fixed to Meta.EvaluationPropertyInfo here rather than supplied by the
		/// caller.
		/// </summary>
		internal EvaluationPropertyInfoImpl(ObjectManager objectManager, IEvaluationPropertyInfo fullMdmEvaluationPropertyInfo) : base(objectManager, Meta.EvaluationPropertyInfo, fullMdmEvaluationPropertyInfo, true)
		{
			EvaluationPropertyInfo = fullMdmEvaluationPropertyInfo;
		}
		
		public IEvaluationPropertyInfo EvaluationPropertyInfo { get; }
		#region IApiObjectImpl implementation
		
		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
			{
				return true;
			}
			if (Meta.EvaluationPropertyInfo.Formula.Match(index))
			{
				// Returns an API reference to the formula, not the wrapped formula object.
				value = ObjectManager.GetApiObjectData(EvaluationPropertyInfo.Formula);
				return true;
			}
			if (Meta.EvaluationPropertyInfo.UsePropertyValue.Match(index))
			{
				value = EvaluationPropertyInfo.UsePropertyValue;
				return true;
			}
			if (Meta.EvaluationPropertyInfo.AppointedFormula.Match(index))
			{
				value = ObjectManager.GetApiObjectData(EvaluationPropertyInfo.AppointedFormula);
				return true;
			}
			return false;
		}
		
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
			{
				return true;
			}
			if (Meta.EvaluationPropertyInfo.Formula.Match(index))
			{
				var oldValue = EvaluationPropertyInfo.Formula;
				// The incoming ApiObjectData is resolved back to its IFormulaImpl. If that lookup
				// yields null, the ?. makes the new formula null. The comparison is by reference,
				// so the write happens only when a different formula object is supplied.
				var newValue = ObjectManager.GetObjectImpl<IFormulaImpl>((ApiObjectData)value, true)?.Formula;
				if (oldValue != newValue)
				{
					EvaluationPropertyInfo.Formula = newValue;
				}
				return true;
			}
			if (Meta.EvaluationPropertyInfo.UsePropertyValue.Match(index))
			{
				var oldValue = EvaluationPropertyInfo.UsePropertyValue;
				// Unboxing null or a non-bool value throws here, before the wrapped info is
				// touched.
				var newValue = (bool)value;
				if (oldValue != newValue)
				{
					EvaluationPropertyInfo.UsePropertyValue = newValue;
				}
				return true;
			}
			// AppointedFormula has no branch, so setting it returns false unless the base claims
			// the index.
			return false;
		}
		#endregion
		#region ProcessPropertyChangedEvent
		
		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
			switch (propertyName)
			{
				// Each wrapped property name maps to its metadata member. Unknown names leave the
				// switch with only the base having acted.
				case nameof(EvaluationPropertyInfo.Formula):
				{
					EnqueuePropertyEvent(Meta.EvaluationPropertyInfo.Formula);
					return;
				}
				case nameof(EvaluationPropertyInfo.UsePropertyValue):
				{
					EnqueuePropertyEvent(Meta.EvaluationPropertyInfo.UsePropertyValue);
					return;
				}
				case nameof(EvaluationPropertyInfo.AppointedFormula):
				{
					EnqueuePropertyEvent(Meta.EvaluationPropertyInfo.AppointedFormula);
					return;
				}
			}
		}
		#endregion
	}
}
