/*
 * Wraps one structure item's ticket context as a transient model object whose values are computed
 * lazily by calculated members from the registry's members factory, each recomputed when the
 * publishers it lists emit events. Reads go through RealContext: this item's own stored storage
 * when it is overridden, otherwise the parent's RealContext, which walks up the parent chain.
 * Writes go to this item's storage and are refused with an access-control exception while the item
 * is not overridden. Setting IsOverriden to true creates the stored storage and copies the
 * parent's security elements and stages into it. Setting it to false deletes that storage, except
 * on a root item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    /// <summary>
    /// Класс, подчиняющий жизненный цикл TicketStructureItemContextStorageStored.
    /// </summary>
    public class TicketStructureItemContextStorage : ITicketStructureItemContextStorage
    {
        /// <summary>
        /// A new random Guid for each instance, returned by Id. It is separate from ObjectId and
        /// TypeId, so it differs between instances even when they wrap the same structure item.
        /// </summary>
        private readonly Guid _id = Guid.NewGuid();

        /// <summary>
        /// The registry supplies everything this class reaches outside itself: the members factory,
        /// the model factory, lookup and creation of stored storages, realizers and the tickets
        /// manager.
        /// </summary>
        private readonly ITicketsModelRegistry _registry;

        /// <summary>
        /// Each calculated member field starts null and is filled by ??= in its property on first
        /// access. Every later read reuses the same member and its subscriptions.
        /// </summary>
        private ICalculatedMember<IStructureItem> _inheritedFromMember;
        private ICalculatedMember<ITicketStructureItemContextStorageStored> _storedStorageMember;
        private ICalculatedMember<ITicketStructureItemContextStorageStored> _realContextsMember;
        private ICalculatedMember<IAccountableSecurityElementsContainer> _containerMember;
        /// <summary>
        /// The collection members are held weakly and passed by ref to
        /// EnsureCalculatedCollectionMember. Unlike the strong fields around them, a weak reference
        /// does not keep the collection member alive by itself.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IApprovementStage>> _stagesMember;
        private ICalculatedMember<ITicketStructureItemContextStorage> _parentTicketAccountableUsersInfoStorageMember;
        private ICalculatedMember<bool> _canEditBusinessProcess;
        private ICalculatedMember<bool> _isReverseOrder;
        private ICalculatedMember<bool> _isOverriden;

        /// <summary>
        /// These weak fields follow the same ensure-by-ref pattern as _stagesMember, one per
        /// IConceptAppointer collection exposed below.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IAppointedConcept>> _allAppointedConceptsMember;
        private WeakReference<ICalculatedCollectionMember<IAppointedConcept>> _appointedConceptsMember;
        private WeakReference<ICalculatedCollectionMember<IConcept>> _conceptsMember;
        private WeakReference<ICalculatedCollectionMember<IAppointedConcept>> _customizedAppointedConceptMember;
        private WeakReference<ICalculatedCollectionMember<IAppointedConcept>> _effectiveAppointedConceptsMember;
        private WeakReference<ICalculatedCollectionMember<IOverlappedAppointedConcept>> _overlappedAppointedConceptDataMember;
        private WeakReference<ICalculatedCollectionMember<IConceptAppointer>> _subAppointersMember;
        private WeakReference<ICalculatedCollectionMember<IPropertyOwner>> _realizersMember;
        /// <summary>
        /// Stays null until the first CalculateRight call creates it and subscribes it to the
        /// tickets manager data.
        /// </summary>
        private StoreablePublisherRightChangedEventProvider _rightChangedEventProvider;


        /// <summary>
        /// A null structure item is accepted. Most members then resolve to null, false or an empty
        /// collection because their calculations test StructureItem or RealContext first.
        /// </summary>
        public TicketStructureItemContextStorage(IStructureItem structureItem, ITicketsModelRegistry registry, ISubscriptionsManager subscriptionsManager)
        {
            StructureItem = structureItem;
            _registry = registry;
            // The registry must be assigned before this call because the id generator is reached
            // through it. The generated identifier is split into TypeId and ObjectId.
            var simpleIdentifier = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(nameof(TicketStructureItemContextStorage));
            TypeId = simpleIdentifier.TypeId;
            ObjectId = simpleIdentifier.Id;

            SubscriptionsManager = subscriptionsManager;
            EventProcessing = EventProcessingMethod;

            // The item check runs last, after all fields are set. It throws for the
            // all-standard-references item and lets null through.
            CheckStructureItemIsCorrectForStructureItemBasedBusinessProcess(StructureItem);
        }

        #region ITicketStructureItemContext

        /// <inheritdoc cref="ITicketStructureItemContextStorage.StructureItem" />
        public IStructureItem StructureItem { get; }

        /// <inheritdoc cref="ITicketStructureItemContextStorage.InheritedFrom" />
        public IStructureItem InheritedFrom => (_inheritedFromMember ??= MembersFactory.CreateCalculatedMemberWeakModelObject(this, CalculateInheritedFrom, GetPublishersForInheritedFrom)).Value;
        /// <summary>
        /// Null means the item holds its own settings. Example: A is overridden, its child B is
        /// not, and B's child C is not. C's RealContext is then A's storage, so C.InheritedFrom is
        /// A. If no ancestor is overridden, RealContext is null and so is the result.
        /// </summary>
        private IStructureItem CalculateInheritedFrom()
        {
            if (IsOverriden)
            {
                return null;
            }
            return RealContext?.StructureItem;
        }
        /// <summary>
        /// Only RealContext is watched. A change to IsOverriden still reaches this member, because
        /// RealContext itself subscribes to IsOverriden.
        /// </summary>
        private IList<IPublisher> GetPublishersForInheritedFrom()
        {
            return new List<IPublisher>
            {
                new MemberProxy(this, nameof(RealContext)),
            };
        }


        /// <summary>
        /// Static, so it can be called before an instance exists. It rejects only items that
        /// implement IAllStandardReferences, throwing ArgumentOutOfRangeException.
        /// </summary>
        public static void CheckStructureItemIsCorrectForStructureItemBasedBusinessProcess(IStructureItem structureItem)
        {
            if(structureItem == null) return;
            if (structureItem is IAllStandardReferences)
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Subscribed to the registry's publishers for this structure item, so creating or deleting
        /// the stored storage elsewhere triggers a recalculation.
        /// </summary>
        private ICalculatedMember<ITicketStructureItemContextStorageStored> StoredStorageMember => _storedStorageMember ??= MembersFactory.CreateCalculatedMember(this, CalculateStoredStorage, nameof(StoredStorage), SubscribeStoredStorage);

        /// <summary>
        /// Lookup only. It returns null when this item has no stored storage yet;
        /// EnsureStoredStorage is the path that creates one.
        /// </summary>
        private ITicketStructureItemContextStorageStored CalculateStoredStorage()
        {
            if (StructureItem == null) return null;
            return _registry.GetTicketStructureItemContextStorageStored(StructureItem);
        }

        /// <summary>
        /// With no structure item the member gets an empty publisher list and never recalculates
        /// from outside events.
        /// </summary>
        private IList<IPublisher> SubscribeStoredStorage()
        {
            var publishers = new List<IPublisher>();
            if (StructureItem != null)
            {
                publishers.AddRange(_registry.GetPublishersTicketStructureItemContextStorageStored(StructureItem));
            }
            return publishers;
        }

        /// <inheritdoc cref="ITicketStructureItemContextStorage.StoredStorage" />
        public ITicketStructureItemContextStorageStored StoredStorage => StoredStorageMember.Value;

        /// <summary>
        /// The member behind RealContext. Nearly every other calculated member lists RealContext as
        /// a publisher, so a change here fans out to all of them.
        /// </summary>
        private ICalculatedMember<ITicketStructureItemContextStorageStored> RealContextMember => _realContextsMember ??= MembersFactory.CreateCalculatedMember(this, CalculateRealContext, nameof(RealContext), SubscribeRealContext);
        /// <summary>
        /// This is the core of the inheritance chain. An overridden node uses its own stored
        /// settings; any other node takes the parent's RealContext, which may come from several
        /// levels up. A node that is not overridden and has no parent storage has no real context.
        /// </summary>
        private ITicketStructureItemContextStorageStored CalculateRealContext()
        {
            if (StructureItem == null) return null;
            return IsOverriden
                       ? StoredStorage
                       : ParentTicketStructureItemContextStorage?.RealContext;
        }

        /// <summary>
        /// Watching the parent's RealContext lets a change several levels up ripple down one level
        /// at a time. The parent proxy is added only if a parent storage exists when the publishers
        /// are gathered.
        /// </summary>
        private IList<IPublisher> SubscribeRealContext()
        {
            var publishers = new List<IPublisher>
            {
                new MemberProxy(this, nameof(IsOverriden)),
                new MemberProxy(this, nameof(StoredStorage)),
            };
            if (StructureItem != null && ParentTicketStructureItemContextStorage != null)
            {
                publishers.Add(new MemberProxy(ParentTicketStructureItemContextStorage, nameof(RealContext)));
            }
            return publishers;
        }

        /// <inheritdoc cref="ITicketStructureItemContextStorage.RealContext" />
        public ITicketStructureItemContextStorageStored RealContext => RealContextMember.Value;

        /// <summary>
        /// Every calculated member in this class is built by this factory, reached through the
        /// registry on each access.
        /// </summary>
        private IMembersFactory MembersFactory => _registry.MembersFactory;

        /// <summary>
        /// Built with the weak-object variant of the factory, unlike the strong members used for
        /// the boolean values.
        /// </summary>
        private ICalculatedMember<IAccountableSecurityElementsContainer> ContainerMember => _containerMember ??= MembersFactory.CreateCalculatedMemberWeakObject(this, CalculateContainer, nameof(Container), GetPublishersForContainer);
        /// <inheritdoc cref="IAccountableSecurityElementsContainerOwner.Container" />
        public IAccountableSecurityElementsContainer Container => ContainerMember.Value;
        /// <summary>
        /// Null when no real context exists or the real context has no container. Otherwise a fresh
        /// wrapper is built over the stored container, with the current IsOverriden value passed to
        /// the factory.
        /// </summary>
        private IAccountableSecurityElementsContainer CalculateContainer()
        {
            IAccountableSecurityElementsContainerStored container = RealContext?.Container;
            if (container == null) return null;
            return _registry.TicketsModelFactory.CreateAccountableSecurityElementsContainer(this, container, IsOverriden);
        }

        /// <summary>
        /// Watching RealContext is enough for a container swap, because switching override switches
        /// RealContext between this item's storage and an ancestor's.
        /// </summary>
        private IList<IPublisher> GetPublishersForContainer()
        {
            return new List<IPublisher>
                   {
                       new MemberProxy(this, nameof(RealContext))
                   };

        }

        /// <summary>
        /// Returns the existing stored storage, or asks the registry to create one for this
        /// structure item.
        /// </summary>
        private ITicketStructureItemContextStorageStored EnsureStoredStorage()
        {
            return StoredStorage ?? _registry.EnsureTicketAccountableUsersInfoStorageStored(StructureItem);
        }

        /// <summary>
        /// Returns false when there was nothing to delete. The result becomes the outcome of
        /// clearing the override.
        /// </summary>
        private bool DeleteStoredStorage()
        {
            if (StoredStorage == null) return false;
            StoredStorage.Delete();
            return true;
        }

        /// <inheritdoc cref="ITicketStructureItemContextStorage.IsOverriden" />
        public bool IsOverriden
        {
            get => IsOverridenMember.Value;
            set => IsOverridenMember.Value = value;
        }
        /// <summary>
        /// This member is created on first access and cached in a field like the others.
        /// </summary>
        private ICalculatedMember<bool> IsOverridenMember => _isOverriden ??= MembersFactory.CreateCalculatedMember(this, CalculateIsOverriden, nameof(IsOverriden), GetPublishersForIsOverriden, ReverseCalculateIsOverriden);
        /// <summary>
        /// The override flag is not stored anywhere. It is true exactly when this item has its own
        /// stored storage, so creating or deleting that storage is what changes it.
        /// </summary>
        private bool CalculateIsOverriden() => StoredStorage != null;
        /// <summary>
        /// The storage is ensured before copying, because CreateApprovementStage below calls
        /// CheckIsReadOnly, which passes only once StoredStorage is non-null. Example: the parent
        /// has stages "Review" and "Sign". This item then gets two new stages with those names, in
        /// that order, each holding the same security elements as the parent's stage.
        /// </summary>
        private bool ReverseCalculateIsOverriden(bool value)
        {
            bool done;
            if (value)
            {
                var storedStorage = EnsureStoredStorage();
                if (ParentTicketStructureItemContextStorage != null)
                {
                    foreach (var x in ParentTicketStructureItemContextStorage.Container.SecurityElementsUnordered)
                    {
                        Container.AddSecurityElement(x);
                    }
                    foreach (var xStage in ParentTicketStructureItemContextStorage.ApprovementStages)
                    {
                        var newStage = CreateApprovementStage(xStage.Name);
                        foreach (var xEntity in xStage.Container.SecurityElementsUnordered)
                        {
                            newStage.Container.AddSecurityElement(xEntity);
                        }
                    }
                }

                // True when the storage exists after the call, whether it was just created or
                // already there.
                done = storedStorage != null;
            }
            else
            {
                // A root item has no parent to inherit from, so removing its override is refused
                // before anything is deleted.
                if (IsRoot)
                {
                    throw new CannotRemoveOverridingForRootItemException(StringResources.CannotRemoveOverridingForRootItemException);
                }
                done = DeleteStoredStorage();
            }

            // Runs after both branches, even when nothing changed. Each ticket among the
            // registry's realizers of this item's stored storage is told to drop redundant
            // realized contracts; realizers that are not tickets are skipped by OfType.
            foreach (var ticket in _registry.GetTicketStructureItemContextStorageStoredRealizers(StructureItem).OfType<ITicket>())
            {
                ticket.RemoveRedundantRealizedContracts();
            }

            // True when storage was created or kept on set, and when storage was deleted on clear.
            return done;
        }

        /// <summary>
        /// StoredStorage is the only input to CalculateIsOverriden, so it is the only publisher.
        /// </summary>
        private IList<IPublisher> GetPublishersForIsOverriden()
        {
            return new List<IPublisher>
            {
                new MemberProxy(this, nameof(StoredStorage))
            };
        }

        /// <inheritdoc cref="ITicketStructureItemContextStorage.ApprovementStages" />
        public IModelCollection<IApprovementStage> ApprovementStages => MembersFactory.EnsureCalculatedCollectionMember(ref _stagesMember, this, CalculateStages, GetPublishersForStages).Collection;
        /// <summary>
        /// The stored stages are copied into a list before wrapping. Each one then gets a new
        /// wrapper built with the current IsOverriden value. With no real context or no stages, the
        /// sequence is empty.
        /// </summary>
        private IEnumerable<IApprovementStage> CalculateStages()
        {
            var xStored = RealContext?.ApprovementStages?.ToList();
            if (xStored == null) yield break;
            foreach (var x in xStored)
            {
                yield return _registry.TicketsModelFactory.CreateApprovementStage(x, IsOverriden);
            }
        }
        /// <summary>
        /// The stored stage collection itself is a publisher, so stages added to or removed from
        /// the real context recompute this list. RealContext is watched too, so a switch to another
        /// context re-subscribes.
        /// </summary>
        private IList<IPublisher> GetPublishersForStages()
        {
            var publishers = new List<IPublisher> { new MemberProxy(this, nameof(RealContext)) };
            if (RealContext != null)
            {
                publishers.Add(RealContext.ApprovementStages);
            }
            return publishers;
        }

        /// <inheritdoc cref="ITicketStructureItemContextStorage.ParentTicketStructureItemContextStorage" />
        public ITicketStructureItemContextStorage ParentTicketStructureItemContextStorage => (_parentTicketAccountableUsersInfoStorageMember ??=
            MembersFactory.CreateCalculatedMemberWeakObject(this, CalculateParentTicketAccountableUsersInfoStorage, nameof(ParentTicketStructureItemContextStorage), GetPublishersForParentTicketAccountableUsersInfoStorage)).Value;
        /// <summary>
        /// Has a setter delegate, so assigning CanEditBusinessProcess runs
        /// SetValueCanEditBusinessProcess.
        /// </summary>
        private ICalculatedMember<bool> CanEditBusinessProcessMember => _canEditBusinessProcess ??= MembersFactory.CreateCalculatedMember(this, CalculateCanEditBusinessProcess, nameof(CanEditBusinessProcess), GetPublishersCanEditBusinessProcess, SetValueCanEditBusinessProcess);

        /// <inheritdoc cref="IBusinessProcessTicketContextStorage.CanEditBusinessProcess" />
        public bool CanEditBusinessProcess
        {
            get => CanEditBusinessProcessMember.Value;
            set => CanEditBusinessProcessMember.Value = value;
        }

        /// <summary>
        /// Defaults to false when there is no real context.
        /// </summary>
        private bool CalculateCanEditBusinessProcess()
        {
            return RealContext?.CanEditBusinessProcess ?? false;
        }

        /// <summary>
        /// nameof(CanEditBusinessProcess) yields the plain property name, which is watched on the
        /// stored context object.
        /// </summary>
        private IList<IPublisher> GetPublishersCanEditBusinessProcess()
        {
            var list = new List<IPublisher> { new MemberProxy(this, nameof(RealContext)) };
            if (RealContext != null)
            {
                list.Add(new MemberProxy(RealContext, nameof(CanEditBusinessProcess)));
            }

            return list;
        }

        /// <summary>
        /// Equality is checked before the read-only check, so assigning the value the item already
        /// has does not throw even when the item is inherited. A real change throws unless the item
        /// is overridden, and then writes to this item's own storage. Returns true only when the
        /// value changed.
        /// </summary>
        private bool SetValueCanEditBusinessProcess(bool arg)
        {
            if (CanEditBusinessProcess == arg)
            {
                return false;
            }

            CheckIsReadOnly();
            StoredStorage.CanEditBusinessProcess = arg;
            return true;
        }

        /// <summary>
        /// Root means the structure item has no parent at all. An item whose parent is the
        /// all-standard-references item is not root here, yet it has no parent storage.
        /// </summary>
        public bool IsRoot => StructureItem.ParentStructureItem == null;

        /// <summary>
        /// The all-standard-references item is treated as having no context, so its children start
        /// their own chain. For any other parent, the registry is asked to ensure that parent's
        /// storage.
        /// </summary>
        private ITicketStructureItemContextStorage CalculateParentTicketAccountableUsersInfoStorage()
        {
            var parent = StructureItem?.ParentStructureItem;
            if (parent == null || parent == _registry.PropertiesModelRegistry.StandardReferencesPackageRegistry.AllStandardReferences) return null;
            return _registry.EnsureTicketAccountableUsersInfoStorage(parent);
        }

        /// <summary>
        /// Watching ParentStructureItem recalculates the parent storage when the item is moved
        /// under another parent.
        /// </summary>
        private IList<IPublisher> GetPublishersForParentTicketAccountableUsersInfoStorage()
        {
            var result = new List<IPublisher>();
            if (StructureItem == null) return result;
            result.Add(new MemberProxy(StructureItem, nameof(IStructureItem.ParentStructureItem)));
            return result;
        }

        #endregion

        #region IConceptAppointer
        /// <inheritdoc cref="IConceptAppointer" />
        public IConceptAppointerData Data => RealContext?.Data;

        /// <inheritdoc cref="IConceptAppointer.IsReverseOrder" />
        public bool IsReverseOrder
        {
            get => IsReverseOrderMember.Value;
            set => IsReverseOrderMember.Value = value;
        }
        private ICalculatedMember<bool> IsReverseOrderMember => _isReverseOrder ??= MembersFactory.CreateCalculatedMember(this, DeriveIsReverseOrder, nameof(IsReverseOrder), SubscribeIsReverseOrder, ReverseDeriveIsReverseOrder);
        /// <summary>
        /// False when there is no real context or the real context is not an IConceptAppointer.
        /// </summary>
        private bool DeriveIsReverseOrder()
        {
            return (RealContext as IConceptAppointer)?.IsReverseOrder ?? false;
        }

        /// <summary>
        /// Watches both the switch of real context and that context's own IsReverseOrder.
        /// </summary>
        private IList<IPublisher> SubscribeIsReverseOrder()
        {
            var publishers = new List<IPublisher> { new MemberProxy(this, nameof(RealContext)) };
            if (RealContext != null)
            {
                publishers.Add(new MemberProxy(RealContext, nameof(IsReverseOrder)));
            }
            return publishers;
        }

        /// <summary>
        /// The read-only check comes first, so on a non-overridden item even assigning the current
        /// value throws. This is the reverse of the order in SetValueCanEditBusinessProcess. The
        /// cast assumes the stored storage is an IConceptAppointer.
        /// </summary>
        private bool ReverseDeriveIsReverseOrder(bool value)
        {
            CheckIsReadOnly();

            var current = IsReverseOrder;
            var valueForDerive = value;
            if (current == valueForDerive) return false;
            ((IConceptAppointer)StoredStorage).IsReverseOrder = value;
            return true;
        }

        /// <inheritdoc cref="IConceptAppointer.AllAppointedConcepts" />
        public IModelCollection<IAppointedConcept> AllAppointedConcepts => MembersFactory.EnsureCalculatedCollectionMember(ref _allAppointedConceptsMember, this, CalculateAllAppointedConcepts, GetPublishersForAllAppointedConcepts).Collection;
        /// <summary>
        /// This fallback pattern repeats for the next three collections and
        /// EffectiveAppointedConcepts: with no real context, or one that is not an appointer, the
        /// calculated collection is given an empty list.
        /// </summary>
        private IEnumerable<IAppointedConcept> CalculateAllAppointedConcepts()
        {
            var collection = (RealContext as IConceptAppointer)?.AllAppointedConcepts;
            if (collection == null) return new List<IAppointedConcept>(); 
            return collection;
        }

        /// <summary>
        /// The source collection is itself added as a publisher, so edits to it in the real context
        /// refresh this view. The direct cast expects the real context to be an IConceptAppointer.
        /// </summary>
        private IList<IPublisher> GetPublishersForAllAppointedConcepts()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, nameof(RealContext))
                       };
            if (RealContext != null)
            {
                list.Add(((IConceptAppointer)RealContext).AllAppointedConcepts);
            }
            return list;
        }

        /// <inheritdoc cref="IConceptAppointer.AppointedConcepts" />
        public IModelCollection<IAppointedConcept> AppointedConcepts => MembersFactory.EnsureCalculatedCollectionMember(ref _appointedConceptsMember, this, CalculateAppointedConcepts, GetPublishersForAppointedConcepts).Collection;
        private IEnumerable<IAppointedConcept> CalculateAppointedConcepts()
        {
            var collection = (RealContext as IConceptAppointer)?.AppointedConcepts;
            if (collection == null) return new List<IAppointedConcept>();
            return collection;
        }

        private IList<IPublisher> GetPublishersForAppointedConcepts()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, nameof(RealContext))
                       };
            if (RealContext != null)
            {
                list.Add(((IConceptAppointer)RealContext).AppointedConcepts);
            }
            return list;
        }

        /// <inheritdoc cref="IConceptAppointer.Concepts" />
        public IModelCollection<IConcept> Concepts => MembersFactory.EnsureCalculatedCollectionMember(ref _conceptsMember, this, CalculateConcepts, GetPublishersForConcepts).Collection;
        private IEnumerable<IConcept> CalculateConcepts()
        {
            var collection = (RealContext as IConceptAppointer)?.Concepts;
            if (collection == null) return new List<IConcept>();
            return collection;
        }

        private IList<IPublisher> GetPublishersForConcepts()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, nameof(RealContext))
                       };
            if (RealContext != null)
            {
                list.Add(((IConceptAppointer)RealContext).Concepts);
            }
            return list;
        }

        /// <inheritdoc cref="IConceptAppointer.CustomizedAppointedConcept" />
        public IModelCollection<IAppointedConcept> CustomizedAppointedConcept => MembersFactory.EnsureCalculatedCollectionMember(ref _customizedAppointedConceptMember, this, CalculateCustomizedAppointedConcept, GetPublishersForCustomizedAppointedConcept).Collection;
        private IEnumerable<IAppointedConcept> CalculateCustomizedAppointedConcept()
        {
            var collection = (RealContext as IConceptAppointer)?.CustomizedAppointedConcept;
            if (collection == null) return new List<IAppointedConcept>();
            return collection;
        }

        private IList<IPublisher> GetPublishersForCustomizedAppointedConcept()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, nameof(RealContext))
                       };
            if (RealContext != null)
            {
                list.Add(((IConceptAppointer)RealContext).CustomizedAppointedConcept);
            }
            return list;
        }

        /// <inheritdoc cref="IConceptAppointer.EffectiveAppointedConcepts" />
        public IModelCollection<IAppointedConcept> EffectiveAppointedConcepts => MembersFactory.EnsureCalculatedCollectionMember(ref _effectiveAppointedConceptsMember, this, CalculateEffectiveAppointedConcepts, GetPublishersForEffectiveAppointedConcepts).Collection;
        private IEnumerable<IAppointedConcept> CalculateEffectiveAppointedConcepts()
        {
            var collection = (RealContext as IConceptAppointer)?.EffectiveAppointedConcepts;
            if (collection == null) return new List<IAppointedConcept>(); 
            return collection;
        }

        private IList<IPublisher> GetPublishersForEffectiveAppointedConcepts()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, nameof(RealContext))
                       };
            if (RealContext != null)
            {
                list.Add(((IConceptAppointer)RealContext).EffectiveAppointedConcepts);
            }
            return list;
        }

        /// <inheritdoc cref="IConceptAppointer.OverlappedAppointedConceptData" />
        public IModelCollection<IOverlappedAppointedConcept> OverlappedAppointedConceptData => MembersFactory.EnsureCalculatedCollectionMember(ref _overlappedAppointedConceptDataMember, this, CalculateOverlappedAppointedConceptData, GetPublishersForOverlappedAppointedConceptData).Collection;
        /// <summary>
        /// Unlike the four collections above, this one and the two after it hand the factory null
        /// rather than an empty list when there is no real context appointer.
        /// </summary>
        private IEnumerable<IOverlappedAppointedConcept> CalculateOverlappedAppointedConceptData()
        {
            return (RealContext as IConceptAppointer)?.OverlappedAppointedConceptData;
        }

        private IList<IPublisher> GetPublishersForOverlappedAppointedConceptData()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, nameof(RealContext))
                       };
            if (RealContext != null)
            {
                list.Add(((IConceptAppointer)RealContext).OverlappedAppointedConceptData);
            }
            return list;
        }

        /// <inheritdoc cref="IConceptAppointer.SubAppointers" />
        public IModelCollection<IConceptAppointer> SubAppointers => MembersFactory.EnsureCalculatedCollectionMember(ref _subAppointersMember, this, CalculateSubAppointers, GetPublishersForSubAppointers).Collection;
        private IEnumerable<IConceptAppointer> CalculateSubAppointers()
        {
            return (RealContext as IConceptAppointer)?.SubAppointers;
        }

        private IList<IPublisher> GetPublishersForSubAppointers()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, nameof(RealContext))
                       };
            if (RealContext != null)
            {
                list.Add(((IConceptAppointer)RealContext).SubAppointers);
            }
            return list;
        }

        /// <inheritdoc cref="IConceptAppointer.Realizers" />
        public IModelCollection<IPropertyOwner> Realizers => MembersFactory.EnsureCalculatedCollectionMember(ref _realizersMember, this, CalculateRealizers, GetPublishersForRealizerss).Collection;
        private IEnumerable<IPropertyOwner> CalculateRealizers()
        {
            return (RealContext as IConceptAppointer)?.Realizers;
        }

        private IList<IPublisher> GetPublishersForRealizerss()
        {
            var list = new List<IPublisher>
                       {
                           new MemberProxy(this, nameof(RealContext))
                       };
            if (RealContext != null)
            {
                list.Add(((IConceptAppointer)RealContext).Realizers);
            }
            return list;
        }

        /// <inheritdoc cref="IConceptAppointer.RealizersRunTimeClass" />
        public IRunTimeClass RealizersRunTimeClass => ((IConceptAppointer)RealContext)?.RealizersRunTimeClass;

        /// <inheritdoc cref="IConceptAppointer.SuperAppointer" />
        public IConceptAppointer SuperAppointer => (RealContext as IConceptAppointer)?.SuperAppointer;

        /// <inheritdoc cref="IConceptAppointer.AddConcept(IConcept)" />
        public IAppointedConcept AddConcept(IConcept concept)
        {
            // Once CheckIsReadOnly passes, the item is overridden and StoredStorage is non-null.
            // The null-conditional then matters only if that changes between the two calls.
            CheckIsReadOnly();
            return ((IConceptAppointer)StoredStorage)?.AddConcept(concept);
        }

        /// <inheritdoc cref="IConceptAppointer.AddConcept(IConcept,AppointedConceptOptions)" />
        public IAppointedConcept AddConcept(IConcept concept, AppointedConceptOptions options)
        {
            CheckIsReadOnly();
            return ((IConceptAppointer)StoredStorage)?.AddConcept(concept, options);
        }

        /// <inheritdoc cref="IConceptAppointer.RemoveConcept(IConcept)" />
        public bool RemoveConcept(IConcept concept)
        {
            CheckIsReadOnly();
            // False when there is no stored storage.
            return ((IConceptAppointer)StoredStorage)?.RemoveConcept(concept) ?? false;
        }

        /// <inheritdoc cref="IConceptAppointer.CustomizedAppointedConceptIndexOf(IAppointedConcept)" />
        public int CustomizedAppointedConceptIndexOf(IAppointedConcept appointedConcept)
        {
            // -1 when there is no real context appointer, so callers can treat it like a not-found
            // index.
            return (RealContext as IConceptAppointer)?.CustomizedAppointedConceptIndexOf(appointedConcept) ?? -1;
        }

        /// <inheritdoc cref="IConceptAppointer.CustomizedAppointedConceptMove(System.Int32,System.Int32)" />
        public void CustomizedAppointedConceptMove(int oldIndex, int index)
        {
            // Moves within this item's own stored storage, after the read-only check.
            CheckIsReadOnly();
            ((IConceptAppointer)StoredStorage)?.CustomizedAppointedConceptMove(oldIndex, index);
        }

        /// <inheritdoc cref="IConceptAppointer.GetAutoAppointedConcepts" />
        public IEnumerable<IConcept> GetAutoAppointedConcepts()
        {
            // The result is copied into a new list, so callers get a snapshot. When there is no
            // real context appointer, or it returns null, the result is an empty list.
            if (!(RealContext is IConceptAppointer appointer)) return new List<IConcept>();
            return appointer.GetAutoAppointedConcepts()?.ToList() ?? new List<IConcept>();
        }

        /// <inheritdoc cref="IConceptAppointer.EnsureRoleConcept(IConcept)" />
        public IAppointedConcept EnsureRoleConcept(IConcept obj)
        {
            // This and the later mutators call through RealContext rather than StoredStorage.
            // After CheckIsReadOnly passes, IsOverriden is true, so CalculateRealContext yields
            // this item's own StoredStorage and the write still lands there.
            CheckIsReadOnly();
            return (RealContext as IConceptAppointer)?.EnsureRoleConcept(obj);
        }

        /// <inheritdoc cref="IConceptAppointer.GetRoleConcept(IConcept)" />
        public IAppointedConcept GetRoleConcept(IConcept obj)
        {
            // Read-only lookups need no override check and return null when there is no real
            // context appointer.
            return (RealContext as IConceptAppointer)?.GetRoleConcept(obj);
        }

        /// <inheritdoc cref="IConceptAppointer.RemoveRoleConcept(IConcept)" />
        public bool RemoveRoleConcept(IConcept obj)
        {
            CheckIsReadOnly();
            // False when there is no real context appointer.
            return (RealContext as IConceptAppointer)?.RemoveRoleConcept(obj) ?? false;
        }

        /// <inheritdoc cref="IConceptAppointer.EnsureRoleCustomizedAppointedConcept(IAppointedConcept)" />
        public IOverlappedAppointedConcept EnsureRoleCustomizedAppointedConcept(IAppointedConcept obj)
        {
            CheckIsReadOnly();
            return (RealContext as IConceptAppointer)?.EnsureRoleCustomizedAppointedConcept(obj);
        }

        /// <inheritdoc cref="IConceptAppointer.GetOverlappedAppointedConcept(IAppointedConcept)" />
        public IOverlappedAppointedConcept GetOverlappedAppointedConcept(IAppointedConcept obj)
        {
            return (RealContext as IConceptAppointer)?.GetOverlappedAppointedConcept(obj);
        }

        /// <inheritdoc cref="IConceptAppointer.RemoveRoleCustomizedAppointedConcept(IAppointedConcept)" />
        public bool RemoveRoleCustomizedAppointedConcept(IAppointedConcept obj)
        {
            CheckIsReadOnly();
            return (RealContext as IConceptAppointer)?.RemoveRoleCustomizedAppointedConcept(obj) ?? false;
        }

        /// <inheritdoc cref="IConceptAppointer.AddOverlapped(IAppointedConcept,System.Boolean)" />
        public void AddOverlapped(IAppointedConcept appointedConcept, bool useSort)
        {
            // The useSort flag is passed through unchanged.
            CheckIsReadOnly();
            (RealContext as IConceptAppointer)?.AddOverlapped(appointedConcept, useSort);
        }

        /// <inheritdoc cref="IConceptAppointer.RemoveOverlapped(IAppointedConcept,System.Boolean)" />
        public void RemoveOverlapped(IAppointedConcept appointedConcept, bool @remove = false)
        {
            // The remove flag defaults to false and is passed through unchanged.
            CheckIsReadOnly();
            (RealContext as IConceptAppointer)?.RemoveOverlapped(appointedConcept, @remove);
        }

        /// <inheritdoc cref="IConceptAppointer.MoveAppointedConcept(IAppointedConcept)" />
        public void MoveAppointedConcept(IAppointedConcept appointedConcept)
        {
            CheckIsReadOnly();
            (RealContext as IConceptAppointer)?.MoveAppointedConcept(appointedConcept);
        }

        /// <inheritdoc cref="IConceptAppointer.GetPredefinedConcepts" />
        public IList<IConcept> GetPredefinedConcepts()
        {
            // Returns an empty list rather than null when there is no real context appointer.
            return (RealContext as IConceptAppointer)?.GetPredefinedConcepts() ?? new List<IConcept>();
        }

        /// <inheritdoc cref="IConceptAppointer.AppointedConceptDataIndexOf(IAppointedConcept)" />
        public int AppointedConceptDataIndexOf(IAppointedConcept appointedConcept)
        {
            // Same -1 convention as CustomizedAppointedConceptIndexOf.
            return (RealContext as IConceptAppointer)?.AppointedConceptDataIndexOf(appointedConcept) ?? -1;
        }

        /// <inheritdoc cref="IConceptAppointer.AppointedConceptDataMove(System.Int32,System.Int32)" />
        public void AppointedConceptDataMove(int oldPosition, int newPosition)
        {
            // The positions are forwarded as given, after the read-only check.
            CheckIsReadOnly();
            (RealContext as IConceptAppointer)?.AppointedConceptDataMove(oldPosition, newPosition);
        }

        /// <inheritdoc cref="IConceptAppointer.GetAppointedConcept(IConcept)" />
        public IAppointedConcept GetAppointedConcept(IConcept concept)
        {
            // Null when there is no real context appointer.
            return (RealContext as IConceptAppointer)?.GetAppointedConcept(concept);
        }

        /// <inheritdoc cref="IConceptAppointer.OnAppointedConceptChangedRecursive" />
        public void OnAppointedConceptChangedRecursive()
        {
            (RealContext as IConceptAppointer)?.OnAppointedConceptChangedRecursive();
        }

        /// <inheritdoc cref="IConceptAppointer.OnAppointedConceptChanged" />
        public void OnAppointedConceptChanged()
        {
            (RealContext as IConceptAppointer)?.OnAppointedConceptChanged();
        }

        /// <inheritdoc cref="IConceptAppointer.OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept)" />
        public void OnAppointedConceptChangedRecursiveIfInheritable(IAppointedConcept concept)
        {
            (RealContext as IConceptAppointer)?.OnAppointedConceptChangedRecursiveIfInheritable(concept);
        }

        /// <inheritdoc cref="IConceptAppointer.RemoveConceptAndItsOwnRealizations" />
        public bool RemoveConceptAndItsOwnRealizations(IConcept concept)
        {
            // Delegates to the real context and returns false when there is no appointer.
            return (RealContext as IConceptAppointer)?.RemoveConceptAndItsOwnRealizations(concept) ?? false;
        }
        #endregion

        /// <inheritdoc cref="IBusinessProcessTicketContextStorage.SignAllDerived" />
        public void SignAllDerived()
        {
            // Calls SubscribeValue on the IsOverriden member, creating that member first through
            // IsOverridenMember if it does not exist yet.
            IsOverridenMember.SubscribeValue();
        }

        /// <inheritdoc cref="IBusinessProcessTicketContextStorage.CreateApprovementStage" />
        public IApprovementStage CreateApprovementStage(string name)
        {
            // The new stage is created on the stored storage, then its wrapper is looked up in
            // ApprovementStages by StoredStage. First throws InvalidOperationException if the
            // calculated collection does not yet contain a wrapper for the created stage.
            CheckIsReadOnly();
            var createdStoredStage = StoredStorage.CreateApprovementStage(name);
            return ApprovementStages.First(stage => stage.StoredStage == createdStoredStage);
        }

        /// <summary>
        /// Guards every mutator in this class. The exception carries the not-overridden-context
        /// message from the string resources.
        /// </summary>
        private void CheckIsReadOnly()
        {
            if (IsReadOnly) throw new AccessControlException(StringResources.CannotChangeNotOverridenContextException);
        }

        /// <summary>
        /// An item is read-only exactly when it inherits its context, that is, when it has no
        /// stored storage of its own.
        /// </summary>
        private bool IsReadOnly => !IsOverriden;

        #region IIdentificable
        /// <inheritdoc cref="IIdentificable.ObjectId" />
        public int ObjectId { get; }

        /// <inheritdoc cref="IIdentificable.TypeId" />
        public short TypeId { get; }

        /// <inheritdoc cref="IIdentificable.StorageType" />
        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;
        #endregion

        #region IAccessControlContextMember
        /// <inheritdoc cref="IAccessControlContextMember.WriteAccess" />
        public bool WriteAccess => _registry.TicketsManager.Data.Right.IsWrite;
        #endregion

        #region IStoreable
        /// <inheritdoc cref="IStoreable.CalculateRight" />
        public Right? CalculateRight()
        {
            // The provider is created and subscribed only on the first call. Later calls just
            // return the current right from the tickets manager data.
            var ticketsManager = _registry.TicketsManager;
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new StoreablePublisherRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(ticketsManager.Data);
            }
            return ticketsManager.Data.Right;
        }

        /// <inheritdoc cref="IStoreable.IsAlive" />
        public bool IsAlive => true;
        #endregion

        #region IAbleToHaveId
        /// <inheritdoc cref="IAbleToHaveId.Id" />
        public Guid Id => _id;
        #endregion

        #region ISubscriber

        /// <inheritdoc cref="IPublisher.SubscriptionsManager" />
        public ISubscriptionsManager SubscriptionsManager { get; }

        /// <inheritdoc cref="ISubscriber.EventProcessing" />
        public EventProcessing EventProcessing { get; }
        private void EventProcessingMethod(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
        }
        #endregion

        #region IPublisher
        /// <inheritdoc cref="IPublisher.Publishers" />
        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        /// <inheritdoc cref="IPublisher.CanEmit" />
        public bool CanEmit { get => true; set { } }

        /// <inheritdoc cref="IPublisher.Subscribers" />
        public IEnumerable<ISubscriber> Subscribers { get; set; }
        /// <inheritdoc cref="IPublisher.EmitEvent(Event)" />
        public void EmitEvent(Event anEvent)
        {
            // Emitting first means subscribers still receive the Destroyed state change before all
            // of them are detached below. If there is no subscriptions manager, the emit is
            // skipped but the detach check still runs.
            SubscriptionsManager?.EmitEvent(this, anEvent);
             // Хак: для того, чтобы избавиться от несвязанных подписок, если вдруг кто-то Ticket, StructureItemTicketContextStorageStored или ContextStorageHolder
            if (anEvent is StateChangedEvent stateChangedEvent && stateChangedEvent.NewState == ObjectState.Destroyed) this.UnSubscribeAllSubscribers();

        }
        #endregion
    }
}
