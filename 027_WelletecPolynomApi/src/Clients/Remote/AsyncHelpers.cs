namespace Welletec.Polynom.Api.Clients.Remote
{
    /// <summary>Runs an asynchronous call to completion from synchronous code.</summary>
    internal static class AsyncHelpers
    {
        public static T RunSync<T>(Func<Task<T>> func)
        {
            // Run on the thread pool, so no synchronization context of the caller is captured.
            return Task.Run(func).GetAwaiter().GetResult();
        }
    }
}
