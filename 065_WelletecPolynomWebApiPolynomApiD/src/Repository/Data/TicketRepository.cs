/*
 * Exposes the tickets of the session's object model to the web API. It reads tickets and maps them
 * through Mapper into web models, and it applies changes: creation, update, business-process
 * commands, approval stages, history and comments. Most public methods run their work inside Run
 * with the cancellation token. They fetch the object by building an identifier from an id and a
 * type, throw DataNotFoundException when Session.Objects.Get returns null, and write changes
 * inside Repository.Transaction. CreateAsync and UpdateAsync open a transaction themselves and
 * roll it back on any exception. The instance also keeps state between calls: the last ticket
 * table with its type, filters and sorts, which GetTableAsync and GetUniqueCellValuesAsync use,
 * and the last search text with its result list, which SearchAsync reuses for paging.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.Response;
using Welletec.Polynom.Web.Api.Data.TableViewGroup;
using Welletec.Polynom.Web.Api.Data.Tickets;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Infrastructure.Services;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.Data.Icons;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using IPropertyOwnerResponse = Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.IPropertyOwnerResponse;
using IAblePropertyValues = Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.IAblePropertyValues;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Services;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;
using E = Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using M = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using TM = Welletec.Polynom.Web.Api.Data.Models.Tickets;
using IClassificationObjectModel = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IClassificationObject;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using ITable = Welletec.Polynom.Api.ITable;
using ITableModel = Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView.ITable;
using ITableColumn = Welletec.Polynom.Api.ITableColumn;
using ITableCellValue = Welletec.Polynom.Api.ITableCellValue;
using TicketTableType = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TicketTableType;
using TicketMessageType = Welletec.Polynom.Api.TicketMessageType;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <inheritdoc cref="ITicketRepository"/>
    public class TicketRepository
        : Repository<Api.Data.Tickets.Ticket>, ITicketDataService
    {
        #region Поля

        /// <summary>
        /// Сервис для работы с файлами
        /// </summary>
        private readonly IFileManagerService _fileManagerService;

        /// <summary>
        /// Полное дерево классификации, в котором ищутся объекты и элементы структуры заданий.
        /// </summary>
        private const ClassificationTreeOptions FullTreeOptions = ClassificationTreeOptions.ShowElements | ClassificationTreeOptions.ShowDocumentCatalog
            | ClassificationTreeOptions.ShowDocuments | ClassificationTreeOptions.ShowFiles | ClassificationTreeOptions.ShowViewpointCatalog | ClassificationTreeOptions.ShowViewpoints;

        /// <summary>
        /// Тип таблицы заданий
        /// </summary>
        private TicketTableType? _ticketTableType;

        /// <summary>
        /// Таблица заданий
        /// </summary>
        private ITable _ticketTable;

        /// <summary>
        /// Фильтры, примененные к таблице заданий
        /// </summary>
        private List<IColumnFilterData> _filters = new();

        /// <summary>
        /// Сортировки, примененные к таблице заданий
        /// </summary>
        private List<IColumnOrderData> _sorts = new();

        /// <summary>
        /// Text of the last search whose results sit in _searchResults. Empty search texts return
        /// early in SearchAsync, so any real query differs from this initial value and triggers a
        /// search.
        /// </summary>
        private string _searchText = "";
        /// <summary>
        /// Cached results of the last search. They stay null when no search has run yet or when
        /// Session.Objects.Search returned null.
        /// </summary>
        private List<IPropertyOwnerScopeItem> _searchResults;

        #endregion Поля

        #region Конструкторы

        /// <inheritdoc cref="ITicketRepository"/>
        public TicketRepository(ILogger<TicketRepository> logger,
            IPolynomApiMapper mapper,
            ISession session,
            IPropertyDataService propertyRepository,
            IFileManagerService fileManagerService)
            : base(mapper, session)
        {
            Logger = logger;
            PropertyRepository = propertyRepository;
            _fileManagerService = fileManagerService;
        }

        #endregion Конструкторы

        #region Свойства

        /// <inheritdoc cref="ITicketRepository"/>
        public Microsoft.Extensions.Logging.ILogger<TicketRepository> Logger { get; }

        /// <inheritdoc cref="ITicketRepository"/>
        public IPropertyDataService PropertyRepository { get; }

        /// <summary>
        /// Converts a web-model identifier into an API identifier. The TypeId enum is cast to its
        /// integer value, so the two type enums are matched by number and not by name.
        /// </summary>
        private ApiObjectIdentifier CreateIdentifier(IIdentifiableObject identifier) => CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId);

        /// <summary>
        /// Compares an API object with a web-model identifier by rebuilding the identifier with its
        /// type cast through int. A null dst is passed on as null to the other overload.
        /// </summary>
        private bool IdentifierEquals(IApiObject? src, IIdentifiableObject? dst) => IdentifierEquals(src, dst is null ? null : IdentifiableObject.Create(dst.ObjectId, (IdentifiableObjectType)(int)dst.TypeId));

        #endregion Свойства

        /// <inheritdoc/>
        public async Task<IPropertyOwnerResponse> GetTemplateAsync(CancellationToken cancellationToken = default)
        {
            // Returns the concepts offered by the tickets manager's concept appointer, with the
            // built-in ticket concept left out. They are mapped first into a property-owner model
            // and then into the response.
            return await Run(() =>
            {
                IConcept ticketConcept = Session.Objects.GetKnownConcept(KnownConceptKind.Ticket);
                IApiReadOnlyCollection<IConcept> conceptAppointerConcepts = Session.Objects.TicketsManager.ConceptAppointer.Concepts;
                IQueryable<IConcept> concepts = conceptAppointerConcepts.Where(x => !x.Equals(ticketConcept));
                return Mapper.Map<IPropertyOwnerResponse>(Mapper.Map(concepts));
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<M.ITicket> GetByIdAsync(int ticketId, E.IdentifiableObjectType typeId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // Unlike the other lookups, which fix the type to Ticket, this one uses the type
                // supplied by the caller, cast to int.
                ITicket ticketApiObject = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, (int)typeId));
                if (ticketApiObject == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                TM.Ticket result = Mapper.Map<ITicket, TM.Ticket>(ticketApiObject);

                // The bound object is resolved only when its location string is non-empty. It is
                // located with LocateOptions.None, mapped by ClassificationObjectRepository.Map,
                // and then mapped into the web classification model.
                if (!string.IsNullOrEmpty(ticketApiObject.ObjectLocation))
                {
                    result.TicketObject = Mapper.Map<Web.Api.Data.Models.Classification.ClassificationObject>(ClassificationObjectRepository.Map(Session.Objects.Locate(ticketApiObject.ObjectLocation, LocateOptions.None), Mapper));
                }

                // The structure item is resolved the same way, but through the Locate overload
                // without options.
                if (!string.IsNullOrEmpty(ticketApiObject.StructureItemLocation))
                {
                    result.StructureItem = Mapper.Map<Web.Api.Data.Models.Classification.ClassificationObject>(ClassificationObjectRepository.Map(Session.Objects.Locate(ticketApiObject.StructureItemLocation), Mapper));
                }

                return (M.ITicket)result;
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<IPropertyOwnerResponse?> GetAdditionalPropertiesAsync(int ticketId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
           {
               // Only the property-owner view of the ticket is needed here, so it is fetched as
               // IPropertyOwner under the Ticket type.
               IPropertyOwner propertyOwner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
               if (propertyOwner == null)
               {
                   throw DataNotFoundException.Ticket();
               }

               IConcept ticketConcept = Session.Objects.GetKnownConcept(KnownConceptKind.Ticket);
               // The ticket concept is passed with the owner, so the mapped response describes the
               // ticket's properties in the context of that concept.
               return Mapper.Map<IPropertyOwnerResponse>(Mapper.Map(propertyOwner, ticketConcept));
           }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<List<M.IBusinessProcessDisplayItem>> GetBusinessProcessDisplayItemsAsync(int ticketId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                ITicket ticketApiObject = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticketApiObject == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                List<M.IBusinessProcessDisplayItem> result = new();

                // Display items are returned only for tickets that are placed on a structure item.
                // Otherwise the result is an empty list, not null.
                if (!string.IsNullOrEmpty(ticketApiObject.StructureItemLocation))
                {
                    foreach (IBusinessProcessDisplayItem businessProcessDisplayItem in ticketApiObject.BusinessProcessDisplayItems)
                    {
                        result.Add(Mapper.Map<IBusinessProcessDisplayItem, TM.BusinessProcessDisplayItem>(businessProcessDisplayItem));
                    }
                }

                return result;
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<List<M.IBusinessProcessCommand>> BusinessProcessCommandsAsync(int ticketId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                ITicket ticketApiObject = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticketApiObject == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                List<M.IBusinessProcessCommand> result = new();

                // Commands are mapped in enumeration order. That order defines the 1-based numbers
                // that ExecuteBusinessProcessCommandAsync resolves through
                // FindBusinessProcessCommand.
                foreach (IBusinessProcessCommand businessProcessCommand in ticketApiObject.Commands)
                {
                    result.Add(Mapper.Map<IBusinessProcessCommand, TM.BusinessProcessCommand>(businessProcessCommand));
                }

                // When the accountable user may be changed, an extra hand-over command is appended
                // with ObjectId set to count plus one. For example, three real commands give it
                // ObjectId 4. ExecuteBusinessProcessCommandAsync recognises that number and
                // reassigns the user instead of running a command.
                if (ticketApiObject.CanEditCurrentAccountableUser)
                {
                    TM.BusinessProcessCommand userMoveBusinessProcessCommand = new()
                    {
                        IconCode = 0xE540,
                        Name = "Передать задачу",
                        IsUserCommentNeeded = true,
                        ObjectId = result.Count + 1,
                        TypeId = E.IdentifiableObjectType.BusinessProcessCommand,
                        IsUserChangeNeeded = true,
                    };
                    result.Add(userMoveBusinessProcessCommand);
                }

                return result;
            }, cancellationToken);
        }

        /// <summary>
        /// Найти команду бизнес-процесса задания
        /// </summary>
        /// <param name="ticket">Задание стейджинга</param>
        /// <param name="commandNumber">Номер команды задания</param>
        /// <returns>Команда задания, если существует</returns>
        private IBusinessProcessCommand FindBusinessProcessCommand(ITicket ticket, int commandNumber)
        {
            // Positions are 1-based. A commandNumber of 2 returns the second command in
            // enumeration order, and a value of 0, a negative value or one past the end returns
            // null.
            int counter = 1;
            IBusinessProcessCommand result = null;

            foreach (IBusinessProcessCommand businessProcessCommand in ticket.Commands)
            {
                if (counter == commandNumber)
                {
                    result = businessProcessCommand;
                    break;
                }

                counter++;
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task ExecuteBusinessProcessCommandAsync(int ticketId, int commandNumber, string note, int? userId, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                ITicket ticket = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticket == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                // A null here means either the synthetic hand-over command or an unknown number.
                // The checks below tell the two apart.
                IBusinessProcessCommand businessProcessCommand = FindBusinessProcessCommand(ticket, commandNumber);

                // A number exactly one past the real commands is the hand-over entry added by
                // BusinessProcessCommandsAsync. A null userId is looked up as id 0, and a missing
                // user throws DataNotFoundException.User.
                if (businessProcessCommand == null && ticket.Commands.Count() + 1 == commandNumber)
                {
                    IUser user = Session.Objects.Get<IUser>(CreateIdentifier(userId ?? 0, IdentifiableObjectType.User));
                    if (user == null)
                    {
                        throw DataNotFoundException.User();
                    }

                    // If the ticket no longer allows changing the accountable user, the call
                    // returns without any change or error.
                    if (ticket.CanEditCurrentAccountableUser)
                    {
                        Repository.Transaction(Session, () =>
                        {
                            ticket.SetCurrentAccountableUser(user, note);
                        });
                    }

                    return;
                }

                // Any other number that matched neither a real command nor the hand-over entry is
                // reported as a missing command.
                if (businessProcessCommand == null)
                {
                    throw DataNotFoundException.BusinessProcessCommand();
                }

                // The command runs inside a transaction with the caller's note.
                Repository.Transaction(Session, () =>
                {
                    businessProcessCommand.Execute(note);
                });
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task RevokeAsync(int ticketId, string note, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                ITicket ticket = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticket == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                // When revoking is not permitted, the call completes silently without changing the
                // ticket.
                if (ticket.CanRevoke)
                {
                    Repository.Transaction(Session, () =>
                    {
                        ticket.Revoke(note);
                    });
                }
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<ITableModel> GetTableAsync(List<IColumnFilterData>? filters, List<IColumnOrderData>? sorts, TicketTableType type, int pageNumber, int pageSize, CancellationToken cancellationToken = default)
        {
            // Both flags start false. A different table type, or no table yet, loads a fresh
            // table, and then filters and sorts must be applied again, because the cached lists
            // describe the old table.
            bool applyFilters = false;
            bool applySort = false;
            if (_ticketTableType != type || _ticketTable == null)
            {
                _ticketTable = await GetTicketTable(type, cancellationToken);
                _ticketTableType = type;
                applyFilters = true;
                applySort = true;
            }

            // A null filter list is treated as empty. If the cache held filters, the count check
            // below then forces a reset that clears them.
            filters ??= new();

            // Change detection: any incoming filter with no cached filter of the same qualifier
            // and value marks the filters as changed. For example, cached A=1 and B=2 against
            // incoming A=1 and C=3 differs at C=3.
            foreach (IColumnFilterData filter in filters)
            {
                if (_filters.FirstOrDefault(x => x.PropertyQualifier.Equals(filter.PropertyQualifier) && Equals(x.Value, filter.Value)) == null)
                {
                    applyFilters = true;
                    break;
                }
            }

            // The count check catches removed filters, which the loop above cannot see. For
            // example, cached A=1 and B=2 against incoming A=1 passes the loop but differs in
            // count.
            if (filters.Count != _filters.Count)
            {
                applyFilters = true;
            }

            if (applyFilters)
            {
                // Existing filters are cleared first, so the table ends up filtered only by the
                // incoming list.
                _ticketTable.ResetFilters();

                foreach (IColumnFilterData filter in filters)
                {
                    // A filter whose qualifier matches no column of the current table is skipped
                    // silently.
                    ITableColumn stageColumn = _ticketTable.Columns.FirstOrDefault(x => IdentifierEquals(x.PropertyQualifier, filter.PropertyQualifier));

                    if (stageColumn != null)
                    {
                        // A null value clears that column's filter instead of looking for a cell
                        // value.
                        if (filter.Value == null)
                        {
                            stageColumn.FilterValue = null;
                            continue;
                        }

                        // The filter value must be one of the column's own unique cell values,
                        // matched by identifier. A requested value not among them leaves the
                        // column unfiltered, and if several match, the last one found wins.
                        foreach (ITableCellValue tableCellValue in stageColumn.UniqueCellValues)
                        {
                            if (tableCellValue.PropertyValue != null && IdentifierEquals(tableCellValue.PropertyValue, filter.Value))
                            {
                                stageColumn.FilterValue = tableCellValue.PropertyValue;
                            }
                        }
                    }
                }

                _ticketTable.ApplyFilters();

                // The caller's list object itself becomes the cache that the next call compares
                // against.
                _filters = filters;
            }

            // Sorts follow the same null-to-empty, membership and count checks as filters,
            // comparing the qualifier and order type.
            sorts ??= new();

            foreach (IColumnOrderData sort in sorts)
            {
                if (_sorts.FirstOrDefault(x => x.PropertyQualifier.Equals(sort.PropertyQualifier) && x.OrderType == sort.OrderType) == null)
                {
                    applySort = true;
                    break;
                }
            }

            if (sorts.Count != _sorts.Count)
            {
                applySort = true;
            }

            if (applySort)
            {
                // Only the columns named in sorts receive an order type here. No reset call comes
                // before this loop.
                foreach (IColumnOrderData sort in sorts)
                {
                    ITableColumn column = _ticketTable.Columns.FirstOrDefault(x => IdentifierEquals(x.PropertyQualifier, sort.PropertyQualifier));
                    if (column != null)
                    {
                        // The web order type is translated to the API order type by case. Any
                        // value outside None, Asc and Desc becomes None.
                        column.OrderType = sort.OrderType switch
                        {
                            E.OrderType.None => Welletec.Polynom.Api.OrderType.None,
                            E.OrderType.Asc => Welletec.Polynom.Api.OrderType.Asc,
                            E.OrderType.Desc => Welletec.Polynom.Api.OrderType.Desc,
                            _ => Welletec.Polynom.Api.OrderType.None
                        };
                    }
                }

                _ticketTable.ApplySorting();
                _sorts = sorts;
            }

            // The mapper takes the whole filtered and sorted table and cuts out the requested page
            // by pageNumber and pageSize.
            Web.Api.Data.TableViewGroup.Table result = Mapper.Map(_ticketTable, pageNumber, pageSize, false);

            return TicketModels.ToTable(result, Mapper.Mapper);
        }

        /// <summary>
        /// Получить таблицу заданий
        /// </summary>
        /// <param name="type">Тип таблицы заданий</param>
        /// <returns>Таблица заданий</returns>
        private async Task<ITable> GetTicketTable(TicketTableType type, CancellationToken cancellationToken)
        {
            // Each table type selects its own tickets-manager factory. Any type not listed throws
            // BadRequestException.IncorrectTicketType.
            IAsyncOperation<ITable> ticketOperation;
            switch (type)
            {
                case TicketTableType.Inactive:
                    ticketOperation = Session.Objects.TicketsManager.CreateMyInactiveTicketsTableAsync();
                    break;
                case TicketTableType.OutBox:
                    ticketOperation = Session.Objects.TicketsManager.CreateMyOutgoingTicketsTableAsync();
                    break;
                case TicketTableType.Finished:
                    ticketOperation = Session.Objects.TicketsManager.CreateMyFinishedTicketsTableAsync();
                    break;
                case TicketTableType.InBox:
                    ticketOperation = Session.Objects.TicketsManager.CreateMyIncomingTicketsTableAsync();
                    break;
                case TicketTableType.Completed:
                    ticketOperation = Session.Objects.TicketsManager.CreateMyProcessedTicketsTableAsync();
                    break;
                case TicketTableType.All:
                    // Before the table of all tickets is created, the session is passed to
                    // AccessibilityChecker for a ticket accessibility check.
                    AccessibilityChecker.CheckTicketAccessibility(Session);
                    ticketOperation = Session.Objects.TicketsManager.CreateAllTicketsTableAsync();
                    break;
                default:
                    throw BadRequestException.IncorrectTicketType();
            }

            // The factory call has already run above, outside Run, so Run only hands back the
            // created operation. Start and Wait then block until the table is built, and its
            // Result is returned.
            IAsyncOperation<ITable> result = await Run(() =>
            {
                return ticketOperation;
            }, cancellationToken);
            result.Start();
            result.Wait();
            return result.Result;
        }

        /// <inheritdoc/>
        public async Task<IAblePropertyValues> GetUniqueCellValuesAsync(IIdentifiableObject propertyQualifierId, CancellationToken cancellationToken = default)
        {
            // Works on the table cached by GetTableAsync, so the values reflect the last table
            // type loaded there. With no cached table, empty values are returned.
            return PropertyModels.ToValues(await Run(() =>
            {
                AblePropertyValues result = new();
                if (_ticketTable == null)
                {
                    return result;
                }

                // The column is matched by object id and by numeric type value. If no column
                // matches, DataNotFoundException.TableColumn is thrown.
                ITableColumn column = _ticketTable.Columns.FirstOrDefault(x => x.PropertyQualifier.ObjectId == propertyQualifierId.ObjectId && (int)x.PropertyQualifier.ObjectType == (int)propertyQualifierId.TypeId)
                    ?? throw DataNotFoundException.TableColumn();

                foreach (ITableCellValue tableCellValue in column.UniqueCellValues)
                {
                    // Each unique cell's property value is merged into the same AblePropertyValues
                    // object, which is then converted by PropertyModels.ToValues.
                    Mapper.Map(tableCellValue.PropertyValue, result, null, null);
                }

                return result;
            }, cancellationToken));
        }

        /// <inheritdoc/>
        public async Task<M.ITicket> CreateAsync(ICreateTicketRequest request, CancellationToken cancellationToken = default)
        {
            // Request fields are copied into locals. Null Properties and FileNames become empty
            // lists, so the loops below simply do nothing.
            string name = request.Name;
            string description = request.Description;
            IIdentifiableObject structureItem = request.StructureItem;
            IIdentifiableObject ticketObject = request.TicketObject;
            E.TicketNature? nature = request.Nature;
            E.TicketPriority? priority = request.Priority;
            DateTime? plannedDateOfCompletion = request.PlannedDateOfCompletion;
            IAblePropertyValuesRequest values = request.Values;
            List<IPropertyValueItem> properties = request.Properties ?? new();
            List<M.ITicketFileNameInfo> fileNames = request.FileNames ?? new();
            // The transaction is opened directly, not through Run. Any exception in the try block
            // rolls it back and is rethrown unchanged.
            ITransaction transaction = Session.Objects.StartTransaction();
            try
            {
                string itemLocation = null;
                // The full tree options let both structure items and bound objects, including
                // documents, files and viewpoints, be found in one tree.
                IClassificationTree ticketsClassificationTree = Session.Objects.CreateClassificationTree(FullTreeOptions);
                if (structureItem is not null)
                {
                    // The structure item is resolved to its tree location, and the first node is
                    // used when several match. No match throws DataNotFoundException, and a null
                    // structure item leaves the location null.
                    IReadOnlyList<ITreeNode> nodes = ticketsClassificationTree.FindNodeRecursive(Session.Objects.Get(CreateIdentifier(structureItem)));
                    if (nodes.Count == 0)
                    {
                        throw new DataNotFoundException();
                    }

                    itemLocation = nodes[0].Location;
                }

                // The ticket is created at the resolved location, or with a null location when no
                // structure item was given.
                ITicket ticket = Session.Objects.TicketsManager.CreateTicket(itemLocation);
                ticket.Name = name;
                // The description holder returned by TicketModels.DescriptionOf is asserted
                // non-null before its value is set.
                TicketModels.DescriptionOf(ticket)!.Value = description;
                if (nature.HasValue)
                {
                    // Nature and priority are converted between the web and API enums by numeric
                    // value, and only when they were supplied.
                    ticket.Nature = (Welletec.Polynom.Api.TicketNature)nature.Value;
                }

                if (priority.HasValue)
                {
                    ticket.Priority = (Welletec.Polynom.Api.TicketPriority)priority.Value;
                }

                if (plannedDateOfCompletion.HasValue)
                {
                    ticket.PlannedDateOfCompletion = plannedDateOfCompletion.Value;
                }

                if (ticketObject is not null)
                {
                    IReadOnlyList<ITreeNode> classificationTreeNodes = ticketsClassificationTree.FindNodeRecursive(Session.Objects.Get(CreateIdentifier(ticketObject)));
                    if (classificationTreeNodes.Count == 0)
                    {
                        throw new DataNotFoundException();
                    }

                    // The bound object's location is set with an empty note.
                    ticket.SetObjectLocation(classificationTreeNodes[0].Location, string.Empty);
                }

                foreach (IPropertyValueItem propertyValueItem in properties)
                {
                    // Each property value is written to the new ticket through the property data
                    // service, using the ticket's id and its type cast to the web enum.
                    await PropertyRepository.AssignPropertyValue(values,
                    Plugins.Contracts.Models.Base.IdentifiableObject.Create(ticket.ObjectId, (E.IdentifiableObjectType)(int)ticket.ObjectType),
                    propertyValueItem.Definition,
                    propertyValueItem.Value,
                    propertyValueItem.Contract,
                    false);
                }

                // Attached files are read from the file manager by their temporary names. A null
                // content skips the file silently, and each created file is paired with its
                // temporary name for linking after the commit.
                List<(IFile, string)> temporaryFileNames = new();
                foreach (M.ITicketFileNameInfo fileInfo in fileNames)
                {
                    byte[] fileContent = await _fileManagerService.GetAsync(fileInfo.TemporaryFileName, cancellationToken);
                    if (fileContent is not null)
                    {
                        IFile file = ticket.CreateFile(fileInfo.FileName, fileContent);
                        temporaryFileNames.Add((file, fileInfo.TemporaryFileName));
                    }
                }

                // The commit happens before the temporary names are linked to the created property
                // values and files below.
                transaction.Commit();

                // Only image and binary properties can carry a temporary file, so other property
                // types are left out here.
                foreach (IPropertyValueItem propertyValueItem in properties.Where(x => x.Definition?.TypeId == E.IdentifiableObjectType.ImagePropertyDefinition || x.Definition?.TypeId == E.IdentifiableObjectType.BinaryPropertyDefinition))
                {
                    // GetTemporaryFileName uses Single, so the request values must hold exactly
                    // one entry with this value's id, or it throws.
                    string temporaryFileName = GetTemporaryFileName(values, propertyValueItem.Definition?.TypeId, propertyValueItem.Value?.ObjectId);

                    // A missing definition is replaced by DefaultObject. The ticket property is
                    // then found by reference equality with the fetched definition.
                    IPropertyDefinition propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(propertyValueItem.Definition ?? Plugins.Contracts.Models.Base.IdentifiableObject.DefaultObject));
                    IProperty property = ticket.Properties.FirstOrDefault(p => p.Definition == propertyDefinition);

                    IConcept container = Session.Objects.Get<IConcept>(CreateIdentifier(propertyValueItem.Contract ?? Plugins.Contracts.Models.Base.IdentifiableObject.DefaultObject));

                    if (!string.IsNullOrEmpty(temporaryFileName))
                    {
                        // The service is cast to the concrete FileManagerService. Another
                        // IFileManagerService implementation would make this cast throw
                        // InvalidCastException.
                        await ((FileManagerService)_fileManagerService).SetDownloadPropertyNameAsync(property, temporaryFileName, cancellationToken);
                    }
                }

                foreach ((IFile, string) fileInfo in temporaryFileNames)
                {
                    await ((FileManagerService)_fileManagerService).SetDownloadFileNameAsync(fileInfo.Item1, fileInfo.Item2, cancellationToken);
                }

                // The ticket is read back through GetByIdAsync, so the response includes the
                // resolved object and structure item.
                return await GetByIdAsync(ticket.ObjectId, E.IdentifiableObjectType.Ticket, cancellationToken);
            }
            catch (Exception)
            {
                transaction.Rollback();
                throw;
            }
        }

        /// <summary>
        /// Имя временного файла значения-изображения или двоичного значения из запроса (как AblePropertyHelper.GetTemporaryFileName).
        /// </summary>
        private static string GetTemporaryFileName(IAblePropertyValuesRequest values, E.IdentifiableObjectType? propertyDefinitionTypeId, int? propertyValueObjectId)
        {
            // Picks the temporary file name from the image or binary values of the request by
            // value id. Single throws when no entry or more than one entry matches, and any other
            // definition type gives an empty string.
            return propertyDefinitionTypeId switch
            {
                E.IdentifiableObjectType.ImagePropertyDefinition => values.ImageProperties.Value.Single(x => x.ObjectId == propertyValueObjectId).Value,
                E.IdentifiableObjectType.BinaryPropertyDefinition => values.BinaryProperties.Value.Single(x => x.ObjectId == propertyValueObjectId).Value,
                _ => string.Empty
            };
        }

        /// <inheritdoc/>
        public async Task<M.ITicket> UpdateAsync(IUpdateTicketRequest request, CancellationToken cancellationToken = default)
        {
            // The request itself carries the ticket's identifier.
            IIdentifiableObject ticketIdentifier = request;
            // Optional tells a field that was sent apart from one that was left out. Omitted
            // fields leave the ticket unchanged, and for nullable fields a sent null still counts
            // as sent.
            Optional<string> name = request.Name, number = request.Number, description = request.Description;
            Optional<IIdentifiableObject> structureItem = request.StructureItem, ticketObject = request.TicketObject;
            Optional<string> structureItemLocationNote = request.StructureItemLocationNote, objectLocationNote = request.ObjectLocationNote;
            // The request's optionals are rewrapped, with an empty Optional when the field was not
            // sent.
            Optional<bool?> isNeededToResetExecutors = request.IsNeededToResetExecutors.HasValue ? request.IsNeededToResetExecutors.Value : default(Optional<bool?>);
            Optional<bool?> isNeededToResetApprovers = request.IsNeededToResetApprovers.HasValue ? request.IsNeededToResetApprovers.Value : default(Optional<bool?>);
            Optional<E.TicketNature?> nature = request.Nature.HasValue ? request.Nature.Value : default(Optional<E.TicketNature?>);
            Optional<E.TicketPriority?> priority = request.Priority.HasValue ? request.Priority.Value : default(Optional<E.TicketPriority?>);
            Optional<DateTime?> plannedDateOfCompletion = request.PlannedDateOfCompletion.HasValue ? request.PlannedDateOfCompletion.Value : default(Optional<DateTime?>);
            IAblePropertyValuesRequest values = request.Values;
            List<IPropertyValueItem> properties = request.Properties ?? new();
            ITransaction transaction = Session.Objects.StartTransaction();
            ITicket ticketApiObject;
            try
            {
                ticketApiObject = Session.Objects.Get<ITicket>(CreateIdentifier(ticketIdentifier));
                if (ticketApiObject == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                // Each field changes only when it was sent and the ticket allows editing it.
                // Otherwise the field is ignored without an error.
                if (ticketApiObject.CanEditName && name.HasValue)
                {
                    ticketApiObject.Name = name.Value;
                }

                if (ticketApiObject.CanEditNumber && number.HasValue)
                {
                    ticketApiObject.Number = number.Value;
                }

                if (ticketApiObject.CanEditDescription && description.HasValue)
                {
                    TicketModels.DescriptionOf(ticketApiObject)!.Value = description.Value;
                }

                if (ticketApiObject.CanEditNature && nature.HasValue)
                {
                    // A nature sent as null becomes the enum's default value through
                    // GetValueOrDefault, and is then cast by number to the API enum.
                    ticketApiObject.Nature = (Welletec.Polynom.Api.TicketNature)nature.Value.GetValueOrDefault();
                }

                if (ticketApiObject.CanEditPriority && priority.HasValue)
                {
                    ticketApiObject.Priority = (Welletec.Polynom.Api.TicketPriority)priority.Value.GetValueOrDefault();
                }

                if (ticketApiObject.CanEditPlannedDateOfCompletion && plannedDateOfCompletion.HasValue)
                {
                    // A planned date sent as null leaves the existing date in place, unlike the
                    // structure item and the bound object, where a sent null clears the value.
                    if (plannedDateOfCompletion.Value is not null)
                    {
                        ticketApiObject.PlannedDateOfCompletion = (DateTime)plannedDateOfCompletion.Value;
                    }
                }

                // One full tree serves both the structure item lookup and the bound object lookup.
                IClassificationTree classificationTree = Session.Objects.CreateClassificationTree(FullTreeOptions);
                // A sent structure item is resolved through the tree, and the first node is used.
                // The reset flags default to true when they were not sent or were sent as null: an
                // empty Optional gives null, and the null-coalescing operator then gives true.
                if (ticketApiObject.CanEditStructureItemLocation && structureItem.HasValue)
                {
                    if (structureItem.Value is not null)
                    {
                        IReadOnlyList<ITreeNode> classificationtreeNodes = classificationTree.FindNodeRecursive(Session.Objects.Get(CreateIdentifier(structureItem.Value)));
                        if (classificationtreeNodes.Count == 0)
                        {
                            throw new DataNotFoundException();
                        }

                        ticketApiObject.SetStructureItemLocation(
                            classificationtreeNodes[0].Location,
                            structureItemLocationNote.GetValueOrDefault(),
                            isNeededToResetExecutors.GetValueOrDefault() ?? true,
                            isNeededToResetApprovers.GetValueOrDefault() ?? true);
                    }
                    else
                    {
                        // A structure item sent as null detaches the ticket with an empty
                        // location, no note, and neither executors nor approvers reset.
                        ticketApiObject.SetStructureItemLocation(string.Empty, null, false, false);
                    }
                }

                if (ticketApiObject.CanEditObjectLocation && ticketObject.HasValue)
                {
                    if (ticketObject.Value is not null)
                    {
                        // The bound object is resolved through the same tree, and no match throws
                        // DataNotFoundException.
                        IReadOnlyList<ITreeNode> nodes = classificationTree.FindNodeRecursive(Session.Objects.Get(CreateIdentifier(ticketObject.Value)));
                        if (nodes.Count == 0)
                        {
                            throw new DataNotFoundException();
                        }

                        ticketApiObject.SetObjectLocation(nodes[0].Location, objectLocationNote.GetValueOrDefault());
                    }
                    else
                    {
                        // A bound object sent as null clears the location but still passes the
                        // note, if one was sent.
                        ticketApiObject.SetObjectLocation(null, objectLocationNote.GetValueOrDefault());
                    }
                }

                // Property values are written inside the same transaction, so a failure here also
                // rolls back the field changes made above.
                foreach (IPropertyValueItem propertyValueItem in properties)
                {
                    await PropertyRepository.AssignPropertyValue(values,
                        Plugins.Contracts.Models.Base.IdentifiableObject.Create(ticketApiObject.ObjectId, (E.IdentifiableObjectType)(int)ticketApiObject.ObjectType),
                        propertyValueItem.Definition,
                        propertyValueItem.Value,
                        propertyValueItem.Contract,
                        false);
                }

                transaction.Commit();
            }
            catch (Exception)
            {
                transaction.Rollback();
                throw;
            }

            // The ticket is read back after the transaction, outside the try block, so a read
            // failure does not trigger the rollback.
            return await GetByIdAsync(ticketApiObject.ObjectId, E.IdentifiableObjectType.Ticket, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task DeleteAsync(int ticketId, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                // Both the lookup and the delete run inside the transaction callback, so a missing
                // ticket throws from within it.
                Repository.Transaction(Session, () =>
                {
                    ITicket ticketApiObject = Session.Objects.Get<ITicket>(this.CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                    if (ticketApiObject == null)
                    {
                        throw DataNotFoundException.Ticket();
                    }

                    // When deletion is not permitted, the call completes without error and the
                    // ticket remains.
                    if (ticketApiObject.CanDelete)
                    {
                        ticketApiObject.Delete();
                    }
                });
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<M.ITicket> AddApprovementStageAsync(int ticketId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                ITicket ticket = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticket == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                // Unlike revoke or delete, a stage that cannot be added is reported as
                // BadRequestException with the update-restricted message.
                if (ticket.CanAddApprovementStage)
                {
                    Repository.Transaction(Session, () =>
                    {
                        ticket.AddApprovementStage();
                    });
                }
                else
                {
                    throw new BadRequestException(ErrorStrings.UpdateIsRestricted);
                }

                TM.Ticket result = Mapper.Map<ITicket, TM.Ticket>(ticket);

                // The locations are checked only for null, not for empty strings, and are resolved
                // with Locate without options.
                if (ticket.ObjectLocation is not null)
                {
                    result.TicketObject = Mapper.Map<Web.Api.Data.Models.Classification.ClassificationObject>(ClassificationObjectRepository.Map(Session.Objects.Locate(ticket.ObjectLocation), Mapper));
                }

                if (ticket.StructureItemLocation is not null)
                {
                    result.StructureItem = Mapper.Map<Web.Api.Data.Models.Classification.ClassificationObject>(ClassificationObjectRepository.Map(Session.Objects.Locate(ticket.StructureItemLocation), Mapper));
                }

                return (M.ITicket)result;
            }, cancellationToken);
        }

        #region  Этапы изделия

        /// <summary>
        /// Finds a display item by its 1-based position, like FindBusinessProcessCommand. Unlike
        /// that method, it throws DataNotFoundException.BusinessProcessDisplayItem instead of
        /// returning null.
        /// </summary>
        private IBusinessProcessDisplayItem FindBusinessProcessDisplayItem(ITicket ticket, int approvementStageNumber)
        {
            int counter = 1;
            IBusinessProcessDisplayItem result = null;

            foreach (IBusinessProcessDisplayItem approvementStage in ticket.BusinessProcessDisplayItems)
            {
                if (counter == approvementStageNumber)
                {
                    result = approvementStage;
                    break;
                }

                counter++;
            }

            if (result == null)
            {
                throw DataNotFoundException.BusinessProcessDisplayItem();
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task RemoveApprovementStageAsync(int ticketId, int approvementStageNumber, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                ITicket ticket = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticket == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                IBusinessProcessDisplayItem businessProcessDisplayItem = FindBusinessProcessDisplayItem(ticket, approvementStageNumber);
                // A stage that cannot be deleted is left in place without an error.
                if (businessProcessDisplayItem.CanDelete)
                {
                    Repository.Transaction(Session, () =>
                    {
                        businessProcessDisplayItem.Delete();
                    });
                }
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task SetApprovementStageUserAsync(int ticketId, int approvementStageNumber, int userId, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                ITicket ticket = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticket == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                // The stage is looked up before the user, so a bad stage number is reported ahead
                // of a missing user.
                IBusinessProcessDisplayItem businessProcessDisplayItem = FindBusinessProcessDisplayItem(ticket, approvementStageNumber);

                IUser user = Session.Objects.Get<IUser>(CreateIdentifier(userId, IdentifiableObjectType.User));
                if (user == null)
                {
                    throw DataNotFoundException.User();
                }

                // If the stage does not allow setting its accountable user, nothing changes and no
                // error is raised.
                if (businessProcessDisplayItem.CanSetCurrentAccountableUser)
                {
                    Repository.Transaction(Session, () =>
                    {
                        businessProcessDisplayItem.CurrentAccountableUser = user;
                    });
                }
            }, cancellationToken);
        }
        #endregion  Этапы изделия

        #region История

        /// <inheritdoc/>
        public async Task ReportToAdministratorAsync(int ticketId, string note, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                ITicket ticket = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticket == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                Repository.Transaction(Session, () =>
                {
                    // The report is written with the caller's note inside a transaction. This
                    // method performs no permission check of its own.
                    ticket.ReportToAdministrator(note);
                });
            }, cancellationToken);
        }

        /// <summary>
        /// Maps messages recursively, keeping system events and user comments according to the
        /// flags. Nested messages are mapped with both flags at their default true, so the
        /// filtering applies only at the top level.
        /// </summary>
        private List<M.ITicketMessage> GetMappedMessages(IApiReadOnlyCollection<ITicketMessage> messages, bool systemEvents = true, bool usersComments = true)
        {
            List<M.ITicketMessage> result = new();
            foreach (ITicketMessage ticketMessage in messages)
            {
                switch (ticketMessage.MessageType)
                {
                    case TicketMessageType.SystemEvent:
                        if (!systemEvents)
                        {
                            break;
                        }

                        TM.TicketMessage ticketMessageItem = Mapper.Map<ITicketMessage, TM.TicketMessage>(ticketMessage);
                        if (ticketMessage.Messages is not null)
                        {
                            ticketMessageItem.Messages = GetMappedMessages(ticketMessage.Messages);
                        }

                        result.Add(ticketMessageItem);
                        break;
                    case TicketMessageType.Comment:
                        if (!usersComments)
                        {
                            break;
                        }

                        TM.TicketMessage userCommentItem = Mapper.Map<ITicketMessage, TM.TicketMessage>(ticketMessage);
                        if (ticketMessage.Messages is not null)
                        {
                            userCommentItem.Messages = GetMappedMessages(ticketMessage.Messages);
                        }

                        result.Add(userCommentItem);
                        break;
                    case TicketMessageType.None:
                    default:
                        // A message of type None, or of any type not handled above, throws
                        // InvalidObjectTypeException.
                        throw new InvalidObjectTypeException(ErrorStrings.IncorrectPropertyDefinitionType);
                }
            }

            // When nothing is kept, null is returned instead of an empty list. So a ticket with no
            // matching messages yields null history, and a message without kept replies gets null
            // Messages.
            return result.Count != 0 ? result : null;
        }

        /// <inheritdoc/>
        public async Task<List<M.ITicketMessage>> GetTicketHistoryAsync(int ticketId, bool systemEvents, bool usersComments, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                ITicket ticketApiObject = Session.Objects.Get<ITicket>(CreateIdentifier(ticketId, IdentifiableObjectType.Ticket));
                if (ticketApiObject == null)
                {
                    throw DataNotFoundException.Ticket();
                }

                // The ticket's top-level messages are mapped with the caller's filter flags.
                return GetMappedMessages(ticketApiObject.Messages, systemEvents, usersComments);
            }, cancellationToken);
        }
        #endregion История

        #region Найти задания
        /// <inheritdoc />
        public async Task<List<M.ITicketBaseInfo>> SearchAsync(string searchText, int pageNumber, int pageSize, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // An empty or null query returns an empty list without touching the cached
                // results.
                if (string.IsNullOrEmpty(searchText))
                {
                    return new List<M.ITicketBaseInfo>();
                }

                // The search runs again only when the text changes. Later pages for the same text
                // are cut from the cached list, so objects changed since the search are not picked
                // up.
                if (!searchText.Equals(_searchText))
                {
                    _searchResults = null;
                    IPropertyOwnerScope propertyOwnerScope = Session.Objects.Search(searchText);
                    if (propertyOwnerScope != null)
                    {
                        IConcept ticketConcept = Session.Objects.GetKnownConcept(KnownConceptKind.Ticket);
                        // The raw search scope is intersected with the ticket concept, so only
                        // tickets remain in the cached results.
                        IPropertyOwnerScope filteredScope = propertyOwnerScope.Intersect(ticketConcept);
                        _searchResults = filteredScope.GetPropertyOwnerScopeItems<IPropertyOwner>().ToList();
                    }

                    _searchText = searchText;
                }

                List<M.ITicketBaseInfo> result = new();
                // pageNumber is 1-based, and the offset is (pageNumber - 1) * pageSize. With 25
                // results and a pageSize of 10, page 4 gives an offset of 30, which exceeds 25, so
                // an empty list is returned.
                if (_searchResults == null || (pageNumber - 1) * pageSize > _searchResults.Count)
                {
                    return result;
                }

                // The last page may be partial. With 25 results, page 3 starts at 20 and takes 5.
                // With exactly 20 results, page 3 passes the check above and takes 0 items. A
                // pageNumber below 1 gives a negative offset, which GetRange rejects.
                int numberPart = _searchResults.Count - (pageNumber - 1) * pageSize;
                if (numberPart > pageSize)
                {
                    numberPart = pageSize;
                }

                foreach (IPropertyOwnerScopeItem itemScope in _searchResults.GetRange((pageNumber - 1) * pageSize, numberPart))
                {
                    TM.TicketBaseInfo searchResult = Mapper.Map<IPropertyOwner, TM.TicketBaseInfo>(itemScope.PropertyOwner);
                    // The icon code is derived from the mapped info, so it is set after mapping.
                    searchResult.IconCode = IconTools.GetIconCode(searchResult);
                    result.Add(searchResult);
                }

                return result;
            }, cancellationToken);
        }
        #endregion Найти задания

        #region Комментарии

        /// <inheritdoc/>
        public async Task<M.ITicketMessage> CreateCommentAsync(IIdentifiableObject source, string text, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                ITicketMessage ticketMessageApiObject;

                // The source decides what is commented. A ticket receives a top-level comment, and
                // an existing ticket message receives a reply. Any other type throws
                // InvalidObjectTypeException.
                switch (source.TypeId)
                {
                    case E.IdentifiableObjectType.Ticket:
                        ITicket ticketApiObject = Session.Objects.Get<ITicket>(this.CreateIdentifier(source.ObjectId, IdentifiableObjectType.Ticket));
                        if (ticketApiObject == null)
                        {
                            throw DataNotFoundException.Ticket();
                        }

                        // Without permission to comment, AccessDeniedException is thrown and
                        // nothing is written.
                        if (ticketApiObject.CanComment)
                        {
                            // The transaction returns the created message, which is mapped at the
                            // end of the method.
                            ticketMessageApiObject = Repository.Transaction(Session, () =>
                            {
                                return ticketApiObject.CreateComment(text);
                            });
                        }
                        else
                        {
                            throw new AccessDeniedException(ErrorStrings.LowRights);
                        }

                        break;
                    case E.IdentifiableObjectType.TicketMessage:
                        ITicketMessage ticketMessage = Session.Objects.Get<ITicketMessage>(this.CreateIdentifier(source.ObjectId, IdentifiableObjectType.TicketMessage));
                        if (ticketMessage == null)
                        {
                            throw DataNotFoundException.Ticket();
                        }

                        // Replies are gated by the parent message's own CanComment flag.
                        if (ticketMessage.CanComment)
                        {
                            ticketMessageApiObject = Repository.Transaction(Session, () =>
                            {
                                return ticketMessage.CreateComment(text);
                            });
                        }
                        else
                        {
                            throw new AccessDeniedException(ErrorStrings.LowRights);
                        }

                        break;
                    default:
                        throw new InvalidObjectTypeException(ErrorStrings.InvalidTypeNotFound);
                }

                return (M.ITicketMessage)Mapper.Map<ITicketMessage, TM.TicketMessage>(ticketMessageApiObject);
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<M.ITicketMessage> EditCommentAsync(IIdentifiableObject ticketMessageIdentifier, string text, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                ITicketMessage ticketMessageApiObject = Session.Objects.Get<ITicketMessage>(CreateIdentifier(ticketMessageIdentifier.ObjectId, IdentifiableObjectType.TicketMessage));
                if (ticketMessageApiObject == null)
                {
                    throw DataNotFoundException.TicketMessage();
                }

                // Only messages the user may edit can change their text. Otherwise
                // AccessDeniedException is thrown.
                if (!ticketMessageApiObject.CanEdit)
                {
                    throw new AccessDeniedException(ErrorStrings.LowRights);
                }

                Repository.Transaction(Session, () =>
                {
                    ticketMessageApiObject.Body.Value = text;
                });

                // The message is fetched again after the transaction, and that copy is mapped as
                // the response.
                ITicketMessage ticketMessage = Session.Objects.Get<ITicketMessage>(CreateIdentifier(ticketMessageIdentifier.ObjectId, IdentifiableObjectType.TicketMessage));
                return (M.ITicketMessage)Mapper.Map<ITicketMessage, TM.TicketMessage>(ticketMessage);
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task RemoveCommentAsync(int ticketMessageId, CancellationToken cancellationToken = default)
        {
            await Run(() =>
            {
                ITicketMessage ticketMessageApiObject = Session.Objects.Get<ITicketMessage>(CreateIdentifier(ticketMessageId, IdentifiableObjectType.TicketMessage));
                if (ticketMessageApiObject == null)
                {
                    throw DataNotFoundException.TicketMessage();
                }

                // Deletion is gated by CanEdit, the same permission that editing requires.
                if (!ticketMessageApiObject.CanEdit)
                {
                    throw new AccessDeniedException(ErrorStrings.LowRights);
                }

                Repository.Transaction(Session, () =>
                {
                    ticketMessageApiObject.Delete();
                });
            }, cancellationToken);
        }
        #endregion Комментарии
    }
}
