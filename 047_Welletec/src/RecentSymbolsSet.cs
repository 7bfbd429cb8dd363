namespace Welletec
{
	/// <summary>
	/// Представляет набор недавно использованных символов.
	/// </summary>
	public sealed class RecentSymbolsSet : SymbolsSet
	{
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="RecentSymbolsSet"/> с указанными параметрами.
		/// </summary>
		/// <param name="name">Имя набора.</param>
		public RecentSymbolsSet(string name) : this(name, 0)
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="RecentSymbolsSet"/> с указанными параметрами.
		/// </summary>
		/// <param name="name">Имя набора.</param>
		/// <param name="capacity">Вместимость.</param>
		public RecentSymbolsSet(string name, int capacity) : base(name)
		{
			// Zero or a negative capacity means no limit. The one-argument constructor uses zero.
			_Capacity = capacity;
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="RecentSymbolsSet"/> с указанными параметрами.
		/// </summary>
		/// <param name="name">Имя набора.</param>
		/// <param name="items">Набор символов, разделенных точкой с запятой.</param>
		/// <param name="capacity">Вместимость.</param>
		public RecentSymbolsSet(string name, string items, int capacity) : base(name, items)
		{
			// Capacity is enforced only by Add, so initial items are kept even if they exceed it.
			_Capacity = capacity;
		}

		#region Properties

		/// <summary>
		/// Возвращает вместимость.
		/// </summary>
		public int Capacity
		{
			get
			{
				return _Capacity;
			}
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Добавляет символ в набор.
		/// </summary>
		/// <param name="item">Символ.</param>
		public override void Add(char item)
		{
			// Removing first moves a re-added symbol to the end. The last range is then the most
			// recent and Ranges[0] the oldest.
			Remove(item);
			Ranges.Add(new CharRange(item, item));

			// Drops exactly one symbol per Add, from the start of the oldest range. 'a'..'c'
			// becomes 'b'..'c', and a single 'a'..'a' is removed.
			if ((Capacity > 0) && (Count > Capacity))
			{
				var range = Ranges[0];
				if (range.From == range.To)
				{
					Ranges.Remove(range);
				}
				else
				{
					Ranges[0] = new CharRange((char)(range.From + 1), range.To);
				}
			}
		}
		#endregion Methods

		private readonly int _Capacity;
	}
}
