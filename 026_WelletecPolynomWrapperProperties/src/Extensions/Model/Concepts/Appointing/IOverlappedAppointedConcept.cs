using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing
{
    /// <summary>
    /// Определение взаимного усвоения понятий: информация о взаимном усваивании понятий, выполненном конкретным усвоением понятий и его
    /// подчинённым усвоением понятий, и настройки, заданные им.
    /// </summary>
    /// <remarks>
    /// <para>Каждый раз, когда создаётся определение взаимного усвоения понятий, оно добавляется в набор определений взаимного усвоения понятий обоих
    /// усвоений понятий.</para> 
    /// </remarks>
    public interface IOverlappedAppointedConcept : IModelObject, ISubscriber, ISubscriptionMember, IPublisher, IStoreable, IIdentificable,
        IAbleToDie, IDeleteable
    {
        /// <summary>
        /// Данные.
        /// </summary>
        IOverlappedAppointedConceptData Data { get; }

        /// <summary>
        /// Выключенность понятия.
        /// </summary>
        bool IsDisabled { get; set; }

        /// <summary>
        /// Государь усваиваемых понятий, который участвует во взаимном усваивании.
        /// </summary>
        IAppointedConcept AppointedConcept { get; set; }

        /// <summary>
        /// Владелец усвоений понятий, который участвует во взаимном усваивании.
        /// </summary>
        IConceptAppointer ConceptAppointer { get; set; }

    }
}
