/*
 * Raises GCDone with a generation number when the garbage collector finalizes a sentinel object,
 * which signals that a collection happened. The first subscription creates unreachable sentinels
 * for generations 0, 1 and 2. Each sentinel's finalizer notifies the handlers, then lives on for
 * the next collection while any handler remains.
 */
using System;
using System.Threading;

namespace Welletec.Polynom.Common.Cache;

public static class GCNotification
{
    private static Action<int> _sGcDone;

    public static event Action<int> GCDone
    {
        add
        {
            if (_sGcDone == null)
            {
                _ = new GenObject(0);
                _ = new GenObject(1);
                _ = new GenObject(2);
            }

            _sGcDone += value;
        }
        remove => _sGcDone -= value;
    }

    private sealed class GenObject
    {
        private readonly int _generation;

        public GenObject(int generation)
        {
            _generation = generation;
        }

        ~GenObject()
        {
            if (GC.GetGeneration(this) >= _generation)
            {
                var handler = Volatile.Read(ref _sGcDone);
                handler?.Invoke(_generation);
            }

            if (_sGcDone == null || AppDomain.CurrentDomain.IsFinalizingForUnload())
                return;
            if (System.Environment.HasShutdownStarted)
                return;

            // Generation 0 needs a fresh object each time, while the others re-register so the
            // same object is finalized again after the next collection that reaches it.
            if (_generation == 0)
            {
                _ = new GenObject(0);
                return;
            }

            GC.ReRegisterForFinalize(this);
        }
    }
}
