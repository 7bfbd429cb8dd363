/*
 * Wraps Interlocked for shared state: AtomicBool keeps its flag as an int 0 or 1 so it can be
 * swapped atomically, AtomicCounter counts in a long, and AtomicHelper moves an int by one within
 * a bound.
 */
namespace Welletec.GARVANEX.Common
{
    public class AtomicBool
    {
        private int _value;

        public AtomicBool(bool initialValue)
        {
            _value = initialValue ? 1 : 0;
        }

        public bool Value
        {
            // Comparing with 0 and writing 0 leaves the value unchanged, so this is only an atomic
            // read.
            get => Interlocked.CompareExchange(ref _value, 0, 0) == 1;
            set => Interlocked.Exchange(ref _value, value ? 1 : 0);
        }

        public bool CompareAndSet(bool expected, bool newValue)
        {
            var expectedValue = expected ? 1 : 0;
            var newValueInt = newValue ? 1 : 0;
            // True only when the stored value equalled expected and was replaced; e.g. stored 1
            // with expected false returns false and keeps 1.
            return Interlocked.CompareExchange(ref _value, newValueInt, expectedValue) == expectedValue;
        }
    }

    public class AtomicCounter
    {
        private long _counter;
        public long Increment => Interlocked.Increment(ref _counter);
        public long Value => Interlocked.Read(ref _counter);
        public void Reset() => Interlocked.Exchange(ref _counter, 0);
    }

    public static class AtomicHelper
    {
        public static bool TryDecrement(ref int counter)
        {
            int current, next;
            do
            {
                // Each pass rereads counter; if another thread changed it before the exchange, the
                // exchange fails and the loop retries, so the value never drops below 0.
                current = Volatile.Read(ref counter);
                if (current <= 0) return false;
                next = current - 1;
            }
            while (Interlocked.CompareExchange(ref counter, next, current) != current);
            return true;
        }

        public static bool TryIncrement(ref int counter, int maxValue = int.MaxValue)
        {
            int current, next;
            do
            {
                current = Volatile.Read(ref counter);
                if (current >= maxValue) return false;
                next = current + 1;
            }
            while (Interlocked.CompareExchange(ref counter, next, current) != current);
            return true;
        }
    }
}
