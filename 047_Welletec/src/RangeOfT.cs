using System.Text;

namespace Welletec
{
	/// <summary>
	/// Диапазон значений [From; To].
	/// </summary>
	public class Range<T> where T : IComparable<T>
	{
		public Range(T from, T to)
		{
			From = from;
			To = to;
		}

		public Range(Range<T> source)
			: this(source.From, source.To)
		{
		}

		public T From { get; }

		public T To { get; }

		/// <summary>
		/// Определяет, входит ли значение в диапазон (границы включаются).
		/// </summary>
		public bool Contains(T item)
		{
			return From.CompareTo(item) <= 0 && To.CompareTo(item) >= 0;
		}

		/// <summary>
		/// Определяет, входит ли диапазон целиком в этот диапазон.
		/// </summary>
		public bool Contains(Range<T> range)
		{
			return Contains(range.From) && Contains(range.To);
		}

		/// <summary>
		/// Перебирает значения от From до To, получая следующее значение функцией next.
		/// </summary>
		protected IEnumerable<T> Iterate(Func<T, T> next)
		{
			for (var item = From; item.CompareTo(To) <= 0; item = next(item))
			{
				yield return item;
				if (item.CompareTo(To) == 0)
				{
					yield break;
				}
			}
		}

		protected string ToString(char separator, Func<T, string> format)
		{
			return new StringBuilder(format(From)).Append(separator).Append(format(To)).ToString();
		}

		public override string ToString()
		{
			return ToString('-', item => item?.ToString());
		}
	}
}
