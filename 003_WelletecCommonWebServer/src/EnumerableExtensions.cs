/*
 * Runs a callback for each item of an IAsyncEnumerable in sequence, with one overload for
 * synchronous actions and one for asynchronous ones.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Расширения для перечислений.
/// </summary>
internal static class EnumerableExtensions
{
	/// <summary>
	/// Выполнить указанное действие для каждого элемента перечисления.
	/// </summary>
	/// <typeparam name="T">Тип элемента перечисления.</typeparam>
	/// <param name="enumerable">Перечисление.</param>
	/// <param name="action">Действие.</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	public static async Task ForEachAsync<T>(this IAsyncEnumerable<T> enumerable, Action<T> action, CancellationToken cancellationToken = default)
	{
		// The enumerator is handled by hand so the token reaches GetAsyncEnumerator, and
		// DisposeAsync in finally runs even when action throws or the enumeration is cancelled.
		IAsyncEnumerator<T> enumerator = enumerable.GetAsyncEnumerator(cancellationToken);
		try
		{
			// ConfigureAwait(false) lets continuations resume without returning to the caller's
			// synchronization context.
			while (await enumerator.MoveNextAsync().ConfigureAwait(false))
			{
				action(enumerator.Current);
			}
		}
		finally
		{
			await enumerator.DisposeAsync()
				.ConfigureAwait(false);
		}
	}

	/// <summary>
	/// Выполнить указанное действие для каждого элемента перечисления.
	/// </summary>
	/// <typeparam name="T">Тип элемента перечисления.</typeparam>
	/// <param name="enumerable">Перечисление.</param>
	/// <param name="action">Действие.</param>
	/// <param name="cancellationToken">Токен отмены.</param>
	public static async Task ForEachAsync<T>(this IAsyncEnumerable<T> enumerable, Func<T, Task> action, CancellationToken cancellationToken = default)
	{
		IAsyncEnumerator<T> enumerator = enumerable.GetAsyncEnumerator(cancellationToken);
		try
		{
			while (await enumerator.MoveNextAsync().ConfigureAwait(false))
			{
				// Each action is awaited before the next MoveNextAsync, so items are processed one
				// at a time and never overlap.
				await action(enumerator.Current)
					.ConfigureAwait(false);
			}
		}
		finally
		{
			await enumerator.DisposeAsync()
				.ConfigureAwait(false);
		}
	}
}
