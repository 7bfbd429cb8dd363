namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.Statistic
{
	using System;

	/// <summary>
	/// Опции статистики, связанные с сущностями.
	/// </summary>
	[Flags]
	public enum LinkDefinitionDeleteStatisticOptions : uint
	{
		/// <summary>
		/// Собирать никакую информацию.
		/// </summary>
		None = 0,

		/// <summary>
		/// Будут потеряны связи с объектом.
		/// </summary>
		ElementsWillLoseLink = 0x01,

		/// <summary>
		/// Будут удалены экземпляры связей.
		/// </summary>
		LinkInstancesWillBeDeleted = 0x02,

		/// <summary>
		/// Собирать всю информацию.
		/// </summary>
		All = ElementsWillLoseLink | LinkInstancesWillBeDeleted,
	}
}
