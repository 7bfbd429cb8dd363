/*
 * Runs a delegate until it succeeds and sleeps a random time before each retry, in four overloads:
 * with or without a result, and with or without the zero-based attempt number. After each failure
 * checkRetry, which defaults to yes, decides whether to retry. The exception from the last
 * attempt, or from a refused retry, is rethrown with its original stack.
 */
using System;
using System.Threading;

namespace Welletec.Polynom.Common.Helpers;

public static class RetryHelper
{
    private static readonly Random Random = new();

    public static void Retry(Action method, int maxTimeout = 1000, int maxRetries = 5,
        Func<Exception, bool> checkRetry = null)
    {
        var count = 0;
        while (count < maxRetries)
        {
            try
            {
                method.Invoke();
            }
            catch (Exception e)
            {
                var isRetry = checkRetry?.Invoke(e) ?? true;
                // The counter increments before the test, so maxRetries = 3 allows three calls and
                // two sleeps. Each sleep lasts from maxTimeout/10 up to maxTimeout - 1 ms, so 1000
                // gives 100 to 999 ms.
                if (++count < maxRetries && isRetry)
                    Thread.Sleep(Random.Next(maxTimeout / 10, maxTimeout));
                else
                    throw;
                continue;
            }

            // Only a success reaches this break; the continue above skips it so the loop tries
            // again.
            break;
        }
    }

    public static T Retry<T>(Func<T> method, int maxTimeout = 1000, int maxRetries = 5,
        Func<Exception, bool> checkRetry = null)
    {
        var count = 0;
        while (count < maxRetries)
        {
            try
            {
                return method.Invoke();
            }
            catch (Exception e)
            {
                var isRetry = checkRetry?.Invoke(e) ?? true;
                if (++count < maxRetries && isRetry)
                    Thread.Sleep(Random.Next(maxTimeout / 10, maxTimeout));
                else
                    throw;
            }
        }

        // Only a maxRetries of zero or less gets here, and then the method is never called and
        // default is returned.
        return default;
    }

    public static void Retry(Action<int> method, int maxTimeout = 1000, int maxRetries = 5,
        Func<Exception, bool> checkRetry = null)
    {
        var count = 0;
        while (count < maxRetries)
        {
            try
            {
                // Passes the number of failures so far, so the delegate sees 0 on the first try.
                method.Invoke(count);
            }
            catch (Exception e)
            {
                var isRetry = checkRetry?.Invoke(e) ?? true;
                if (++count < maxRetries && isRetry)
                    Thread.Sleep(Random.Next(maxTimeout / 10, maxTimeout));
                else
                    throw;
                continue;
            }

            break;
        }
    }

    public static T Retry<T>(Func<int, T> method, int maxTimeout = 1000, int maxRetries = 5,
        Func<Exception, bool> checkRetry = null)
    {
        var count = 0;
        while (count < maxRetries)
        {
            try
            {
                return method.Invoke(count);
            }
            catch (Exception e)
            {
                var isRetry = checkRetry?.Invoke(e) ?? true;
                if (++count < maxRetries && isRetry)
                    Thread.Sleep(Random.Next(maxTimeout / 10, maxTimeout));
                else
                    throw;
            }
        }

        return default;
    }
}
