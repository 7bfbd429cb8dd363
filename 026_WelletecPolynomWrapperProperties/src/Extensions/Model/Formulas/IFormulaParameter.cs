/*
 * Contract for one parameter of a formula. A parameter has a changeable name, its own Body text,
 * an integer Position and a settable link back to its owning IFormula. Parameters are created
 * through IFormulasPackageRegistry.CreateFormulaParameter, with or without a fixed Guid.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas
{
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
    public interface IFormulaParameter : Welletec.Polynom.Wrapper.Common.Extensions.Model.IObjectWithCalculatableRight, Welletec.Polynom.Wrapper.Common.Extensions.Model.IDeleteable, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveChangeableName, Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation.IAbleToHaveName, Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelObject, Welletec.Polynom.Common.Subscriptions.ISubscriber, Welletec.Polynom.Common.Subscriptions.ISubscriptionMember, Welletec.Polynom.Common.Subscriptions.IPublisher, Welletec.Polynom.Wrapper.Common.Extensions.Model.IStoreable, Welletec.Polynom.Engine.Common.Interfaces.IIdentificable, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie, Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToHaveId
    {
        IFormulaParameterData Data { get; }

        string Body { get; set; }

        /// <summary>
        /// IFormula exposes ParametersIndexOf and ParametersMove over its Parameters collection, so
        /// a parameter's ordering can also be read and changed from the formula's side.
        /// </summary>
        int Position { get; set; }

        IFormula Formula { get; set; }
    }
}
