using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager
{
    /// <summary>
    /// Brings objects this manager already holds up to date: from storage (Refresh), or from the
    /// changes another session published (an update package). Events collected on the way are sent
    /// by EmitEvents.
    /// </summary>
    internal sealed class CoreObjectUpdateHandler : IDisposable
    {
        private readonly CoreObjectManager _manager;
        private readonly CoreObjectRepository _repository;
        private EventHelper _events;

        public CoreObjectUpdateHandler(CoreObjectManager manager, CoreObjectRepository repository)
        {
            _manager = manager;
            _repository = repository;
            _events = EventHelperFactory.EnsureEventHelper(manager);
        }

        public void Update(ICoreObject obj, bool cascade)
        {
            Update(obj, cascade, new HashSet<CoreObjectIdentifier>());
        }

        private void Update(ICoreObject obj, bool cascade, HashSet<CoreObjectIdentifier> done)
        {
            if (obj == null || obj.IsTransient || !done.Add(obj.Identifier))
            {
                return;
            }
            _repository.RefreshDataObject(obj, true, true);
            if (!cascade)
            {
                return;
            }
            foreach (var role in obj.TypeInfo.AllRoles.Where(r => r.IsComposite && !r.IsMultiple))
            {
                Update(obj.GetValueByRole(role, false), true, done);
            }
        }

        /// <summary>
        /// Objects deleted elsewhere leave this manager; created ones are read, which puts them into
        /// the loaded all-instances collections; changed ones that are loaded here are read again, and
        /// links added or removed elsewhere reach the loaded many-ends.
        /// </summary>
        public void Update(CoreObjectUpdatePackage package, List<string> log)
        {
            foreach (var id in package.DeletedObjects)
            {
                if (_repository.ObjectCache.TryGetObject(id, out var obj))
                {
                    var old = obj.State;
                    obj.SetState(ObjectState.Deleted);
                    _manager.Remove(obj);
                    _events.NotifyChangedStateEvent(obj, old, ObjectState.Deleted);
                    log?.Add($"DEL {id}");
                }
            }

            foreach (var id in package.CreatedObjects)
            {
                _manager.GetObject(id);
                log?.Add($"NEW {id}");
            }
            UpdateManyEnds(package.AddedManyEnd, true);
            UpdateManyEnds(package.RemovedManyEnd, false);

            var changed = package.ModifiedObjects
                .Concat(package.ModifiedPrimitiveEnds.Keys)
                .Concat(package.ModifiedOneEnds.Keys)
                .Where(id => !package.DeletedObjects.Contains(id))
                .ToHashSet();
            foreach (var id in changed)
            {
                // An object changed in an open transaction here keeps its changes: its commit writes them.
                if (_repository.ObjectCache.TryGetObject(id, out var obj) && !ChangedHere(id))
                {
                    _repository.RefreshDataObject(obj, false, true);
                    // Subscribers read the values again.
                    if (package.ModifiedPrimitiveEnds.TryGetValue(id, out var indexes))
                        foreach (var index in indexes)
                            _events.NotifyValueChanged(id, obj.TypeInfo[index]);
                    log?.Add($"UPD {id}");
                }
            }
        }

        /// <summary>
        /// A many-end not read yet here reads the links from storage when first asked for. An
        /// association class's end holds each item with its link object, and its many-to-many end
        /// (which reads the same pairs) changes with it.
        /// </summary>
        private void UpdateManyEnds(Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> ends, bool added)
        {
            foreach (var (id, roles) in ends)
                if (_repository.ObjectCache.TryGetObject(id, out var owner))
                    foreach (var (index, items) in roles)
                        if (((CoreObject)owner).TryGetManyEndMember((IRunTimeRole)owner.TypeInfo[index], out var member) && !member.NeedFetch)
                            foreach (var (item, link) in items.Where(pair => member.InternalItems.Contains(pair.Key) != added))
                            {
                                var target = (member as AssociationClassManyEndMember)?.TargetMember;
                                if (added)
                                {
                                    if (member.InternalItems is IAssociationClassCollection pairs)
                                        pairs.Add(new CoreObjectIdentifierEx(item), new CoreObjectIdentifierEx(link));
                                    else
                                        member.InternalItems.Add(new CoreObjectIdentifierEx(item));
                                    _events.NotifyAddCollectionChanged(id, member.TypeInfo, target == null ? item : link);
                                    if (target != null)
                                        _events.NotifyAddCollectionChanged(id, target.TypeInfo, item);
                                }
                                else
                                {
                                    member.InternalItems.Remove(item);
                                    _events.NotifyRemoveCollectionChanged(id, member.TypeInfo, target == null ? item : link);
                                    if (target != null)
                                        _events.NotifyRemoveCollectionChanged(id, target.TypeInfo, item);
                                }
                            }
        }

        private bool ChangedHere(CoreObjectIdentifier id) =>
            _repository.TransactionManager.Cast<CoreObjectTransaction>().Any(t => t.MemberChangers.Keys.Any(key => key.OwnerId.Equals(id)));

        public void EmitEvents()
        {
            _events?.Emit();
        }

        public void Dispose()
        {
            if (_events != null)
            {
                EventHelperFactory.ReleaseEventHelper(_events);
                _events = null;
            }
        }
    }
}
