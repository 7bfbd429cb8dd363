using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Таблица подмен похожих символов
	/// </summary>
	public interface ISimilarCharactersTable
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Правила подмен похожих символов
		/// </summary>
		IApiReadOnlyCollection<ISimilarCharacters> SimilarCharactersItems { get; }

		/// <summary>
		/// Использовать таблицу замены похожих символов
		/// </summary>
		bool UseTable { get; set; }

		/// <summary>
		/// Добавить правило подмен похожих символов
		/// </summary>
		/// <param name="source">Исходный символ</param>
		/// <param name="similar">Символ, с которым исходный похож</param>
		void AddSimilarCharacters(char source, char similar);

		/// <summary>
		/// Удалить правила подмен для одного исходного символа
		/// </summary>
		/// <param name="source">Исходный символ</param>
		void DeleteSimilarCharacters(char source);
	}
}
