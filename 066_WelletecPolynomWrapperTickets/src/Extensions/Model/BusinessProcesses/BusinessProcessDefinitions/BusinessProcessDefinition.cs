/*
 * Builds a live business process from this definition. Lanes are created from the lane
 * definitions, and each lane gets its own items, linked wherever the definitions' next nodes stay
 * inside the lane. Lanes are then chained along the positive path, and any cross-lane links still
 * missing are added last. The positive path is the shortest chain of definitions from the start
 * event to the finish event; it is found by a breadth-first walk, cached per instance, and decides
 * each lane's start and finish item. The same per-lane info is rebuilt from an existing process
 * when an approving lane is added before the finish lane or removed, and the links around it are
 * rewired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions
{
    public class BusinessProcessDefinition : ModelObject, IBusinessProcessDefinition
    {
        /// <summary>
        /// Upper bound on path generations in GetPathTo. A finish event more than 100 steps from
        /// the start is reported as unreachable.
        /// </summary>
        public const int MaxDepth = 100;
        /// <summary>
        /// Placeholder tokens delimited by percent signs. None of them is referenced inside this
        /// class.
        /// </summary>
        public const string ActionExecuterNameTag = "%ActionExecuterName%";
        public const string TargetItemOwnerNameTag = "%TargetItemOwnerName%";
        public const string CurrentUserTaskNameTag = "%CurrentUserTaskName%";
        public const string OldContextTag = "%OldContextTag%";
        public const string NewContextTag = "%NewContextTag%";
        public const string OldObjectTag = "%OldObjectTag%";
        public const string NewObjectTag = "%NewObjectTag%";
        public const string AffectedFileTag = "%AffectedFile%";
        public const string CurrentAccountableUserNameTag = "%CurrentAccountableUserName%";
        private readonly ITicketsModelRegistry _registry;

        /// <summary>
        /// Holder passed by reference to the members factory on each Lanes access.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ILaneDefinition>> _lanes;

        public BusinessProcessDefinition(IBusinessProcessDefinitionData data, ISubscriptionsManager subscriptionsManager,
            ITicketsModelRegistry registry) : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public IBusinessProcessDefinitionData Data => (IBusinessProcessDefinitionData)base.Data;

        /// <summary>
        /// The factory is called on every access, so each read yields a fresh wrapper around the
        /// same start event data.
        /// </summary>
        public IStartEventDefinition StartEvent => _registry.TicketsModelFactory.CreateStartEventDefinition(Data.StartEvent);

        public IFinishEventDefinition FinishEvent => _registry.TicketsModelFactory.CreateFinishEventDefinition(Data.FinishEvent);

        public IModelCollection<ILaneDefinition> Lanes => _registry.MembersFactory.EnsureStoredCollectionMember(ref _lanes, Data.Lanes, this).Collection;

        /// <summary>
        /// The four stages must run in this order. Start and finish items need the lanes' items,
        /// the positive-path chaining needs those start and finish items, and the rest links skip
        /// targets that are already linked.
        /// </summary>
        public void BuildBusinessProcess(IBusinessProcess businessProcess)
        {
            var lanes = CreateLanesBuildingStage(businessProcess);
            var laneItemsMap = CreateAndConnectInternalItemsForLanesBuildingStage(lanes);
            ConnectPositivePathBuildingStage(laneItemsMap);
            CreateRestLinks(lanes, laneItemsMap);
        }

        private static void CreateRestLinks(IList<ILane> lanes, Dictionary<ILaneDefinition, IList<LaneBuildingInfo>> laneBuildingInfos)
        {
            foreach (var lane in lanes)
            {
                CreateRestLinks(laneBuildingInfos, lane);
            }
        }

        /// <summary>
        /// Each cross-lane target is taken from the first lane built for the target's lane
        /// definition. So with several approving lanes, extra links point into the first of them.
        /// Items[...] throws KeyNotFoundException if that lane has no item for the next-node
        /// definition.
        /// </summary>
        private static void CreateRestLinks(Dictionary<ILaneDefinition, IList<LaneBuildingInfo>> laneBuildingInfos, ILane lane)
        {
            var buildingInfo = laneBuildingInfos[lane.Definition].First(info => info.Lane == lane);
            foreach (var item in lane.BusinessProcessItems)
            {
                foreach (var definitionNextNode in item.Definition.NextNodes)
                {
                    // A definition already served by an existing next node is skipped, so links
                    // made inside the lane or along the positive path are not duplicated.
                    if (item.NextNodes.FirstOrDefault(processItem => processItem.Definition == definitionNextNode) == null)
                    {
                        if (laneBuildingInfos.TryGetValue(definitionNextNode.Lane, out var previousInfos))
                        {
                            var previousInfo = previousInfos.First();
                            var itemToAdd = previousInfo.Items[definitionNextNode];
                            // Keeps this lane's finish item from being linked to the start item of
                            // the first lane of the target definition.
                            if (buildingInfo.FinishItem != item || previousInfo.StartItem != itemToAdd)
                            {
                                item.AddNextNode(itemToAdd);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links each lane's finish item to the next lane's start item, in the map's enumeration
        /// order. Lanes sharing one definition sit next to each other in this chain. The first
        /// start item gets no predecessor here.
        /// </summary>
        private static void ConnectPositivePathBuildingStage(Dictionary<ILaneDefinition, IList<LaneBuildingInfo>> laneBuildingInfos)
        {
            IBusinessProcessItem? previousFinishItem = null;
            foreach (var laneKeyPair in laneBuildingInfos)
            {
                foreach (var buildingInfo in laneKeyPair.Value)
                {
                    var startItem = buildingInfo.StartItem;
                    // A lane whose path yields a null start item would pass null to AddNextNode
                    // here.
                    previousFinishItem?.AddNextNode(startItem);
                    previousFinishItem = buildingInfo.FinishItem;
                }
            }
        }

        private Dictionary<ILaneDefinition, IList<LaneBuildingInfo>> CreateAndConnectInternalItemsForLanesBuildingStage(IList<ILane> lanes)
        {
            var laneItemsMap = new Dictionary<ILaneDefinition, IList<LaneBuildingInfo>>();
            foreach (var lane in lanes)
            {
                var buildingInfo = CreateAndConnectInternalItemsForLane(lane);
                // Several lanes can share one definition (repeated approving lanes), so each
                // definition maps to a list kept in lane creation order.
                if (!laneItemsMap.TryGetValue(lane.Definition, out var infos))
                {
                    infos = new List<LaneBuildingInfo>();
                    laneItemsMap.Add(lane.Definition, infos);
                }

                infos.Add(buildingInfo);
            }

            return laneItemsMap;
        }

        private LaneBuildingInfo CreateAndConnectInternalItemsForLane(ILane lane)
        {
            var items = BuildLaneItems(lane);
            return ConnectItems(lane, items);
        }

        /// <summary>
        /// Lane definitions are processed in ObjectId order, which fixes the order of lanes and
        /// later of the positive-path chain.
        /// </summary>
        private IList<ILane> CreateLanesBuildingStage(IBusinessProcess businessProcess)
        {
            var lanes = new List<ILane>();
            foreach (var definition in Lanes.OrderBy(definition => definition.ObjectId))
            {
                // An approving definition yields one lane per approvers container, so with no
                // containers it yields no lane at all. Each such lane gets that container's users.
                if (_registry.IsLaneApproving(definition))
                {
                    foreach (var container in businessProcess.Context.ApproversContainers)
                    {
                        var lane = _registry.CreateLane(definition, businessProcess);
                        lanes.Add(lane);
                        FillAvailableUsersForLane(container, lane);
                    }
                }
                else
                {
                    var lane = _registry.CreateLane(definition, businessProcess);
                    lanes.Add(lane);
                    // Only execution lanes get the executors container's users. Other
                    // non-approving lanes are left without available users.
                    if (_registry.IsLaneExecution(definition))
                    {
                        FillAvailableUsersForLane(businessProcess.Context.ExecutorsContainer, lane);
                    }
                }
            }
            return lanes;
        }

        private Dictionary<IBusinessProcessItemDefinition, IBusinessProcessItem> BuildLaneItems(ILane lane)
        {
            // One item per definition. Add throws ArgumentException if a lane definition lists the
            // same item definition twice.
            Dictionary<IBusinessProcessItemDefinition, IBusinessProcessItem> items = new();

            foreach (var processItemDefinition in lane.Definition.BusinessProcessItems)
            {
                var item = CreateBusinessProcessItem(processItemDefinition, lane);
                items.Add(processItemDefinition, item);
            }

            return items;
        }

        /// <summary>
        /// Only links whose target belongs to the same lane are made here. Targets in other lanes
        /// are left for the positive-path and rest-link stages.
        /// </summary>
        private LaneBuildingInfo ConnectItems(ILane lane, Dictionary<IBusinessProcessItemDefinition, IBusinessProcessItem> laneItems)
        {
            var items = laneItems;
            foreach (var itemKeyPair in items)
            {
                foreach (var nextDefinitionNode in itemKeyPair.Key.NextNodes)
                {
                    if (items.TryGetValue(nextDefinitionNode, out var itemToAttach))
                    {
                        itemKeyPair.Value.AddNextNode(itemToAttach);
                    }
                }
            }

            return CreateLaneBuildingInfo(lane, items);
        }

        /// <summary>
        /// Walks the positive path. The first node present in this lane becomes the start item, and
        /// the last present node before the path leaves the lane becomes the finish item. Example:
        /// path S, A, B, C, F with lane items A and B gives start A and finish B, stopping at C.
        /// </summary>
        private LaneBuildingInfo CreateLaneBuildingInfo(ILane lane, Dictionary<IBusinessProcessItemDefinition, IBusinessProcessItem> items)
        {
            var pathToBusinessProcessNode = GetPositivePath();

            IBusinessProcessItem? startItem = null;
            IBusinessProcessItem? previousItem = null;
            IBusinessProcessItem? finishItem = null;

            foreach (var node in pathToBusinessProcessNode)
            {
                // On a miss, item is null and is stored as previousItem. That does no harm,
                // because the break happens before that assignment matters and later nodes are not
                // visited.
                if (items.TryGetValue(node, out var item))
                {
                    if (startItem == null)
                    {
                        startItem = item;
                    }
                }
                else
                {
                    // If the path never leaves the lane after entering it, as when the lane holds
                    // the finish event, the loop ends with finishItem still null. A lane with no
                    // path nodes gets null for both items.
                    if (startItem != null)
                    {
                        finishItem = previousItem;
                        break;
                    }
                }
                previousItem = item;
            }

            return new LaneBuildingInfo
            {
                Lane = lane,
                Items = items,
                StartItem = startItem!,
                FinishItem = finishItem!
            };
        }

        private IBusinessProcessItem CreateBusinessProcessItem(IBusinessProcessItemDefinition definition, ILane lane)
        {
            // The first matching case wins, so a definition implementing several of these
            // interfaces is built as the earliest listed kind. Any other kind throws
            // ArgumentOutOfRangeException.
            switch (definition)
            {
                case IFinishEventDefinition finishEventDefinition:
                    return _registry.CreateFinishEvent(finishEventDefinition, lane);
                case IStartEventDefinition startEventDefinition:
                    return CreateStartEvent(startEventDefinition, lane);
                case IGatewayDefinition gatewayDefinition:
                    return _registry.CreateGateway(gatewayDefinition, lane);
                case ISequenceFlowDefinition sequenceFlowDefinition:
                    return _registry.CreateSequenceFlow(sequenceFlowDefinition, lane);
                case IUserTaskDefinition commonTaskDefinition:
                    return _registry.CreateUserTask(commonTaskDefinition, lane);
                default:
                    throw new ArgumentOutOfRangeException(nameof(definition));
            }
        }

        private IStartEvent CreateStartEvent(IStartEventDefinition definition, ILane lane)
        {
            var startEvent = _registry.CreateStartEvent(definition, lane);
            // Creating the start event also makes it the process's current node and assigns the
            // lane to the current user, or to null when there is no current user.
            lane.BusinessProcess.Data.CurrentNode = startEvent.Data;
            lane.Data.User = _registry.CurrentUser?.Data;
            return startEvent;
        }

        /// <summary>
        /// The result is cached for the lifetime of this instance, so later changes to the
        /// definitions' next nodes are not seen.
        /// </summary>
        public IList<IBusinessProcessItemDefinition> GetPositivePath()
        {
            if (_positivePathCache != null)
                return _positivePathCache;

            if (StartEvent == null || FinishEvent == null)
                throw new CannotFindPathToBusinessProcessNodeException(StringResources.CannotFindPositiveScenarioToBusinessProcessException);

            var result = GetPathTo(FinishEvent);
            _positivePathCache = result;
            return _positivePathCache;
        }

        /// <summary>
        /// Rebuilds the per-lane building info from an already built process. Each lane's items are
        /// keyed by their definitions. ToDictionary throws if one lane holds two items with the
        /// same definition.
        /// </summary>
        private Dictionary<ILaneDefinition, IList<LaneBuildingInfo>> CreateBusinessProcessMap(IBusinessProcess businessProcess)
        {
            var businessProcessMap = new Dictionary<ILaneDefinition, IList<LaneBuildingInfo>>();
            foreach (var lane in businessProcess.Lanes)
            {
                var definition = lane.Definition;
                if (!businessProcessMap.TryGetValue(definition, out var infos))
                {
                    infos = new List<LaneBuildingInfo>();
                    businessProcessMap.Add(definition, infos);
                }

                var dictionary = lane.BusinessProcessItems.ToDictionary(item => item.Definition, item => item);
                LaneBuildingInfo info = CreateLaneBuildingInfo(lane, dictionary);
                infos.Add(info);
            }
            return businessProcessMap;
        }

        /// <summary>
        /// Each First throws InvalidOperationException when no lane definition of that kind exists.
        /// </summary>
        public void AddNewApprovingLaneToEndOfApprovingStage(IBusinessProcess businessProcess)
        {
            var businessProcessMap = CreateBusinessProcessMap(businessProcess);

            var executionLaneDefinition = Lanes.First(definition => _registry.IsLaneExecution(definition));
            var approvingLaneDefinition = Lanes.First(definition => _registry.IsLaneApproving(definition));
            var finishLaneDefinition = Lanes.First(definition => _registry.IsLaneFinish(definition));

            if (!businessProcessMap.TryGetValue(approvingLaneDefinition, out var lastInfos))
            {
                lastInfos = new List<LaneBuildingInfo>();
                businessProcessMap.Add(approvingLaneDefinition, lastInfos);
            }

            // The new lane goes after the last existing approving lane, or after the first
            // execution lane when no approving lane exists yet. In the second case a missing
            // execution lane throws KeyNotFoundException.
            var previousInfo = lastInfos.Count > 0 ? lastInfos.Last() : businessProcessMap[executionLaneDefinition].First();
            var finishInfo = businessProcessMap[finishLaneDefinition].First();

            var newLane = _registry.CreateLane(approvingLaneDefinition, businessProcess);
            // Moves the new lane's data entry to the finish lane's position in the process's lane
            // list.
            businessProcess.Data.Lanes.Move(newLane.PositionInBusinessProcess, finishInfo.Lane.PositionInBusinessProcess);

            LaneBuildingInfo info = CreateAndConnectInternalItemsForLane(newLane);
            lastInfos.Add(info);

            // Splices the new lane into the chain: previous finish leads to the new start, and the
            // new finish leads to the finish lane's start. The direct link between the previous
            // lane and the finish lane is dropped.
            previousInfo.FinishItem.RemoveNextNode(finishInfo.StartItem);
            previousInfo.FinishItem.AddNextNode(info.StartItem);

            info.FinishItem.AddNextNode(finishInfo.StartItem);

            // Rest links are recomputed for every lane. Links that already exist are skipped, so
            // in practice only links touching the new lane are added.
            CreateRestLinks(businessProcessMap.SelectMany(pair => pair.Value).Select(info => info.Lane).ToList(),
                businessProcessMap);
        }

        public void RemoveApprovingLane(IBusinessProcess businessProcess, ILane lane)
        {
            if (lane.BusinessProcess != businessProcess)
            {
                throw new TicketsException(TicketsStringResources.CannotRemoveLaneFromOtherBusinessProcess);
            }

            var businessProcessMap = CreateBusinessProcessMap(businessProcess);
            var lanes = businessProcess.Lanes;
            // The last lane in the process has no successor to relink, so only its data is
            // deleted.
            if (lanes.Count - 1 == lane.PositionInBusinessProcess)
            {
                lane.Data.PrivateDelete();
                return;
            }

            // A lane at position 0 makes ElementAt throw ArgumentOutOfRangeException.
            var previousLane = lanes.ElementAt(lane.PositionInBusinessProcess - 1);
            var nextLane = lanes.ElementAt(lane.PositionInBusinessProcess + 1);

            var previousInfo = businessProcessMap[previousLane.Definition].First(info => info.Lane == previousLane);
            var info = businessProcessMap[lane.Definition].First(info => info.Lane == lane);
            var nextInfo = businessProcessMap[nextLane.Definition].First(info => info.Lane == nextLane);

            // The approving-lane check comes after the neighbour lookups, so a missing neighbour
            // entry surfaces as KeyNotFoundException or InvalidOperationException before this
            // exception.
            if (!_registry.IsLaneApproving(lane.Definition))
            {
                throw new CannotRebuildBusinessProcessException(TicketsStringResources
                    .CannotRebuildBusinessProcessExceptionCannotDeleteNotApprovingLane);
            }

            // Bypasses the lane: its incoming and outgoing chain links are removed, and the
            // neighbours are linked directly. Then its items and the lane itself are deleted.
            previousInfo.FinishItem.RemoveNextNode(info.StartItem);
            info.FinishItem.RemoveNextNode(nextInfo.StartItem);
            previousInfo.FinishItem.AddNextNode(nextInfo.StartItem);

            foreach (var processItemKeyValuePair in info.Items)
            {
                processItemKeyValuePair.Value.Data.PrivateDelete();
            }

            info.Lane.Data.PrivateDelete();
        }

        /// <summary>
        /// Per-lane result of building: the lane, its items keyed by definition, and the entry and
        /// exit items on the positive path.
        /// </summary>
        private struct LaneBuildingInfo
        {
            public ILane Lane;
            public IBusinessProcessItem StartItem;
            public IBusinessProcessItem FinishItem;
            public Dictionary<IBusinessProcessItemDefinition, IBusinessProcessItem> Items;
        }

        private IList<IBusinessProcessItemDefinition>? _positivePathCache;

        /// <summary>
        /// Breadth-first search over whole paths. Each generation extends every path by one next
        /// node, and the first path ending at finishItem is returned, so the result has the fewest
        /// steps. Ties go to the earliest path in NextNodes order.
        /// </summary>
        private IList<IBusinessProcessItemDefinition> GetPathTo(IBusinessProcessItemDefinition finishItem)
        {
            var depth = 0;
            IList<IBusinessProcessItemDefinition>? foundPath = null;
            // The single-node path holding only the start event is never tested, because a path is
            // extended before each check. A finish equal to the start must be reached through a
            // cycle.
            var allPaths = new List<IList<IBusinessProcessItemDefinition>>() { new List<IBusinessProcessItemDefinition>() { StartEvent } };
            while (foundPath == null && depth < MaxDepth)
            {
                // Paths are not pruned on cycles, and their count multiplies by the branching at
                // each step. Paths ending in a node with no next nodes simply drop out. If all
                // paths drop out, the loop runs on with an empty list until MaxDepth and then
                // throws.
                allPaths = GetAllPathsOfNextGeneration(allPaths);
                if (TryFindPath(allPaths, out IList<IBusinessProcessItemDefinition>? result, finishItem))
                {
                    return result;
                }
                depth++;
            }

            throw new CannotFindPathToBusinessProcessNodeException(StringResources.CannotFindPathToBusinessProcessNodeException);
        }

        private bool TryFindPath(IList<IList<IBusinessProcessItemDefinition>> allPaths, out IList<IBusinessProcessItemDefinition>? foundPath,
            IBusinessProcessItemDefinition finishItem)
        {
            // Uses reference equality, since == on interface types compares references.
            foundPath = allPaths.FirstOrDefault(list => list.Last() == finishItem);
            return foundPath != null;
        }

        private List<IList<IBusinessProcessItemDefinition>> GetAllPathsOfNextGeneration(IList<IList<IBusinessProcessItemDefinition>> allPaths)
        {
            var nextGeneration = new List<IList<IBusinessProcessItemDefinition>>();
            foreach (var processPath in allPaths)
            {
                var pathsOfNextGeneration = GetAllPathsOfNextGenerationFor(processPath);
                nextGeneration.AddRange(pathsOfNextGeneration);
            }

            return nextGeneration;
        }

        private static List<IList<IBusinessProcessItemDefinition>> GetAllPathsOfNextGenerationFor(IList<IBusinessProcessItemDefinition> processPath)
        {
            var result = new List<IList<IBusinessProcessItemDefinition>>();
            foreach (var nextNode in processPath.Last().NextNodes)
            {
                // Each branch gets its own copy of the path, so sibling paths never share a list.
                // Example: path S, A where A has next nodes B and C becomes S, A, B and S, A, C.
                var pathForEveryNextNode = processPath.ToList();
                result.Add(pathForEveryNextNode);
                pathForEveryNextNode.Add(nextNode);
            }

            return result;
        }

        /// <summary>
        /// A null container leaves the lane untouched. Otherwise the lane's assigned user is
        /// cleared before every user of the container is offered.
        /// </summary>
        public static void FillAvailableUsersForLane(IAccountableSecurityElementsContainer? container, ILane lane)
        {
            if (container == null)
            {
                return;
            }
            var users = container.AllUsers;
            lane.SetUserDirectly(null);
            foreach (var user in users)
            {
                lane.AddAvailableUser(user);
            }
        }
    }
}
