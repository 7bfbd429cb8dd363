/*
 * Contract for a disposable manager that finds, creates and deletes sequences, opens transactions,
 * switches exclusive mode on and off, and applies update packages.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Sequences.Interfaces
{
    public interface ISequencesManager : IDisposable
    {
        ISequence Get(Guid objectId);

        ISequence Create(Guid objectId);

        void Delete(ISequence sequence);

        ISequenceTransaction BeginTransaction();

        void BeginExclusiveMode();

        void EndExclusiveMode();

        void Update(UpdatePackage package);
    }
}
