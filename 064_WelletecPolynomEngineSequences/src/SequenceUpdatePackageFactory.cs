/*
 * Turns a sequence transaction's pending changes into an update package stamped with a new package
 * id and the id of the transaction's manager.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Engine.Sequences.Interfaces;
using Welletec.Polynom.Engine.Sequences.Transaction;

namespace Welletec.Polynom.Engine.Sequences;

public static class SequenceUpdatePackageFactory
{
    public static SequenceUpdatePackage Create(ISequenceTransaction transaction, Guid sessionId, ConcurrencyMode concurrencyMode)
    {
        // The cast requires a SequenceTransaction, so any other ISequenceTransaction
        // implementation ends in InvalidCastException.
        var trans = (SequenceTransaction)transaction;
        return trans.ToUpdatePackage(Guid.NewGuid(), trans.Manager.Id, sessionId, concurrencyMode);
    }
}
