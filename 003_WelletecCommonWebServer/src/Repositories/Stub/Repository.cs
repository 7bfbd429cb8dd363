/*
 * Implements IRepository as a placeholder whose every sub-repository property throws
 * ServerStateException when read. It holds no state and its constructor does nothing, so creating
 * it never fails; the failure is put off until the first property access. Any code path that
 * reaches data through this instance ends in that exception.
 */
namespace Welletec.Common.Web.Server.Repositories.Stub;

/// <summary>
/// Репозиторий работает в режиме заглушки.
/// </summary>
internal class Repository : IRepository
{

	/// <summary>
	/// Создаёт экземпляр класса.
	/// </summary>
	public Repository()
	{
	} // Repository()

	/// <summary>
	/// <inheritdoc cref="IRepository.Metadata" path="/summary"/>
	/// </summary>
	public IMetadataRepository Metadata
	{
		// Throwing in the getter, rather than returning null, gives callers a distinct exception
		// type at the point of access instead of a NullReferenceException later on.
		get { throw new ServerStateException(); }
	} // Metadata

	/// <summary>
	/// <inheritdoc cref="IRepository.ActionsLog" path="/summary"/>
	/// </summary>
	public IActionsLogRepository ActionsLog
	{
		get { throw new ServerStateException(); }
	} // ActionsLog

	/// <summary>
	/// <inheritdoc cref="IRepository.OrgStructure" path="/summary"/>
	/// </summary>
	public IOrgStructureRepository OrgStructure
	{
		get { throw new ServerStateException(); }
	} // OrgStructure

	/// <summary>
	/// <inheritdoc cref="IRepository.Units" path="/summary"/>
	/// </summary>
	public IUnitsRepository Units
	{
		get { throw new ServerStateException(); }
	} // Units

	/// <summary>
	/// <inheritdoc cref="IRepository.Users" path="/summary"/>
	/// </summary>
	public IUsersRepository Users
	{
		get { throw new ServerStateException(); }
	} // Users

	/// <summary>
	/// <inheritdoc cref="IRepository.Roles" path="/summary"/>
	/// </summary>
	public IRolesRepository Roles
	{
		get { throw new ServerStateException(); }
	} // Roles

	/// <summary>
	/// <inheritdoc cref="IRepository.Posts" path="/summary"/>
	/// </summary>
	public IPostsRepository Posts
	{
		get { throw new ServerStateException(); }
	} // Posts

	/// <summary>
	/// <inheritdoc cref="IRepository.Attributes" path="/summary"/>
	/// </summary>
	public IAttributesRepository Attributes
	{
		get { throw new ServerStateException(); }
	} // Attributes

	/// <summary>
	/// <inheritdoc cref="IRepository.Products" path="/summary"/>
	/// </summary>
	public IProductsRepository Products
	{
		get { throw new ServerStateException(); }
	} // Products

	/// <summary>
	/// <inheritdoc cref="IRepository.Profiles" path="/summary"/>
	/// </summary>
	public IProfilesRepository Profiles
	{
		get { throw new ServerStateException(); }
	} // Profiles

	/// <summary>
	/// <inheritdoc cref="IRepository.ProductsKits" path="/summary"/>
	/// </summary>
	public IProductsKitsRepository ProductsKits
	{
		get { throw new ServerStateException(); }
	} // ProductsKits

	/// <summary>
	/// <inheritdoc cref="IRepository.Sessions" path="/summary"/>
	/// </summary>
	public ISessionsRepository Sessions
	{
		get { throw new ServerStateException(); }
	} // Sessions

	/// <summary>
	/// <inheritdoc cref="IRepository.AccessTokens" path="/summary"/>
	/// </summary>
	public IAccessTokensRepository AccessTokens
	{
		get { throw new ServerStateException(); }
	} // AccessTokens

	/// <summary>
	/// <inheritdoc cref="IRepository.SynchronizationErrors" path="/summary"/>
	/// </summary>
	public ISynchronizationErrorsRepository SynchronizationErrors
	{
		// Every IRepository property is covered. Any member added to that interface also needs a
		// throwing getter here, or this class stops compiling.
		get { throw new ServerStateException(); }
	} // SynchronizationErrors

} // class Repository
