using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Welletec
{
	/// <summary>
	///     Представляет множество символьных значений в виде элементов типа <see cref="CharRange" />.
	/// </summary>
	public class SymbolsSet : ICollection<char>
	{
		/// <summary>
		/// Ranges are kept in the order they were added; Add joins a character only to the last
		/// range and only when it directly follows it.
		/// </summary>
		protected readonly List<CharRange> Ranges;
		private readonly string _Name;

		/// <summary>
		///     Экземпляр класса <see cref="SymbolsSet" />.
		/// </summary>
		/// <param name="name">Название множества.</param>
		/// <exception cref="ArgumentNullException" />
		public SymbolsSet(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			_Name = name;
			Ranges = new List<CharRange>();
		}

		/// <summary>
		///     Экземпляр класса <see cref="SymbolsSet" />.
		/// </summary>
		/// <param name="name">Название множества.</param>
		/// <param name="items">Строка из шестнадцатеричных кодов, разделяемых запятой, либо их диапазонов ("3b1,370-3ff").</param>
		/// <exception cref="ArgumentNullException" />
		public SymbolsSet(string name, string items)
			: this(name)
		{
			// This replaces the empty list made by the chained constructor.
			Ranges = Parse(items);
		}

		/// <summary>
		///     Возвращает количество элементов в данном множестве.
		/// </summary>
		public int Count
		{
			// The count adds up the range sizes, so it is only correct while the ranges do not
			// overlap; Parse does not merge overlapping ranges.
			get { return Ranges.Sum(item => item.Count); }
		}

		/// <summary>
		///     Определяет, отсортировано ли множество.
		/// </summary>
		public virtual bool IsOrdered { get; }

		/// <summary>
		///     Возвращает значение, показывающее, является ли эта коллекция доступной только для чтения.
		/// </summary>
		public virtual bool IsReadOnly { get; }

		/// <summary>
		///     Название множества.
		/// </summary>
		public string Name
		{
			get { return _Name; }
		}

		/// <summary>
		///     Добавляет элемент в данное множество.
		/// </summary>
		/// <param name="item">Добавляемый элемент.</param>
		public virtual void Add(char item)
		{
			// A character already present is ignored, which keeps the set free of duplicates.
			if (Contains(item))
				return;

			CharRange last = Ranges.LastOrDefault();
			if (last == null)
				Ranges.Add(new CharRange(item, item));
			else if ((last.To + 1) == item)
				Ranges[Ranges.Count - 1] = new CharRange(last.From, item);
			else
				Ranges.Add(new CharRange(item, item));
		}

		/// <summary>
		///     Удаляет коллекцию из данного множества.
		/// </summary>
		public void Clear()
		{
			Ranges.Clear();
		}

		/// <summary>
		///     Определяет, есть ли указанный объект в множестве.
		/// </summary>
		/// <param name="item">Объект для поиска множестве.</param>
		/// <returns>
		///     <see langword="true" />, если объект найден в множестве;
		///     <see langword="false" />. - в противном случае.
		/// </returns>
		public bool Contains(char item)
		{
			return Ranges.FirstOrDefault(range => range.Contains(item)) != null;
		}

		/// <summary>
		///     Копирует элементы множества, начиная с указанного индекса массива.
		/// </summary>
		/// <param name="array">
		///     Одномерный массив <see cref="Char" />, являющийся конечным массивом,
		///     в который копируются данные, извлеченные из множества.
		/// </param>
		/// <param name="arrayIndex">Индекс массива <paramref name="array" />, с которого начинается копирование.</param>
		public void CopyTo(char[] array, int arrayIndex)
		{
			var chars = new List<char>();
			foreach (CharRange range in Ranges)
				chars.AddRange(range);

			chars.CopyTo(array, arrayIndex);
		}

		/// <summary>
		///     Возвращает перечислитель, осуществляющий итерацию в множестве.
		/// </summary>
		/// <returns>
		///     Объект <see cref="IEnumerator{T}" />, который может использоваться для итерации элементов данного множества.
		/// </returns>
		public IEnumerator<char> GetEnumerator()
		{
			var chars = new List<char>();
			foreach (CharRange range in Ranges)
				chars.AddRange(range);

			return chars.GetEnumerator();
		}

		/// <summary>
		///     Возвращает перечислитель, осуществляющий итерацию в данном множестве.
		/// </summary>
		/// <returns>
		///     Объект <see cref="System.Collections.IEnumerator" />, который может использоваться для итерации объектов множества.
		/// </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		///     Удаляет первое вхождение указанного объекта из множества.
		/// </summary>
		/// <param name="item">Удаляемый из множества объект.</param>
		public bool Remove(char item)
		{
			for (int i = 0; i < Ranges.Count; i++)
			{
				CharRange range = Ranges[i];
				if (range.Contains(item))
				{
					// Removing one character trims the end of a range or splits the range in two;
					// a range holding only that character is dropped entirely.
					if (range.Count == 1)
						Ranges.Remove(range);
					else
					{
						if (range.From == item)
							Ranges[i] = new CharRange((char) (range.From + 1), range.To);
						else if (range.To == item)
							Ranges[i] = new CharRange(range.From, (char) (range.To - 1));
						else
						{ // разбили на два диапазона
							Ranges[i] = new CharRange(range.From, (char) (item - 1));
							var newRange = new CharRange((char) (item + 1), range.To);

							// The second half goes right after the first, so the order of the
							// ranges is kept.
							Ranges.Insert(i + 1, newRange);
						}
					}

					return true;
				}
			}

			return false;
		}

		/// <summary>
		///     Возвращает множество символов в их шестнадцатеричном представлении
		/// </summary>
		/// <returns>
		///     Множество символов в их шестнадцатеричном представлении
		/// </returns>
		public override string ToString()
		{
			var sb = new StringBuilder();
			foreach (CharRange range in Ranges)
				sb.AppendFormat("{0},", range);

			// The text is in the same comma-separated form that Parse reads back.
			return sb.ToString().TrimEnd(',');
		}

		protected static List<CharRange> Parse(string set)
		{
			if (string.IsNullOrWhiteSpace(set))
				return new List<CharRange>();

			var items = new List<CharRange>();
			string[] parts = set.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);

			foreach (string part in parts)
			{
				try
				{
					// Entries of up to four characters are single hex codes, and longer ones are
					// treated as from-to ranges; a five-digit code is therefore dropped.
					if (part.Length <= 4)
					{
						// The cast to char keeps only the low 16 bits, so code points above FFFF
						// are not stored correctly.
						var ch = (char) int.Parse(part, NumberStyles.HexNumber);
						items.Add(new CharRange(ch, ch));
					}
					else
					{
						string[] range = part.Split(new[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
						if (range.Length == 2)
						{
							var from = (char) int.Parse(range[0], NumberStyles.HexNumber);
							var to = (char) int.Parse(range[1], NumberStyles.HexNumber);

							items.Add(new CharRange(from, to));
						}
					}
				}
				catch (Exception)
				{
					// не смогли отпарсить значение
				}
			}

			return items;
		}
	}
}
