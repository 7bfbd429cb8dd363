/*
 * Builds the tickets and business-process model objects, splitting them into two groups. Objects
 * backed by a core data object go through Ensure, which returns the model already in _cache for
 * that data's identifier and creates one only on a miss. Add then creates the model and, if it
 * carries an Id, records Id-to-Identifier in _objectsByIds under a lock. The other objects are
 * wrappers, behaviors and categories built from other models, and they are constructed anew on
 * every call with the shared subscriptions manager and registry.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Mdm;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Storage;
using Welletec.Polynom.Wrapper.Storage.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Categories;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketsLogs;
using System;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
  public partial class TicketsModelFactory : ITicketsModelFactory
  {
    /// <summary>
    /// Routed through Ensure, so a second call with data whose identifier already has a model in
    /// _cache gets that model back instead of a new wrapper.
    /// </summary>
    public ISequenceFlowDefinition CreateSequenceFlowDefinition(ISequenceFlowDefinitionData data)
    {
      return Ensure(data, () =>
      {
        return new SequenceFlowDefinition(data, _subscriptionsManager, _registry);
      });
    }
    public ISequenceFlow CreateSequenceFlow(ISequenceFlowData data)
    {
      return Ensure(data, () =>
      {
        return new SequenceFlow(data, _subscriptionsManager, _registry);
      });
    }

    /// <summary>
    /// The stored stage is cached per data object; CreateApprovementStage below wraps a stored
    /// stage with the isOverriden flag and is not cached, so each call returns a new instance.
    /// </summary>
    public IApprovementStageStored CreateApprovementStageStored(IApprovementStageData data)
    {
      return Ensure(data, () =>
      {
        return new ApprovementStageStored(data, _subscriptionsManager, _registry);
      });
    }

    public IApprovementStage CreateApprovementStage(IApprovementStageStored stageStored, bool isOverriden)
    {
      return new ApprovementStage(stageStored, isOverriden, _subscriptionsManager, _registry);
    }

    /// <summary>
    /// Behavior, context storage and security container objects are constructed directly; nothing
    /// here looks them up in or records them to _cache or _objectsByIds.
    /// </summary>
    public ITicketMessagesOwnerBehavior CreateTicketMessagesOwnerBehavior(ITicketMessagesOwner owner)
    {
      return new TicketMessagesOwnerBehavior(_registry, owner);
    }

    public ITicketStructureItemContextStorage CreateStructureItemBusinessProcessUsersInfoStorage(IStructureItem structureItem)
    {
      return new TicketStructureItemContextStorage(structureItem, _registry, _subscriptionsManager);
    }

    public IAccountableSecurityElementsContainer CreateAccountableSecurityElementsContainer(
      IAccountableSecurityElementsContainerOwner accountableSecurityElementsContainerOwner, 
      IAccountableSecurityElementsContainerStored storedContainer, 
      bool isOverriden)
    {
      return new AccountableSecurityElementsContainer(accountableSecurityElementsContainerOwner, storedContainer, isOverriden, _subscriptionsManager, _registry);
    }

    /// <summary>
    /// Cached like the other data-backed objects; the display item created from it below pairs a
    /// user task with this stored item and is built fresh each call.
    /// </summary>
    public IBusinessProcessDisplayItemStored CreateBusinessProcessDisplayItemStored(IBusinessProcessDisplayItemData data)
    {
      return Ensure(data, () =>
      {
        return new BusinessProcessDisplayItemStored(data, _subscriptionsManager, _registry);
      });
    }

    public IBusinessProcessDisplayItem CreateBusinessProcessDisplayItem(IUserTask userTask, IBusinessProcessDisplayItemStored storedItem)
    {
      return new BusinessProcessDisplayItem(userTask, storedItem, _subscriptionsManager, _registry);
    }

    /// <summary>
    /// Log records and stored logs are cached per data object, while CreateTicketsLog builds its
    /// log from a classification item and bypasses the cache.
    /// </summary>
    public ITicketsLogRecord CreateTicketsLogRecord(ITicketsLogRecordData data)
    {
      return Ensure(data, () =>
      {
        return new TicketsLogRecord(data, _subscriptionsManager, _registry);
      });
    }

    public ITicketsLogStored CreateTicketsLogStored(ITicketsLogData data)
    {
      return Ensure(data, () =>
      {
        return new TicketsLogStored(data, _subscriptionsManager, _registry);
      });
    }

    public ITicketsLog CreateTicketsLog(IClassificationItem sourceObject)
    {
      return new TicketsLog(sourceObject, _subscriptionsManager, _registry);
    }

    /// <summary>
    /// Each category factory returns a new category bound to the given tickets manager; none is
    /// cached, so two calls yield distinct objects even for the same manager.
    /// </summary>
    public ITicketsCategory CreateAllTicketsCategory(ITicketsManager ticketsManager)
    {
      return new AllTicketsCategory(ticketsManager, _subscriptionsManager, _registry);
    }
    public ITicketsCategory CreateMyRelatedTicketsCategory(ITicketsManager ticketsManager)
    {
      return new MyRelatedTicketsCategory(ticketsManager, _subscriptionsManager, _registry);
    }

    public ITicketsCategory CreateMyInactiveTicketsCategory(ITicketsManager ticketsManager)
    {
      return new MyInactiveTicketsCategory(ticketsManager, _subscriptionsManager, _registry);
    }

    public ITicketsCategory CreateMyOutgoingTicketsCategory(ITicketsManager ticketsManager)
    {
      return new MyOutgoingTicketsCategory(ticketsManager, _subscriptionsManager, _registry);
    }

    public ITicketsCategory CreateMyFinishedTicketsCategory(ITicketsManager ticketsManager)
    {
      return new MyFinishedTicketsCategory(ticketsManager, _subscriptionsManager, _registry);
    }

    public ITicketsCategory CreateMyIncomingTicketsCategory(ITicketsManager ticketsManager)
    {
      return new MyIncomingTicketsCategory(ticketsManager, _subscriptionsManager, _registry);
    }

    public ITicketsCategory CreateMyProcessedTicketsCategory(ITicketsManager ticketsManager)
    {
      return new MyProcessedTicketsCategory(ticketsManager, _subscriptionsManager, _registry);
    }

    /// <summary>
    /// Looks up first and creates only on a miss: the creation delegate runs only when
    /// CommonModelFunctions.Get returns null for the data's identifier.
    /// </summary>
    private TModel Ensure<TData, TModel>(
      TData data,
      Func<TModel> creationFunc)
      where TData : ICoreObject
      where TModel : class, IModelObject
    {
      // The data is cast to the engine's IObjectIdentifier to serve as the lookup key; a data type
      // that does not implement that interface fails here with an invalid cast.
      var modelObject = CommonModelFunctions.Get<TModel>((Welletec.Polynom.Engine.Common.Interfaces.IObjectIdentifier)data, _cache);
      if (modelObject == null)
        modelObject = Add<TModel, TData>(data, creationFunc);
      return modelObject;
    }

    private TModel Add<TModel, TData>(
      TData data,
      Func<TModel> creationFunc)
      where TModel : class, IModelObject
      where TData : ICoreObject
    {
      // Null data yields a null model without running the creation delegate, so Create methods
      // routed through Ensure can return null.
      if (data == null)
        return null;

      // The delegate and _cache go to CommonModelFunctions.Add, and the object it returns is the
      // one indexed and returned below.
      var modelObject = CommonModelFunctions.Add(data, creationFunc, _cache);
      // Only models implementing IAbleToHaveId are recorded in the id map; others are returned as
      // they come from CommonModelFunctions.Add.
      if (modelObject is not IAbleToHaveId withId)
        return modelObject;

      var id = withId.Id;
      var identifier = modelObject.Identifier;

      // Locking on _objectsByIds itself serializes writes from concurrent Create calls that each
      // reach this point.
      lock (_objectsByIds)
      {
        // The entry is keyed by the model's Id with its Identifier as value, linking the two
        // identities of the model just added.
        _objectsByIds[id] = identifier;
      }
      return modelObject;
    }
  }
}
