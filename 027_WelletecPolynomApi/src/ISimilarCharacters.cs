using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Похожие символы
	/// </summary>
	public interface ISimilarCharacters
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Исходный символ
		/// </summary>
		char SourceSymbol { get; set; }

		/// <summary>
		/// Символ, с которым исходный похож
		/// </summary>
		char SimilarSymbol { get; set; }
	}
}
