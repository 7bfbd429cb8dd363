/*
 * Contract for the root of the formula catalog tree. Through IFormulaGroupOwner it holds formula
 * groups, and it creates further groups itself. IFormulasPackageRegistry.CreateFormulaCatalog and
 * GetFormulaCatalog are the registry-side ways to get a catalog.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;

    public interface IFormulaCatalog : Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseCatalog, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight, IFormulaGroupOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IInNeedToCompleteCreate
    {
        IFormulaCatalogData Data { get; }

        IFormulaGroup CreateFormulaGroup(string name);

        /// <summary>
        /// This overload takes a caller-given Guid that fixes the new group's identity, which is
        /// useful when a group must match a known id. The overload above leaves the choice of id to
        /// the implementation.
        /// </summary>
        IFormulaGroup CreateFormulaGroup(System.Guid id, string name);
    }
}
