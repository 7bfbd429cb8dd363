/*
 * Declares a wrapper with its own data record that pairs two contract property sources: a nested
 * item and the item that contains it. The wrapper also implements the formula and search condition
 * target qualifier interfaces.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

public interface INestedContractPropertySourceWrapper : IFormulaTargetQualifier, IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, IIdentificable, IAbleToDie, ISearchConditionTargetQualifier
{
    INestedContractPropertySourceWrapperData Data { get; }

    IContractPropertySource NestedItem { get; }

    IContractPropertySource ContainingItem { get; }
}
