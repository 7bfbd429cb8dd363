/*
 * Wraps stored business-process data as a model object and answers routing questions over its
 * graph of items. Items, lanes and the finish event are members built by the registry's members
 * factory, while the definition, context, start event, ticket and current node are created from
 * the data through the tickets model factory on each read. Paths are found by breadth-first
 * expansion from a start item over NextNodes. The depth is capped by the length of the positive
 * path from start to finish, or by 100 when there is no finish event. Changing the current node or
 * a lane's user notifies the ticket. Rebuilding re-routes the process onto the first execution
 * task and resizes the approving lanes to match the context's approver containers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions;

using ICoreObject = Welletec.Polynom.Engine.Core.Interfaces.ICoreObject;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    /// <summary>
    /// Представление бизнес-процесса.
    /// </summary>
    public class BusinessProcess : ModelObject, IBusinessProcess
    {
        /// <summary>
        /// Supplies the members factory, the tickets model factory and the lane classification
        /// checks used throughout.
        /// </summary>
        private readonly ITicketsModelRegistry _registry;
        /// <summary>
        /// Created on the first read of FinishEvent and kept afterwards; its value is recalculated
        /// when its publisher, the Items collection, reports a change.
        /// </summary>
        private ICalculatedMember<IFinishEvent> _finishEvent;
        /// <summary>
        /// Passed by ref to EnsureStoredCollectionMember, which fills or reuses it each time Items
        /// is read.
        /// </summary>
        private WeakReference<IStoredCollectionMember<IBusinessProcessItem>> _itemsMember;
        private WeakReference<IStoredCollectionMember<ILane>> _lanes;

        public BusinessProcess(IBusinessProcessData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Представление данных бизнес-процесса.
        /// </summary>
        public new IBusinessProcessData Data => (IBusinessProcessData)base.Data;

        /// <summary>
        /// Получает определение текущего бизнес-процесса.
        /// </summary>
        public IBusinessProcessDefinition Definition => ModelFactory.CreateBusinessProcessDefinition(Data.Definition);

        /// <summary>
        /// Получает контекст текущего бизнес-процесса.
        /// </summary>
        public IBusinessProcessContext Context => (IBusinessProcessContext)ModelFactory.Create(Data.UsersSource);

        /// <summary>
        /// Получает начальный узел бизнес-процесса.
        /// </summary>
        public IStartEvent StartEvent => ModelFactory.CreateStartEvent(Data.StartEvent);

        /// <summary>
        /// Получает конечный узел бизнес-процесса.
        /// </summary>
        public IFinishEvent FinishEvent => (_finishEvent ?? (_finishEvent = _registry.MembersFactory.CreateCalculatedMember<IFinishEvent>(this, CalculateFinishEvent, nameof(FinishEvent), GetPublishersFinishEvent))).Value;

        /// <summary>
        /// Matches each item's definition against the definition's finish event by reference, not
        /// by equality; returns null when no item matches.
        /// </summary>
        private IFinishEvent CalculateFinishEvent()
        {
            var definition = Definition.FinishEvent;
            return (IFinishEvent)Items.FirstOrDefault(item => ReferenceEquals(item.Definition, definition));
        }
        /// <summary>
        /// The finish event is derived only from Items, so Items is the single publisher whose
        /// changes trigger recalculation.
        /// </summary>
        private IList<IPublisher> GetPublishersFinishEvent()
        {
            return new List<IPublisher>{Items};
        }

        /// <summary>
        /// Получает тикет текущего бизнес-процесса.
        /// </summary>
        public ITicket Ticket => ModelFactory.CreateTicket(Data.Ticket);

        /// <summary>
        /// Возвращает или задает текущий узел.
        /// </summary>
        public IBusinessProcessItem CurrentNode
        {
            get => (IBusinessProcessItem)ModelFactory.Create(Data.CurrentNode);
            set
            {
                // The old node is read before the write because the getter rebuilds the node from
                // Data, so it cannot be recovered afterwards.
                var oldNode = CurrentNode;
                Data.CurrentNode = value.Data;
                var newNode = CurrentNode;
                // Notifications are skipped when there was no previous node, as on a first
                // assignment, or when no ticket is attached.
                if (oldNode != null && Ticket != null)
                {
                    Ticket.OnCurrentNodeChanged(oldNode, newNode);

                    // проверяем на переход к бизнес-процессу другого ответственного
                    if (!ReferenceEquals(oldNode.Lane.User, newNode.Lane.User))
                        OnCurrentAccountableUserChanged();
                }
            }
        }

        /// <summary>
        /// Обновляет бизнес-процесс на основе заданных параметров.
        /// </summary>
        /// <param name="rebuildExecution"> Обновлять ли исполнение. </param>
        /// <param name="rebuildApproving"> Обновлять ли согласование. </param>
        public void RebuildBusinessProcess(bool rebuildExecution, bool rebuildApproving)
        {
            // Searches breadth-first from the start event and takes the last item of the first
            // path that ends in a user task on an Execution lane.
            var executionTask = GetFirstUserTaskOfLane(LaneDefinitionType.Execution);
            // The current node jumps to the execution task only when no path from the current node
            // reaches it within the depth limit; a reachable task leaves the position unchanged.
            if (rebuildExecution)
            {
                // Переводим бизнес-процесс на задание с полным исполнением, если от текущего узла до него нет пути
                if (GetPath(CurrentNode, executionTask) == null)
                    CurrentNode = executionTask;
                // Заново собираем исполнителей для задания с полным исполнением
                var executionLane = executionTask.Lane;
                // Both the assigned user and the candidate list are cleared first, so after the
                // loop the lane offers the executors container's users and has no one assigned.
                executionLane.SetUserDirectly(null);
                executionLane.ClearAvailableUsers();
                foreach (var user in Context.ExecutorsContainer.AllUsers)
                    executionLane.AddAvailableUser(user);
            }

            if (rebuildApproving)
            {
                var approvers = Context.ApproversContainers;
                var approversCount = approvers.Count;
                // A lane counts as approving when the registry classifies its definition so; the
                // count of these lanes is compared with the count of approver containers.
                var currentApprovers = Lanes.Where(lane => _registry.IsLaneApproving(lane.Definition)).ToList();
                var currentApproversCount = currentApprovers.Count;

                // проверяем на необходимость добавления / удаления блоков согласования перед перестройкой бизнес-процесса

                //нужно добавить блоки согласования
                if (approversCount > currentApproversCount)
                {
                    // Example: with 3 approver containers and 1 approving lane, two new lanes are
                    // appended at the end of the approving stage. With equal counts control
                    // reaches the else branch, whose loop runs zero times.
                    for (var i = 0; i < approversCount - currentApproversCount; i++)
                        Definition.AddNewApprovingLaneToEndOfApprovingStage(this);
                }
                //нужно удалить блоки согласования
                else
                {
                    for (var i = 0; i < currentApproversCount - approversCount; i++)
                    {
                        // Lanes are removed from the end. Example: with 1 container and 3 lanes,
                        // the third lane goes first; trimming the local list makes the next Last()
                        // return the second lane.
                        var laneForRemove = currentApprovers.Last();
                        currentApprovers.Remove(laneForRemove);
                        Definition.RemoveApprovingLane(this, laneForRemove);
                    }
                }

                // The list is re-read after Definition changed the lanes, so that container i
                // pairs with the i-th approving lane in Lanes order.
                currentApprovers = Lanes.Where(lane => _registry.IsLaneApproving(lane.Definition)).ToList();
                var index = 0;

                // проставляем для всех блоков согласования доступных пользователей
                foreach (var approver in approvers)
                {
                    var laneForCurrentApprover = currentApprovers[index];
                    laneForCurrentApprover.ClearAvailableUsers();
                    // The candidates are cleared first, then the static definition helper fills
                    // them from this approver container.
                    BusinessProcessDefinition.FillAvailableUsersForLane(approver, laneForCurrentApprover);
                    index++;
                }
            }
        }

        /// <summary>
        /// Appends one approving lane without assigning candidates to it; RebuildBusinessProcess is
        /// what fills available users.
        /// </summary>
        public void AddApprovementStage()
        {
            Definition.AddNewApprovingLaneToEndOfApprovingStage(this);
        }

        /// <summary>
        /// Метод обработки события, которое можно вызвать при изменении пользователя, отвечающего за этап бизнес-процесса.
        /// </summary>
        /// <param name="lane"> Затронутый этап бизнес-процесса. </param>
        /// <param name="oldUser"> Старый ответственный пользователь. </param>
        /// <param name="newUser"> Новый ответственный пользователь. </param>
        public void OnLaneUserChanged(ILane lane, IUser oldUser, IUser newUser)
        {
            // The ticket hears of an accountable-user change only when the changed lane holds the
            // current node; the null-conditional access handles a missing current node.
            if (ReferenceEquals(CurrentNode?.Lane, lane))
                OnCurrentAccountableUserChanged();
            // The ticket subscription moves with the responsibility: the new user is added and the
            // old one is removed.
            if (newUser != null)
                Ticket.AddSubscriber(newUser);
            if (oldUser != null)
                Ticket.RemoveSubscriber(oldUser);
        }

        private void OnCurrentAccountableUserChanged()
        {
            Ticket.OnCurrentAccountableUserChanged();
        }

        private IUserTask GetFirstUserTaskOfLane(LaneDefinitionType laneType)
        {
            // The depth limit applies here as well, so a task deeper than
            // CurrentBusinessProcessMaxDepth is not found.
            return (IUserTask) GetPath(StartEvent, CurrentBusinessProcessMaxDepth, 
                list => list.Last() is IUserTask && list.Last().Lane.Definition.LaneDefinitionType == laneType).Last();
        }

        /// <summary>
        /// Возвращает элементы бизнес-процесса.
        /// </summary>
        public IModelCollection<IBusinessProcessItem> Items => _registry.MembersFactory.EnsureStoredCollectionMember<IBusinessProcessItemData, IBusinessProcessItem>(ref _itemsMember, Data.Items, this, nameof(Items)).Collection;

        /// <summary>
        /// Возвращает этапы бизнес-процесса.
        /// </summary>
        public IModelCollection<ILane> Lanes => _registry.MembersFactory.EnsureStoredCollectionMember<ILaneData, ILane>(ref _lanes, Data.Lanes, this, nameof(Lanes)).Collection;

        /// <summary>
        /// Возвращает путь бизнес-процесса до текущего узла.
        /// </summary>
        public IList<IBusinessProcessItem> GetPathToCurrentNode()
        {
            // Yields null when the current node is not reached within the depth limit.
            return GetPath(StartEvent, CurrentNode);
        }

        /// <summary>
        /// Возвращает путь бизнес-процесса до финального узла.
        /// </summary>
        public IList<IBusinessProcessItem> GetPathToFinish()
        {
            return GetPath(CurrentNode, FinishEvent);
        }

        /// <summary>
        /// Uses the depth limit derived from the positive path.
        /// </summary>
        public IList<IBusinessProcessItem> GetPath(IBusinessProcessItem startItem, IBusinessProcessItem finishItem)
        {
            return GetPath(startItem, finishItem, CurrentBusinessProcessMaxDepth);
        }

        /// <summary>
        /// Возвращает позитивный путь прохождения бизнес-процесса.
        /// Позитивный путь - путь, не содержащий отцепа.
        /// </summary>
        private IList<IBusinessProcessItem> GetPositivePath()
        {
            // A fixed depth of 100 is used because CurrentBusinessProcessMaxDepth itself calls
            // this method, so passing it here would recurse without end.
            var path = GetPath(StartEvent, FinishEvent, 100);

            // Unlike the public path queries, a missing positive path is an error rather than a
            // null result.
            if (path == null)
                throw new CannotFindPathToBusinessProcessNodeException(StringResources.CannotFindPathToBusinessProcessNodeException);

            return path;
        }

        private IList<IBusinessProcessItem> GetPath(IBusinessProcessItem startItem, IBusinessProcessItem finishItem, int maxDepth)
        {
            // Equal items return a one-item path, because the search below tests only extended
            // paths of two or more items and would never match the start alone.
            if (startItem == finishItem)
                return new List<IBusinessProcessItem> { finishItem };

            // The == on interface-typed values compares references.
            return GetPath(startItem, maxDepth, list => list.Last() == finishItem);
        }

        /// <summary>
        /// Высчитывает путь, используя метод обхода в ширину.
        /// </summary>
        private IList<IBusinessProcessItem> GetPath(IBusinessProcessItem startItem, int maxDepth, Func<IList<IBusinessProcessItem>, bool> predicate)
        {
            // Each round replaces the frontier with every one-step extension and returns the first
            // path the predicate accepts. Example: start S leads to A and B, and A leads to F;
            // round 0 gives [S,A] and [S,B], and round 1 gives [S,A,F], which matches. Items are
            // not checked for repeats, so only maxDepth bounds the search, and null comes back
            // after maxDepth rounds without a match.
            var depth = 0;
            IList<IList<IBusinessProcessItem>> currentDepthPaths = new List<IList<IBusinessProcessItem>> { new List<IBusinessProcessItem> { startItem } };

            while (depth < maxDepth)
            {
                currentDepthPaths = GetAllPathsOfNextGeneration(currentDepthPaths);

                if(TryFindPath(currentDepthPaths, out var path, predicate))
                    return path;
                depth++;
            }

            return null;
        }

        private bool TryFindPath(IList<IList<IBusinessProcessItem>> allPaths, out IList<IBusinessProcessItem> foundPath, Func<IList<IBusinessProcessItem>, bool> predicate)
        {
            // FirstOrDefault returns the earliest matching path in frontier order, which makes the
            // result deterministic for a given NextNodes ordering.
            foundPath = allPaths.FirstOrDefault(predicate);
            return foundPath != null;
        }

        /// <summary>
        /// A path whose last item has no next nodes contributes nothing, so dead ends drop out of
        /// the frontier.
        /// </summary>
        private IList<IList<IBusinessProcessItem>> GetAllPathsOfNextGeneration(IList<IList<IBusinessProcessItem>> allPaths)
        {
            var result = new List<IList<IBusinessProcessItem>>();
            foreach (var processPath in allPaths)
            {
                var nextGeneratedPaths = GetAllPathsOfNextGenerationFor(processPath);
                result.AddRange(nextGeneratedPaths);
            }
            return result;
        }

        private static List<IList<IBusinessProcessItem>> GetAllPathsOfNextGenerationFor(IList<IBusinessProcessItem> processPath)
        {
            var result = new List<IList<IBusinessProcessItem>>();
            foreach (var node in processPath.Last().NextNodes)
            {
                // Each extension is a separate copy, so sibling branches never share or alter one
                // list.
                var copyOfProcessPath = processPath.ToList();
                result.Add(copyOfProcessPath);
                copyOfProcessPath.Add(node);
            }
            return result;
        }

        /// <summary>
        /// Recomputed on every read, and each read runs a breadth-first search. Example: a positive
        /// path of 5 items gives a limit of 6 rounds.
        /// </summary>
        private int CurrentBusinessProcessMaxDepth => FinishEvent == null ? 100 : GetPositivePath().Count + 1;

        private ITicketsModelFactory ModelFactory => _registry.TicketsModelFactory;

        /// <summary>
        /// CurrentNode is a plain property over Data rather than a member, so its PropertyChanged
        /// is raised here when the underlying member changes.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            if (memberName == nameof(CurrentNode))
                OnPropertyChanged(nameof(CurrentNode));
        }
    }
}
