/*
 * Overlays a transaction's pending many-end changes onto a collection that a caller has already
 * filled. Each select method first asks the parent transaction, if there is one, to apply its own
 * changes to the same collection, then replays this transaction's changers recorded for the owner
 * and role. Nested transactions therefore see the changes of all their ancestors, applied from the
 * outermost inward. An inactive transaction leaves the collection untouched, and any failure is
 * passed through Global.ExceptionHandler before being rethrown.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data;
using Welletec.Polynom.Engine.Core.Entity.Object.Member.ManyEnd;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Helpers;

internal class TransactionSelectHelper
{
    private readonly CoreObjectTransaction _transaction;

    public TransactionSelectHelper(CoreObjectTransaction transaction)
    {
        _transaction = transaction;
    }

    private bool IsActive => _transaction.IsActive;

    private CoreObjectTransaction? Parent => _transaction.Parent;

    public void SelectAssociatedObjects(ICoreObject owner, IRunTimeRole targetRole,
        IManyEndCollection collection)
    {
        // The active check comes before the argument checks, so an inactive transaction returns
        // silently even for null arguments.
        if (!IsActive)
        {
            return;
        }

        ArgumentNullException.ThrowIfNull(owner, nameof(owner));
        ArgumentNullException.ThrowIfNull(targetRole, nameof(targetRole));
        ArgumentNullException.ThrowIfNull(collection, nameof(collection));

        try
        {
            // Ancestor changes are applied first, so this transaction's changers act on a
            // collection that already reflects them.
            Parent?.GetSelector().SelectAssociatedObjects(owner, targetRole, collection);

            // Only to-many role kinds are handled. Any other kind reaches the throw below, which
            // the catch block hands to the exception handler.
            if (targetRole.Kind is MultiplicityKind.ManyToMany or MultiplicityKind.OneToMany)
            {
                var ownerKey = new DataObjectMemberKey(owner.Identifier, targetRole.Index);
                if (_transaction.ManyEndChangers.TryGetValue(ownerKey, out var ownerChangers))
                {
                    foreach (var manyChanger in ownerChangers)
                    {
                        switch ((ManyEndAction)manyChanger.Action)
                        {
                            case ManyEndAction.Move:
                                {
                                    var changerData = (MoveManyEndChangerData)manyChanger;
                                    var data = new MoveItemData(changerData.Item, changerData.OldIndex, changerData.NewIndex);
                                    // A negative new index leaves the item where it is. An index
                                    // past the end is clamped to the last slot; for example, a new
                                    // index of 5 in a collection with a RawCount of 3 becomes 2.
                                    if (data.NewIndex >= 0)
                                    {
                                        var demondIndex = data.NewIndex;
                                        var index = collection.IndexOf(data.Identifier);
                                        // A moved item that is absent from the collection is
                                        // skipped.
                                        if (index >= 0)
                                        {
                                            if (collection.RawCount <= demondIndex)
                                            {
                                                demondIndex = collection.RawCount - 1;
                                            }
                                            collection.Move(index, demondIndex);
                                        }
                                    }
                                    break;
                                }
                            case ManyEndAction.Add:
                                // An add is skipped when the item is already present, so replaying
                                // a change the fetched data already holds creates no duplicate.
                                if (!collection.Contains(manyChanger.Item))
                                {
                                    collection.Add((ICoreObject)manyChanger.ItemObj);
                                }
                                break;
                            case ManyEndAction.Remove:
                                collection.Remove(manyChanger.Item);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException(nameof(ManyEndChangerData.Action));
                        }
                    }
                }

                return;
            }

            throw new ArgumentOutOfRangeException(nameof(targetRole.Kind));
        }
        catch (Exception ex)
        {
            throw Global.ExceptionHandler(ex);
        }
    }

    public void SelectAssociationObjects(ICoreObject owner, IRunTimeRole ownerRole,
        IAssociationClassCollection fetchCollection)
    {
        if (!IsActive)
        {
            return;
        }

        ArgumentNullException.ThrowIfNull(owner, nameof(owner));
        ArgumentNullException.ThrowIfNull(ownerRole, nameof(ownerRole));
        ArgumentNullException.ThrowIfNull(fetchCollection, nameof(fetchCollection));

        try
        {
            Parent?.GetSelector().SelectAssociationObjects(owner, ownerRole, fetchCollection);

            var key = new DataObjectMemberKey(owner.Identifier, ownerRole.Index);
            if (!_transaction.ManyEndChangers.TryGetValue(key, out var ownerChangers))
            {
                return;
            }

            // Only pair changers carry an association object, so all other changers are ignored
            // here. Moves do not affect this keyed collection.
            foreach (var manyChanger in ownerChangers.OfType<PairManyEndChangerData>())
            {
                switch ((ManyEndAction)manyChanger.Action)
                {
                    case ManyEndAction.Move:
                        // nothing
                        break;
                    case ManyEndAction.Add:
                        if (!fetchCollection.ContainsKey(manyChanger.Item))
                        {
                            var obj = (ICoreObject)manyChanger.ItemObj;
                            var assObj = (ICoreObject)manyChanger.AssociationObj;
                            fetchCollection.Add(obj, assObj);
                        }
                        break;
                    case ManyEndAction.Remove:
                        // A remove takes effect only when the stored association object equals the
                        // one recorded by the changer, so an entry that now points to a different
                        // association object is kept.
                        if (fetchCollection.TryGetValue(manyChanger.Item, out CoreObjectIdentifier assemblyItem) && manyChanger.AssociationItem.Equals(assemblyItem))
                        {
                            fetchCollection.Remove(manyChanger.Item);
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(ManyEndChangerData.Action));
                }
            }
        }
        catch (Exception ex)
        {
            throw Global.ExceptionHandler(ex);
        }
    }
}
