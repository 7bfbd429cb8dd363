/*
 * Declares a property value assigned within one concept. It is tied to its contract property
 * source, an owner and a unique-value record, and inherits PropertyValue and MeasureUnit from
 * IAssignedPropValue. Two methods update how the unique value is assigned.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership
{
	using Welletec.Polynom.Common.Subscriptions;
	using Welletec.Polynom.Engine.Common.Interfaces;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model;
	using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
	using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
	using System;

	/// <summary>
	/// Значение свойства в конкретной концепции.
	/// </summary>
	public interface IContractPropValue : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie, Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.IAssignedPropValue, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteableWithPreparing, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight
	{
		/// <summary>
		/// Данные значения, соответствующие конкретной концепции.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.IContractPropValueData Data { get; }

		/// <summary>
		/// Источник свойства в конкретной концепции.
		/// </summary>
		Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts.IContractPropertySource ContractPropertySource { get; }
        /// <summary>
        /// UniqueValue and PropOwner have setters, while ContractPropertySource above is read-only.
        /// </summary>
        IUniqueConceptPropertyValue UniqueValue { get; set; }
        IPropertyOwner PropOwner { get; set; }

        /// <summary>
        /// This method takes a source, a property value and a table property value.
        /// </summary>
        void UpdateUniqueValuesAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, ITablePropertyValue tablePropertyValue);
        /// <summary>
        /// Instead of a property value, this method takes an int hash and a Guid signature, so the
        /// caller computes them before the call.
        /// </summary>
        void InnerSetUniqueValue(IContractPropertySource contractPropertySource, int hash, Guid signature, Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties.ITablePropertyValue tablePropertyValue);
    }
}
