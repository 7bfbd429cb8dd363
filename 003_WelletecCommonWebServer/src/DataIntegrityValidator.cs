using Welletec.Common.Web.DataModels;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;

using Attribute = Welletec.Common.Web.Repositories.DataModels.Attribute;

namespace Welletec.Common.Web.Server
{
    /// <summary>
    /// Средство проверки для обеспечения целлосности данных.
    /// </summary>
	internal class DataIntegrityValidator : IDataIntegrityValidator
	{
		/// <summary>
		/// The repository is the only source for existence checks. All of them read current stored
		/// state, so two concurrent saves can both pass.
		/// </summary>
		private readonly IRepository _Repository;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="repository">Текущий репозиторий.</param>
		public DataIntegrityValidator(IRepository repository)
		{
			_Repository = repository;
		}

		/// <summary>
		/// Проверяет переопредленные атрибуты на их существование.
		/// </summary>
		/// <param name="attributes">Список переопределенных атрибутов.</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		/// <returns>Список несуществующих в базе атрибутов.</returns>
		public async Task<List<string>> ValidateAttributesValues(List<AttributeValueDto> attributes, byte applicability, CancellationToken cancellationToken)
		{
			// Only attributes registered for the given applicability count as existing. A name
			// defined under a different applicability is reported as missing.
			var allAttrsNames = (await _Repository.Attributes.ReadAllByApplicabilityAsync(applicability, cancellationToken)).Select(item => item.Name).ToList();

			// A name is reported once for every entry that carries it, so a duplicated unknown
			// name appears twice in the result. Matching is ordinal and case-sensitive, and an
			// empty input list yields an empty result without regard to the repository contents.
			return attributes.Where(attribute => !allAttrsNames.Contains(attribute.Name)).Select(attribute => attribute.Name).ToList();
		}

        /// <summary>
        /// Проверяет модель организационной единицы.
        /// </summary>
        /// <param name="unit">Проверяемая модель организационной единицы.</param>
        /// <param name="currentUnit">Текущая организационная единица. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>
        /// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
		public async Task<ModelStateDictionary> ValidateAsync(UnitDto unit, Welletec.Common.Web.Repositories.DataModels.Unit currentUnit, CancellationToken cancellationToken)
		{
			// Errors accumulate without short-circuiting, so an empty Id and a duplicate name are
			// both reported in one response. An empty dictionary means the model passed.
			ModelStateDictionary result = new ModelStateDictionary();

			// An empty Guid is rejected rather than generated here, so callers must assign the
			// identifier before validation.
			if (unit.Id == Guid.Empty)
			{
				result.AddModelError("Id", Resources.IdentifierMustNotBeEmpty);
			}
           
			if (currentUnit == null)
			{
				// A null ParentId is checked as Guid.Empty, so top-level units are compared with
				// each other as though they shared a single parent.
				if (await _Repository.Units.ExistsByNameAndParentIdAsync(unit.Name, unit.ParentId ?? Guid.Empty, cancellationToken))
				{
					result.AddModelError("Name", Resources.NameShouldBeUnique);
				}
			}
			else if (currentUnit.Name != unit.Name || (currentUnit.ParentId ?? Guid.Empty) != (unit.ParentId ?? Guid.Empty))
			{
                if (await _Repository.Units.ExistsByNameAndParentIdAsync(unit.Name, unit.ParentId ?? Guid.Empty, cancellationToken))
                {
					result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }

			return result;
		}

        /// <summary>
        /// Проверяет модель должности.
        /// </summary>
        /// <param name="post">Проверяемая модель должности.</param>
        /// <param name="currentPost">Текущая должность. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>
        /// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
		public async Task<ModelStateDictionary> ValidateAsync(PostDto post, Welletec.Common.Web.Repositories.DataModels.Post currentPost, CancellationToken cancellationToken)
        {
            ModelStateDictionary result = new ModelStateDictionary();

			if (post.Id == Guid.Empty)
			{
				result.AddModelError("Id", Resources.IdentifierMustNotBeEmpty);
			}

			// An empty UnitId is recorded but does not stop the checks that follow. Those lookups
			// then run against Guid.Empty.
			if (post.UnitId == Guid.Empty)
			{
				result.AddModelError("UnitId", Resources.IdentifierMustNotBeEmpty);
			}

			if (currentPost == null)
			{
				if (await _Repository.Posts.ExistsByNameAndOrgUnitIdAsync(post.Name, post.UnitId, cancellationToken))
				{
					result.AddModelError("Name", Resources.NameShouldBeUnique);
				}

                // The managerial check runs even when a name error has already been recorded, so a
                // single request can return errors on both fields.
                if (post.IsManagerial && await _Repository.Posts.ExistsManagerialByOrgUnitIdAsync(post.UnitId, cancellationToken))
                {
                    result.AddModelError("IsManagerial", Resources.OnlyOnePostCanBeManagerial);
                }
            }
			else
			{
                // A name change or a move to another UnitId triggers the check against posts in
                // the target unit.
                if (currentPost.Name != post.Name || currentPost.OrgUnitId != post.UnitId)
                {
                    if (await _Repository.Posts.ExistsByNameAndOrgUnitIdAsync(post.Name, post.UnitId, cancellationToken))
                    {
                        result.AddModelError("Name", Resources.NameShouldBeUnique);
                    }
                }

                // A post that is already managerial skips the lookup, otherwise it would count
                // itself as the existing managerial post and always fail. As with names, moving a
                // managerial post to another unit is rechecked against the new unit.
                if (post.IsManagerial && (!currentPost.IsManagerial || currentPost.OrgUnitId != post.UnitId) && (await _Repository.Posts.ExistsManagerialByOrgUnitIdAsync(post.UnitId, cancellationToken)))
                {
                    result.AddModelError("IsManagerial", Resources.OnlyOnePostCanBeManagerial);
                }
            }

			return result;         
        }

		/// <summary>
		/// Проверяет модель роли.
		/// </summary>
		/// <param name="role">Проверяемая модель роли.</param>
		/// <param name="currentRole">Текущая роль. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		/// <returns>
		/// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
		public async Task<ModelStateDictionary> ValidateAsync(RoleDto role, Welletec.Common.Web.Repositories.DataModels.Role currentRole, CancellationToken cancellationToken)
		{
			ModelStateDictionary result = new ModelStateDictionary();

			if (role.Id == Guid.Empty)
			{
				result.AddModelError("Id", Resources.IdentifierMustNotBeEmpty);
			}

			if (currentRole == null)
			{
				if (await _Repository.Roles.ExistsByNameAsync(role.Name, cancellationToken))
				{
					result.AddModelError("Name", Resources.NameShouldBeUnique);
				}
			}
			else if (currentRole.Name != role.Name)
			{
				if (await _Repository.Roles.ExistsByNameAsync(role.Name, cancellationToken))
				{
					result.AddModelError("Name", Resources.NameShouldBeUnique);
				}
			}

			return result;
		}

		/// <summary>
		/// Проверяет модель пользователя.
		/// </summary>
		/// <param name="user">Проверяемая модель пользователя.</param>
		/// <param name="currentUser">Текущий пользователь. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		/// <returns>
		/// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
		public async Task<ModelStateDictionary> ValidateAsync(UserDto user, Welletec.Common.Web.Repositories.DataModels.User currentUser, CancellationToken cancellationToken)
		{
			ModelStateDictionary result = new ModelStateDictionary();

			if (user.Id == Guid.Empty)
			{
				result.AddModelError("Id", Resources.IdentifierMustNotBeEmpty);
			}

			if (currentUser == null)
			{
				if (await _Repository.Users.ExistsByLoginAsync(user.Login, cancellationToken))
				{
					result.AddModelError("Login", Resources.LoginShouldBeUnique);
				}
			}
			else if (currentUser.Login != user.Login)
			{
                if (await _Repository.Users.ExistsByLoginAsync(user.Login, cancellationToken))
                {
                    result.AddModelError("Login", Resources.LoginShouldBeUnique);
                }
            }

			return result;
		}

        /// <summary>
		/// Проверяет модель атрибута.
		/// </summary>
		/// <param name="attr">Проверяемая модель атрибута.</param>
		/// <param name="cancellationToken">Токен отмены операции.</param>
		/// <returns>
		/// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
		public async Task<ModelStateDictionary> ValidateAsync(AttributeDto attr, CancellationToken cancellationToken)
        {
            ModelStateDictionary result = new ModelStateDictionary();

			// The attribute check has no current-instance argument, so it covers creation only.
			// Passing an existing attribute's own name always reports a conflict.
			if (await _Repository.Attributes.ExistsAsync(attr.Name, cancellationToken))
			{
                result.AddModelError("Name", Resources.AttributeShouldBeUnique);
            }

			return result;
        }

        #region Продукты.

        /// <summary>
        /// Проверяет модель продукта.
        /// </summary>
        /// <param name="product">Проверяемая модель продукта.</param>
        /// <param name="currentProduct">Текущий продукт. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>
        /// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
        public async Task<ModelStateDictionary> ValidateAsync(ProductDto product, Welletec.Common.Web.Repositories.DataModels.Product currentProduct, CancellationToken cancellationToken)
		{
            ModelStateDictionary result = new ModelStateDictionary();

            if (product.Id == Guid.Empty)
            {
                result.AddModelError("Id", Resources.IdentifierMustNotBeEmpty);
            }

            if (currentProduct == null)
			{
				if (await _Repository.Products.ExistsByNameAsync(product.Name, cancellationToken))
				{
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
			}
			else if (currentProduct.Name != product.Name)
			{
                if (await _Repository.Products.ExistsByNameAsync(product.Name, cancellationToken))
                {
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }

            // The result is already complete; wrapping it in Task.FromResult and awaiting adds
            // nothing to the returned value.
            return await Task.FromResult(result);
		}

        /// <summary>
        /// Проверяет модель веб-сервера продукта.
        /// </summary>
        /// <param name="webServer">Проверяемая модель веб-сервера продукта.</param>
        /// <param name="currentWebServer">Текущий веб-сервера продукта. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>
        /// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
        public async Task<ModelStateDictionary> ValidateAsync(ProductWebServerDto webServer, ProductWebServer? currentWebServer, CancellationToken cancellationToken)
        {
            ModelStateDictionary result = new ModelStateDictionary();
                   
            // Web servers, databases and application servers are never checked for an empty Id,
            // unlike units, posts, roles, users, products and kits.
            if (currentWebServer == null)
            {
				// On creation the product comes from the submitted model. On update the stored
				// ProductId is used, so a changed ProductId in the request does not affect the
				// scope of the check.
				if (await _Repository.Products.ExistsWebServerAsync(webServer.ProductId, webServer.Name, cancellationToken))
				{
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
			}
			else if (currentWebServer.Name != webServer.Name)
			{
                // Names are unique only within one product. The same web-server name under another
                // product is accepted.
                if (await _Repository.Products.ExistsWebServerAsync(currentWebServer.ProductId, webServer.Name, cancellationToken))
                {
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Проверяет модель БД продукта.
        /// </summary>
        /// <param name="database">Проверяемая модель БД продукта.</param>
        /// <param name="currentDatabase">Текущий БД продукта. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>
        /// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
        public async Task<ModelStateDictionary> ValidateAsync(ProductDatabaseDto database, ProductDatabase? currentDatabase, CancellationToken cancellationToken)
        {
            ModelStateDictionary result = new ModelStateDictionary();

            if (currentDatabase == null)
            {
                // As with web servers, new records are scoped by the submitted ProductId and
                // updates by the stored one.
                if (await _Repository.Products.ExistsDatabaseAsync(database.ProductId, database.Name, cancellationToken))
                {
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }
            else if (currentDatabase.Name != database.Name)
            {
                if (await _Repository.Products.ExistsDatabaseAsync(currentDatabase.ProductId, database.Name, cancellationToken))
                {
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }

            return await Task.FromResult(result);
        }

        /// <summary>
        /// Проверяет модель сервера 1С продукта.
        /// </summary>
        /// <param name="appServer">Проверяемая модель сервера 1С продукта.</param>
        /// <param name="currentAppServer">Текущий сервер 1С продукта. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>
        /// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
        public async Task<ModelStateDictionary> ValidateAsync(ProductAppServerDto appServer, ProductAppServer? currentAppServer, CancellationToken cancellationToken)
        {
            ModelStateDictionary result = new ModelStateDictionary();

            if (currentAppServer == null)
            {
                // Application-server names are unique per product. Updates check against the
                // stored ProductId.
                if (await _Repository.Products.ExistsAppServerAsync(appServer.ProductId, appServer.Name, cancellationToken))
                {
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }
            else if (currentAppServer.Name != appServer.Name)
            {
                if (await _Repository.Products.ExistsAppServerAsync(currentAppServer.ProductId, appServer.Name, cancellationToken))
                {
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }

            return await Task.FromResult(result);
        }

        #endregion

        /// <summary>
        /// Проверяет модель комплекта продуктов.
        /// </summary>
        /// <param name="kit">Проверяемая модель комплекта продуктов.</param>
        /// <param name="currentKit">Текущий комплект продуктов. Для добавления нового экземпляра должен быть <see langword="null"/>.</param>
        /// <param name="cancellationToken">Токен отмены операции.</param>
        /// <returns>
        /// Словарь проверочных ошибок, который предоставляет состояние модели и статус проверки.</returns>
        public async Task<ModelStateDictionary> ValidateAsync(ProductsKitDto kit, ProductsKit? currentKit, CancellationToken cancellationToken)
        {
            ModelStateDictionary result = new ModelStateDictionary();

            if (kit.Id == Guid.Empty)
            {
                result.AddModelError("Id", Resources.IdentifierMustNotBeEmpty);
            }

            // Kit names are unique globally rather than per parent. The pattern is the same as for
            // products: look up on create, and on update only when the name changes.
            if (currentKit == null)
            {
                if (await _Repository.ProductsKits.ExistsByNameAsync(kit.Name, cancellationToken))
                {
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }
            else if (currentKit.Name != kit.Name)
            {
                if (await _Repository.ProductsKits.ExistsByNameAsync(kit.Name, cancellationToken))
                {
                    result.AddModelError("Name", Resources.NameShouldBeUnique);
                }
            }

            return await Task.FromResult(result);
        }
    }
}
