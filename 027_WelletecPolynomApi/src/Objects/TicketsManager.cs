/*
 * Client-side entry point for tickets. It offers seven ticket views (all, related, inactive,
 * outgoing, finished, incoming, processed), and each view appears three times: as a managed
 * collection, as a category object and as an asynchronous table-creation call. Other links
 * (concept appointer, numerator, migration manager) and the categories are stored by SetValue and
 * read through RequestData. Collections are obtained through EnsureManagedCollection. Every
 * command builds nothing locally and forwards to ProxyClient with a metadata descriptor, so adding
 * a member means keeping the property, its field and its SetValue branch in step.
 */
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using System;

namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// Менеджер заявок
    /// </summary>
    internal class TicketsManager : ApiObject, ITicketsManager
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public TicketsManager(ApiObjectMeta apiObjectMeta, int objectId)
            : base(apiObjectMeta, objectId)
        {
        }

        #region Реализация ITicketsManager

        /// <summary>
        /// Все заявки
        /// </summary>
        public IApiReadOnlyCollection<ITicket> AllTickets => EnsureManagedCollection<ITicket>(Meta.TicketsManager.AllTickets, ref _allTickets);

        /// <summary>
        /// Мои связанные заявки
        /// </summary>
        public IApiReadOnlyCollection<ITicket> MyRelatedTickets => EnsureManagedCollection<ITicket>(Meta.TicketsManager.MyRelatedTickets, ref _myRelatedTickets);

        /// <summary>
        /// Мои неактивные заявки
        /// </summary>
        public IApiReadOnlyCollection<ITicket> MyInactiveTickets => EnsureManagedCollection<ITicket>(Meta.TicketsManager.MyInactiveTickets, ref _myInactiveTickets);

        /// <summary>
        /// Мои исходящие заявки
        /// </summary>
        public IApiReadOnlyCollection<ITicket> MyOutgoingTickets => EnsureManagedCollection<ITicket>(Meta.TicketsManager.MyOutgoingTickets, ref _myOutgoingTickets);

        /// <summary>
        /// Мои завершенные заявки
        /// </summary>
        public IApiReadOnlyCollection<ITicket> MyFinishedTickets => EnsureManagedCollection<ITicket>(Meta.TicketsManager.MyFinishedTickets, ref _myFinishedTickets);

        /// <summary>
        /// Мои входящие заявки
        /// </summary>
        public IApiReadOnlyCollection<ITicket> MyIncomingTickets => EnsureManagedCollection<ITicket>(Meta.TicketsManager.MyIncomingTickets, ref _myIncomingTickets);

        /// <summary>
        /// Мои обработанные заявки
        /// </summary>
        public IApiReadOnlyCollection<ITicket> MyProcessedTickets => EnsureManagedCollection<ITicket>(Meta.TicketsManager.MyProcessedTickets, ref _myProcessedTickets);

        /// <summary>
        /// Распределитель понятий заявки
        /// </summary>
        public ITicketConceptAppointer ConceptAppointer => RequestData(Meta.TicketsManager.ConceptAppointer, ref _conceptAppointer);

        /// <summary>
        /// Нумератор менеджера заявок
        /// </summary>
        public INumerator Numerator => RequestData(Meta.TicketsManager, Meta.IntfNumeratorOwner.Numerator, ref _numerator);

        /// <summary>
        /// Менеджер сохранений и восстановлений заявок
        /// </summary>
        public ITicketMigrationManager TicketMigrationManager => RequestData(Meta.TicketsManager.TicketMigrationManager, ref _ticketMigrationManager);

        /// <summary>
        /// Все заявки
        /// </summary>
        public ITicketsCategory AllTicketsCategory => RequestData(Meta.TicketsManager.AllTicketsCategory, ref _allTicketsCategory);

        /// <summary>
        /// Мои связанные заявки
        /// </summary>
        public ITicketsCategory MyRelatedTicketsCategory => RequestData(Meta.TicketsManager.MyRelatedTicketsCategory, ref _myRelatedTicketsCategory);

        /// <summary>
        /// Мои неактивные заявки
        /// </summary>
        public ITicketsCategory MyInactiveTicketsCategory => RequestData(Meta.TicketsManager.MyInactiveTicketsCategory, ref _myInactiveTicketsCategory);

        /// <summary>
        /// Мои исходящие заявки
        /// </summary>
        public ITicketsCategory MyOutgoingTicketsCategory => RequestData(Meta.TicketsManager.MyOutgoingTicketsCategory, ref _myOutgoingTicketsCategory);

        /// <summary>
        /// Мои завершенные заявки
        /// </summary>
        public ITicketsCategory MyFinishedTicketsCategory => RequestData(Meta.TicketsManager.MyFinishedTicketsCategory, ref _myFinishedTicketsCategory);

        /// <summary>
        /// Мои входящие заявки
        /// </summary>
        public ITicketsCategory MyIncomingTicketsCategory => RequestData(Meta.TicketsManager.MyIncomingTicketsCategory, ref _myIncomingTicketsCategory);

        /// <summary>
        /// Мои обработанные заявки
        /// </summary>
        public ITicketsCategory MyProcessedTicketsCategory => RequestData(Meta.TicketsManager.MyProcessedTicketsCategory, ref _myProcessedTicketsCategory);

        /// <summary>
        /// Возвращает настройки ответственных для структурного элемента
        /// </summary>
        public ITicketStructureItemContextStorage GetAccountableUsersSettingsFor(IStructureItem structureItem)
        {
            // Returns the storage interface implemented for responsible-user settings. The
            // structure item is passed as the only argument.
            return ProxyClient.Execute<ITicketStructureItemContextStorage, ITicketsManager>(this, Meta.TicketsManager.GetAccountableUsersSettingsForByStructureItem, structureItem);
        }

        /// <summary>
        /// Создает заявку
        /// </summary>
        public ITicket CreateTicket(string structureItemLocation)
        {
            // The location string is forwarded unchanged; the returned ticket comes from
            // ProxyClient.
            return ProxyClient.Execute<ITicket, ITicketsManager>(this, Meta.TicketsManager.CreateTicketByStructureItemLocation, structureItemLocation);
        }

        /// <summary>
        /// Создает таблицу "Все заявки"
        /// </summary>
        public IAsyncOperation<ITable> CreateAllTicketsTableAsync()
        {
            // No arguments are sent, and the table arrives wrapped in an IAsyncOperation rather
            // than being built here. The next six methods follow the same shape, each under its
            // own descriptor.
            return ProxyClient.Execute<IAsyncOperation<ITable>, ITicketsManager>(this, Meta.TicketsManager.CreateAllTicketsTableAsync);
        }

        /// <summary>
        /// Создает таблицу "Мои связанные заявки"
        /// </summary>
        public IAsyncOperation<ITable> CreateMyRelatedTicketsTableAsync()
        {
            // Table counterpart of MyRelatedTickets and MyRelatedTicketsCategory.
            return ProxyClient.Execute<IAsyncOperation<ITable>, ITicketsManager>(this, Meta.TicketsManager.CreateMyRelatedTicketsTableAsync);
        }

        /// <summary>
        /// Создает таблицу "Мои неактивные заявки"
        /// </summary>
        public IAsyncOperation<ITable> CreateMyInactiveTicketsTableAsync()
        {
            // Table counterpart of MyInactiveTickets and MyInactiveTicketsCategory.
            return ProxyClient.Execute<IAsyncOperation<ITable>, ITicketsManager>(this, Meta.TicketsManager.CreateMyInactiveTicketsTableAsync);
        }

        /// <summary>
        /// Создает таблицу "Мои исходящие заявки"
        /// </summary>
        public IAsyncOperation<ITable> CreateMyOutgoingTicketsTableAsync()
        {
            // Table counterpart of MyOutgoingTickets and MyOutgoingTicketsCategory.
            return ProxyClient.Execute<IAsyncOperation<ITable>, ITicketsManager>(this, Meta.TicketsManager.CreateMyOutgoingTicketsTableAsync);
        }

        /// <summary>
        /// Создает таблицу "Мои завершенные заявки"
        /// </summary>
        public IAsyncOperation<ITable> CreateMyFinishedTicketsTableAsync()
        {
            // Table counterpart of MyFinishedTickets and MyFinishedTicketsCategory.
            return ProxyClient.Execute<IAsyncOperation<ITable>, ITicketsManager>(this, Meta.TicketsManager.CreateMyFinishedTicketsTableAsync);
        }

        /// <summary>
        /// Создает таблицу "Мои входящие заявки"
        /// </summary>
        public IAsyncOperation<ITable> CreateMyIncomingTicketsTableAsync()
        {
            // Table counterpart of MyIncomingTickets and MyIncomingTicketsCategory.
            return ProxyClient.Execute<IAsyncOperation<ITable>, ITicketsManager>(this, Meta.TicketsManager.CreateMyIncomingTicketsTableAsync);
        }

        /// <summary>
        /// Создает таблицу "Мои обработанные заявки"
        /// </summary>
        public IAsyncOperation<ITable> CreateMyProcessedTicketsTableAsync()
        {
            // Table counterpart of MyProcessedTickets and MyProcessedTicketsCategory.
            return ProxyClient.Execute<IAsyncOperation<ITable>, ITicketsManager>(this, Meta.TicketsManager.CreateMyProcessedTicketsTableAsync);
        }

        /// <summary>
        /// Возвращает лог заявок объекта
        /// </summary>
        public ITicketsLog GetTicketsLog(IApiObject sourceObject)
        {
            // Takes any API object as the source and returns the log that ProxyClient yields for
            // it.
            return ProxyClient.Execute<ITicketsLog, ITicketsManager>(this, Meta.TicketsManager.GetTicketsLogBySourceObject, sourceObject);
        }

        /// <summary>
        /// Создает сообщение заявки
        /// </summary>
        public ITicketMessage CreateTicketMessage(ITicketMessagesOwner ticketMessagesOwner, TicketMessageType messageType, string body,
            string headerStored, DateTime dateOfCreation, bool isEdited, IUser author)
        {
            // The seven arguments go out in the order named by the descriptor: owner, type, body,
            // stored header, creation date, edited flag, author. The message type enum is narrowed
            // to Byte before sending, so reordering or changing types here must match that
            // descriptor.
            return ProxyClient.Execute<ITicketMessage, ITicketsManager>(this, Meta.TicketsManager.CreateTicketMessageByTicketMessagesOwnerAndMessageTypeAndBodyAndHeaderStoredAndDateOfCreationAndIsEditedAndAuthor,
                ticketMessagesOwner, (Byte)messageType, body, headerStored, dateOfCreation, isEdited, author);
        }

        #endregion

        #region Свойства и методы  

        /// <summary>
        /// Установить
        /// </summary>
        protected override bool SetValue(Byte index, object value)
        {
            // The base class is tried first; an index it claims never reaches the branches below.
            if (base.SetValue(index, value))
            {
                // вызываем метод базового класса
                return true;
            }

            // Each branch stores one link field and returns at once. Only one field is set per
            // call, the first whose descriptor matches.
            if (Meta.TicketsManager.ConceptAppointer.Match(index))
            {
                // A null value stores null; an object of another type throws InvalidCastException.
                _conceptAppointer = (ITicketConceptAppointer)value;
                return true;
            }
            // Numerator is declared by the numerator-owner interface, so it matches on this type's
            // meta plus the index, the same pairing its getter uses with RequestData.
            if (Meta.IntfNumeratorOwner.Numerator.Match(Meta.TicketsManager, index))
            {
                _numerator = (INumerator)value;
                return true;
            }
            if (Meta.TicketsManager.TicketMigrationManager.Match(index))
            {
                _ticketMigrationManager = (ITicketMigrationManager)value;
                return true;
            }
            // The seven category branches below mirror the seven category properties one to one; a
            // property without a branch here would have no place to receive its value by index.
            if (Meta.TicketsManager.AllTicketsCategory.Match(index))
            {
                _allTicketsCategory = (ITicketsCategory)value;
                return true;
            }
            if (Meta.TicketsManager.MyRelatedTicketsCategory.Match(index))
            {
                _myRelatedTicketsCategory = (ITicketsCategory)value;
                return true;
            }
            if (Meta.TicketsManager.MyInactiveTicketsCategory.Match(index))
            {
                _myInactiveTicketsCategory = (ITicketsCategory)value;
                return true;
            }
            if (Meta.TicketsManager.MyOutgoingTicketsCategory.Match(index))
            {
                _myOutgoingTicketsCategory = (ITicketsCategory)value;
                return true;
            }
            if (Meta.TicketsManager.MyFinishedTicketsCategory.Match(index))
            {
                _myFinishedTicketsCategory = (ITicketsCategory)value;
                return true;
            }
            if (Meta.TicketsManager.MyIncomingTicketsCategory.Match(index))
            {
                _myIncomingTicketsCategory = (ITicketsCategory)value;
                return true;
            }
            if (Meta.TicketsManager.MyProcessedTicketsCategory.Match(index))
            {
                _myProcessedTicketsCategory = (ITicketsCategory)value;
                return true;
            }
            // No collection field is assigned here; those are reached only through
            // EnsureManagedCollection.
            return false;
        }

        #endregion
        #region Поля
        
        /// <summary>
        /// Collection backing fields, one per ticket view, used only by the matching getters
        /// through EnsureManagedCollection.
        /// </summary>
        private ManagedApiCollection _allTickets;
        private ManagedApiCollection _myRelatedTickets;
        private ManagedApiCollection _myInactiveTickets;
        private ManagedApiCollection _myOutgoingTickets;
        private ManagedApiCollection _myFinishedTickets;
        private ManagedApiCollection _myIncomingTickets;
        private ManagedApiCollection _myProcessedTickets;
        /// <summary>
        /// Link fields filled by SetValue and passed by reference to RequestData from the getters.
        /// </summary>
        private ITicketConceptAppointer _conceptAppointer;
        private INumerator _numerator;
        private ITicketMigrationManager _ticketMigrationManager;
        /// <summary>
        /// Category fields, one per ticket view, in the same order as the collection fields above.
        /// </summary>
        private ITicketsCategory _allTicketsCategory;
        private ITicketsCategory _myRelatedTicketsCategory;
        private ITicketsCategory _myInactiveTicketsCategory;
        private ITicketsCategory _myOutgoingTicketsCategory;
        private ITicketsCategory _myFinishedTicketsCategory;
        private ITicketsCategory _myIncomingTicketsCategory;
        private ITicketsCategory _myProcessedTicketsCategory;
       
        #endregion
    }
}
