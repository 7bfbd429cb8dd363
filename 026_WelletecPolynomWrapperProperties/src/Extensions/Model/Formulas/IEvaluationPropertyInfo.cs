namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
    /// <summary>
    /// Links a contract property to the formula that evaluates it, either through an appointed
    /// formula or a directly set one.
    /// </summary>
    public interface IEvaluationPropertyInfo : IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, IPublisher, ISubscriptionMember, IAbleToDie
    {
        IContractProperty Property { get; set; }
        /// <summary>
        /// When true, the property value is used rather than a formula result.
        /// </summary>
        bool UsePropertyValue { get; set; }
        IAppointedFormula AppointedFormula { get; }
        IFormula Formula { get; set; }
        IPropertyOwner PropertyOwner { get;}
        IContractPropertySource ContractPropertySource { get; }

        /// <summary>
        /// Формула, которая будет использоваться для вычисления значения свойства.
        /// </summary>
        IFormula ActualFormula { get; }

        /// <summary>
        /// Вычислить значение свойства с помощью заданной формулы
        /// </summary>
        /// <param name="callback">Callback для explicit access control (наглядно показать что идет проверка прав)</param>
        void Evaluate(ICheckProtectionCallback callback);
        /// <summary>
        /// Evaluates with the given formula instead of ActualFormula and returns the value without
        /// assigning it.
        /// </summary>
        IPropertyValueCommon Evaluate(IFormula formula);
    }

}
