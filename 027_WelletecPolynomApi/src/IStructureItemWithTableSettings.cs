using System.ComponentModel;

namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Структурная единица с настройками таблиц
	/// </summary>
	public interface IStructureItemWithTableSettings : IApiObject, INotifyPropertyChanged
	{
		/// <summary>
		/// Настройки таблиц для всех пользователей
		/// </summary>
		IHierarchicalTableSettings TableSettings { get; }

		/// <summary>
		/// Переопределены ли настройки таблиц у текущего пользователя
		/// </summary>
		bool TableSettingsAreOverriddenForCurrentUser { get; set; }

		/// <summary>
		/// Настройки таблиц у текущего пользователя
		/// </summary>
		IUserTableSettings TableSettingsForCurrentUser { get; }

		/// <summary>
		/// Перечень пользователей с собственными настройками таблиц
		/// </summary>
		IApiReadOnlyCollection<IUser> UsersWithOwnTableSettings { get; }

		/// <summary>
		/// Получить настройки таблиц у заданного пользователя
		/// </summary>
		/// <param name="user">Пользователь</param>
		/// <returns>Настройки таблиц у заданного пользователя</returns>
		IUserTableSettings GetTableSettingsForUser(IUser user);

		/// <summary>
		/// Создать настройки таблиц у заданного пользователя
		/// </summary>
		/// <param name="user">Пользователь</param>
		/// <returns>Настройки таблиц у заданного пользователя</returns>
		IUserTableSettings CreateTableSettingsForUser(IUser user);
	}
}
