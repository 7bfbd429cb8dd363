/*
 * Gathers one repository per data area behind a single object, so callers reach users, roles,
 * products, profiles, sessions and the other areas through the read-only properties of this
 * interface.
 */
namespace Welletec.Common.Web.Server.Repositories;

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
}
