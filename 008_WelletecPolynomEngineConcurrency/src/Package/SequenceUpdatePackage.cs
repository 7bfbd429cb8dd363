/*
 * Exposes a sequence body's created, deleted and changed maps, from Guid to ulong, directly on the
 * package by reading each through the Body cast. IsEmpty is true only when all three maps are
 * empty, replacing the base rule that checks only for a null body.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Session;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public class SequenceUpdatePackage : UpdatePackage
    {
        public SequenceUpdatePackage(Guid id, Guid ownerId, Guid sessionId, ConcurrencyMode concurrencyMode) : base(id, ownerId, sessionId, concurrencyMode)
        {
            SetBody(new SequenceUpdatePackageBody());
        }

        /// <summary>
        /// A null body or a body of another type makes this throw instead of returning true.
        /// </summary>
        public override bool IsEmpty => (CreatedSequences.Count == 0 && DeletedSequences.Count == 0 && ChangedSequences.Count == 0);

        /// <summary>
        /// Тело пакета.
        /// </summary>
        public SequenceUpdatePackageBody Body => (SequenceUpdatePackageBody)base.Body;

        /// <summary>
        /// Созданные последовательности
        /// </summary>
        public Dictionary<Guid, ulong> CreatedSequences => Body.CreatedSequences;

        /// <summary>
        /// Удаленные последовательности
        /// </summary>
        public Dictionary<Guid, ulong> DeletedSequences => Body.DeletedSequences;

        /// <summary>
        /// Измененные последовательности
        /// </summary>
        public Dictionary<Guid, ulong> ChangedSequences => Body.ChangedSequences;
    }
}
