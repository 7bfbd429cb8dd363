/*
 * Holds three maps from sequence Guid to ulong, one each for created, deleted and changed
 * sequences. Each map is initialized empty so it can be filled directly, and the constructor only
 * sets Version.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public class SequenceUpdatePackageBody : IUpdatePackageBody
    {
        /// <summary>
        /// Созданные последовательности
        /// </summary>
        public Dictionary<Guid, ulong> CreatedSequences { get; set; } = new Dictionary<Guid, ulong>();

        /// <summary>
        /// Удаленные последовательности
        /// </summary>
        public Dictionary<Guid, ulong> DeletedSequences { get; set; } = new Dictionary<Guid, ulong>();

        /// <summary>
        /// Измененные последовательности
        /// </summary>
        public Dictionary<Guid, ulong> ChangedSequences { get; set; } = new Dictionary<Guid, ulong>();

        public SequenceUpdatePackageBody()
        {
            Version = "1.0.0.0";
        }

        /// <summary>
        /// Версия пакета
        /// </summary>
        public string Version { get; set; }
    }
}
