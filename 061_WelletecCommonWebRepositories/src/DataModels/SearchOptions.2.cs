using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Repositories.DataModels;

/// <summary>
/// Опции поиска пользователей.
/// </summary>
/// <param name="Rows">
/// Количество возвращаемых строк.
/// </param>
/// <param name="Offset">
/// Смещение первой возвращаемой строки.
/// </param>
/// <param name="SortBy">
/// Поле, по которому выполняется сортировка.
/// </param>
/// <param name="SortDirection">
/// Направление сортировки.
/// </param>
/// <param name="SearchText">
/// Текст для поиска. Строка нечувствительна к регистру.
/// </param>
/// <param name="Login">
/// Выбираются пользователи, у которых <see cref="User.Login"/> + <see cref="User.Login2"/>
/// содержит эту подстроку.
/// Строка нечувствительна к регистру.
/// </param>
/// <param name="FullName">
/// Выбираются пользователи, у которых <see cref="User.Surname"/> + ' ' + <see cref="User.Name"/>
/// + ' ' + <see cref="User.Patronymic"/> содержит эту подстроку.
/// Строка нечувствительна к регистру.
/// </param>
/// <param name="FilterBy">
/// Поле, по которому выполняется фильтрация
/// </param>
/// <param name="ProductComponentType">
/// Тип компонента продукта, которому принадлежит пользователь
/// </param>
public record SearchOptions(
    int? Rows = null,
    int? Offset = null,
    SortField? SortBy = null,
    SortDirection? SortDirection = null,
    FilterStr? FilterBy = null,
    string? SearchText = null,
    string? Login = null,
    string? FullName = null,
    ProductComponentType? ProductComponentType = null
);
