/*
 * A static front end over one process-wide XmlLogger. Open replaces any logger already open. The
 * Log methods wrap their data in packets and pass them on with the current time and with the
 * session and operation id from LogOperationContext. While no logger is open, every log call does
 * nothing and IsEnabled returns false. The nested Scope logs entry and exit around a using block
 * and times it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Welletec.Plm.Common.Log
{
	public class Logger
	{
		private static XmlLogger Current;

		public static void Open(ILogAppender appender,
								ITagFilter   filter,
								string?       logHeader = null)
		{
			Close();
			Current = new XmlLogger(appender, filter, null, logHeader);
		}

		public static void Close()
		{
			Current?.Dispose();
			Current = null;
		}

		public static bool IsEnabled(Tag tag)
		{
			return Current?.IsEnabled(tag) ?? false;
		}

		public static IDisposable? LogScope(string className, ScopeParameters? parameters = null, [CallerMemberName] string? methodName = null)
		{
			return new Scope(className, methodName, parameters);
		}

		public static void LogText(Tag tag, string title, string text)
		{
			LogPacket(tag, new TextPacket
			{
				Title = title,
				Text = text
			});
		}

		public static void LogValue(Tag tag, string title, String value)
		{
			LogPacket(tag, new ValuePacket
			{
				Title = title,
				Value = value
			});
		}

		/// <summary>
		/// Returns false in every case, so a call inside an exception filter logs the exception
		/// without catching it.
		/// </summary>
		public static bool LogException(Exception e)
		{
			LogPacket(Tags.TraceException, new ExceptionPacket
			{
				Exception = e
			});
			return false;
		}
#pragma warning disable CS8776
		public static void LogPacket(Tag tag, ILogPacket packet)
		{
			var context = LogOperationContext.Current;
			// With no operation context, the session is null and the id passed on is -1.
			Current?.LogPacket(DateTime.Now, context?.LogSessionId, context?.OperationId ?? -1, tag, packet);
		}
#pragma warning restore CS8776
		private class Scope : IDisposable
		{
			public string ScopeName { get; }
			public TimeSpan Duration { get; private set; }
			private readonly Stopwatch _stopwatch = new Stopwatch();
			private readonly IDisposable? _context;
#pragma warning disable CS8618
			public Scope(string className, string? methodName, ScopeParameters? parameters)
			{
				// Opens a context named after the scope only when none exists. Otherwise _context
				// stays null, so this scope never ends an outer operation.
				_context = LogOperationContext.TryCreateNew(null, null, className + "." + methodName, null);

				try
				{
					ScopeName = className + "." + methodName;

					LogPacket(Tags.TraceScope,
						new EnterScopePacket
						{
							Name = ScopeName,
							User = LogOperationContext.Current?.Username,
							Parameters = parameters != null ? parameters.ToArray() : null
						});

					// The stopwatch starts after the enter entry is written, so the measured
					// duration excludes that logging.
					_stopwatch.Start();
				}
				catch
				{
					_context?.Dispose();
					throw;
				}
			}
#pragma warning restore CS8618
			#region Implementation of IDisposable

			public void Dispose()
			{
				try
				{
					_stopwatch.Stop();
					Duration = _stopwatch.Elapsed;

					LogPacket(Tags.TraceScope,
						new LeaveScopePacket
						{
							Name = ScopeName,
							Duration = _stopwatch.Elapsed
						});
				}
				finally
				{
					// Runs even when writing the leave entry throws, so a context opened by this
					// scope is cleared in every case.
					_context?.Dispose();
				}
			}

			#endregion
		}
	}
}
