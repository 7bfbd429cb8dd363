namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText
{
	/// <summary>
	/// Тип фильтра в тексте поиска.
	/// </summary>
	public enum FtsWordKind
	{
		/// <summary>
		/// Слово не заполнено.
		/// </summary>
		None,
		
		/// <summary>
		/// Начинается с подобных символов (по умолчанию).
		/// </summary>
		StartWith,
			
		/// <summary>
		/// Вхождение подобных символов.
		/// </summary>
		Contains,
			
		/// <summary>
		/// Заканчивается подобными символами.
		/// </summary>
		EndWith,
			
		/// <summary>
		/// Соответствует подобным символам.
		/// </summary>
		Match
	}

	/// <summary>
	/// Слово, вводимое в строке полнотекстового поиска.
	/// </summary>
	public record FtsWord
	{
		/// <summary>
		/// Вид поиска по слову.
		/// </summary>
		public FtsWordKind Kind { get; init; }

		/// <summary>
		/// Слово пользователя.
		/// </summary>
		public string Str { get; init; }

		/// <summary>
		/// Without a kind the word is searched as a prefix, which is what unmarked query text gets.
		/// </summary>
		public FtsWord(string str, FtsWordKind kind = FtsWordKind.StartWith)
		{
			this.Kind = kind;
			this.Str = str;
		}
	}
}
