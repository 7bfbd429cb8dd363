/*
 * Takes a snapshot of a CoreObjectTransaction's pending changes in the form the persistence step
 * consumes: objects to insert, association-class objects to insert, identifiers to delete, new
 * member values of existing objects, the current order of changed ordered many-ends, and the list
 * positions of new objects inside ordered collections. The constructor fills the two
 * created-object bags first, because the two order-index extractions read them; everything else
 * comes from the transaction's changer maps through static helpers. Transient and deleted objects
 * are left out throughout. Dispose releases every collection, including the per-object
 * dictionaries nested in the two order-index maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal class TransactionPersistentData : IDisposable
    {
        public TransactionPersistentData(CoreObjectTransaction transaction)
        {
            // Each create changer contributes its target object; transient or deleted targets are
            // skipped.
            foreach (ICoreObject item in transaction.CreateChangers.Values.Select(t => t.TargetObj))
            {
                if (item.IsTransient || item.IsDeleted)
                {
                    continue;
                }

                // A type with no association makes this an ordinary class instance.
                if (item.TypeInfo.Association == null)
                {
                    this.CreatedObjects.Add(item);

                    continue;
                }

                // Otherwise it is an association-class object, kept only if both ends, reached
                // through EndB of the A-to-C and B-to-C associations, resolve to a non-transient
                // object. If either end is null or transient the object goes into neither bag.
                IRunTimeAssociation association = item.TypeInfo.Association;
                IRunTimeAssociationEnd end = association.AssociationAToC.EndB;
                var role = (IRunTimeRole)item.GetRunTimeMember(end);
                ICoreObject value = ((CoreObject)item).GetValueByRole(role, true, DataObjectLoadType.AsExists, false);

                if (value == null || value.IsTransient)
                {
                    continue;
                }

                end = association.AssociationBToC.EndB;
                role = (IRunTimeRole)item.GetRunTimeMember(end);
                value = ((CoreObject)item).GetValueByRole(role, true, DataObjectLoadType.AsExists, false);

                if (value == null || value.IsTransient)
                {
                    continue;
                }

                this.CreatedAssociationClassObjects.Add(item);
            }

            this.DeletedObjects = TransactionPersistentData.ExtractDeleteObjects(transaction);
            this.ModifiedMembers = TransactionPersistentData.ExtractModifiedMember(transaction);
            this.OrderedManyEnd = TransactionPersistentData.ExtractOrderedManyEnd(transaction);

            // Must follow the loop above, which fills CreatedObjects and
            // CreatedAssociationClassObjects.
            this.CreatedObjectOrderIndex = TransactionPersistentData
                .ExtractCreatedObjectOrderIndex(this.CreatedObjects);

            this.CreatedAssociationClassObjectOrderIndex = TransactionPersistentData
                .ExtractCreatedAssociationClassObjectOrderIndex(this.CreatedAssociationClassObjects);
        }

        /// <summary>
        /// Created by the initializer before the constructor body runs, so the loop can add to it.
        /// </summary>
        public ManagedBag<ICoreObject> CreatedObjects { get; } = new ManagedBag<ICoreObject>(0, true);

        public ManagedBag<ICoreObject> CreatedAssociationClassObjects { get; } 
            = new ManagedBag<ICoreObject>(0, true);

        public ManagedBag<CoreObjectIdentifier> DeletedObjects { get; }

        public ModifiedMemberCollection ModifiedMembers { get; }

        public ManyEndChangeOrderedCollection OrderedManyEnd { get; }

        /// <summary>
        /// Per association-class object, the list position stored under each ordered role; objects
        /// with no ordered side get no entry.
        /// </summary>
        public ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>>
            CreatedAssociationClassObjectOrderIndex { get; }

        /// <summary>
        /// Per created object, the position it takes in each ordered parent collection, keyed by
        /// the role that points to that parent.
        /// </summary>
        public ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>>
            CreatedObjectOrderIndex { get; }

        /// <summary>
        /// Groups the current contents of changed ordered many-ends by owner identifier and then by
        /// role. For a many-end holding X, Y, Z the pushed items are (X,-1,0), (Y,-1,1), (Z,-1,2):
        /// each element with -1 in the second slot and its present index in the third.
        /// </summary>
        private static ManyEndChangeOrderedCollection ExtractOrderedManyEnd(CoreObjectTransaction transaction)
        {
            var orderableMembers = new ManyEndChangeOrderedCollection(transaction);

            foreach (KeyValuePair<DataObjectMemberKey, ManagedBag<Engine.Concurrency.Package.ChangerDatas.ManyEndChangerData>> item 
                in transaction.ManyEndChangers)
            {
                // The member comes from the first changer of the group; an empty group gives null
                // and is then skipped by the owner check.
                var member = (IManyEndMember)item.Value
                    .Select(t => (CoreObjectMember)t.Member)
                    .FirstOrDefault();

                ICoreObject owner = member?.Owner;

                if (owner is null || owner.IsTransient || owner.IsDeleted)
                {
                    continue;
                }

                // The role is read before an association-class member is swapped for its target
                // member, so grouping stays under the original role while identifiers come from
                // the target.
                IRunTimeRole roleEnd = ((IRoleMember)member).TypeInfo;

                if (!roleEnd.IsOrdered)
                {
                    continue;
                }

                if (!orderableMembers.TryGetValue(owner.Identifier, out ManyEndMoveItemDataCollection oneEndMembers))
                {
                    oneEndMembers = new ManyEndMoveItemDataCollection();
                    orderableMembers.Add(owner.Identifier, oneEndMembers);
                }

                if (!oneEndMembers.TryGetValue(roleEnd, out MoveItemDataCollection pairs))
                {
                    pairs = new MoveItemDataCollection();
                    oneEndMembers.Add(roleEnd, pairs);
                }

                if (member is AssociationClassManyEndMember associationClassManyEndMember)
                {
                    member = associationClassManyEndMember.TargetMember;
                }

                IReadOnlyList<CoreObjectIdentifierEx> objects = member.GetIdentifiers();

                for (int i = 0; i < objects.Count; i++)
                {
                    CoreObjectIdentifierEx value = objects[i];
                    pairs.Push(new MoveItemData(value.Identifier, -1, i));
                }
            }

            return orderableMembers;
        }

        /// <summary>
        /// Only the delete changers' identifiers are kept; capacity is preset to their count.
        /// </summary>
        private static ManagedBag<CoreObjectIdentifier> ExtractDeleteObjects(CoreObjectTransaction transaction)
        {
            var deleteObjects = new ManagedBag<CoreObjectIdentifier>(transaction.DeleteChangers.Count, true);
            deleteObjects.AddRange(transaction.DeleteChangers.Keys);
            return deleteObjects;
        }

        /// <summary>
        /// Collects new values of changed members on objects that already exist; created owners are
        /// skipped, being handled through CreatedObjects, and transient or deleted owners as well.
        /// </summary>
        private static ModifiedMemberCollection ExtractModifiedMember(CoreObjectTransaction transaction)
        {
            var members = new ModifiedMemberCollection();

            foreach (KeyValuePair<DataObjectMemberKey, ManagedBag<Engine.Concurrency.Package.ChangerDatas.MemberChangerData>> item 
                in transaction.MemberChangers)
            {
                var owner = (CoreObject)item.Value
                    .Select(t => ((CoreObjectMember)t.Member).Owner)
                    .FirstOrDefault();

                if (owner is null || owner.IsTransient || owner.IsCreated || owner.IsDeleted)
                {
                    continue;
                }

                ICoreObjectMember member = owner.GetMember(item.Key);

                // Each changer of the member adds an entry in turn; changers that are neither
                // attribute nor one-end changers are ignored.
                foreach (Engine.Concurrency.Package.ChangerDatas.MemberChangerData changer in item.Value)
                {
                    if (changer is Engine.Concurrency.Package.ChangerDatas.AttributeChangerData attributeChanger)
                    {
                        members.Add(owner.Identifier, member.TypeInfo, attributeChanger.NewValue);

                        continue;
                    }

                    if (changer is Engine.Concurrency.Package.ChangerDatas.OneEndChangerData oneEndChanger)
                    {
                        var newObject = oneEndChanger.NewValue as ICoreObject;
                        // A one-end reference to a transient object is recorded as null rather
                        // than as that object.
                        bool isTransient = newObject != null && newObject.IsTransient;
                        members.Add(owner.Identifier, member.TypeInfo, isTransient ? null : oneEndChanger.NewValue);
                    }
                }
            }

            return members;
        }

        /// <summary>
        /// For each created object, finds the single-valued roles outside any association class
        /// whose opposite end is a multiple, ordered collection, and records where the object sits
        /// in the parent's collection. Example: if the parent's ordered list reads A, B, new, the
        /// entry under that role is 2. A null parent adds nothing, and an object with no parent of
        /// this kind gets no entry.
        /// </summary>
        private static ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>> 
            ExtractCreatedObjectOrderIndex(IReadOnlyList<ICoreObject> createdObjects)
        {
            var compositeObjects = new ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>>(0, true);

            foreach (CoreObject createdObject in createdObjects.Where(t => !t.IsDeleted).OfType<CoreObject>())
            {
                foreach (IRunTimeRole role in createdObject.TypeInfo.AllRoles
                    .Where(item => !item.IsMultiple && item.AssociationClassInfo == null)
                    .ToList())
                {
                    if (!(role.AssociationEnd.OtherEnd.IsMultiple && role.AssociationEnd.OtherEnd.IsOrdered))
                    {
                        continue;
                    }

                    var parent = (CoreObject)createdObject.GetValueByRole(
                        role, true, DataObjectLoadType.AsModification, false);

                    if (parent is null)
                    {
                        continue;
                    }

                    // One index dictionary is kept per object and shared by all its matching
                    // roles.
                    if (!compositeObjects.TryGetValue(createdObject, out ManagedDictionary<IRunTimeRole, int> orderIndex))
                    {
                        orderIndex = new ManagedDictionary<IRunTimeRole, int>(0, true);
                        compositeObjects.Add(createdObject, orderIndex);
                    }
                    int index = parent.GetManyEndMember(role.AssociationEnd.OtherEnd).IndexOf(createdObject);
                    orderIndex.Add(role, index);
                }
            }

            return compositeObjects;
        }

        /// <summary>
        /// Handles association-class objects with exactly two single-valued roles into their own
        /// association; any other count skips the object. An entry is created only when at least
        /// one role's source end is ordered, then filled once for each ordered side.
        /// </summary>
        private static ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>>
           ExtractCreatedAssociationClassObjectOrderIndex(IReadOnlyList<ICoreObject> associationClassObjects)
        {
            var compositeObjects = new ManagedDictionary<ICoreObject, ManagedDictionary<IRunTimeRole, int>>(0, true);

            foreach (ICoreObject createdObject in associationClassObjects)
            {
                IRunTimeClass associationClass = createdObject.TypeInfo;
                List<IRunTimeRole> roles = createdObject.TypeInfo.AllRoles
                    .Where(item => !item.IsMultiple && item.AssociationClassInfo != null 
                        && item.AssociationClassInfo.Association == associationClass.Association)
                    .ToList();

                if (roles.Count != 2)
                {
                    continue;
                }

                IRunTimeRole memberA = roles[0];
                IRunTimeRole memberB = roles[1];

                if (!(memberA.AssociationClassInfo.SourceEnd.IsOrdered || memberB.AssociationClassInfo.SourceEnd.IsOrdered))
                {
                    continue;
                }

                var orderIndex = new ManagedDictionary<IRunTimeRole, int>(0, true);
                compositeObjects.Add(createdObject, orderIndex);

                // For ordered side A the index is stored under memberA and read from the
                // collection on the object reached through memberB; side B mirrors this.
                if (memberA.AssociationClassInfo.SourceEnd.IsOrdered)
                {
                    TransactionPersistentData.FillOrderIndex(createdObject, memberB, memberA, ref orderIndex);
                }

                if (memberB.AssociationClassInfo.SourceEnd.IsOrdered)
                {
                    TransactionPersistentData.FillOrderIndex(createdObject, memberA, memberB, ref orderIndex);
                }
            }

            return compositeObjects;
        }

        /// <summary>
        /// Loads the object at oneEndMemberA, takes its many-end for oneEndMemberB's source end,
        /// and stores under oneEndMemberB the index of the identifier that oneEndMemberB
        /// references. Example: if that list holds P, Q, R and the reference is Q, the stored value
        /// is 1.
        /// </summary>
        private static void FillOrderIndex(ICoreObject obj, IRunTimeRole oneEndMemberA, IRunTimeRole oneEndMemberB, 
            ref ManagedDictionary<IRunTimeRole, int> orderIndex)
        {
            CoreObjectIdentifier id = obj.GetMemberReference(oneEndMemberB, true);

            int index = ((CoreObject)((CoreObject)obj).GetValueByRole(
                oneEndMemberA, true, DataObjectLoadType.AsModification, false))
                .GetManyEndMember(oneEndMemberB.AssociationClassInfo.SourceEnd)!.IndexOf(id);

            orderIndex.Add(oneEndMemberB, index);
        }

        public void Dispose()
        {
            CreatedObjects?.Dispose();
            CreatedAssociationClassObjects?.Dispose();
            DeletedObjects?.Dispose();
            ModifiedMembers?.Dispose();
            OrderedManyEnd?.Dispose();

            // Each nested index dictionary is reached through the outer map's values and released
            // before the outer map itself is disposed.
            foreach (ManagedDictionary<IRunTimeRole, int> value in CreatedObjectOrderIndex.Values)
            {
                value.Dispose();
            }

            CreatedObjectOrderIndex.Dispose();

            foreach (ManagedDictionary<IRunTimeRole, int> value in CreatedAssociationClassObjectOrderIndex.Values)
            {
                value.Dispose();
            }

            CreatedAssociationClassObjectOrderIndex.Dispose();
        }
    }
}
