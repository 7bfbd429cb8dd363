/*
 * Computes read/write rights for core objects and their members through the access control
 * manager, and enforces them on access. Bulk methods mark objects that are being created (or every
 * uncalculated object in an administration session) with full rights locally, send the rest to the
 * manager in one batch by identifier, and write the results back onto the objects and member
 * slots. Member rights marked auto fall back to the object's own right. A reset pass snapshots old
 * rights, clears them, recomputes objects before members, and then raises change events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Helpers
{
    internal class CalculateRightHelper
    {
        /// <summary>
        /// Batch threshold: the bulk methods do nothing unless there are more than this many
        /// objects, and again unless more than this many remain to query.
        /// </summary>
        private const int MinCountObjects = 20;

        public CalculateRightHelper(IAccessControlManager accessControlManager)
        {
            AccessControlManager = accessControlManager;
        }

        public IAccessControlManager AccessControlManager { get; }

        public Right CalculateRightObject(ICoreObject reference)
        {
            // Transient objects get full rights without asking the manager.
            if (reference.IsTransient)
                return new Right(true, true);
            return AccessControlManager.CalculateRight(reference);
        }

        public void CalculateRightObjects(IReadOnlyCollection<ICoreObject> objects)
        {
            // With 20 or fewer objects the method returns at once and sets no rights.
            if (objects.Count <= MinCountObjects)
                return;

            if (AccessControlManager.IsAdministrationSession)
            {
                foreach (var co in objects)
                {
                    if (!co.CalculatedRights)
                        co.Right = new Right(true, true);
                }

                return;
            }

            // Objects being created get full rights locally; only the rest are counted. For
            // example, 25 objects with 3 already calculated and 2 being created give a count of
            // 20, so no batch is sent.
            var count = 0;
            foreach (var co in objects)
            {
                if (co.CalculatedRights) continue;
                if (co.IsCreating)
                    co.Right = new Right(true, true);
                else
                    count++;
            }

            if (count <= MinCountObjects)
                return;

            using var coList = new ManagedBag<CoreObject>(count);
            coList.AddRange(objects.Cast<CoreObject>().Where(t => !t.CalculatedRights));
            using var identities = new ManagedBag<CoreObjectIdentifier>(coList.Count);
            identities.AddRange(coList.Select(t => t.Identifier));
            var data = AccessControlManager.CalculateRight(identities);
            // Results keyed by identifier; entries flagged default leave the object's right
            // unchanged.
            if (data.Count == 0) return;
            foreach (var co in coList)
            {
                var right = data[co.Identifier];
                if (right.IsDefault) continue;
                co.Right = right.Right;
            }
        }

        public Right CalculateRightMember(ICoreObject obj, IRunTimeClassifierMember member)
        {
            if (obj.IsCreating)
                return new Right(true, true);

            // A role that is not navigable always has full rights.
            if (member is IRunTimeRole role && !role.IsNavigable)
                return new Right(true, true);

            return AccessControlManager.CalculateMemberRight(obj, member.Name);
        }

        public void CalculateRightMember(IReadOnlyCollection<ICoreObject> objects, IRunTimeClassifierMember member)
        {
            if (objects.Count <= MinCountObjects)
                return;

            // The administration branch sets the object-level right, not the member slot.
            if (AccessControlManager.IsAdministrationSession)
            {
                foreach (var co in objects)
                {
                    if (!co.CalculatedRights)
                        co.Right = new Right(true, true);
                }

                return;
            }

            var count = 0;
            foreach (var co in objects.Cast<CoreObject>())
            {
                var right = co.GetMember(member);
                if (right.CalculateRight)
                    continue;
                if (co.IsCreating)
                    right.SetRight(new Right(true, true));
                else
                    count++;
            }

            if (count <= MinCountObjects)
                return;

            using var coList = new ManagedBag<CoreObject>(count);
            // Collects again the objects whose member slot is still uncalculated, matching the
            // ones counted above.
            coList.AddRange(objects.Cast<CoreObject>().Where(t => !t.GetMember(member).CalculateRight));
            using var identities = new ManagedBag<CoreObjectIdentifier>(coList.Count);
            identities.AddRange(coList.Select(t => t.Identifier));
            var data = AccessControlManager.CalculateRight(identities, member.Name);
            if (data.Count > 0)
            {
                // The lists are copied and cleared so they can be refilled with only the objects
                // whose member result is auto and which need an object-level lookup.
                using var objectsForRebuild = coList.ToManagedBag();
                coList.Clear();
                identities.Clear();
                foreach (var co in objectsForRebuild)
                {
                    var right = co.GetMember(member);
                    var memberC = data[co.Identifier];
                    if (memberC.Right.IsAuto)
                    {
                        coList.Add(co);
                        identities.Add(co.Identifier);
                        continue;
                    }

                    // A default member result takes the object's right, unless that is itself
                    // auto, in which case the member result's own non-auto right is used.
                    if (memberC.IsDefault)
                    {
                        var objectRight = co.Right;
                        right.SetRight(objectRight.IsAuto ? memberC.Right : objectRight);
                    }
                    else
                        right.SetRight(memberC.Right);
                }
            }

            // The second, object-level batch runs only when more than 20 objects still need it.
            if (identities.Count <= MinCountObjects)
                return;

            data = AccessControlManager.CalculateRight(identities);
            if (data.Count > 0)
            {
                foreach (var co in coList)
                {
                    var right = co.GetMember(member);
                    var memberC = data[co.Identifier];
                    // Objects whose rights were already calculated keep this three-argument right
                    // on the member slot.
                    var newRight = new Right(true, true, true);
                    if (!co.CalculatedRights)
                    {
                        if (memberC.IsDefault)
                        {
                            newRight = co.Right;
                        }
                        else
                        {
                            co.Right = memberC.Right;
                            newRight = memberC.Right;
                        }
                    }

                    right.SetRight(newRight);
                }
            }
        }

        public void CheckAccessObjectMemberWrite(ICoreObject obj, IRunTimeClassifierMember member)
        {
            var right = obj.GetMemberRight(member);
            // An auto member right defers to the object's right, so the final check is made
            // against whichever right applies.
            if (right.IsAuto)
            {
                right = obj.Right;

                if (!right.IsWrite)
                    throw new AccessWriteDeniedException();
            }

            if (!right.IsWrite)
                throw new AccessWriteDeniedException();
        }

        public bool TryCheckAccessObjectMemberRead(ICoreObject obj, IRunTimeClassifierMember member)
        {
            var right = obj.GetMemberRight(member);
            // Same auto fallback as the write check, but returns false instead of throwing.
            if (right.IsAuto)
                right = obj.Right;

            return right.IsRead;
        }

        public void CheckAccessObjectWrite(ICoreObject reference)
        {
            if (!reference.Right.IsWrite)
                throw new AccessWriteDeniedException();
        }

        public void ResetAllRights(CoreObjectManager manager)
        {
            // The event helper is always released in the finally block; events are emitted only if
            // every class was reset without throwing.
            var helper = EventHelperFactory.EnsureEventHelper(manager);
            try
            {
                foreach (var pairObjs in manager.Repository.ObjectCache.GetObjects())
                {
                    // Cache entries whose class key the model manager cannot resolve are skipped.
                    if (manager.ModelManager.TryGetClass(pairObjs.Key, out var cls))
                    {
                        ResetCalculateRight(pairObjs.Value, cls, helper);
                    }
                }

                helper.Emit();
            }
            finally
            {
                EventHelperFactory.ReleaseEventHelper(helper);
            }
        }

        public void ResetCalculateRight(List<ICoreObject> objects, IRunTimeClass cls, EventHelper events)
        {
            // Snapshot per object: its previous object right plus every member right, used for the
            // change events after recomputation.
            var beforeValues =
                new Dictionary<ICoreObject, Tuple<Right, Dictionary<IRunTimeClassifierMember, Right>>>();
            foreach (var co in objects)
            {
                // Invalid objects are neither snapshotted, reset nor recomputed.
                if(!co.IsValid)
                    continue;
           
                var rigthObj = co.Right;
                var cache = new Dictionary<IRunTimeClassifierMember, Right>();
                foreach (var member in cls.AllMembers)
                {
                    var r = co.GetMemberRight(member);
                    cache.Add(member, r);
                }

                beforeValues.Add(co, Tuple.Create(rigthObj, cache));
                co.ResetRight();
            }

            // Object rights are computed before member rights because the member pass reads the
            // object right for default and auto results; both calls do nothing for 20 or fewer
            // valid objects.
            CalculateRightObjects(beforeValues.Keys);
            foreach (var member in cls.AllMembers)
            {
                CalculateRightMember(beforeValues.Keys.ToList(), member);
            }

            foreach (var pair in beforeValues)
            {
                var obj = pair.Key;
                var oldRight = pair.Value.Item1;
                var newRight = obj.Right;
                // An object event is raised only when the right value changed.
                if (oldRight.Value != newRight.Value)
                {
                    events.NotifyRightChangedEvent(obj, oldRight, newRight);
                }

                foreach (var pairMembers in pair.Value.Item2)
                {
                    var member = pairMembers.Key;
                    var oldRightMember = pairMembers.Value;
                    var newRightMember = obj.GetMemberRight(member);

                    // A member event is raised for every member, whether or not its right changed.
                    events.NotifyMemberRightChangedEvent(obj, member, oldRightMember, newRightMember);
                }
            }
        }
    }
}
