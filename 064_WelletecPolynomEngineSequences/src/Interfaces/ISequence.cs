/*
 * Contract for a sequence keyed by an object id, holding an unsigned value and producing its next
 * value.
 */
using System;

namespace Welletec.Polynom.Engine.Sequences.Interfaces;

public interface ISequence
{
    Guid ObjectId { get; set; }
    ulong Value { get; set; }

    ulong GetNextValue();
}
