using System;
using System.Collections.Generic;

namespace Welletec
{
	/// <summary>
	/// Содержит статические методы для работы диапазонами.
	/// </summary>
	public static class Range
	{
		/// <summary>
		/// Определяет, присутствует ли определенный диапозон в последовательности.
		/// </summary>
		/// <typeparam name="T">Тип диапозона.</typeparam>
		/// <param name="ranges">Последовательность значений диапозонов, в которой выполняется поиск.</param>
		/// <param name="from">Начало диапозона.</param>
		/// <param name="to">Конец диапозона.</param>
		/// <returns>true, если диапозон найден, иначе - false.</returns>
		public static bool Contains<T>(this IEnumerable<Range<T>> ranges, T from, T to) where T : IComparable<T>
		{
			if (ranges == null)
			{
				throw new ArgumentNullException(nameof(ranges));
			}

			// Wraps the bounds in a Range<T> and defers to the range overload, so both share its
			// matching rule.
			return ranges.Contains(Create(from, to));
		}

		/// <summary>
		/// Определяет, присутствует ли определенный диапозон в последовательности.
		/// </summary>
		/// <typeparam name="T">Тип диапозона.</typeparam>
		/// <param name="ranges">Последовательность.</param>
		/// <param name="range">Искомый диапозон.</param>
		/// <returns>true, если диапозон найден, иначе - false.</returns>
		public static bool Contains<T>(this IEnumerable<Range<T>> ranges, Range<T> range) where T : IComparable<T>
		{
			if (ranges == null)
			{
				throw new ArgumentNullException(nameof(ranges));
			}

			if (range == null)
			{
				throw new ArgumentNullException(nameof(range));
			}

			// Stops at the first element whose Contains returns true for the searched range. An
			// empty sequence gives false. The test is called on each element, with the searched range
			// element as the argument.
			foreach (var range2 in ranges)
			{
				if (range2.Contains(range))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Определяет, присутствует ли значение в последовательности диапазонов.
		/// </summary>
		/// <typeparam name="T">Тип диапозона.</typeparam>
		/// <param name="ranges">Последовательность.</param>
		/// <param name="item">Искомое значение диапозона.</param>
		/// <returns>true, если диапозон найден, иначе - false.</returns>
		public static bool Contains<T>(this IEnumerable<Range<T>> ranges, T item) where T : IComparable<T>
		{
			if (ranges == null)
			{
				throw new ArgumentNullException(nameof(ranges));
			}

			// Null items are rejected before the scan. For value types this check never fires.
			if (item == null)
			{
				throw new ArgumentNullException(nameof(item));
			}

			foreach (var range in ranges)
			{
				if (range.Contains(item))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Возвращает новый экземпляр класса <see cref="Range{T}"/> с указанными параметрами.
		/// </summary>
		/// <typeparam name="T">Тип начала и конца диапазона.</typeparam>
		/// <param name="from">Начало диапазона.</param>
		/// <param name="to">Конец диапазона.</param>
		/// <returns>Экземпляр диапазона.</returns>
		/// <seealso cref="Range{T}"/>
		public static Range<T> Create<T>(T from, T to) where T : IComparable<T>
		{
			// The bounds are passed through as given, with no ordering check here.
			return new Range<T>(from, to);
		}
	}
}
