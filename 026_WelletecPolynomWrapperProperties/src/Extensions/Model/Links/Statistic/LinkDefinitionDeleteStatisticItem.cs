namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Statistic
{
	using Welletec.Polynom.Wrapper.Common.Extensions.Statistic;

	/// <summary>
	/// Доступные в статистике сущности.
	/// При добавлении элементов в перечисление необходимо обеспечивать, чтобы порядковые номера остались последовательными, 
	/// иначе будут проблемы с распознаванием статистических элементов через упакованные бит-маски.
	/// </summary>
	public enum LinkDefinitionDeleteStatisticItem : uint
	{
		/// <summary>
		/// Будут потеряны связи с объектом.
		/// </summary>
		ElementsWillLoseLink = 0,

		/// <summary>
		/// Будут удалены экземпляры связей.
		/// </summary>
		LinkInstancesWillBeDeleted,
	}
}
