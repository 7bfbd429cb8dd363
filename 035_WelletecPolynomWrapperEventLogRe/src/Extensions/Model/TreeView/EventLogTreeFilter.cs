/*
 * Narrows the event log tree to the event records, session groups and transaction groups that
 * match a text filter and an optional date range. Filter stores the new criteria and, when any
 * criterion is set, runs the overridden GetFilteredItemsWithAllParents. That override first runs
 * PrefilterByDateTime, which queries each of the three record classes by date and fills the three
 * hash sets and the _isPrefiltered flag. The overridden GetObjectsByClass, GetFilteredItems and
 * ItemIsFilterSuitable then read those sets, so text matching only sees objects inside the date
 * range. Text on ReferenceId, UserId and transaction Name is matched case-insensitively as a
 * substring against display text (standard reference names, user display names, transaction result
 * captions) rather than the stored values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.TreeView
{
    public class EventLogTreeFilter : CoreVirtualTreeFilter
    {
        /// <summary>
        /// Same registry the base class receives. This class uses it to build search queries, load
        /// associated objects and create model wrappers from data rows.
        /// </summary>
        private readonly IEventLogRecordsModelRegistry _modelRegistry;
        private readonly EventLogTree _tree;
        /// <summary>
        /// Date-range results for event records, filled by PrefilterByDateTime and emptied by
        /// ClearFilterInner. While _isPrefiltered is true they act as an allow-list for every
        /// lookup and suitability check.
        /// </summary>
        private readonly HashSet<IEventRecord> _filteredEventRecords = new ();
        /// <summary>
        /// Session and transaction groups whose opening and closing times satisfy the date
        /// conditions, kept under the same rules as _filteredEventRecords.
        /// </summary>
        private readonly HashSet<ISessionRecordsGroup> _filteredSessionRecordsGroup = new ();
        private readonly HashSet<ITransactionRecordsGroup> _filteredTransactionRecordsGroup = new ();
        /// <summary>
        /// Display names keyed by user ObjectId, shared by GetFilterSuitableUserIdsFunc and
        /// ItemIsFilterSuitable. ClearFilterInner does not clear it, so names persist across filter
        /// runs for this instance.
        /// </summary>
        private readonly Dictionary<int, string> _usersFullNameCache = new ();
        private readonly IPropertiesModelRegistry _propertiesModelRegistry ;
        private EventLogTreeViewFilterInformation _filterInfo;
        /// <summary>
        /// Set only by PrefilterByDateTime and true only when its last run saw a From or To bound.
        /// ClearFilterInner does not reset it.
        /// </summary>
        private bool _isPrefiltered;

        public EventLogTreeFilter(
            IEventLogRecordsModelRegistry modelRegistry,
            EventLogTree tree,
            IPropertiesModelRegistry propertiesModelRegistry)
            : base(modelRegistry, tree)
        {
            _modelRegistry = modelRegistry;
            _tree = tree;
            _propertiesModelRegistry = propertiesModelRegistry;

            // Goes through the setter, so the info becomes an empty
            // EventLogTreeViewFilterInformation and From/To change events are emitted. _tree must
            // already be assigned at this point, which is why the assignment order matters.
            FilterInfo = null;
            // Lists, per record class, the members a text filter applies to with the StartsWith
            // option. GetFilteredItems and ItemIsFilterSuitable intercept ReferenceId, UserId and
            // Name and hand members such as Message and ModuleName to the base class.
            SupportedTypesWithFilteringMemberNames = new()
            {
                {
                    EventRecordData.RunTimeClass(),
                    new () { { TreeFilterOptions.StartsWith, new List<string> { "Message", "ReferenceId", "UserId" } } }
                },
                {
                    SessionRecordsGroupData.RunTimeClass(),
                    new () { { TreeFilterOptions.StartsWith, new List<string> { "UserId", "ModuleName" } } }
                },
                {
                    TransactionRecordsGroupData.RunTimeClass(),
                    new () { { TreeFilterOptions.StartsWith, new List<string> { "UserId", "Name" } } }
                }
            };
        }

        public EventLogTreeViewFilterInformation FilterInfo
        {
            get => _filterInfo;
            private set
            {
                // A null value is replaced by an empty info object, so readers can use
                // FilterInfo.From, FilterInfo.To and FilterInfo.Text without null checks.
                _filterInfo = value ?? new EventLogTreeViewFilterInformation();
                // Listeners on the tree are told that both bound properties changed on every
                // assignment, whether or not the bounds actually differ.
                _tree.EmitEvent(new PropertyChangedEvent(nameof(From)));
                _tree.EmitEvent(new PropertyChangedEvent(nameof(To)));
            }
        }

        /// <summary>
        /// Without a lower bound this yields default(DateTime), that is DateTime.MinValue, rather
        /// than null; To behaves the same way.
        /// </summary>
        public DateTime From => _filterInfo?.From ?? default;

        public DateTime To => _filterInfo?.To ?? default;

        /// <summary>
        /// Either filter text or at least one date bound makes the tree filtered, so a date-only
        /// filter counts even when the text is empty.
        /// </summary>
        public override bool IsFiltered => IsFilteredByString || FilterInfo.From != null || FilterInfo.To != null;

        /// <summary>
        /// Reads the base class's check, which this class treats as the text part of the filter.
        /// GetFilteredItems compares it with IsFiltered to detect a date-only filter.
        /// </summary>
        private bool IsFilteredByString => base.IsFiltered;

        public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

        public void Filter(EventLogTreeViewFilterInformation filterInfo)
        {
            // Captured before ClearFilterInner replaces _filterInfo, so the empty-to-empty
            // comparison below sees the real previous criteria.
            var previousFilterInfo = FilterInfo;

            // Empties the three date sets before a new prefilter pass adds to them; otherwise
            // records from the previous date range would remain.
            ClearFilterInner();
            FilterInfo = filterInfo;
            var newFilterText = FilterInfo.Text;
            var newFrom = FilterInfo.From;
            var newTo = FilterInfo.To;

            var newFilterIsEmpty = string.IsNullOrEmpty(newFilterText)
                                   && (newFrom == null)
                                   && (newTo == null);

            var previousFilterText = previousFilterInfo?.Text;
            var previousFrom = previousFilterInfo?.From;
            var previousTo = previousFilterInfo?.To;

            var previousFilterIsEmpty = string.IsNullOrEmpty(previousFilterText)
                                        && (previousFrom == null)
                                        && (previousTo == null);

            // A null text becomes empty when pushed into the base class, and the option is always
            // StartsWith.
            FilterString = newFilterText ?? string.Empty;
            TreeFilterOptions = TreeFilterOptions.StartsWith;

            // GetFilteredItemsWithAllParents is overridden to run the date prefilter first. When
            // nothing is filtered, the result set is empty and no query is issued.
            AllFilteredItems = IsFiltered
                ? GetFilteredItemsWithAllParents()
                : new HashSet<CoreObjectIdentifier>();

            // Going from no filter to no filter skips the tree refresh. Any other transition,
            // including clearing an active filter or re-applying the same one, calls
            // OnFilterChanged.
            if (previousFilterIsEmpty && newFilterIsEmpty)
            {
                return;
            }

            _tree.OnFilterChanged();
        }

        protected override void ClearFilterInner()
        {
            base.ClearFilterInner();
            _filteredEventRecords.Clear();
            _filteredTransactionRecordsGroup.Clear();
            _filteredSessionRecordsGroup.Clear();
            // Writes the field rather than the property, so clearing raises no From/To change
            // events; Filter assigns the property right after.
            _filterInfo = new EventLogTreeViewFilterInformation();
        }

        protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class)
        {
            // Without date bounds the base lookup is used unchanged.
            if (!_isPrefiltered)
            {
                return base.GetObjectsByClass(@class);
            }

            // With bounds, a class's whole population is its date-matching set. Any class other
            // than the three record types yields an empty list.
            if (Equals(EventRecordData.RunTimeClass(), @class))
            {
                return _filteredEventRecords.Cast<IModelObject>().ToList();
            }

            if (Equals(TransactionRecordsGroupData.RunTimeClass(), @class))
            {
                return _filteredTransactionRecordsGroup.Cast<IModelObject>().ToList();
            }

            if (Equals(SessionRecordsGroupData.RunTimeClass(), @class))
            {
                return _filteredSessionRecordsGroup.Cast<IModelObject>().ToList();
            }

            return new List<IModelObject>();
        }

        protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class, IEnumerable<CoreObjectIdentifier> itemsIdentifiers)
        {
            if (!_isPrefiltered)
            {
                return base.GetObjectsByClass(@class, itemsIdentifiers);
            }

            // Loads the requested identifiers and keeps only those also in the matching date set,
            // so an object outside the range is dropped even if a text query returned it.
            var modelObjects = ModelRegistry.GetObjects(itemsIdentifiers, DataObjectLoadType.Association);

            if (Equals(EventRecordData.RunTimeClass(), @class))
            {
                return _filteredEventRecords.Intersect(modelObjects).ToList();
            }

            if (Equals(TransactionRecordsGroupData.RunTimeClass(), @class))
            {
                return _filteredTransactionRecordsGroup.Intersect(modelObjects).ToList();
            }

            if (Equals(SessionRecordsGroupData.RunTimeClass(), @class))
            {
                return _filteredSessionRecordsGroup.Intersect(modelObjects).ToList();
            }

            return new List<IModelObject>();
        }

        protected override ISet<CoreObjectIdentifier> GetFilteredItemsWithAllParents()
        {
            // Runs before the base pass so that the sets and _isPrefiltered read by this class's
            // overrides reflect the current bounds.
            PrefilterByDateTime();
            return base.GetFilteredItemsWithAllParents();
        }

        private void PrefilterByDateTime()
        {
            var from = FilterInfo.From;
            var to = FilterInfo.To;
            // One bound suffices. A missing bound leaves that side of the range open in the
            // queries below.
            if (from != null || to != null)
            {
                _isPrefiltered = true;
                // The helpers return deferred Select sequences, so the factory calls that create
                // the model objects run in these loops.
                foreach (var eventRecord in GetFilteredByDateTimeEventRecords(from, to))
                {
                    _filteredEventRecords.Add(eventRecord);
                }

                foreach (var transactionRecordsGroup in GetFilteredByDateTimeTransactionRecordsGroups(from, to))
                {
                    _filteredTransactionRecordsGroup.Add(transactionRecordsGroup);
                }

                foreach (var sessionRecordsGroup in GetFilteredByDateTimeSessionRecordsGroups(from, to))
                {
                    _filteredSessionRecordsGroup.Add(sessionRecordsGroup);
                }
            }
            else
            {
                // The sets stay as ClearFilterInner left them, which is empty when this is called
                // from Filter.
                _isPrefiltered = false;
            }
        }

        /// <summary>
        /// Text on ReferenceId is matched against standard reference names and then turned into an
        /// Or query on ReferenceId. Example: text matching references A and B gives ReferenceId = A
        /// Or ReferenceId = B.
        /// </summary>
        private IList<IModelObject> FilterByReference()
        {
            var eventRecordDataRunTimeClass = EventRecordData.RunTimeClass();
            var referenceIdEventRecordMember = eventRecordDataRunTimeClass["ReferenceId"];

            var filterSuitableReferenceIdsFunc = GetFilterSuitableReferenceIdsFunc();
            var result = new List<IModelObject>();
            // With no matching reference names no query is built and the result stays empty.
            if (filterSuitableReferenceIdsFunc.Count > 0)
            {
                var findEventRecordQuery = _modelRegistry.CreateSearchQuery(eventRecordDataRunTimeClass);
                foreach (var referenceId in filterSuitableReferenceIdsFunc)
                {
                    findEventRecordQuery.ConditionTree.Add(
                        referenceIdEventRecordMember,
                        ComparisonMethod.Equal,
                        referenceId,
                        LogicalOperator.Or);
                }

                var eventRecordsData = findEventRecordQuery.Execute<EventRecordData>(DataObjectLoadType.Association);
                var filteredEventRecords = eventRecordsData.Select(_modelRegistry.ModelObjectsFactory.CreateEventRecord);
                result.AddRange(filteredEventRecords);
            }

            // Under a date filter, only records present in both the reference result and the date
            // set survive. If either is empty, the answer is empty.
            if (!_isPrefiltered)
            {
                return result;
            }

            if ((result.Count > 0) && (_filteredEventRecords.Count > 0))
            {
                return _filteredEventRecords.Intersect(result).ToList();
            }

            return new List<IModelObject>();
        }

        /// <summary>
        /// Returns the ids of every standard reference whose name contains the filter text,
        /// ignoring case.
        /// </summary>
        private IList<Guid> GetFilterSuitableReferenceIdsFunc()
        {
            return _propertiesModelRegistry.StandardReferencesPackageRegistry.AllStandardReferencesCollection
                .Where(reference => TextIsFilterSuitable(reference.Name))
                .Select(reference => reference.Id)
                .ToList();
        }

        /// <summary>
        /// Finds session groups whose CurrentUserId belongs to a user with a matching display name,
        /// expanded to every nested group and its event records.
        /// </summary>
        private IList<IModelObject> FilterSessionGroupsByCurrentUser()
        {
            var sessionRecordsGroupDataRunTimeClass = SessionRecordsGroupData.RunTimeClass();
            var currentUserIdSessionRecordsGroupMember = sessionRecordsGroupDataRunTimeClass["CurrentUserId"];
            var objectIdAssumedMember = sessionRecordsGroupDataRunTimeClass["ObjectId"];

            var filterSuitableUserIdsFunc = GetFilterSuitableUserIdsFunc();
            var result = new List<IModelObject>();
            if (filterSuitableUserIdsFunc.Count > 0)
            {
                var findSessionRecordsGroupsQuery = _modelRegistry.CreateSearchQuery(sessionRecordsGroupDataRunTimeClass);

                // All matching user ids go into a single In condition rather than one condition
                // per id.
                findSessionRecordsGroupsQuery.ConditionTree.Add(
                    currentUserIdSessionRecordsGroupMember,
                    ComparisonMethod.In,
                    filterSuitableUserIdsFunc.Cast<object>().ToList(),
                    LogicalOperator.And);

                // When date-matching sessions exist, the query is also restricted to their
                // ObjectIds. When that set is empty, no restriction is added here and the check
                // below decides.
                if (_filteredSessionRecordsGroup.Count > 0)
                {
                    findSessionRecordsGroupsQuery.ConditionTree.Add(
                        objectIdAssumedMember,
                        ComparisonMethod.In,
                        _filteredSessionRecordsGroup.Select(group => group.ObjectId).Cast<object>().ToList(),
                        LogicalOperator.And);
                }

                var sessionRecordsGroupsData = findSessionRecordsGroupsQuery.Execute<SessionRecordsGroupData>(DataObjectLoadType.Association);
                var sessionRecordsGroup = sessionRecordsGroupsData.Select(_modelRegistry.ModelObjectsFactory.CreateSessionRecordsGroup);

                // Each group contributes itself, its event records and, recursively, its child
                // groups.
                foreach (var timedRecordsGroup in sessionRecordsGroup)
                {
                    AddTimedRecordGroupAndAllChildrenToFilterResult(timedRecordsGroup, result);
                }
            }

            // Under a date filter the list is intersected with the date-matched event records, so
            // only event records present in both remain.
            if (!_isPrefiltered)
            {
                return result;
            }

            if ((result.Count > 0) && (_filteredEventRecords.Count > 0))
            {
                return _filteredEventRecords.Intersect(result).ToList();
            }

            return new List<IModelObject>();
        }

        /// <summary>
        /// Walks every user, caches names for users not yet cached, and returns the ObjectIds whose
        /// display name contains the filter text. A user without a display name is tested as empty
        /// text.
        /// </summary>
        private IList<int> GetFilterSuitableUserIdsFunc()
        {
            var allUsers = _propertiesModelRegistry.SecurityModelRegistry.AllUsers;
            var filterSuitableUserIds = new List<int>();
            foreach (var user in allUsers)
            {
                var getUserDisplayName = GetUserDisplayName(user);
                var objectId = user.ObjectId;
                string userFullName;
                // An existing entry is kept, so the first name cached for an ObjectId stays even
                // if a later run sees a different one.
                if (!_usersFullNameCache.TryGetValue(objectId, out userFullName))
                {
                    _usersFullNameCache[objectId] = getUserDisplayName;
                }

                if (TextIsFilterSuitable(getUserDisplayName))
                {
                    filterSuitableUserIds.Add(objectId);
                }
            }

            return filterSuitableUserIds;
        }

        protected override void PrefetchParents(List<IIdentificable> allFiltered)
        {
            // After the base prefetch, the parents of the event records in the result are also
            // prefetched through the event log registry.
            base.PrefetchParents(allFiltered);
            var eventRecords = allFiltered.OfType<IEventRecord>().ToList();
            _modelRegistry.PrefetchParents(eventRecords);
        }

        /// <summary>
        /// Depth-first: the group comes before its event records, which come before its
        /// descendants. Example: session S with records r1 and r2 and a child group T with record
        /// r3 gives S, r1, r2, T, r3.
        /// </summary>
        private void AddTimedRecordGroupAndAllChildrenToFilterResult(ITimedRecordsGroup group, List<IModelObject> filterResult)
        {
            filterResult.Add(group);
            var groupEvents = _modelRegistry.GetObjects(group, TimedRecordsGroupData.RoleEventRecords, DataObjectLoadType.Association);
            filterResult.AddRange(groupEvents);

            var groupChildren = _modelRegistry.GetObjects(group, TimedRecordsGroupData.RoleChildren, DataObjectLoadType.Association).Cast<ITimedRecordsGroup>();
            foreach (var child in groupChildren)
            {
                AddTimedRecordGroupAndAllChildrenToFilterResult(child, filterResult);
            }
        }

        protected override IList<IModelObject> GetFilteredItems(IRunTimeClass @class, string memberName)
        {
            var eventRecordDataRunTimeClass = EventRecordData.RunTimeClass();
            var sessionRecordsGroupDataRunTimeClass = SessionRecordsGroupData.RunTimeClass();
            var transactionRecordsGroupDataRunTimeClass = TransactionRecordsGroupData.RunTimeClass();

            // A date-only filter has no text to match, so the three date sets are returned
            // directly as the filtered items for their classes.
            if (IsFiltered && !IsFilteredByString)
            {
                if (@class == eventRecordDataRunTimeClass)
                {
                    return _filteredEventRecords.Cast<IModelObject>().ToList();
                }

                if (@class == transactionRecordsGroupDataRunTimeClass)
                {
                    return _filteredTransactionRecordsGroup.Cast<IModelObject>().ToList();
                }

                if (@class == sessionRecordsGroupDataRunTimeClass)
                {
                    return _filteredSessionRecordsGroup.Cast<IModelObject>().ToList();
                }
            }

            // ReferenceId text is resolved through standard reference names instead of the stored
            // id.
            if (Equals(@class, eventRecordDataRunTimeClass) && Equals(memberName, "ReferenceId"))
            {
                return FilterByReference();
            }

            var isFilteredByCurrentUserInSessionGroups = Equals(@class, sessionRecordsGroupDataRunTimeClass) && Equals(memberName, "UserId");
            var isFilteredByCurrentUserInTransactionGroups = Equals(@class, transactionRecordsGroupDataRunTimeClass) && Equals(memberName, "UserId");
            var isFilteredByUserInEventRec = Equals(@class, eventRecordDataRunTimeClass) && Equals(memberName, "UserId");
            // Session groups filtered by UserId go through the user-name query, which also returns
            // nested groups and records.
            if (isFilteredByCurrentUserInSessionGroups)
            {
                return FilterSessionGroupsByCurrentUser();
            }

            var result = new List<IModelObject>();
            // UserId on transaction groups and on event records yields an empty list from this
            // step. ItemIsFilterSuitable handles the same combinations through user display names.
            if (isFilteredByCurrentUserInTransactionGroups || isFilteredByUserInEventRec)
            {
                return result;
            }

            // The three result captions from the registry are tested, and each matching caption
            // adds the code paired with it here: committed 1, rolled back 2, opened 0. Example: if
            // only the rolled-back caption contains the text, the query is TransactionResult In
            // {2}.
            if (Equals(@class, transactionRecordsGroupDataRunTimeClass) && Equals(memberName, "Name"))
            {
                var filteredTransactionResults = new List<object>();
                if (TextIsFilterSuitable(_modelRegistry.TransactionCommitedDisplayValue))
                {
                    filteredTransactionResults.Add(1);
                }

                if (TextIsFilterSuitable(_modelRegistry.TransactionRolledBackDisplayValue))
                {
                    filteredTransactionResults.Add(2);
                }

                if (TextIsFilterSuitable(_modelRegistry.TransactionOpenedDisplayValue))
                {
                    filteredTransactionResults.Add(0);
                }

                // With no matching caption no query runs and the list stays empty.
                if (filteredTransactionResults.Count > 0)
                {
                    var transactionRecordsGroupRunTimeClass = TransactionRecordsGroupData.RunTimeClass();
                    var transactionRecordsGroupDataSearchQuery = _modelRegistry.CreateSearchQuery(transactionRecordsGroupRunTimeClass);
                    transactionRecordsGroupDataSearchQuery.Where(
                        typeof(TransactionRecordsGroupData),
                        nameof(TransactionRecordsGroupData.TransactionResult),
                        ComparisonMethod.In,
                        filteredTransactionResults);

                    var transactionRecordsGroupDataAssumedIdentifiers = transactionRecordsGroupDataSearchQuery.Execute();
                    // The identifiers pass through the overridden GetObjectsByClass, which also
                    // applies the date set when a date filter is active.
                    return GetObjectsByClass(transactionRecordsGroupDataRunTimeClass, transactionRecordsGroupDataAssumedIdentifiers).ToList();
                }

                return result;
            }

            return base.GetFilteredItems(@class, memberName);
        }

        protected override bool ItemIsFilterSuitable(IModelObject modelObject, IRunTimeClass @class, string memberName)
        {
            // While a date filter is active, an object outside all three date sets is rejected
            // before any text check.
            if (_isPrefiltered
                && !_filteredSessionRecordsGroup.Contains(modelObject)
                && !_filteredEventRecords.Contains(modelObject)
                && !_filteredTransactionRecordsGroup.Contains(modelObject))
            {
                return false;
            }

            var eventRecordDataRunTimeClass = EventRecordData.RunTimeClass();

            // Compares the record's ReferenceId with the ids of standard references whose names
            // contain the filter text. The id list is rebuilt on each call.
            if (Equals(@class, eventRecordDataRunTimeClass) && Equals(memberName, "ReferenceId"))
            {
                var filterSuitableReferenceIdsFunc = GetFilterSuitableReferenceIdsFunc();
                var referenceId = ((IEventRecord)modelObject).ReferenceId;
                return filterSuitableReferenceIdsFunc.Contains(referenceId);
            }

            var sessionRecordsGroupDataRunTimeClass = SessionRecordsGroupData.RunTimeClass();
            var transactionRecordsGroupDataRunTimeClass = TransactionRecordsGroupData.RunTimeClass();

            var isFilteredByCurrentUserInSessionGroups = Equals(@class, sessionRecordsGroupDataRunTimeClass) && Equals(memberName, "UserId");
            var isFilteredByCurrentUserInTransactionGroups = Equals(@class, transactionRecordsGroupDataRunTimeClass) && Equals(memberName, "UserId");
            var isFilteredByUserInEventRec = Equals(@class, eventRecordDataRunTimeClass) && Equals(memberName, "UserId");

            if (isFilteredByCurrentUserInSessionGroups || isFilteredByCurrentUserInTransactionGroups || isFilteredByUserInEventRec)
            {
                // Names are looked up by FastUserId and cached on first use. A null user caches a
                // null name, which TextIsFilterSuitable treats as empty text.
                var userId = ((IRecordWithUser)modelObject).FastUserId;
                if (!_usersFullNameCache.TryGetValue(userId, out var userFullName))
                {
                    var user = _propertiesModelRegistry.SecurityModelRegistry.GetUser(userId);
                    userFullName = GetUserDisplayName(user);
                    _usersFullNameCache.Add(userId, userFullName);
                }

                return TextIsFilterSuitable(userFullName);
            }

            if (Equals(@class, transactionRecordsGroupDataRunTimeClass) && Equals(memberName, "Name"))
            {
                // A transaction group matches on its Name; any other object falls through to the
                // base check.
                if (modelObject is ITransactionRecordsGroup transactionRecordsGroup)
                {
                    return TextIsFilterSuitable(transactionRecordsGroup.Name);
                }
            }

            return base.ItemIsFilterSuitable(modelObject, @class, memberName);
        }

        /// <summary>
        /// Null-tolerant wrapper, so a missing user yields a null name that callers can cache and
        /// test.
        /// </summary>
        private static string GetUserDisplayName(IUser user)
        {
            if (user == null)
            {
                return null;
            }

            return user.DisplayName;
        }

        /// <summary>
        /// Case-insensitive substring test that lowers both sides with the current culture, so the
        /// filter text may occur anywhere in the value. Example: FilterString "Adm" matches "System
        /// Administrator".
        /// </summary>
        private bool TextIsFilterSuitable(string text)
        {
            if (text == null)
            {
                text = string.Empty;
            }

            return text.ToLower().Contains(FilterString.ToLower());
        }

        /// <summary>
        /// Selects event records whose DateTime lies within the inclusive bounds; an absent bound
        /// adds no condition.
        /// </summary>
        private IEnumerable<IEventRecord> GetFilteredByDateTimeEventRecords(DateTime? from, DateTime? to)
        {
            var runTimeClass = EventRecordData.RunTimeClass();
            var openingDateTimeMember = runTimeClass["DateTime"];

            var findEventRecordsQuery = _modelRegistry.CreateSearchQuery(runTimeClass);
            if (from.HasValue)
            {
                findEventRecordsQuery.ConditionTree.Add(
                    openingDateTimeMember,
                    ComparisonMethod.GreaterOrEqual,
                    from,
                    LogicalOperator.And);
            }

            if (to.HasValue)
            {
                findEventRecordsQuery.ConditionTree.Add(
                    openingDateTimeMember,
                    ComparisonMethod.LessOrEqual,
                    to,
                    LogicalOperator.And);
            }

            var eventRecordsData = findEventRecordsQuery.Execute<EventRecordData>(DataObjectLoadType.Association);
            return eventRecordsData.Select(_modelRegistry.ModelObjectsFactory.CreateEventRecord);
        }

        /// <summary>
        /// Selects transaction groups by their opening and closing times through
        /// SetupConditionByFromAndTo.
        /// </summary>
        private IEnumerable<ITransactionRecordsGroup> GetFilteredByDateTimeTransactionRecordsGroups(DateTime? from, DateTime? to)
        {
            var runTimeClass = TransactionRecordsGroupData.RunTimeClass();
            var openingDateTimeMember = runTimeClass["OpeningDateTime"];
            var closingDateTimeMember = runTimeClass["ClosingDateTime"];

            var findEventRecordsQuery = _modelRegistry.CreateSearchQuery(runTimeClass);
            SetupConditionByFromAndTo(from, to, findEventRecordsQuery, openingDateTimeMember, closingDateTimeMember);

            var eventRecordsData = findEventRecordsQuery.Execute<TransactionRecordsGroupData>(DataObjectLoadType.Association);
            return eventRecordsData.Select(_modelRegistry.ModelObjectsFactory.CreateTransactionRecordsGroup);
        }

        private IEnumerable<ISessionRecordsGroup> GetFilteredByDateTimeSessionRecordsGroups(DateTime? from, DateTime? to)
        {
            var runTimeClass = SessionRecordsGroupData.RunTimeClass();
            var openingDateTimeMember = runTimeClass["OpeningDateTime"];
            var closingDateTimeMember = runTimeClass["ClosingDateTime"];

            var findEventRecordsQuery = _modelRegistry.CreateSearchQuery(runTimeClass);
            SetupConditionByFromAndTo(from, to, findEventRecordsQuery, openingDateTimeMember, closingDateTimeMember);

            var sessionRecordsGroupsData = findEventRecordsQuery.Execute<SessionRecordsGroupData>(DataObjectLoadType.Association);
            return sessionRecordsGroupsData.Select(_modelRegistry.ModelObjectsFactory.CreateSessionRecordsGroup);
        }

        /// <summary>
        /// Adds the time-window conditions to the query in order, each joined by the operator
        /// passed with it. How the condition tree groups And and Or is decided by the search layer.
        /// </summary>
        private static void SetupConditionByFromAndTo(
            DateTime? from,
            DateTime? to,
            ISearchQuery findEventRecordsQuery,
            IRunTimeClassifierMember openingDateTimeMember,
            IRunTimeClassifierMember closingDateTimeMember)
        {
            var fromIsNotNull = from != null;
            var toIsNotNull = to != null;
            // With both bounds, the opening-time pair and the closing-time pair each test
            // inclusion in [from, to], and the closing pair is attached with Or.
            if (fromIsNotNull && toIsNotNull)
            {
                findEventRecordsQuery.ConditionTree.Add(
                    openingDateTimeMember,
                    ComparisonMethod.GreaterOrEqual,
                    from,
                    LogicalOperator.And);
                findEventRecordsQuery.ConditionTree.Add(
                    openingDateTimeMember,
                    ComparisonMethod.LessOrEqual,
                    to,
                    LogicalOperator.And);
                findEventRecordsQuery.ConditionTree.Add(
                    closingDateTimeMember,
                    ComparisonMethod.GreaterOrEqual,
                    from,
                    LogicalOperator.Or);
                findEventRecordsQuery.ConditionTree.Add(
                    closingDateTimeMember,
                    ComparisonMethod.LessOrEqual,
                    to,
                    LogicalOperator.And);
            }
            else if (fromIsNotNull)
            {
                // Only a lower bound: both the opening and the closing time must be at or after
                // it.
                findEventRecordsQuery.ConditionTree.Add(
                    openingDateTimeMember,
                    ComparisonMethod.GreaterOrEqual,
                    from,
                    LogicalOperator.And);
                findEventRecordsQuery.ConditionTree.Add(
                    closingDateTimeMember,
                    ComparisonMethod.GreaterOrEqual,
                    from,
                    LogicalOperator.And);
            }
            else if (toIsNotNull)
            {
                // Only an upper bound: both times must be at or before it.
                findEventRecordsQuery.ConditionTree.Add(
                    openingDateTimeMember,
                    ComparisonMethod.LessOrEqual,
                    to,
                    LogicalOperator.And);
                findEventRecordsQuery.ConditionTree.Add(
                    closingDateTimeMember,
                    ComparisonMethod.LessOrEqual,
                    to,
                    LogicalOperator.And);
            }
        }

        /// <summary>
        /// StartsWith is the only option offered, matching the option that Filter always sets.
        /// </summary>
        public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions() => new List<TreeFilterOptions> { TreeFilterOptions.StartsWith };

    }
}
