namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Common.Subscriptions;
    using Polynom.Wrapper.Common.Extensions.Model;
    using Polynom.Wrapper.Properties.Extensions.Model.Ownership;
    using System.Collections.Generic;

    /// <summary>
    /// Node in a hierarchy of formula appointers; appointed formulas come from its own assignments
    /// plus those derived along the super/sub chain.
    /// </summary>
    public interface IFormulaAppointer : Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie
    {
        IFormulaAppointerData Data { get; }

        /// <summary>
        /// Все назначения формул для данного вершины
        /// </summary>
        IModelCollection<IAppointedFormula> AllAppointedFormulas { get; }

        /// <summary>
        /// назначения формул СПЕЦИФИЧЕСКИ для данного узла
        /// </summary>
        IModelCollection<IAppointedFormula> AppointedFormulas { get; }
	
        /// <summary>
        /// Квалификаторы классов объектов, для которых данный объект доступен
        /// </summary>
        IModelCollection<IFormulaTargetQualifier> FormulaTargetQualifier { get;}

        /// <summary>
        /// Все дочерние подузлы данного формального узла
        /// </summary>
        IModelCollection<IFormulaAppointer> SubFormulaAppointers { get; }

        /// <summary>
        /// Родительский формальный узел объектов
        /// </summary>
        IFormulaAppointer SuperFormulaAppointer { get; } 			
	
        /// <summary>
        /// Property owners that the formulas appointed here apply to.
        /// </summary>
        IReadOnlyCollection<IPropertyOwner> GetFormulaAppointedOwners();

        /// <summary>
        /// Returns the appointed formula for the qualifier, creating it when missing, so repeated
        /// calls do not add duplicates.
        /// </summary>
        IAppointedFormula EnsureRoleFormulaTargetQualifier(IFormulaTargetQualifier obj);

        /// <summary>
        /// Lookup only; nothing is created when there is no appointed formula for the qualifier.
        /// </summary>
        IAppointedFormula GetRoleFormulaTargetQualifier(IFormulaTargetQualifier obj);

        /// <summary>
        /// Returns whether an appointed formula for the qualifier was actually removed.
        /// </summary>
        bool RemoveRoleFormulaTargetQualifier(IFormulaTargetQualifier obj);
        /// <summary>
        /// Call CanAddAppointedFormula first; it checks the same qualifier and formula pair.
        /// </summary>
        IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula);
        /// <summary>
        /// Проверяет возможность определения формы с указанной формулой на указанного Квалификатора
        /// </summary>
        /// <param name="formulaTargetQualifier">Проверяемый Квалификатор</param>
        /// <param name="formula">Проверяемая формула</param>
        /// <returns>TRUE - если возможно определить назначение формулы, иначе False</returns>
        bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula);
        /// <summary>
        /// Notification that an appointed formula of this node has changed, so derived state can be
        /// refreshed.
        /// </summary>
        void OnAppointedFormulaChanged(IAppointedFormula appointedFormula);
    }

    /// <summary>
    /// Одноименный класс реализующий доп поведения интерфейса IFormla Appointer
    /// </summary>
    public interface IFormulaAppointerBehavior
    {
        /// <summary>
        /// Возвращает все вычисленные объекты IAppointedFormula
        /// </summary>
        /// <returns>Список IAppointedFormula</returns>
        IEnumerable<IAppointedFormula> DeriveAllAppointedFormulas();

        /// <summary>
        /// Подписывает текущий IFormulaAppointer на все объекты IAppointedFormula
        /// </summary>
        /// <returns>Список подписки (их следует отписать)</returns>
        IList<IPublisher> SubscribeAllAppointedFormulas();
        /// <summary>
        /// Implementation behind IFormulaAppointer.AddAppointedFormula, created per appointer by
        /// the package factory.
        /// </summary>
        IAppointedFormula AddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula);
        bool CanAddAppointedFormula(IFormulaTargetQualifier formulaTargetQualifier, IFormula formula);
    }
}
