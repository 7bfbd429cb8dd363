using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Значение статистики
	/// </summary>
	public interface IStatisticItem
		: IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Счетчик значения статистики
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Описание значения статистики
		/// </summary>
		string Message { get; }
	}
}
