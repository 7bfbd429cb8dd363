using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security
{
    /// <summary>
    /// Система защиты элемента, имеющего представление.
    /// </summary>
    public interface IElementSecurity : IPublisher, ISubscriptionMember
    {
        /// <summary>
        /// Дочерние элементы системы защиты.
        /// </summary>
        IModelCollection<IElementSecurity> ChildrenElementSecurities { get; }

        /// <summary>
        /// Элемент.
        /// </summary>
        ISecuritableElement Element { get; }

        /// <summary>
        /// Родительский элемент системы защиты.
        /// </summary>
        IElementSecurity ParentElementSecurity { get; }

        /// <summary>
        /// Право для свойства согласно источнику свойств договора.
        /// </summary>
        /// <param name="contractPropertySource"></param>
        /// <returns></returns>
        Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource);

        /// <summary>
        /// Права для события изменения на источнике свойств контракта.
        /// </summary>
        /// <param name="contractPropertySource"></param>
        /// <returns></returns>
        IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource);
    }
}
