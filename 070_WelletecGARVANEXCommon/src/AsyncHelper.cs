/*
 * Runs an async delegate to completion from synchronous code. The factory starts it on the thread
 * pool, Unwrap gives the inner task, and GetAwaiter().GetResult() blocks the caller and rethrows
 * the original exception rather than an AggregateException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common;

// Хелпер для выполнения асинхронного кода синхронно
// см. https://stackoverflow.com/questions/39939382/calling-an-async-method-from-a-sync-method
//
// Следует сигнализировать об использовании в строгих случаях. 
public static class AsyncHelper
{
    /// <summary>
    /// TaskScheduler.Default starts the delegate on a pool thread with no synchronization context,
    /// so its awaits do not need the blocked caller's thread to resume.
    /// </summary>
    private static readonly TaskFactory _taskFactory = new TaskFactory(CancellationToken.None,
                                                                       TaskCreationOptions.None,
                                                                       TaskContinuationOptions.None,
                                                                       TaskScheduler.Default);

    public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        => _taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();

    public static void RunSync(Func<Task> func)
        => _taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
}
