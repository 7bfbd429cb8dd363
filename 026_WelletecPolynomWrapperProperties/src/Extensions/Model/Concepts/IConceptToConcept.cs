using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
    /// <summary>
    /// Усвоение понятий - конкретный.
    /// </summary>
    public interface IConceptToConcept : IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, IIdentificable,
        IAbleToDie
    {
        /// <summary>
        /// Данные.
        /// </summary>
        IConceptToConceptData Data { get; }

        /// <summary>
        /// Все подчинённые понятия.
        /// </summary>
        IConcept AllSubConcepts { get; set; }

        /// <summary>
        /// Все подчиняющие понятия.
        /// </summary>
        IConcept AllSuperConcepts { get; set; }
    }
}
