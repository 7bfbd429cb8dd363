using System.Buffers;

namespace Welletec.Polynom.Api.DataContract
{
    /// <summary>
    /// An array rented from the shared pool for the time of one write; Dispose gives it back. The
    /// array may be longer than asked for.
    /// </summary>
    internal sealed class ManagedArray<T> : IDisposable
    {
        private ManagedArray(T[] array)
        {
            Array = array;
        }

        public T[] Array { get; private set; }

        public static ManagedArray<T> Create(int length, bool clear)
        {
            var array = ArrayPool<T>.Shared.Rent(length);
            if (clear)
            {
                System.Array.Clear(array, 0, length);
            }
            return new ManagedArray<T>(array);
        }

        public void Dispose()
        {
            if (Array == null)
            {
                return;
            }
            ArrayPool<T>.Shared.Return(Array);
            Array = null;
        }
    }
}
