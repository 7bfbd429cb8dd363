/*
 * Links and unlinks the many end of a one-to-many association through the one-to-many routines of
 * SynchronizationValueHelper. The add and remove hooks always return true.
 */
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;

internal class OneToManyEndMember : ManyEndMember
{
    public OneToManyEndMember(ICoreObject owner, IRunTimeClassifierMember typeInfo)
        : base(owner, typeInfo)
    { }

    protected override bool AddSynchronization(ICoreObject obj, bool trackChanges, bool checkAccess)
    {
        SynchronizationValueHelper.AddOneToManyEnd(Manager, Owner, TypeInfo, obj, trackChanges, checkAccess);
        return true;
    }

    protected override bool RemoveSynchronization(ICoreObject obj, bool trackChanges, bool checkAccess)
    {
        SynchronizationValueHelper.RemoveOneToManyEnd(Manager, Owner, TypeInfo, obj, trackChanges, checkAccess);
        return true;
    }
}
