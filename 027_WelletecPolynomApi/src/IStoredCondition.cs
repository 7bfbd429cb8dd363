namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Сохраненное условие поиска
	/// </summary>
	public interface IStoredCondition
		: IAbleToHaveChangeableName, IDeleteableApiObject
	{
		/// <summary>
		/// Пользовательские настройки
		/// </summary>
		IUserOptions UserOptions { get; }

		/// <summary>
		/// Условие поиска
		/// </summary>
		ICondition Condition { get; set; }

		/// <summary>
		/// Область действия условия поиска
		/// </summary>
		IPropertyOwnerScope OwnerScope { get; set; }
	}
}
