using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security
{
    /// <summary>
    /// Создатель TicketUserOptions.
    /// </summary>
    public class TicketUserOptionsCreator : IAdditionalUserOptionsCreator
    {
        /// <summary>
        /// This field is null until Init is called, and CreateAdditionalUserOptions needs Init to
        /// have been called first.
        /// </summary>
        private ITicketsModelRegistry _ticketModelRegistry;

        /// <summary>
        /// Создает объект TicketUserOptions.
        /// </summary>
        /// <returns>Объект TicketUserOptions.</returns>
        public IAdditionalUserOptions CreateAdditionalUserOptions()
        {
            return _ticketModelRegistry.CreateTicketUserOptions();
        }

        /// <summary>
        /// Возвращает TicketUserOptions.
        /// </summary>
        /// <param name="additionalUserOptions">Список AdditionalUserOptions.</param>
        /// <returns>TicketUserOptions.</returns>
        public IAdditionalUserOptions GetAdditionalUserOptions(IModelCollection<IAdditionalUserOptions> additionalUserOptions)
        {
            // First() throws InvalidOperationException when the collection has no
            // ITicketUserOptions; when there are several, the first one is returned.
            return additionalUserOptions.OfType<ITicketUserOptions>().First();
        }

        /// <summary>
        /// Initializes the specified registry.
        /// </summary>
        /// <param name="registry">The registry.</param>
        public void Init(ITicketsModelRegistry registry)
        {
            _ticketModelRegistry = registry;
        }
    }
}
