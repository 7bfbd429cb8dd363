namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

    /// <summary>
    /// Identifies the contract, meaning the object class, that a formula can be appointed to.
    /// </summary>
    public interface IFormulaTargetQualifier : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie
    {
        IFormulaTargetQualifierData Data { get; }
	
        /// <summary>
        /// Дефиниция класса объектов отображаемого данной формой
        /// </summary>
        IContract Contract { get; }

        /// <summary>
        /// Marks whether the qualifier is linked.
        /// </summary>
        bool IsLinked { get; }

        string DisplayName { get; }
        /// <summary>
        /// Получает назначение определенной формулы для указанного Назначителя
        /// </summary>
        /// <param name="formulaAppointer">Назначитель</param>
        /// <returns>Назначение формулы</returns>
        IAppointedFormula GetAppointedFormula(IFormulaAppointer formulaAppointer);
        /// <summary>
        /// Проверяет возможность определения формы с указанной формулой на указанного Назначителя и если можно то добавляет это Назначение формулы
        /// </summary>
        /// <param name="formulaAppointer">Назначитель</param>
        /// <param name="formula">Проверяемая формула</param>
        /// <returns>Добавленное назначение формулы, или NULL если его не получилось выполнить</returns>
        /// <remarks>Протокол создания</remarks>
        /// <seealso cref="IFormulaAppointer.CanAddAppointedFormula"/>
        IAppointedFormula AddAppointedFormula(IFormulaAppointer formulaAppointer, IFormula formula);
        /// <summary>
        /// Get-or-create counterpart of IFormulaAppointer.EnsureRoleFormulaTargetQualifier, seen
        /// from the qualifier side.
        /// </summary>
        IAppointedFormula EnsureRoleFormulaAppointer(IFormulaAppointer obj);

        IAppointedFormula GetRoleFormulaAppointer(IFormulaAppointer obj);

        /// <summary>
        /// Returns whether an appointment with the appointer was actually removed.
        /// </summary>
        bool RemoveRoleFormulaAppointer(IFormulaAppointer obj);
    }
}
