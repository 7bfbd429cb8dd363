using System.Linq;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.ColumnSource;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnersTable.RowSource;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories;

namespace Welletec.Polynom.Wrapper.FullMdm.Registries
{
    /// <summary>
    /// The tickets manager and the event log of the session's objects API, over the tickets and
    /// event log registries of the session.
    /// </summary>
    internal sealed partial class SessionObjectsSource
    {
        private object? _eventLogRoot;
        private ITicketConceptAppointer? _ticketConceptAppointer;

        public object TicketsManager => _registry.TicketsModelRegistry.TicketsManager;

        /// <summary>
        /// The session's root as its API object, kept: it has the stored root's identifier, so the
        /// session's API objects show the stored root as it once it is made.
        /// </summary>
        public object EventLogRoot => _eventLogRoot ??= ((FullMdmFactory)_registry.Factory!).Create(new EventLogRootSource(_registry), typeof(Api.IEventLogRoot));

        /// <summary>
        /// The tree's root node is the stored root: the session's root is made first to stand for it.
        /// </summary>
        public object CreateEventLogTree()
        {
            _ = EventLogRoot;
            return new EventLogTreeSource(_registry);
        }

        /// <summary>
        /// The domain objects brought up to date: the session's space takes what was committed since.
        /// </summary>
        public void Refresh() => _registry.ObjectSpace.Update();

        /// <summary>
        /// The tickets manager's concept appointer: the stored one; a storage's deploy makes none, so the
        /// first read stores one (in a transaction of its own when none is open) and appoints its predefined
        /// concepts (CompleteCreate).
        /// </summary>
        internal ITicketConceptAppointer TicketConceptAppointer
        {
            get
            {
                if (_ticketConceptAppointer is Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie { IsAlive: true })
                    return _ticketConceptAppointer;
                var objectManager = _registry.ObjectSpace.CoreObjectManager;
                var data = objectManager.AllInstances<TicketConceptAppointerData>()?.FirstOrDefault();
                if (data is not null)
                    return _ticketConceptAppointer = new TicketConceptAppointer(data, _registry.ObjectSpace.SubscriptionsManager, _registry.TicketsModelRegistry);

                var transactions = _registry.ObjectSpace.EnsureWrappersData(Registry).TransactionManager;
                var own = transactions.GetActiveTransaction() is null;
                if (own)
                    transactions.StartTransaction();
                data = objectManager.Create<TicketConceptAppointerData>(CoreObjectStorageType.Persistent);
                data.TicketsManager = _registry.TicketsModelRegistry.TicketsManager.Data;
                var appointer = new TicketConceptAppointer(data, _registry.ObjectSpace.SubscriptionsManager, _registry.TicketsModelRegistry);
                appointer.CompleteCreate();
                if (own)
                    transactions.CommitTransaction();
                return _ticketConceptAppointer = appointer;
            }
        }

        /// <summary>
        /// The table of the category's tickets with the columns of the tickets' concept appointer, built
        /// as a group's table is (CreateTableAsyncOperationImpl), its implementation over the table's API object.
        /// </summary>
        internal object CreateTicketsTable(ITicketsCategory category)
        {
            var objectManager = (ObjectManager)_registry.OperationManager;
            var subscriptions = objectManager.ObjectSpace.SubscriptionsManager;
            var rowSource = new OwnersTableMemberRowSource(subscriptions, TicketConceptAppointer, () => category.Tickets);
            var table = new Table(objectManager.PropertiesModelRegistry, subscriptions, rowSource,
                new OwnersTableBaseGroupColumnSource(subscriptions, TicketConceptAppointer, null, default), objectManager);
            var apiTable = ((FullMdmFactory)_registry.Factory!).Create(table, typeof(Api.ITable));
            return new CreateTableAsyncOperationImpl(objectManager.EnsureObjectImpl<TableImpl>(table, apiTable), table, rowSource);
        }
    }
}
