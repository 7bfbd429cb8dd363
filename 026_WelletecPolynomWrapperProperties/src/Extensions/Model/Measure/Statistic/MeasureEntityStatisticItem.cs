namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Measure.Statistic
{
	using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;

	/// <summary>
	/// Доступные в статистике сущности единиц измерения.
	/// При добавлении элементов в перечисление необходимо обеспечивать, чтобы порядковые номера остались последовательными, 
	/// иначе будут проблемы с распознаванием статистических элементов через упакованные бит-маски и взаимодействием с контролами вывода статистики.
	/// </summary>
	public enum MeasureEntityStatisticItem : uint
	{
		/// <summary>
		/// Собрать статистику сразу по всем элементам статистики - <see cref="MeasureEntityStatisticItem"/>.
		/// </summary>
		All = 0,
	}
}
