using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;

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
        /// Objects deleted elsewhere leave this manager; created ones are read when first asked
        /// for; changed ones that are loaded here are read again.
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

            var changed = package.ModifiedObjects
                .Concat(package.ModifiedPrimitiveEnds.Keys)
                .Concat(package.ModifiedOneEnds.Keys)
                .Where(id => !package.DeletedObjects.Contains(id))
                .ToHashSet();
            foreach (var id in changed)
            {
                if (_repository.ObjectCache.TryGetObject(id, out var obj))
                {
                    _repository.RefreshDataObject(obj, false, true);
                    log?.Add($"UPD {id}");
                }
            }
        }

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
