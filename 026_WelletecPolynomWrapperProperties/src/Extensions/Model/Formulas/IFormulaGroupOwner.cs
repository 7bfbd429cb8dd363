/*
 * Shared contract for the nodes that own formula groups. Both IFormulaCatalog and IFormulaGroup
 * implement it, so code that walks the catalog tree can read FormulaGroups without knowing which
 * kind of node it holds.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;

    public interface IFormulaGroupOwner : Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization.IBaseGroupOwner, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie
    {
        IModelCollection<IFormulaGroup> FormulaGroups { get; }
    }
}
