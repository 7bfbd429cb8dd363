/*
 * Represents the many-to-many end of an association and hands most of its work to a paired
 * association class end member. That member is attached through SetAssociationClassEndMember, and
 * it must be set before NeedFetch, IsModified, Fetch, GetIfExists or Move are used, because each
 * of them reads it directly. Adds and removes go through the many-to-many routines of
 * SynchronizationValueHelper. Changing calls take the owner's lock first and then this member's
 * Locker.
 */
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;

internal class ManyToManyEndMember : ManyEndMember, IManyToManyEndMember
{
    public ManyToManyEndMember(ICoreObject owner, IRunTimeClassifierMember typeInfo)
        : base(owner, typeInfo)
    { }

    public AssociationClassManyEndMember AssociationClassManyEndMember { get; private set; }

    public void SetAssociationClassEndMember(AssociationClassManyEndMember associationClassManyEndMember)
    {
        AssociationClassManyEndMember = associationClassManyEndMember;
    }

    public override bool NeedFetch => AssociationClassManyEndMember.NeedFetch;

    public override bool IsModified => AssociationClassManyEndMember.IsModified;

    protected override IManyEndCollection CreateInternalItems() => new ManyToManyEndCollection(this);

    /// <summary>
    /// The role argument is ignored. Items are loaded through the association class member for this
    /// end's TypeInfo, under Locker.
    /// </summary>
    protected override void Fetch(IRunTimeRole role, DataObjectLoadType loadType = DataObjectLoadType.String)
    {
        lock (Locker)
            AssociationClassManyEndMember.InnerFetchItems(TypeInfo, loadType);
    }

    /// <summary>
    /// Returns null for a null or deleted object, a deleted owner, or no read access. Otherwise it
    /// fetches the association class items as strings and looks the object up by its identifier.
    /// Any exception is passed to Global.ExceptionHandler and the result is thrown.
    /// </summary>
    public ICoreObject GetIfExists(ICoreObject obj)
    {
        if (obj == null || obj.InDeletedState || Owner is { InDeletedState: true })
            return null;

        if (!AccessRead)
            return null;

        try
        {
            lock (Locker)
            {
                var item = AssociationClassManyEndMember.FetchItems(DataObjectLoadType.String);
                return ((IAssociationClassCollection)item).TryGetValue(obj.Identifier, out ICoreObject result) ? result : default;
            }
        }
        catch (Exception e)
        {
            throw Global.ExceptionHandler(e);
        }
    }

    /// <summary>
    /// Returns the existing linked object if there is one. Otherwise it creates the link with
    /// change tracking and access checks on. Write access is checked only for a navigable end. It
    /// returns null under the same input conditions as GetIfExists.
    /// </summary>
    public ICoreObject Ensure(ICoreObject obj)
    {
        if (obj == null || obj.InDeletedState || Owner is { InDeletedState: true })
            return null;

        Owner.Lock();
        try
        {
            CheckChangeValue();

            try
            {
                lock (Locker)
                {
                    // GetIfExists takes Locker again on the same thread, which C# lock allows.
                    var ret = GetIfExists(obj);
                    if (ret != null)
                        return ret;

                    CheckChangeValue();

                    if (TypeInfo.IsNavigable)
                        CheckAccessWrite();

                    ret = SynchronizationValueHelper.AddManyToManyEnd(Manager, Owner, TypeInfo, obj, true, true);
                    return ret;
                }
            }
            catch (Exception e)
            {
                throw Global.ExceptionHandler(e);
            }
        }
        finally
        {
            Owner.Unlock();
        }
    }

    public override void Add(ICoreObject obj)
    {
        // Adding to a deleted or disconnected owner does nothing and raises no error.
        if (Owner.IsDeleted || Owner.IsDisconnected)
            return;

        Owner.Lock();
        try
        {
            lock (Locker)
                base.Add(obj);
        }
        finally
        {
            Owner.Unlock();
        }
    }

    public override void AddRange(IEnumerable<ICoreObject> collection)
    {
        // The owner lock is held across the whole loop, so the items are added as one step, while
        // each Add also takes it.
        Owner.Lock();
        try
        {
            foreach (var obj in collection)
                Add(obj);
        }
        finally
        {
            Owner.Unlock();
        }
    }

    /// <summary>
    /// Always reports success, whatever the helper does.
    /// </summary>
    protected override bool AddSynchronization(ICoreObject reference, bool trackChanges, bool checkAccess)
    {
        SynchronizationValueHelper.AddManyToManyEnd(Manager, Owner, TypeInfo, reference, trackChanges, checkAccess);
        return true;
    }

    protected override bool RemoveSynchronization(ICoreObject reference, bool trackChanges, bool checkAccess)
    {
        SynchronizationValueHelper.RemoveManyToManyEnd(Manager, Owner, TypeInfo, reference, trackChanges, checkAccess);
        return true;
    }

    public override Common.Identificable.CoreObjectIdentifierEx Move(int oldIndex, int newIndex)
    {
        return AssociationClassManyEndMember.Move(oldIndex, newIndex);
    }
}
