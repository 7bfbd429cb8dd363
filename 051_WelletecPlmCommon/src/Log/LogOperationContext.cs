/*
 * Keeps an ambient operation record in an AsyncLocal, so the session, user, operation name and a
 * sequential id follow the current async flow. Logger reads this record to stamp each entry. A
 * context becomes current when its wrapper is built and is cleared when that wrapper is disposed.
 */
using System;
using System.Threading;

namespace Welletec.Plm.Common.Log
{
	public class LogOperationContext
	{
		private static readonly AsyncLocal<LogOperationContext> CurrentContext = new AsyncLocal<LogOperationContext>();
		private static int OperationIdCounter = 0;

		private LogOperationContext(int operationId, string? logSessionId, string? username, string operationName, string? operationContract)
		{
			OperationId = operationId;
			LogSessionId = logSessionId;
			Username = username;
			OperationName = operationName;
			OperationContract = operationContract;
		}

#pragma warning disable CS8603
		public static LogOperationContext Current => CurrentContext.Value;
#pragma warning restore CS8603
		/// <summary>
		/// Increments the shared counter atomically and folds the result into 0..int.MaxValue-1.
		/// After overflow the counter reads int.MinValue, which is 2147483648 as a uint, and
		/// 2147483648 % 2147483647 = 1, so ids never go negative.
		/// </summary>
		public static int NextOperationId => unchecked((int)((uint)Interlocked.Increment(ref OperationIdCounter) % int.MaxValue));
		public static void ResetOperationIdCounter() => OperationIdCounter = 0;

		/// <summary>
		/// Returns null when a context already exists, so a nested caller keeps the outer operation
		/// instead of replacing it.
		/// </summary>
		public static IDisposable? TryCreateNew(string? session, string? username, string operationName, string? operationContract = null)
		{
			return Current == null ? CreateNew(session, username, operationName, operationContract) : null;
		}

		public static IDisposable CreateNew(string? session, string? username, string operationName, string? operationContract = null)
		{
			return new DisposableWrapper(new LogOperationContext(NextOperationId, session, username, operationName, operationContract));
		}
#nullable disable
		public string LogSessionId { get; }
		public int OperationId { get; }
		public string OperationName { get; }
		public string OperationContract { get; }
		public string Username { get; }

		#region Nested type: DisposableWrapper

		private class DisposableWrapper : IDisposable
		{
			#region Constructors

			public DisposableWrapper(LogOperationContext wrapValue)
			{
				CurrentContext.Value = wrapValue;
			}

			#endregion

			#region Implementation of IDisposable

			public void Dispose()
			{
				// Sets the value to null rather than restoring an earlier one, so disposing ends
				// whatever context is current in this flow.
				CurrentContext.Value = null;
			}

			#endregion
		}

		#endregion
	}
#nullable restore
}
