/*
 * Contract for a formula appointment, a model object that binds one IFormula to an
 * IFormulaAppointer and an IFormulaTargetQualifier. The formula can be changed through the
 * settable Formula property or through SetFormula. Instances of this type are returned by the
 * AddAppointedFormula methods on appointers and qualifiers, and by
 * IFormulasPackageFactory.CreateAppointedFormula from stored data. The type also carries the
 * common storage, subscription, identity, deletion and rights contracts.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    public interface IAppointedFormula : Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight, Welletec.Polynom.Wrapper.Common.Extensions.Model.IInNeedToCompleteCreate, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteableWithPreparing
    {
        IAppointedFormulaData Data { get; }

        IFormula Formula { get; set; }

        IFormulaAppointer FormulaAppointer { get; }

        IFormulaTargetQualifier FormulaTargetQualifier { get; }

        void SetFormula(IFormula formula);
    }
}
