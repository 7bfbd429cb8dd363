using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs
{
    /// <summary>
    /// Класс рекорд журнала заявок
    /// </summary>
    public class TicketsLogRecord : ModelObject, ITicketsLogRecord
    {
        private readonly ITicketsModelRegistry _registry;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="data"> Данные модели </param>
        /// <param name="subscriptionsManager"> Менеджер подписок </param>
        /// <param name="registry"> Реестр модели </param>
        public TicketsLogRecord(ITicketsLogRecordData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry) : base(data, subscriptionsManager, registry)
        {
            // The registry is kept because the Ticket and Log properties resolve wrappers through
            // it on every read.
            _registry = registry;
        }

        /// <summary>
        /// Данные модели
        /// </summary>
        public new ITicketsLogRecordData Data => (ITicketsLogRecordData)base.Data;

        /// <inheritdoc/>
        public ITicket Ticket => _registry.TicketsModelFactory.CreateTicket(Data.Ticket);

        /// <inheritdoc/>
        public ITicketsLog Log => _registry.GetTicketsLog(StoredLog);

        /// <summary>
        /// The log is reached by wrapping the stored log from Data.Log and then asking the registry
        /// for its ITicketsLog.
        /// </summary>
        private ITicketsLogStored StoredLog => _registry.TicketsModelFactory.CreateTicketsLogStored(Data.Log);

        /// <inheritdoc/>
        public string TicketName => Data.TicketName;

        /// <inheritdoc/>
        public string TicketNumber => Data.TicketNumber;

        /// <inheritdoc/>
        public DateTime TicketDateOfCompletion => Data.TicketDateOfCompletion;
    }
}
