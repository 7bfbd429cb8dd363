/*
 * Keeps a stack of nested Transactions over one object space. StartTransaction pushes a
 * transaction, and commit or rollback always acts on the top one. The register methods write into
 * the top transaction. When an inner transaction commits, its records are replayed into the
 * transaction below it, so everything ends up in the outermost one. The BeforeLastCommit event
 * gets those records just before the outermost commit. One lock guards the stack; C# locks are
 * re-entrant, which the nested locking from CommitTransaction through OnAfterCommit into the
 * register methods relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions;

public class TransactionManager
{
    private readonly object _locker = new();
    private readonly Stack<Transaction> _transactions = new();

    public TransactionManager(IObjectSpace objectSpace)
    {
        ObjectSpace = objectSpace;
    }

    public bool IsImporter { get; set; }

    public IObjectSpace ObjectSpace { get; }

    public event BeforeLastCommitHandler BeforeLastCommit;

    public Transaction StartTransaction()
    {
        Transaction transaction;
        lock (_locker)
        {
            transaction = new Transaction(this, ObjectSpace.BeginTransaction());
            _transactions.Push(transaction);
        }

        return transaction;
    }

    public Transaction GetActiveTransaction()
    {
        lock (_locker)
        {
            // Returns null when no transaction is open; EnsureActiveTransaction throws instead.
            return _transactions.Count > 0 ? _transactions.Peek() : null;
        }
    }

    /// <summary>
    /// Every register method goes through here, so registering with no open transaction throws
    /// InvalidOperationException.
    /// </summary>
    private Transaction EnsureActiveTransaction()
    {
        lock (_locker)
        {
            if (_transactions.Count == 0)
                throw new InvalidOperationException(StringResources.TransactionManagerHaveNotActiveTransactionException);
            return _transactions.Peek();
        }
    }

    public void CommitTransaction()
    {
        lock (_locker)
        {
            Transaction transaction = EnsureActiveTransaction();
            // The event fires only for the outermost transaction (stack count 1), and it fires
            // before Commit, while that transaction is still open.
            if (_transactions.Count == 1)
                OnBeforeLastCommit(transaction);
            transaction.Commit();
            // If Commit throws, the transaction stays on top of the stack, where
            // RollbackTransaction can still reach it.
            _transactions.Pop();
            OnAfterCommit(transaction);
        }
    }

    public void PreCommitTransaction()
    {
        lock (_locker)
        {
            // Only the outermost transaction can run the event early; nested levels are ignored.
            if (_transactions.Count != 1)
                return;
            Transaction transaction = EnsureActiveTransaction();
            OnBeforeLastCommit(transaction);
        }
    }

    public void RollbackTransaction()
    {
        lock (_locker)
        {
            Transaction activeTransaction = EnsureActiveTransaction();
            try
            {
                activeTransaction.Rollback();
            }
            finally
            {
                // The finally pops and disposes the transaction even if Rollback throws, so a
                // failed rollback still leaves the stack one level shorter.
                _transactions.Pop();
                activeTransaction.Dispose();
            }
        }
    }

    private void OnAfterCommit(Transaction transaction)
    {
        try
        {
            // This check runs after the Pop. A count of zero means the outermost transaction just
            // committed, so there is nothing to merge. Otherwise the records go into the new top
            // of the stack, which is the parent.
            if (_transactions.Count == 0)
                return;
            foreach (IModelObject propertyValueOwner in transaction.AutoModifiedObjectSet)
                RegisterAutoModifiedObject(propertyValueOwner, true);
            foreach (var manual in transaction.ManualModifiedObjectSet)
            foreach (IModelObject propDef in manual.Value)
                RegisterManualModifiedObject(manual.Key, propDef);
            // Owners not yet in the parent are appended in this dictionary's enumeration order;
            // flags for owners already in the parent are OR-ed in.
            foreach (var pair in transaction.AutoSerialNumberFlags)
                RegisterAutoSerialNumberOwner(pair.Key, pair.Value);
            foreach (ISerialNumberOwner serialNumberOwner in transaction.ManualSerialNumberOwners)
                RegisterManualSerialNumberOwner(serialNumberOwner);
        }
        finally
        {
            // The committed child is disposed whether the merge succeeds or not, and also when it
            // was the outermost transaction.
            transaction.Dispose();
        }
    }

    private void OnBeforeLastCommit(Transaction transaction)
    {
        if (transaction.IsPreCommit)
            return;
        transaction.IsPreCommit = true;
        // The delegate is copied into a local so that the null check and the call use the same
        // delegate.
        BeforeLastCommitHandler beforeLastCommit = BeforeLastCommit;
        // Builds the flags list in the order of the owners list. For example, owners [A, B] with
        // flags {A: X, B: Y|Z} give [X, Y|Z].
        var serialNumberFlags = transaction.AutoSerialNumberOwners.Select(t => transaction.AutoSerialNumberFlags[t]).ToList();
        if (beforeLastCommit == null)
            return;
        beforeLastCommit(this, new BeforeLastCommitEventArgs(transaction.AutoModifiedObjectSet, transaction.ManualModifiedObjectSet, transaction.AutoSerialNumberOwners, serialNumberFlags, transaction.ManualSerialNumberOwners));
    }

    public void Clear()
    {
        lock (_locker)
        {
            // Drops every tracked transaction without committing, rolling back or disposing it.
            _transactions.Clear();
        }
    }

    public void RegisterAutoModifiedObject(IModelObject propertyValueOwner, bool force = false)
    {
        // Without force, the call is ignored while the object space is in exclusive mode. A null
        // ObjectSpace does not match the pattern, so registration goes ahead.
        if (force == false)
            if (ObjectSpace is { IsExclusiveMode: true })
                return;
        lock (_locker)
        {
            Transaction transaction = EnsureActiveTransaction();
            transaction.AutoModifiedObjectSet.Add(propertyValueOwner);
        }
    }

    public void RegisterManualModifiedObject(IModelObject propertyValueOwner, IModelObject propDef)
    {
        lock (_locker)
        {
            Transaction transaction = EnsureActiveTransaction();
            // Creates the owner's set on first use; recording the same object again is a no-op.
            if (!transaction.ManualModifiedObjectSet.TryGetValue(propertyValueOwner, out HashSet<IModelObject> modelObjectSet))
            {
                modelObjectSet = new HashSet<IModelObject>();
                transaction.ManualModifiedObjectSet.Add(propertyValueOwner, modelObjectSet);
            }

            modelObjectSet.Add(propDef);
        }
    }

    public void RegisterAutoSerialNumberOwner(ISerialNumberOwner serialNumberOwner, SerialNumberFlags flags)
    {
        lock (_locker)
        {
            Transaction transaction = EnsureActiveTransaction();
            // Registering A with X and then A with Y leaves A in the owners list once, with flags
            // X|Y.
            if (transaction.AutoSerialNumberFlags.TryGetValue(serialNumberOwner, out SerialNumberFlags serialNumberFlags))
            {
                transaction.AutoSerialNumberFlags[serialNumberOwner] = serialNumberFlags | flags;
            }
            else
            {
                transaction.AutoSerialNumberOwners.Add(serialNumberOwner);
                transaction.AutoSerialNumberFlags[serialNumberOwner] = flags;
            }
        }
    }

    public void RegisterManualSerialNumberOwner(ISerialNumberOwner serialNumberOwner)
    {
        lock (_locker)
        {
            Transaction transaction = EnsureActiveTransaction();
            // Registering an owner that is already in the set has no effect.
            transaction.ManualSerialNumberOwners.Add(serialNumberOwner);
        }
    }
}
