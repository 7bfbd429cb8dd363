/*
 * Groups every entity repository behind one object, so a caller that opens a repository through
 * IRepositoryEngine.OpenRepository reaches users, products, sessions and the rest as properties of
 * a single instance.
 */
namespace Welletec.Common.Web.Repositories;

public interface IRepository
{
    IMetadataRepository Metadata { get; }
    IActionsLogRepository ActionsLog { get; }

    IOrgStructureRepository OrgStructure { get; }
    IUnitsRepository Units { get; }
    IUsersRepository Users { get; }
    IRolesRepository Roles { get; }
    IPostsRepository Posts { get; }
    IAttributesRepository Attributes { get; }

    IProductsRepository Products { get; }
    IProfilesRepository Profiles { get; }
    IProductsKitsRepository ProductsKits { get; }

    ISessionsRepository Sessions { get; }
    IAccessTokensRepository AccessTokens { get; }

    ISynchronizationErrorsRepository SynchronizationErrors { get; }
    IPasswordsHistoryRepository PasswordsHistory { get; }
}
