/*
 * Builds and wires the tickets model registry, and creates every ticket-side object through it:
 * tickets, business processes and their definitions, lanes, events, logs, messages and context
 * storages. Each creator puts member values in a dictionary keyed by member name and passes it to
 * _objectManager.Create. It then wraps the resulting data object with TicketsModelFactory, so
 * callers get model objects rather than raw data. The static Create method builds the whole graph
 * of registries, then calls Init on each part that needs a back reference, then registers
 * object-manager hooks. Two expiring caches are shared with the factory: one maps classification
 * items to ticket logs, the other maps structure items to context storages. Deploy must run the
 * dependent registries before the ticket model itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Helpers;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Polynom.Values;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.ObjectManagerServices;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Filters;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
  /// <summary>
  /// Коллекция моделей
  /// </summary>
  public class TicketsModelRegistry : ModelRegistry, ITicketsModelRegistry
  {
    /// <summary>
    /// Keyed by the classification item after GetTicketsLog has replaced any multi-cataloged item
    /// with its group property owner, so every catalog entry of one object shares a single
    /// ITicketsLog. Create builds it with a one-minute period and Dispose releases it.
    /// </summary>
    private readonly ObjectCache<IClassificationItem, ITicketsLog> _ticketsLogCache;
    /// <summary>
    /// Filled by EnsureTicketAccountableUsersInfoStorage and keyed by structure item. A null
    /// structure item is never used as a key; that case goes to the field below instead.
    /// </summary>
    private readonly ObjectCache<IStructureItem, ITicketStructureItemContextStorage> _ticketAccountableUsersSourceCache;
    /// <summary>
    /// Lazily built on the first EnsureTicketAccountableUsersInfoStorage(null) call and then
    /// reused. It sits outside the cache, so it is kept for the registry's lifetime.
    /// </summary>
    private ITicketStructureItemContextStorage _ticketStructureItemContextStorageForNull;

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public TicketsModelRegistry(
      ITicketsModelFactory ticketsModelFactory,
      ICommonModelRegistry commonModelRegistry,
      IPropertiesModelRegistry propertiesModelRegistry,
      ObjectCache<IStructureItem, ITicketStructureItemContextStorage> ticketAccountableUsersSourceCache,
      ObjectCache<IClassificationItem, ITicketsLog> ticketsLogCache,
      ICoreObjectManager objectManager)
      : base(ticketsModelFactory, objectManager)
    {
      // Properties are assigned before the two calls that hand this instance to other registries.
      // PropertiesModelRegistry in particular must be set before it is dereferenced below.
      TicketsModelFactory = ticketsModelFactory;
      CommonModelRegistry = commonModelRegistry;
      PropertiesModelRegistry = propertiesModelRegistry;
      // The registered initializer holds this registry, which lets the properties registry call
      // back into ticket logic after it creates objects. Create still calls Init on the factories
      // after this constructor returns, so the graph is not complete at this point.
      PropertiesModelRegistry.RegisterExternalAfterCreationInitializer(new TicketsExternalAfterCreationInitializer(this));
      _ticketAccountableUsersSourceCache = ticketAccountableUsersSourceCache;
      _ticketsLogCache = ticketsLogCache;
      // Makes this registry the builtin-concepts source for the concepts package, so ticket data
      // gets the ticket concept chain returned by the methods at the end of this class.
      PropertiesModelRegistry.ConceptsPackageRegistry.SetBuiltinConceptsSource(this);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IPropertiesModelRegistry PropertiesModelRegistry { get; }
    /// <summary>
    /// Reached through the properties registry, so CurrentUser and every creator that subscribes or
    /// stamps the current user depend on PropertiesModelRegistry being set.
    /// </summary>
    private ISecurityModelRegistry SecurityModelRegistry => PropertiesModelRegistry.SecurityModelRegistry;

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketsModelFactory TicketsModelFactory { get; }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketsManager TicketsManager => TicketsModelFactory.CreateTicketsManager(_objectManager.Instance<TicketsManagerData>());

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IMembersFactory MembersFactory => CommonModelRegistry.MembersFactory;

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IBusinessProcessDefinition DefaultBusinessProcessDefinition =>
      TicketsModelFactory.CreateBusinessProcessDefinition(_objectManager
        .GetObjects<BusinessProcessDefinitionData>(
          DataObjectLoadType.Default)
        .First());

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IUser CurrentUser => SecurityModelRegistry.SecurityManager.CurrentUser;

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ICommonModelRegistry CommonModelRegistry { get; }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicket CreateTicket(string structureItemLocation, DateTime dateOfCreation)
    {
      // The context data is created first because the business process built next needs it as its
      // UsersSource. If the location does not resolve, the context's StructureItem stays null and
      // the ticket is still created.
      ITicketStructureItemContextData ticketStructureItemContextData = CreateTicketAccountableUsersSourceData(structureItemLocation);
      // Uses DefaultBusinessProcessDefinition, which is the first BusinessProcessDefinitionData
      // the manager returns. First throws InvalidOperationException if none exist, for example
      // before Deploy has run.
      IBusinessProcess businessProcess = CreateBusinessProcess(ticketStructureItemContextData);
      // The short overload always stamps the current user as creator and a fresh random Guid as
      // Id.
      Dictionary<string, object> defaultParameters = GetTicketDefaultParameters(
        businessProcess,
        dateOfCreation,
        CurrentUser,
        Guid.NewGuid());
      // This key is not among the defaults, so Add does not collide. Adding a key already present,
      // such as "Id", would throw ArgumentException.
      defaultParameters.Add("StructureItemLocation", structureItemLocation);
      ITicket ticket = CreateTicket(defaultParameters);
      // Runs the first command of the new ticket with a null argument before returning it. First
      // throws InvalidOperationException if the built process exposes no commands.
      ticket.Commands.First().Execute(null);
      return ticket;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicket CreateTicket(
      IBusinessProcess businessProcess,
      string structureItemLocation,
      DateTime dateOfCreation,
      IUser? creator,
      Guid id,
      TicketStatus status,
      DateTime? dateOfStart = null,
      DateTime? dateOfCompletion = null)
    {
      // Overwrites the caller's business process UsersSource with new context data. Unlike the
      // short overload, this path does not call BuildBusinessProcess and executes no command.
      businessProcess.Data.UsersSource = CreateTicketAccountableUsersSourceData(structureItemLocation);
      // creator may be null, and then the "Creator" entry is stored as null.
      Dictionary<string, object> defaultParameters = GetTicketDefaultParameters(businessProcess, dateOfCreation, creator, id);
      defaultParameters.Add("StructureItemLocation", structureItemLocation);
      // Only this overload passes a Status key; the short overload leaves status to whatever
      // creation and its first command set.
      defaultParameters.Add("Status", status);
      // The optional dates are added only when given, so a null argument leaves that member to the
      // object manager's default instead of writing null.
      if (dateOfStart != null)
      {
        defaultParameters.Add("DateOfStart", dateOfStart.Value);
      }

      if (dateOfCompletion != null)
      {
        defaultParameters.Add("DateOfCompletion", dateOfCompletion.Value);
      }

      return CreateTicket(defaultParameters);
    }

    /// <summary>
    /// Builds the key set shared by both public CreateTicket overloads; references are stored as
    /// data objects (.Data), not model wrappers. PlannedDateOfCompletion starts equal to the
    /// creation date, Nature is Changing and Priority is Medium. Every read of TicketsManager
    /// builds a new manager wrapper.
    /// </summary>
    private Dictionary<string, object> GetTicketDefaultParameters(
      IBusinessProcess businessProcess,
      DateTime dateOfCreation,
      IUser? creator,
      Guid id)
    {
      return new Dictionary<string, object>()
      {
        { "TicketsManager", this.TicketsManager.Data },
        { "DateOfCreation", dateOfCreation },
        { "PlannedDateOfCompletion", dateOfCreation },
        { "BusinessProcess", businessProcess.Data },
        { "Creator", creator?.Data },
        { "Nature", TicketNature.Changing },
        { "Priority", TicketPriority.Medium },
        { "Id", id }
      };
    }

    /// <summary>
    /// Creates the data, copies its object id, wraps it and subscribes the current user. For
    /// example, if the new object's ObjectId is 42, NumberUniquenessSupport becomes 42. The local
    /// named ticketsModelFactory actually holds the ITicket.
    /// </summary>
    private ITicket CreateTicket(Dictionary<string, object> defaultParameters)
    {
      var ticketData = _objectManager.Create<TicketData>(defaultParameters: defaultParameters);
      // Must follow Create, because it reads the identifier the object manager has just assigned.
      ticketData.NumberUniquenessSupport = ticketData.Identifier.ObjectId;
      var ticketsModelFactory = TicketsModelFactory.CreateTicket(ticketData);
      // The current user is subscribed here even when the long overload passes a different
      // creator.
      ticketsModelFactory.AddSubscriber(CurrentUser);
      return ticketsModelFactory;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IBusinessProcess CreateBusinessProcess(IBusinessProcessDefinition businessProcessDefinition)
    {
      // The public overload sets only Definition; it passes no UsersSource and does not call
      // BuildBusinessProcess, unlike the private overload below.
      Dictionary<string, object> defaultParameters = new Dictionary<string, object>()
      {
        { "Definition", businessProcessDefinition.Data }
      };
      var businessProcessData = _objectManager.Create<BusinessProcessData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateBusinessProcess(businessProcessData);
    }

    /// <summary>
    /// Used only by the short CreateTicket. It binds the default definition and the given context,
    /// then lets the definition build the process contents.
    /// </summary>
    private IBusinessProcess CreateBusinessProcess(ITicketStructureItemContextData ticketStructureItemContext)
    {
      Dictionary<string, object> defaultParameters = new Dictionary<string, object>()
      {
        { "Definition", DefaultBusinessProcessDefinition.Data },
        { "UsersSource", ticketStructureItemContext }
      };
      var businessProcessData = _objectManager.Create<BusinessProcessData>(defaultParameters: defaultParameters);
      var businessProcess = TicketsModelFactory.CreateBusinessProcess(businessProcessData);
      // BuildBusinessProcess runs after wrapping because it takes the model object. Each read of
      // DefaultBusinessProcessDefinition queries the manager again and makes a fresh wrapper.
      DefaultBusinessProcessDefinition.BuildBusinessProcess(businessProcess);
      return businessProcess;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketStructureItemContextData CreateTicketAccountableUsersSourceData(string structureItemLocation)
    {
      // GetStructureItemBy returns null for any location that fails to resolve, and the ?. below
      // then leaves StructureItem null.
      var structureItem = GetStructureItemBy(structureItemLocation);
      // Created with no default parameters; the structure item link is set afterwards on the data
      // object.
      var ticketStructureItemContextData = _objectManager.Create<TicketStructureItemContextData>(defaultParameters: null);
      ticketStructureItemContextData.StructureItem = structureItem?.Data;
      return ticketStructureItemContextData;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IConcept TicketConcept =>
      PropertiesModelRegistry.ConceptsPackageRegistry.GetConcept(TicketsModelDeployer
        .TicketsConceptId);

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IStringPropertyDefinition NumberPropertyDefinition =>
      PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.GetStringPropertyDefinition(
        TicketsModelDeployer.NumberStringPropertyDefinitionId);

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IEnumPropertyDefinition TicketNaturePropertyDefinition =>
      PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.GetEnumPropertyDefinition(
        TicketsModelDeployer.TicketNatureEnumPropertyDefinitionId);

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IStringPropertyDefinition TicketInitiatorPropertyDefinition =>
      PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.GetStringPropertyDefinition(
        TicketsModelDeployer.TicketInitiatorStringPropertyDefinitionId);

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IStringPropertyDefinition TicketCurrentAccountableUserPropertyDefinition =>
      PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.GetStringPropertyDefinition(
        TicketsModelDeployer.TicketCurrentAccountableUserStringPropertyDefinitionId);

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IEnumPropertyDefinition TicketStatusPropertyDefinition =>
      PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.GetEnumPropertyDefinition(
        TicketsModelDeployer.TicketStatusEnumPropertyDefinitionId);

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IEnumPropertyDefinition TicketPriorityPropertyDefinition =>
      PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.GetEnumPropertyDefinition(
        TicketsModelDeployer.TicketPriorityEnumPropertyDefinitionId);

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IDateTimePropertyDefinition PlannedDateOfCompletionPropertyDefinition =>
      PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.GetDateTimePropertyDefinition(
        TicketsModelDeployer.PlannedDateOfCompletionDateTimePropertyDefinitionId);

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public void Deploy()
    {
      // Dependent registries deploy first and the properties registry deploys after them. These
      // calls run outside the transaction below, so a failure in the ticket step rolls back only
      // that step.
      PropertiesModelRegistry.MeasurementsModelRegistry.Deploy();
      PropertiesModelRegistry.SecurityModelRegistry.Deploy();
      PropertiesModelRegistry.StorageModelRegistry.Deploy();
      PropertiesModelRegistry.ExternalAuthorizationModelRegistry.Deploy();
      PropertiesModelRegistry.Deploy();
      // The using block disposes the transaction on every path. The catch rolls back and rethrows
      // with throw;, which keeps the original stack trace.
      using (IObjectSpaceTransaction transaction = _objectManager.Owner.BeginTransaction())
      {
        try
        {
          TicketsModelDeployer.Deploy(this, _objectManager.AccessControlManager);
          transaction.Commit();
        }
        catch (Exception)
        {
          transaction.Rollback();
          throw;
        }
      }
    }

    
    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public TicketNature GetTicketNature(IPropertyValue propertyValue)
    {
      // The cast throws InvalidCastException unless the value is an IEnumPropertyValue. The row
      // item id is compared against the deployer's known nature item ids in turn.
      Guid id = ((IEnumPropertyValue)propertyValue).RowItem.Id;
      if (id == TicketsModelDeployer.TicketNatureAdditionEnumItemId)
      {
        return TicketNature.Addition;
      }

      if (id == TicketsModelDeployer.TicketNatureChangingEnumItemId)
      {
        return TicketNature.Changing;
      }

      if (id == TicketsModelDeployer.TicketNatureDeletionEnumItemId)
      {
        return TicketNature.Deletion;
      }

      // Any id that matches none of the three known items maps to None rather than throwing.
      return TicketNature.None;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public EnumPropertyValueProxy GetTicketNaturePropertyValue(TicketNature value)
    {
      // Builds a new EnumItem from a fixed display string only; no deployer id is used here,
      // unlike GetTicketNature. A value outside the declared members, such as (TicketNature)99,
      // reaches the discard arm and throws ArgumentOutOfRangeException.
      EnumItem enumItem = value switch
      {
        TicketNature.None => new EnumItem("Не указан"),
        TicketNature.Addition => new EnumItem("Добавление"),
        TicketNature.Changing => new EnumItem("Изменение"),
        TicketNature.Deletion => new EnumItem("Удаление"),
        _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
      };
      // Each call returns a new proxy bound to the common registry.
      return new EnumPropertyValueProxy(enumItem, this.CommonModelRegistry);
    }

    
    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public TicketStatus GetTicketStatus(IPropertyValue propertyValue)
    {
      // Same pattern as GetTicketNature, over six known status item ids.
      Guid id = ((IEnumPropertyValue)propertyValue).RowItem.Id;
      if (id == TicketsModelDeployer.TicketStatusInactiveEnumItemId)
      {
        return TicketStatus.Inactive;
      }

      if (id == TicketsModelDeployer.TicketStatusCanceledEnumItemId)
      {
        return TicketStatus.Canceled;
      }

      if (id == TicketsModelDeployer.TicketStatusActiveEnumItemId)
      {
        return TicketStatus.Active;
      }

      if (id == TicketsModelDeployer.TicketStatusReturnedEnumItemId)
      {
        return TicketStatus.Returned;
      }

      if (id == TicketsModelDeployer.TicketStatusRejectedEnumItemId)
      {
        return TicketStatus.Rejected;
      }

      if (id == TicketsModelDeployer.TicketStatusCompletedEnumItemId)
      {
        return TicketStatus.Completed;
      }

      // An unrecognized id, including one from an enum added after deployment, falls through to
      // None.
      return TicketStatus.None;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public EnumPropertyValueProxy GetTicketStatusPropertyValue(TicketStatus value)
    {
      // Covers all seven declared statuses, including None. Any other numeric value throws
      // ArgumentOutOfRangeException.
      EnumItem enumItem = value switch
      {
        TicketStatus.None => new EnumItem("Не указано"),
        TicketStatus.Inactive => new EnumItem("Неактивна"),
        TicketStatus.Canceled => new EnumItem("Отменена"),
        TicketStatus.Active => new EnumItem("Активна"),
        TicketStatus.Returned => new EnumItem("Возвращена"),
        TicketStatus.Rejected => new EnumItem("Отклонена"),
        TicketStatus.Completed => new EnumItem("Завершена"),
        _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
      };
      return new EnumPropertyValueProxy(enumItem, this.CommonModelRegistry);
    }

    
    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public TicketPriority GetTicketPriority(IPropertyValue propertyValue)
    {
      // Same pattern over four priority item ids; the cast has the same precondition as the other
      // getters.
      Guid id = ((IEnumPropertyValue)propertyValue).RowItem.Id;
      if (id == TicketsModelDeployer.TicketPriorityLowEnumItemId)
      {
        return TicketPriority.Low;
      }

      if (id == TicketsModelDeployer.TicketPriorityMediumEnumItemId)
      {
        return TicketPriority.Medium;
      }

      if (id == TicketsModelDeployer.TicketPriorityHighEnumItemId)
      {
        return TicketPriority.High;
      }

      if (id == TicketsModelDeployer.TicketPriorityMaximumEnumItemId)
      {
        return TicketPriority.Maximum;
      }

      // An unrecognized id gives None.
      return TicketPriority.None;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public EnumPropertyValueProxy GetTicketPriorityPropertyValue(TicketPriority value)
    {
      // Five cases including None; other numeric values throw ArgumentOutOfRangeException.
      EnumItem enumItem = value switch
      {
        TicketPriority.None => new EnumItem("Не указан"),
        TicketPriority.Low => new EnumItem("Низкий"),
        TicketPriority.Medium => new EnumItem("Средний"),
        TicketPriority.High => new EnumItem("Высокий"),
        TicketPriority.Maximum => new EnumItem("Максимальный"),
        _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
      };
      return new EnumPropertyValueProxy(enumItem, this.CommonModelRegistry);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketsLogRecord CreateTicketsLogRecord(
      ITicketsLogStored ticketsLog,
      ITicket ticket)
    {
      // TicketDateOfCompletion is the local clock at the moment the record is made, not a date
      // read from the ticket. Number and Name are read from the ticket at that same moment.
      Dictionary<string, object> defaultParameters = new Dictionary<string, object>()
      {
        { "Log", ticketsLog.Data },
        { "Ticket", ticket.Data },
        { "TicketDateOfCompletion", DateTime.Now },
        { "TicketNumber", ticket.Number },
        { "TicketName", ticket.Name },
      };
      var ticketsLogRecordData = _objectManager.Create<TicketsLogRecordData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateTicketsLogRecord(ticketsLogRecordData);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketsLogStored? EnsureTicketsLogStored(IClassificationItem sourceObject)
    {
      // A null sourceObject fails the type test, so the method returns null instead of throwing. A
      // multi-cataloged item is replaced by its group property owner, so all its catalog entries
      // share one stored log.
      if (!CanModelObjectBeObjectOfTicket(sourceObject))
        return null;
      if (sourceObject is IMultiCatalogedItem multiCatalogedItem)
        sourceObject = multiCatalogedItem.GroupPropertyOwner;
      // GetTicketsLogStored does not normalize by itself; it receives the already-replaced owner
      // here.
      ITicketsLogStored? ticketsLog = GetTicketsLogStored(sourceObject);
      // A new stored log is created only when the lookup yields null.
      return ticketsLog ?? CreateTicketsLogStored(sourceObject);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketsLogStored? GetTicketsLogStored(IClassificationItem sourceObject)
    {
      // Follows the source object's tickets-log role reference and loads the target. The possibly
      // null data is handed to the factory as is.
      IRunTimeRole ticketsLogForSourceObjectRole = IClassificationItemDataProxy.RoleTicketsLog;
      ITicketsLogData? ticketsLog = (ITicketsLogData?)_objectManager.GetObject(
        sourceObject.Data.GetMemberReference(ticketsLogForSourceObjectRole),
        DataObjectLoadType.Default);
      return TicketsModelFactory.CreateTicketsLogStored(ticketsLog);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IList<IPublisher> GetPublishersTicketsLogStored(IClassificationItem sourceObject)
    {
      // Returns one publisher bound to the same role member that GetTicketsLogStored reads, in
      // Hard subscription mode.
      return new List<IPublisher>()
      {
        new MemberProxy(
          sourceObject.Data,
          IClassificationItemDataProxy.RoleTicketsLog.Name,
          SubscriptionMode.Hard)
      };
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketStructureItemContextStorageStored? GetTicketStructureItemContextStorageStored(IStructureItem structureItem)
    {
      // Read-only counterpart of EnsureTicketAccountableUsersInfoStorageStored: it follows the
      // users-info-storage role and never creates a storage.
      IRunTimeRole structureItemUsersInfoStorageRole =
        IStructureItemDataProxy.RoleUsersInfoStorage;
      ITicketStructureItemContextStorageData? structureItemUsersInfoStorageData =
        (ITicketStructureItemContextStorageData?)_objectManager.GetObject(
          structureItem.Data.GetMemberReference(structureItemUsersInfoStorageRole),
          DataObjectLoadType.Default);
      return TicketsModelFactory.CreateTicketStructureItemContextStorageStored(
        structureItemUsersInfoStorageData);
    }

    /// <summary>
    /// См. <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IEnumerable<ITicketStructureItemContextStorage> GetTicketStructureItemContextStorage()
    {
      // Loads every storage data object and maps each through
      // EnsureTicketAccountableUsersInfoStorage, so results come from the shared cache. The Select
      // is deferred, so model objects are built again on each enumeration.
      var dataObjects = _objectManager.GetObjects(TicketStructureItemContextStorageData.RunTimeClass(),
        DataObjectLoadType.Default).Cast<ITicketStructureItemContextStorageData>();
      return dataObjects.Select(item => EnsureTicketAccountableUsersInfoStorage(
        (IStructureItem)ModelObjectsFactory.Create(item.StructureItem!)));
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IList<IPublisher> GetPublishersTicketStructureItemContextStorageStored(IStructureItem structureItem)
    {
      // Same shape as the tickets-log publisher, but watching the users-info-storage role of the
      // structure item.
      return new List<IPublisher>()
      {
        new MemberProxy(
          structureItem.Data,
          IStructureItemDataProxy.RoleUsersInfoStorage.Name,
          SubscriptionMode.Hard)
      };
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public string StructureItemIsNullDisplayValue => StringResources.BusinessProcessNotSpecified;

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public string CurrentAccountableUserIsNullDisplayValue => StringResources.BusinessProcessNotSpecified;

    
    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public bool IsLaneInitiation(ILaneDefinition lane)
    {
      // Each lane check compares the lane definition's ObjectId with one fixed constant, from 1 to
      // 4. A lane with any other id answers false to all four checks.
      return lane.ObjectId == 1;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public bool IsLaneExecution(ILaneDefinition lane)
    {
      // True only for ObjectId 2.
      return lane.ObjectId == 2;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public bool IsLaneApproving(ILaneDefinition lane)
    {
      // True only for ObjectId 3.
      return lane.ObjectId == 3;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public bool IsLaneFinish(ILaneDefinition lane)
    {
      // True only for ObjectId 4.
      return lane.ObjectId == 4;
    }

    
    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketUserOptions CreateTicketUserOptions()
    {
      // Created with no default parameters and wrapped by the generic model factory. The cast
      // throws InvalidCastException if that factory returns another type.
      var ticketUserOptionsData = _objectManager.Create<TicketUserOptionsData>();
      return (ITicketUserOptions)ModelObjectsFactory.Create(ticketUserOptionsData);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketsLog GetTicketsLog(IClassificationItem sourceObject)
    {
      // Throws ArgumentNullException with no parameter name. The multi-cataloged replacement
      // mirrors EnsureTicketsLogStored, so both paths reach the same cache key.
      if (sourceObject == null)
        throw new ArgumentNullException();
      if (sourceObject is IMultiCatalogedItem multiCatalogedItem)
        sourceObject = multiCatalogedItem.GroupPropertyOwner;
      // The factory delegate runs only on a cache miss; otherwise the cached ITicketsLog for that
      // owner is returned.
      return _ticketsLogCache.GetOrCreate(
        sourceObject,
        () => TicketsModelFactory.CreateTicketsLog(sourceObject));
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketsLog GetTicketsLog(ITicketsLogStored storedLog)
    {
      // Goes through the stored log's classification item, so a stored log and its source object
      // resolve to the same cached ITicketsLog.
      IClassificationItem sourceObject = storedLog.ClassificationItem;
      return GetTicketsLog(sourceObject);
    }

    /// <summary>
    /// Called only from EnsureTicketsLogStored after a miss. It links the new log back to its
    /// classification item.
    /// </summary>
    private ITicketsLogStored CreateTicketsLogStored(IClassificationItem sourceObject)
    {
      var defaultParameters = new Dictionary<string, object>()
      {
        { "ClassificationItem", sourceObject.Data }
      };
      var ticketsLogData = _objectManager.Create<TicketsLogData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateTicketsLogStored(ticketsLogData);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public bool CanModelObjectBeObjectOfTicket(IModelObject modelObject)
    {
      // A pure type test, so a null argument gives false.
      return modelObject is IClassificationItem;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ILane CreateLane(
      ILaneDefinition laneDefinition,
      IBusinessProcess businessProcess)
    {
      // Links the lane to both its definition and its business process at creation time.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Definition", laneDefinition.Data },
        { "BusinessProcess", businessProcess.Data },
      };
      var laneData = _objectManager.Create<LaneData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateLane(laneData);
    }

    
    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(
      IUserTask userTask)
    {
      // Uses the local clock as the completion date.
      return CreateBusinessProcessDisplayItemStored(
        userTask,
        DateTime.Now);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(
      IUserTask userTask,
      DateTime dateOfCompletion)
    {
      // Stores the user task link and the completion date on the display item.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "UserTask", userTask.Data },
        { "DateOfCompletion", dateOfCompletion },
      };
      var businessProcessDisplayItemData =
        _objectManager.Create<BusinessProcessDisplayItemData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateBusinessProcessDisplayItemStored(
        businessProcessDisplayItemData);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IEnumerable<IPropertyOwner> GetTicketStructureItemContextStorageStoredRealizers(
      IStructureItem structureItem)
    {
      // Finds structure items referenced by some TicketStructureItemContextData, then keeps the
      // given item and its descendants. OfType drops nulls, so the Where never sees a null item.
      // For example, given A with children B and C that both have contexts, all three pass this
      // step.
      List<IStructureItem?> structureItemList = _objectManager
        .Select(typeof(IStructureItemData))
        .Join(typeof(TicketStructureItemContextData))
        .On(nameof(TicketStructureItemContextData.StructureItem), typeof(IStructureItemData),
          nameof(IStructureItemData.Identifier))
        .Execute<IStructureItemData>()
        .Select(o => (IModelObject)ModelObjectsFactory.Create(o))
        .ToList()
        .OfType<IStructureItem?>()
        .ToList()
        .Where(item => item == structureItem
          || item.AllParentStructureItems.Contains(structureItem))
        .ToList();
      List<IStructureItem?> targetStructureItems = new List<IStructureItem?>();
      // The given item's storage is resolved once and its RealContext becomes the comparison value
      // for every candidate.
      var context = EnsureTicketAccountableUsersInfoStorage(structureItem);
      foreach (var item in structureItemList)
      {
        // Keeps a candidate only when its storage reports the same RealContext as the given item.
        // In the example, if B's storage reports a different RealContext than A's, B's tickets are
        // left out.
        if (EnsureTicketAccountableUsersInfoStorage(item).RealContext == context.RealContext)
          targetStructureItems.Add(item);
      }

      // Loads the UsersSource objects for the kept items and keeps those that are ticket contexts.
      // It then maps each to its process's ticket and drops nulls. The query is deferred until
      // enumerated.
      return PropertiesModelRegistry
        .FetchManyEndRoleObjects(
          targetStructureItems,
          IStructureItemDataProxy.RoleUsersSource,
          DataObjectLoadType.Default)
        .SelectMany(pair => pair.Value)
        .OfType<ITicketStructureItemContext>()
        .Select(context => context.BusinessProcess?.Ticket)
        .Where(x => x != null);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IUser? GetUser(IUserData? data)
    {
      // Delegates creation of the user wrapper to the security registry's factory; null data is
      // passed through as is.
      return SecurityModelRegistry.ModelObjectsFactory.CreateUser(data);
    }

    
    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketMessage CreateTicketMessage(ITicketMessagesOwner ticketMessagesOwner, TicketMessageType messageType, string body, string header)
    {
      // Convenience overload: stamps the local clock, marks the message as not edited and uses the
      // current user as author.
      return this.CreateTicketMessage(ticketMessagesOwner, messageType, body, header, DateTime.Now, false, this.CurrentUser);
    }
    
    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketMessage CreateTicketMessage(ITicketMessagesOwner ticketMessagesOwner, TicketMessageType messageType, string body, string header, DateTime dateOfCreation, bool isEdited, IUser? author)
    {
      // author may be null, and the "Author" entry is then null.
      Dictionary<string, object> defaultParameters = new Dictionary<string, object>()
      {
        { "Owner", ticketMessagesOwner.Data },
        { "DateOfCreation", dateOfCreation },
        { "Body", body },
        { "MessageType", messageType },
        { "Author", author?.Data },
        { "Header", header },
        { "IsEdited", isEdited },
      };
      var ticketMessageData = _objectManager.Create<TicketMessageData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateTicketMessage(ticketMessageData);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IStructureItem GetStructureItem(IStructureItemData data)
    {
      // The cast throws InvalidCastException if the factory returns a non-structure-item object.
      return (IStructureItem)PropertiesModelRegistry.ModelObjectsFactory!.Create(data);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketStructureItemContextStorageStored? EnsureTicketAccountableUsersInfoStorageStored(IStructureItem? structureItem)
    {
      // A null structure item yields null, and no storage or container is created.
      if (structureItem == null)
      {
        return null;
      }

      IRunTimeRole structureItemUsersInfoStorageRole =
        IStructureItemDataProxy.RoleUsersInfoStorage;
      ITicketStructureItemContextStorageData? structureItemUsersInfoStorageData =
        (ITicketStructureItemContextStorageData?)_objectManager.GetObject(
          structureItem.Data.GetMemberReference(structureItemUsersInfoStorageRole),
          DataObjectLoadType.Default);
      // Records whether a storage is missing before the variable is reassigned below. After that
      // reassignment the null test could no longer tell a new storage from an existing one.
      bool isStorageCreated = structureItemUsersInfoStorageData == null;
      if (structureItemUsersInfoStorageData == null)
      {
        // The new storage links back to its structure item and gets a fresh id from
        // CombGuidHelper.
        Dictionary<string, object> defaultParameters = new Dictionary<string, object>()
        {
          { "StructureItem", structureItem.Data },
          { "Id", CombGuidHelper.NewGuid() }
        };
        var ticketAccountableUsersInfoData =
          _objectManager.Create<TicketStructureItemContextStorageData>(defaultParameters: defaultParameters);
        structureItemUsersInfoStorageData = ticketAccountableUsersInfoData;
      }

      var structureItemUsersInfoStorageStored =
        TicketsModelFactory.CreateTicketStructureItemContextStorageStored(
          structureItemUsersInfoStorageData);
      // An accountable security elements container is created only together with new storage.
      if (isStorageCreated)
        CreateAccountableSecurityElementsContainerStored(structureItemUsersInfoStorageStored);
      return structureItemUsersInfoStorageStored;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public ITicketStructureItemContextStorage EnsureTicketAccountableUsersInfoStorage(IStructureItem? structureItem)
    {
      // The null case bypasses the cache, which keys by structure item, and uses the lazily built
      // field instead.
      if (structureItem == null)
      {
        return this._ticketStructureItemContextStorageForNull ??=
          this.TicketsModelFactory.CreateStructureItemBusinessProcessUsersInfoStorage(null);
      }
      // The delegate runs only on a miss. The cache was constructed in Create with a one-minute
      // period.
      return _ticketAccountableUsersSourceCache.GetOrCreate(
        structureItem,
        () => TicketsModelFactory.CreateStructureItemBusinessProcessUsersInfoStorage(
          structureItem));
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IEnumerable<ILane> GetAllLanesThatUserOwns(IUser user)
    {
      // Reads the user's RoleLanes collection and wraps each lane data; the result is deferred.
      return GetAllLaneDatasThatUserOwns(user)
        .Select(TicketsModelFactory.CreateLane);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IPublisher GetPublisherAllLanesThatUserOwns(IUser user)
    {
      // The collection returned by the helper also serves as the publisher, so subscribers watch
      // the same member that GetAllLanesThatUserOwns reads.
      return GetAllLaneDatasThatUserOwns(user);
    }

    private ICoreObjectWrapperCollection<ILaneData> GetAllLaneDatasThatUserOwns(IUser user)
    {
      // The cast throws InvalidCastException if the member holds another type.
      return (ICoreObjectWrapperCollection<ILaneData>)user.Data.GetMemberValue(
        IUserDataProxy.RoleLanes);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IEnumerable<ILane> GetAllLanesThatAreAvailableForUser(IUser user)
    {
      // Same as the owned-lanes pair, but backed by RoleLane, a different role from RoleLanes.
      return GetAllLaneDatasThatAreAvailableForUser(user)
        .Select(TicketsModelFactory.CreateLane);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IPublisher GetPublisherAllLanesThatAreAvailableForUser(IUser user)
    {
      // Returns the same collection that GetAllLanesThatAreAvailableForUser enumerates, acting as
      // its publisher.
      return GetAllLaneDatasThatAreAvailableForUser(user);
    }

    private ICoreObjectWrapperCollection<ILaneData> GetAllLaneDatasThatAreAvailableForUser(IUser user)
    {
      // Reads RoleLane; the cast has the same precondition as the owned-lanes helper.
      return (ICoreObjectWrapperCollection<ILaneData>)user.Data.GetMemberValue(
        IUserDataProxy.RoleLane);
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IStructureItem? GetStructureItemBy(string location)
    {
      // Any exception yields null: an unresolvable location string, or a location whose target is
      // not an IStructureItem so the cast throws.
      try
      {
        return (IStructureItem)new Location(location, PropertiesModelRegistry).TargetObject;
      }
      catch (Exception)
      {
      }

      return null;
    }



    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IAccountableSecurityElementsContainerStored CreateAccountableSecurityElementsContainerStored(
      IAccountableSecurityElementsContainerOwnerStored? owner)
    {
      // owner may be null, and the container is then created without a ContainerOwner link.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "ContainerOwner", owner?.Data }
      };
      var accountableSecurityElementsContainerData =
        _objectManager.Create<AccountableSecurityElementsContainerData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateAccountableSecurityElementsContainerStored(
        accountableSecurityElementsContainerData);
    }

    public ISequenceFlowDefinition CreateSequenceFlowDefinition(
      string commandName,
      int commandIconCode,
      ILaneDefinition laneDefinition,
      BusinessProcessItemDefinitionOptions options = BusinessProcessItemDefinitionOptions.None)
    {
      // Stores the command label, icon code, lane and options on the new sequence flow definition.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "CommandName", commandName },
        { "CommandIconCode", commandIconCode },
        { "Lane", laneDefinition.Data },
        { "Options", options }
      };
      var sequenceFlowDefinitionData =
        _objectManager.Create<SequenceFlowDefinitionData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateSequenceFlowDefinition(sequenceFlowDefinitionData);
    }

    /// <summary>
    /// Creates the stage and then a security container owned by it. The container is not returned,
    /// because it is reached through its ContainerOwner link.
    /// </summary>
    public IApprovementStageStored CreateApprovementStage(ITicketStructureItemContextStorageStored ticketStructureItemContextStorageStored, string name)
    {
      var defaultParameters = new Dictionary<string, object>()
      {
        { "TicketContext", ticketStructureItemContextStorageStored.Data },
        { "Name", name }
      };
      var approvementStageData = _objectManager.Create<ApprovementStageData>(defaultParameters: defaultParameters);
      var approvementStage = TicketsModelFactory.CreateApprovementStageStored(approvementStageData);
      CreateAccountableSecurityElementsContainerStored(approvementStage);
      return approvementStage;
    }

    /// <summary>
    /// See <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public string GetDisplayPathBy(IStructureItem structureItem)
    {
      // Walks up the parents and prepends each name with a backslash. For Pump under Line1 under
      // Plant, the path grows "Pump", "Line1\Pump", "Plant\Line1\Pump". A null argument returns an
      // empty string.
      string path = string.Empty;
      var item = structureItem;
      while (item != null)
      {
        // An empty name leaves path empty, so the next parent's name is added without a separator.
        if (path != string.Empty)
        {
          path = @"\" + path;
        }

        // The cast throws InvalidCastException for any item in the chain that does not implement
        // IAbleToHaveName.
        path = ((IAbleToHaveName)item).Name + path;
        item = item.ParentStructureItem;
      }

      return path;
    }

    public IModelObject? GetObjectByLocation(string objectLocation)
    {
      try
      {
        // Same pattern as GetStructureItemBy, but any model object is accepted. A resolution
        // failure or a failed cast gives null.
        return (IModelObject)new Location(objectLocation, PropertiesModelRegistry).TargetObject;
      }
      catch (Exception)
      {
      }

      return null;
    }

    public IUserTaskDefinition CreateUserTaskDefinition(
      string name,
      ILaneDefinition laneDefinition,
      string inputCommandName,
      int inputCommandIconCode,
      TicketStatus inputStatus,
      string inputEventHeaderFoundation,
      string inputNotificationHeader,
      BusinessProcessItemDefinitionOptions options =
        BusinessProcessItemDefinitionOptions.None)
    {
      // The status is stored under the key "InputStatusValue", as in CreateFinishEventDefinition.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Name", name },
        { "InputEventHeaderFoundation", inputEventHeaderFoundation },
        { "Lane", laneDefinition.Data },
        { "InputCommandName", inputCommandName },
        { "InputCommandIconCode", inputCommandIconCode },
        { "InputStatusValue", inputStatus },
        { "Options", options },
        { "InputNotificationHeader", inputNotificationHeader }
      };
      var userTaskDefinitionData =
        _objectManager.Create<UserTaskDefinitionData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateUserTaskDefinition(userTaskDefinitionData);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public void Dispose()
    {
      // The ?. operators make each release a no-op for a null field. Both caches and the common
      // registry are released along with the factory.
      TicketsModelFactory?.Dispose();
      CommonModelRegistry?.Dispose();
      _ticketsLogCache?.Dispose();
      _ticketAccountableUsersSourceCache?.Dispose();
    }

    /// <summary>
    ///   Создает объект определения стартового события бизнес-процесса (см. <see cref="IStartEventDefinition"/>).
    /// </summary>
    /// <param name="laneDefinition">Определение ролевой зоны, которой принадлежит определение стартового события.</param>
    public IStartEventDefinition CreateStartEventDefinition(ILaneDefinition laneDefinition)
    {
      // The business process definition is read from the lane definition, so the lane must already
      // belong to a definition.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "BusinessProcessDefinition", laneDefinition.BusinessProcess.Data },
        { "Lane", laneDefinition.Data }
      };
      var startEventDefinitionData =
        _objectManager.Create<StartEventDefinitionData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateStartEventDefinition(startEventDefinitionData);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IBusinessProcessDefinition CreateBusinessProcessDefinition()
    {
      // Created with no default parameters; the definition's members are filled in later by its
      // callers.
      var data = _objectManager.Create<BusinessProcessDefinitionData>();
      return TicketsModelFactory.CreateBusinessProcessDefinition(data);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IGatewayDefinition CreateGatewayDefinition(ILaneDefinition laneDefinition)
    {
      // A gateway definition carries only its lane link at creation.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Lane", laneDefinition.Data }
      };
      var gatewayDefinitionData = _objectManager.Create<GatewayDefinitionData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateGatewayDefinition(gatewayDefinitionData);
    }
    
    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IFinishEventDefinition CreateFinishEventDefinition(
      ILaneDefinition laneDefinition,
      string inputCommandName,
      int inputCommandIconCode,
      TicketStatus inputStatus,
      string inputEventHeaderFoundation,
      string inputNotificationHeader,
      BusinessProcessItemDefinitionOptions options = BusinessProcessItemDefinitionOptions.None)
    {
      // Uses the same key set as CreateUserTaskDefinition, minus Name.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Lane", laneDefinition.Data },
        { "InputCommandName", inputCommandName },
        { "InputCommandIconCode", inputCommandIconCode },
        { "InputStatusValue", inputStatus },
        { "Options", options },
        { "InputEventHeaderFoundation", inputEventHeaderFoundation },
        { "InputNotificationHeader", inputNotificationHeader }
      };
      var finishEventDefinitionData =
        _objectManager.Create<FinishEventDefinitionData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateFinishEventDefinition(finishEventDefinitionData);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public ILaneDefinition CreateLaneDefinition(
      IBusinessProcessDefinition businessProcessDefinition,
      LaneDefinitionType laneDefinitionType,
      string nature,
      LanePermissions lanePermissions = LanePermissions.None)
    {
      // businessProcessDefinition may be null, and the lane definition is then created with a null
      // BusinessProcess link.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "BusinessProcess", businessProcessDefinition?.Data },
        { "LaneDefinitionType", laneDefinitionType },
        { "Permissions", lanePermissions },
        { "Nature", nature }
      };
      var laneDefinitionData =
        _objectManager.Create<LaneDefinitionData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateLaneDefinition(laneDefinitionData);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IUserTask CreateUserTask(
      IUserTaskDefinition userTaskDefinition,
      ILane lane)
    {
      // The business process is taken from the lane, so lane.BusinessProcess must be set before
      // any node is created on it.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Lane", lane.Data },
        { "BusinessProcess", lane.BusinessProcess.Data },
        { "Definition", userTaskDefinition.Data }
      };
      var userTaskData =
        _objectManager.Create<UserTaskData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateUserTask(userTaskData);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IFinishEvent CreateFinishEvent(IFinishEventDefinition finishEventDefinition, ILane lane)
    {
      // Same shape as CreateUserTask, with a finish event definition.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Lane", lane.Data },
        { "BusinessProcess", lane.BusinessProcess.Data },
        { "Definition", finishEventDefinition.Data }
      };
      var finishEventData =
        _objectManager.Create<FinishEventData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateFinishEvent(finishEventData);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IGateway CreateGateway(IGatewayDefinition gatewayDefinition, ILane lane)
    {
      // Same shape as CreateUserTask, with a gateway definition.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Lane", lane.Data },
        { "BusinessProcess", lane.BusinessProcess.Data },
        { "Definition", gatewayDefinition.Data }
      };
      var gatewayData = _objectManager.Create<GatewayData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateGateway(gatewayData);
    }
    
    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public ISequenceFlow CreateSequenceFlow(ISequenceFlowDefinition sequenceFlowDefinition, ILane lane)
    {
      // Same shape as CreateUserTask, with a sequence flow definition.
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Lane", lane.Data },
        { "BusinessProcess", lane.BusinessProcess.Data },
        { "Definition", sequenceFlowDefinition.Data }
      };
      var sequenceFlowData =
        _objectManager.Create<SequenceFlowData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateSequenceFlow(sequenceFlowData);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IStartEvent CreateStartEvent(IStartEventDefinition startEventDefinition, ILane lane)
    {
      // Read once and stored under three keys: the process, the current-node process and the
      // start-event process.
      var businessProcessData = lane.BusinessProcess.Data;
      var defaultParameters = new Dictionary<string, object>()
      {
        { "Lane", lane.Data },
        { "BusinessProcess", businessProcessData },
        { "CurrentNodeBusinessProcess", businessProcessData },
        { "BusinessProcessForStartEvent", businessProcessData },
        { "Definition", startEventDefinition.Data }
      };
      var startEventData =
        _objectManager.Create<StartEventData>(defaultParameters: defaultParameters);
      return TicketsModelFactory.CreateStartEvent(startEventData);
    }

    /// <inheritdoc cref="IBuiltinConceptsSource"/>
    public IList<IConcept> GetTicketBuiltinConcepts()
    {
      // Resolves the ticket concept on each call and returns a new list of it and all its super
      // concepts.
      return TicketConcept.SelfAndAllSuperConcepts.ToList();
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IBusinessProcessCommand CreateFinishEventCommand(
      string name,
      int iconCode,
      IFinishEvent finishEvent)
    {
      // Each call builds a new command bound to this registry and the object manager's
      // subscriptions manager; nothing is cached.
      return new FinishEventCommand(name, iconCode, finishEvent, this, _objectManager.SubscriptionsManager);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IBusinessProcessCommand CreateSequenceFlowCommand(ISequenceFlow sequenceFlow)
    {
      // A sequence flow command takes its name and icon from elsewhere, so only the flow is
      // passed.
      return new SequenceFlowCommand(
        sequenceFlow,
        this,
        _objectManager.SubscriptionsManager);
    }

    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public IBusinessProcessCommand CreateUserTaskCommand(string name, int iconCode, IUserTask userTask)
    {
      // Same pattern as the finish event command, for a user task.
      return new UserTaskCommand(
        name, 
        iconCode, 
        userTask, 
        this, 
        _objectManager.SubscriptionsManager);
    }
    
    /// <inheritdoc cref="ITicketsModelRegistry"/>
    public void MakePermanent(IRunTimeClass @class)
    {
      // Marks permanent every object GetFetchedObjects returns for the class; the class itself is
      // not changed.
      foreach (ICoreObject coreObject in _objectManager.GetFetchedObjects(@class,
                 DataObjectLoadType.Default))
      {
        coreObject.SetPermanent();
      }
    }

    /// <summary>
    /// Фабричный метод создания коллекции моделей.
    /// </summary>
    /// <param name="objectSpace">Рабочее пространство.</param>
    /// <param name="objectIdGenerator">Генератор объектных идентификаторов.</param>
    /// <param name="getCheckLinkScopesFunc">Признак необходимости проверки ключей доступа при загрузке ссылочных связей.</param>
    /// <returns>Коллекция моделей.</returns>
    public static ITicketsModelRegistry Create(IObjectSpace objectSpace, IObjectIdGenerator objectIdGenerator, Func<bool> getCheckLinkScopesFunc = null)
    {
      // One expiration period is shared by the tickets-log cache, the context-storage cache and
      // the model-objects cache.
      var cacheExpirationPeriod = TimeSpan.FromMinutes(1);
      var ticketsLogCache =
        new ObjectCache<IClassificationItem, ITicketsLog>(cacheExpirationPeriod);
      var ticketAccountableUsersSourceCache =
        new ObjectCache<IStructureItem, ITicketStructureItemContextStorage>(cacheExpirationPeriod);
      var subscriptionsManager = objectSpace.SubscriptionsManager;
      // This cache is shared by CommonModelFactory and TicketsModelFactory, so both resolve an
      // identifier to the same model object while it is cached.
      var modelObjectsCache = new ObjectCache<CoreObjectIdentifier, IModelObject>(cacheExpirationPeriod);
      var membersFactory = new MembersFactory(subscriptionsManager);

      var rtfTools = new RtfTools();
      var subscribersFactory = new SubscribersFactory();
      var databaseTools = DatabaseToolsFactory.Create(objectSpace.Driver);

      var objectManager = objectSpace.CoreObjectManager;
      // Built before the common registry exists; it receives that registry through Init below.
      // This two-step setup lets the factory and registry refer to each other.
      var commonModelFactory = new CommonModelFactory(modelObjectsCache, subscriptionsManager);
      // This factory is passed as the model factory to nearly every registry built below.
      var ticketsModelFactory = new TicketsModelFactory(
        commonModelFactory,
        subscriptionsManager,
        modelObjectsCache,
        rtfTools,
        databaseTools,
        subscribersFactory,
        objectManager.AccessControlManager,
        getCheckLinkScopesFunc);
      var commonModelRegistry =
        new CommonModelRegistry(ticketsModelFactory, membersFactory, objectManager, objectIdGenerator);
      // Completes the two-step link between the common factory and the common registry.
      commonModelFactory.Init(commonModelRegistry);
      var measurementsModelRegistry = new MeasurementsModelRegistry(ticketsModelFactory, objectManager, commonModelRegistry);
      var favoritesPackageRegistry =
        new FavoritesPackageRegistry(ticketsModelFactory, objectManager);
      var favoritesCatalogFactory =
        new FavoritesCatalogFactory(favoritesPackageRegistry);
      var restrictedListUserOptionsCreator = new RestrictedListUserOptionsCreator();

      // Добавить кастомную реализацию интерфейса IAdditionalUserOptionsCreator
      var ticketUserOptionsCreator = new TicketUserOptionsCreator();

      // This creator and the two above are handed to the security registry now and initialized
      // only after the tickets registry exists.
      var userNotificationOptionsCreator = new UserNotificationOptionsCreator();
      var externalAuthorizationModelRegistry = new ExternalAuthorizationModelRegistry(
        ticketsModelFactory,
        objectManager);
      var notificationsModelRegistry = new NotificationsModelRegistry(
        objectManager,
        ticketsModelFactory,
        commonModelRegistry);
      var securityModelRegistry = new SecurityModelRegistry(
        objectManager,
        ticketsModelFactory,
        databaseTools,
        favoritesCatalogFactory,
        commonModelRegistry,
        restrictedListUserOptionsCreator,
        ticketUserOptionsCreator,
        userNotificationOptionsCreator,
        externalAuthorizationModelRegistry,
        notificationsModelRegistry);
      var storageModelRegistry = new StorageModelRegistry(
        ticketsModelFactory,
        membersFactory,
        objectManager,
        commonModelRegistry);
      var conceptsPackageRegistry =
        new ConceptsPackageRegistry(ticketsModelFactory, membersFactory, objectManager);
      var propertyDefinitionsPackageRegistry =
        new PropertyDefinitionsPackageRegistry(objectManager, membersFactory, ticketsModelFactory);
      var ownershipPackageRegistry =
        new OwnershipPackageRegistry(ticketsModelFactory, membersFactory, objectManager);
      var formulasPackageRegistry =
        new FormulasPackageRegistry(ticketsModelFactory, membersFactory, objectManager);
      var catalogizationPackageRegistry =
        new CatalogizationPackageRegistry(ticketsModelFactory, membersFactory, objectManager);
      var applicabilityPackageRegistry =
        new ApplicabilityPackageRegistry(objectManager, ticketsModelFactory);
      var mdmPackageRegistry =
        new MdmPackageRegistry(ticketsModelFactory, objectManager);
      StandardReferencesPackageRegistry standardReferencesPackageRegistry =
        new StandardReferencesPackageRegistry(ticketsModelFactory, membersFactory, objectManager);
      LinksPackageRegistry linksPackageRegistry =
        new LinksPackageRegistry(ticketsModelFactory, membersFactory, objectManager);
      var scopesPackageRegistry =
        new ScopesPackageRegistry(objectManager, ticketsModelFactory);
      var documentsPackageRegistry =
        new DocumentsPackageRegistry(ticketsModelFactory, objectManager);
      var searchPackageRegistry = new SearchPackageRegistry(ticketsModelFactory, membersFactory, objectManager);
      var definitionsPackageRegistry =
        new DefinitionsPackageRegistry(ticketsModelFactory, objectManager);
      var classIdsPackageRegistry =
        new ClassIdsPackageRegistry(ticketsModelFactory, objectManager, commonModelRegistry);
      
      var viewpointPackageRegistry =
        new ViewpointPackageRegistry(ticketsModelFactory, objectManager);
      var elementFactoriesPackageRegistry = new ElementFactoriesPackageRegistry(ticketsModelFactory, objectManager);
      var contractsPackageRegistry =
        new ContractsPackageRegistry(ticketsModelFactory, objectManager, subscriptionsManager);
      var serialNumbersPackageRegistry = new SerialNumbersPackageRegistry(ticketsModelFactory, objectManager);
      var propertiesModelQueriesSystem = new PropertiesModelQueriesSystem(objectManager, ticketsModelFactory);
      var restrictedListPackageRegistry =
        new RestrictedListPackageRegistry(ticketsModelFactory, objectManager, commonModelRegistry);
      var mainObjectsFilter = new MainObjectsFilter();
      // Aggregates the measurement, security and storage registries with all package registries
      // into one properties registry.
      var propertiesModelRegistry = new PropertiesModelRegistry(
        ticketsModelFactory,
        objectManager,
        commonModelRegistry,
        measurementsModelRegistry,
        securityModelRegistry,
        storageModelRegistry,
        conceptsPackageRegistry,
        contractsPackageRegistry,
        propertyDefinitionsPackageRegistry,
        ownershipPackageRegistry,
        formulasPackageRegistry,
        catalogizationPackageRegistry,
        applicabilityPackageRegistry,
        mdmPackageRegistry,
        standardReferencesPackageRegistry,
        linksPackageRegistry,
        scopesPackageRegistry,
        documentsPackageRegistry,
        searchPackageRegistry,
        definitionsPackageRegistry,
        classIdsPackageRegistry,
        viewpointPackageRegistry,
        elementFactoriesPackageRegistry,
        serialNumbersPackageRegistry,
        favoritesPackageRegistry,
        restrictedListPackageRegistry,
        externalAuthorizationModelRegistry,
        propertiesModelQueriesSystem,
        mainObjectsFilter);
      // The constructor registers an after-creation initializer and the builtin-concepts source on
      // propertiesModelRegistry.
      TicketsModelRegistry ticketsModelRegistry = new TicketsModelRegistry(
        ticketsModelFactory, commonModelRegistry, propertiesModelRegistry, ticketAccountableUsersSourceCache, ticketsLogCache, objectManager);
      // Needs the finished tickets registry, so it is created here and handed to the scopes
      // package in its Init.
      var ticketRequestsPropertyValueOwnersWithConceptsProvider = new TicketsRequestsPropertyValueOwnersWithConceptsProvider(ticketsModelRegistry, objectManager);

      // These Init calls hand each part a registry that did not exist when the part was built.
      // Members and tickets factories get the tickets registry, and the packages get the
      // properties registry.
      membersFactory.Init(ticketsModelRegistry);
      ticketsModelFactory.Init(ticketsModelRegistry);
      conceptsPackageRegistry.Init(propertiesModelRegistry);
      propertyDefinitionsPackageRegistry.Init(propertiesModelRegistry);
      ownershipPackageRegistry.Init(propertiesModelRegistry);
      formulasPackageRegistry.Init(propertiesModelRegistry);
      standardReferencesPackageRegistry.Init(propertiesModelRegistry);
      linksPackageRegistry.Init(propertiesModelRegistry);
      scopesPackageRegistry.Init(propertiesModelRegistry, ticketRequestsPropertyValueOwnersWithConceptsProvider);
      documentsPackageRegistry.Init(propertiesModelRegistry);
      searchPackageRegistry.Init(propertiesModelRegistry);
      viewpointPackageRegistry.Init(propertiesModelRegistry);
      elementFactoriesPackageRegistry.Init(propertiesModelRegistry);
      contractsPackageRegistry.Init(propertiesModelRegistry);
      serialNumbersPackageRegistry.Init(propertiesModelRegistry);
      restrictedListUserOptionsCreator.Init(propertiesModelRegistry);
      ticketUserOptionsCreator.Init(ticketsModelRegistry);
      userNotificationOptionsCreator.Init(securityModelRegistry);
      mainObjectsFilter.Init(propertiesModelRegistry);
      applicabilityPackageRegistry.Init(propertiesModelRegistry);
      
      // The object manager hooks are registered last; each hook is built on the tickets factory.
      objectManager.CompleteCreatorRegistration(
        new CompleteCreator(ticketsModelFactory));
      objectManager.ConflictCheckerRegistration(
        new ConflictChecker(ticketsModelFactory));
      objectManager.PrepareDeleterRegistration(
        new PrepareDeleter(ticketsModelFactory));
      objectManager.RightCalculatorRegistration(
        new RightCalculator(ticketsModelFactory));

      // Gives the security manager the definitions security held by the properties registry.
      securityModelRegistry.SecurityManager.SetMetadataSecurity(
        propertiesModelRegistry.DefinitionsSecurity);
      return ticketsModelRegistry;
    }

    /// <summary>
    /// См. <see cref="ITicketsModelRegistry"/>.
    /// </summary>
    public IList<IConcept> GetBuiltinConcepts(int classId)
    {
      // Ticket data gets the ticket concept and all its super concepts; any other class id gets a
      // new empty list.
      return IsTicket(classId) 
        ? TicketConcept.SelfAndAllSuperConcepts.ToList() 
        : new List<IConcept>();
    }

    private bool IsTicket(int classId)
    {
      // Matches only the exact short class id of TicketData's runtime class.
      return TicketData.RunTimeClass().ShortClassId == classId;
    }
  }
}
