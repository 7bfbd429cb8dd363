namespace Welletec.Polynom.Common.Threads
{
    /// <summary>
    /// Waiting helpers for short lock retries.
    /// </summary>
    public static class ThreadUtility
    {
        /// <summary>
        /// One step of a growing back-off: busy spins for the first tries, then gives the
        /// processor away, then sleeps a millisecond.
        /// </summary>
        public static void Spin2(int iteration)
        {
            if (iteration < 5)
                Thread.SpinWait(20 << iteration);
            else if (iteration < 8)
                Thread.Yield();
            else
                Thread.Sleep(iteration < 10 ? 0 : 1);
        }
    }
}
