/*
 * Contract for a folder in the formula catalog. Each group holds formulas, points to its Catalog
 * and to a ParentGroup, and, as an IFormulaGroupOwner, holds child groups, so groups nest into a
 * tree under an IFormulaCatalog. IFormula.MoveTo and CopyTo take a group as their destination.
 * IFormulasPackageRegistry.CreateFormulaCatalogNode builds a group either directly in a catalog or
 * inside another group.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

    public interface IFormulaGroup : Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroup, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveDescription, Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId, Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IInNeedToCompleteCreate, IFormulaGroupOwner
    {
        IFormulaGroupData Data { get; }

        IModelCollection<IFormula> Formulas { get; }

        IFormulaCatalog Catalog { get; set; }

        IFormulaGroup ParentGroup { get; set; }

        IFormulaGroup CreateFormulaGroup(string name);

        /// <summary>
        /// This overload is the same as the one above, but the caller supplies the new child
        /// group's Guid instead of leaving it to the implementation.
        /// </summary>
        IFormulaGroup CreateFormulaGroup(System.Guid id, string name);
    }
}
