/*
 * Declares the concept manager, a model object that holds the root concepts and the full-text
 * sources. It tracks which concept property source each inheritor came from. RegisterInheritor
 * records that link, UnregisterInheritor drops it and TryGetInheritor looks it up.
 */
#nullable disable

using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
    /// <summary>
    /// Менеджер понятий.
    /// </summary>
    public interface IConceptManager : IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, IIdentificable,
        IAbleToDie, IObjectWithCalculatableRight
    {
        /// <summary>
        /// Данные.
        /// </summary>
        IConceptManagerData Data { get; }

        /// <summary>
        /// Корневые понятия.
        /// Используется: 
        /// 1)при получении  всех понятий;
        /// 2)для формирования дерева понятий.
        /// </summary>
        IModelCollection<IConcept> RootConcepts { get; }

        IModelCollection<IContractPropertySource> FullTextSources { get; }

        /// <summary>
        /// Arguments are the inheriting source, the concept that owns it and the source it is
        /// inherited from.
        /// </summary>
        void RegisterInheritor(IConceptPropertySource conceptPropertySource, IConcept ownerConcept, IConceptPropertySource inheritedFromConceptPropertySource);

        void UnregisterInheritor(IConceptPropertySource conceptPropertySource);

        /// <summary>
        /// Paired with RemoveRootConcept; RootConcepts is the collection both relate to.
        /// </summary>
        void AddRootConcept(IConcept concept);
        void RemoveRootConcept(IConcept concept);

        /// <summary>
        /// Try pattern: the bool reports whether a link exists, and the out parameter receives the
        /// source the given one was inherited from.
        /// </summary>
        bool TryGetInheritor(IConceptPropertySource conceptPropertySource, out IConceptPropertySource inheritedFromConceptPropertySource);

        /// <summary>
        /// Takes many concepts at once; inherited is a switch chosen by the caller.
        /// </summary>
        IEnumerable<IElement> GetClassificationItems(IEnumerable<IConcept> concepts, bool inherited);
    }
}
