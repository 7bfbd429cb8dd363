namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Простое определение свойства строки
	/// </summary>
	public interface ISimpleRowPropertyDefinition
		: IRowPropertyDefinition
	{
		/// <summary>
		/// Возможные значения элементов свойства строки
		/// </summary>
		IApiReadOnlyCollection<ISimpleRowPropertyDefinitionItem> Items { get; }

		/// <summary>
		/// Имеется ли возможное значение в определении свойства
		/// </summary>
		/// <param name="item">Значение возможного значения</param>
		/// <returns>TRUE - имеется, FALSE - отсутствует</returns>
		bool Contains(string item);

		/// <summary>
		/// Добавить возможное значение
		/// </summary>
		/// <param name="item">Возможное значение</param>
		/// <returns>Добавленное возможное значение</returns>
		ISimpleRowPropertyDefinitionItem AddItem(string item);

		/// <summary>
		/// Удалить возможное значение
		/// </summary>
		/// <param name="item">Возможное значение</param>
		/// <returns>TRUE - удалено, FALSE - не удалено</returns>
		bool RemoveItem(string item);
	}
}
