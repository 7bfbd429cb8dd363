using System.Diagnostics.CodeAnalysis;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;

namespace Welletec.Common.Web.Server;

/// <summary>
/// Класс StubRepository представляет хранилище данных продукта, которое всегда генерирует исключения.
/// </summary>
[SuppressMessage("Design", "CA1063: Implement IDisposable Correctly")]
internal class StubRepository : IRepository
{
	/// <summary> 
	/// Свойство Metadata возвращает объект, представляющий хранилище метаданных хранилища данных продукта.
	/// </summary>
	public IMetadataRepository Metadata => throw new ServerStateException();

    /// <summary> 
    /// Свойство ActionsLog возвращает объект, представляющий хранилище данных журнала регистрации действий сотрудников.
    /// </summary>
    public IActionsLogRepository ActionsLog => throw new ServerStateException();

	/// <summary>
	/// Свойство OrgStructure возвращает объект, представляющий хранилище структуры орагнизации продукта
	/// </summary>
	public IOrgStructureRepository OrgStructure => throw new ServerStateException();

	/// <summary> 
	/// Свойство Units возвращает объект, представляющий хранилище данных подразделений организации продукта.
	/// </summary>
	public IUnitsRepository Units => throw new ServerStateException();

	/// <summary>
	/// Свойство Users возвращает объект, представляющий хранилище данных пользователей продукта.
	/// </summary>
	public IUsersRepository Users => throw new ServerStateException();

	/// <summary>
	/// Свойство Roles возвращает объект, представляющий хранилище данных ролей продукта.
	/// </summary>
	public IRolesRepository Roles => throw new ServerStateException();

	/// <summary> 
	/// Свойство Posts возвращает объект, представляющий хранилище данных должностей организации продукта.
	/// </summary>
	public IPostsRepository Posts => throw new ServerStateException();

	/// <summary> 
	/// Свойство Attributes возвращает объект, представляющий хранилище данных атрибутов организации продукта.
	/// </summary>
	public IAttributesRepository Attributes => throw new ServerStateException();

	/// <summary> 
	/// Свойство Products возвращает объект, представляющий хранилище данных продуктов.
	/// </summary>
	public IProductsRepository Products => throw new ServerStateException();

	/// <summary>
	/// Свойство Profiles возвращает объект, представляющий хранилище данных профилей лицензий
	/// </summary>
	public IProfilesRepository Profiles => throw new ServerStateException();

    /// <summary> 
    /// Свойство ProductsKits возвращает объект, представляющий хранилище данных описаний комплектов продуктов.
    /// </summary>
    public IProductsKitsRepository ProductsKits => throw new ServerStateException();

	/// <summary> 
	/// Свойство Sessions возвращает объект, представляющий хранилище данных сессий аутентификации в продукте.
	/// </summary>
	public ISessionsRepository Sessions => throw new ServerStateException();

	/// <summary> 
	/// Свойство AccessTokens возвращает объект, представляющий хранилище данных маркеров доступа к продукту.
	/// </summary>
	public IAccessTokensRepository AccessTokens => throw new ServerStateException();

    /// <summary> 
    /// Свойство SynchronizationErrors возвращает объект, представляющий хранилище данных ошибок синхронизации.
    /// </summary>
    public ISynchronizationErrorsRepository SynchronizationErrors => throw new ServerStateException();

#region IRepository Members

	/// <summary>
	/// Свойство PasswordsHistory возвращает объект, представляющий хранилище данных истории паролей
	/// </summary>
	public IPasswordsHistoryRepository PasswordsHistory => throw new ServerStateException();

#endregion
}
