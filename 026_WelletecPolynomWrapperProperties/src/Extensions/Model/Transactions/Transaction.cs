/*
 * Wraps one object-space transaction together with the records that TransactionManager gathers
 * while it is open: modified objects and serial-number owners. When a nested transaction commits,
 * the manager copies these records into the parent transaction. Commit, Rollback, IsActive and
 * both ids pass straight through to the wrapped transaction.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.SerialNumbersPackage;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions;

public class Transaction : IIdentificable, IDisposable
{
    private readonly IObjectSpaceTransaction _objectSpaceTransaction;

    public readonly HashSet<IModelObject> AutoModifiedObjectSet = new();
    /// <summary>
    /// Holds the OR-combined flags for each owner, while AutoSerialNumberOwners keeps the order in
    /// which owners were first registered. TransactionManager updates the two together.
    /// </summary>
    public readonly Dictionary<ISerialNumberOwner, SerialNumberFlags> AutoSerialNumberFlags = new();
    public readonly List<ISerialNumberOwner> AutoSerialNumberOwners = new();
    /// <summary>
    /// Maps each modified owner to the set of model objects recorded against it.
    /// </summary>
    public readonly Dictionary<IModelObject, HashSet<IModelObject>> ManualModifiedObjectSet = new();

    public readonly HashSet<ISerialNumberOwner> ManualSerialNumberOwners = new();

    public Transaction(TransactionManager transactionManager, IObjectSpaceTransaction objectSpaceTransaction)
    {
        _objectSpaceTransaction = objectSpaceTransaction;
        TransactionManager = transactionManager;
        IsPreCommit = false;
    }

    public TransactionManager TransactionManager { get; }

    public IObjectSpace ObjectSpace => TransactionManager.ObjectSpace;

    public bool IsActive => _objectSpaceTransaction.IsActive;

    /// <summary>
    /// Set when the before-last-commit event first fires for this transaction, so calling
    /// PreCommitTransaction and then CommitTransaction raises the event only once.
    /// </summary>
    public bool IsPreCommit { get; set; }

    public int ObjectId => _objectSpaceTransaction.Id;

    public short TypeId => _objectSpaceTransaction.TypeId;

    public void Commit()
    {
        _objectSpaceTransaction.Commit();
    }

    public void Rollback()
    {
        _objectSpaceTransaction.Rollback();
    }

    public void Dispose()
    {
        _objectSpaceTransaction?.Dispose();
    }
}
