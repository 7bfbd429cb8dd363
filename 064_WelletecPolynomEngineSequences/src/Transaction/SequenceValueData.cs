/*
 * Immutable pair holding a sequence's value before its first change in a transaction and its
 * latest value.
 */
namespace Welletec.Polynom.Engine.Sequences.Transaction
{
    internal readonly struct SequenceValueData
    {
        public readonly long OldValue;
        public readonly long NewValue;

        public SequenceValueData(long oldValue, long newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
