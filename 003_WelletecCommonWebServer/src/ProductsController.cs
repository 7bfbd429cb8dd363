/*
 * Serves product data over HTTP: reads of products and of their component lists, product updates,
 * and create, update and delete actions for three component kinds (web servers, databases and app
 * servers). Every action works only through the injected repository. Each write first confirms
 * that its target or parent product exists. Creates and updates then pass the incoming DTO and the
 * stored entity (null on create) to the integrity validator before writing. Each component write
 * then stores the current Unix time in milliseconds under the shared metadata key
 * "ProductsKitsTimestamp". Failures come back as ProblemDetails or validation responses, not
 * exceptions.
 */
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Common.Web.Server;

/// <summary>
/// All routes sit under /api/products, and every action uses POST, reads included. The class-level
/// role requirement applies to every action. Actions that carry a second Authorize with the Admin
/// role need both roles, because ASP.NET Core requires every Authorize attribute to pass.
/// </summary>
[Route("/api/products")]
[ApiController]
[Authorize(Roles = "User")]
[UserSession]
[Swagger.SwaggerTag("Products")]
internal class ProductsController : ControllerBase
{
    /// <summary>
    /// Data access for products, their components and the metadata store. Every action reads and
    /// writes only through this field.
    /// </summary>
    private readonly IRepository _Repository;
    /// <summary>
    /// Checks a DTO against the stored state before a write. Create actions pass null as the stored
    /// entity; update actions pass the entity they have just read.
    /// </summary>
    private readonly IDataIntegrityValidator _DataIntegrityValidator;

    /// <summary>
    /// Конструктор
    /// </summary>
    public ProductsController(IRepository repository, IDataIntegrityValidator dataIntegrityValidator)
    {
        _Repository = repository;
        _DataIntegrityValidator = dataIntegrityValidator;
    }
    
    /// <summary>
    /// Получить все продукты
    /// </summary>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Список всех продуктов</returns>
    [HttpPost("get-all")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public async Task<ActionResult<List<ProductDto>>> GetAll(CancellationToken cancellationToken)
    {
        // Reads every product with no filter or paging and maps the whole result to DTOs in one
        // call.
        var entities = await _Repository.Products.ReadAllAsync(cancellationToken);
        return entities.ToDtoList();
    }

    /// <summary>
    /// Получить продукт по его идентификатору
    /// </summary>
    /// <param name="id">Идентификатор продукта</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Продукт</returns>
    [HttpPost("get-by-id")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<ProductDto>> GetProduct([FromBody] Guid id, CancellationToken cancellationToken)
    {
        // A null result is the only not-found signal here. The id arrives as the raw request body
        // rather than in the route.
        var entity = await _Repository.Products.ReadAsync(id, cancellationToken);
        if (entity is null)
        {
            return Problem(Resources.ProductNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        return Ok(entity.ToDto());
    }

    /// <summary>
    /// Обновить продукт
    /// </summary>
    /// <param name="product">Модель продукта</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Результат выполнения операции</returns>
    [HttpPost("update")]
    [Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.UpdateProduct)]
    public async Task<ActionResult> UpdateProduct([FromBody] ProductDto product,  CancellationToken cancellationToken)
    {
        // The stored entity is read by the incoming Id for two reasons: a missing one ends in 404
        // before any validation, and a found one becomes the baseline the validator compares the
        // new values against.
        var entity = await _Repository.Products.ReadAsync(product.Id, cancellationToken);
        if (entity is null)
        {
            return Problem(Resources.ProductNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        var result = await _DataIntegrityValidator.ValidateAsync(product, entity, cancellationToken);
        if (!result.IsValid)
        {
            // Nothing has been written yet, so a rejection here leaves the stored product exactly
            // as it was.
            return ValidationProblem(result);
        }
        // The stored product is replaced from the DTO, not merged with the copy read above. Unlike
        // the component actions, a product update does not write ProductsKitsTimestamp.
        await _Repository.Products.UpdateAsync(product.ToEntity(), cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Получить список программных компонентов продукта
    /// </summary>
    /// <param name="id">Идентификатор продукта</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Список программных компонентов продукта</returns>
    [HttpPost("{id:guid}/get-components")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    public async Task<ActionResult<ProductComponentsDto>> GetProductComponents(Guid id, CancellationToken cancellationToken)
    {
        // Existence is checked separately, so an unknown id gets 404. A known product with no
        // components still goes on to the list building below.
        var productExists = await _Repository.Products.ExistsAsync(id, cancellationToken);
        if (!productExists)
        {
            return Problem(Resources.ProductNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        // Four repository reads run one after another. The states list covers all three component
        // kinds and is matched to each DTO by id below.
        var webServers = await _Repository.Products.ReadAllWebServersByProductIdAsync(id, cancellationToken);
        var databases = await _Repository.Products.ReadAllDatabasesByProductIdAsync(id, cancellationToken);
        var appServers = await _Repository.Products.ReadAllAppServersByProductIdAsync(id, cancellationToken);
        var componentsStates = await _Repository.Products.ReadAllComponentsStatesAsync(id, cancellationToken);

        
        var webServerDtos = webServers.ToDtoList();
        foreach (var serverModel in webServerDtos)
        {
            // List.Find scans linearly and returns the first tuple whose Item1 equals the
            // component id, or null when none matches. Item2 feeds IsUsed and Item3 feeds
            // IsActive, and a component with no state row gets false for both. Example: states
            // [(A, true, false)] give component A IsUsed true and IsActive false, and any other
            // component false and false.
            var state = componentsStates.Find(cs => cs.Item1 == serverModel.Id);
            serverModel.IsUsed = state?.Item2 ?? false;
            serverModel.IsActive = state?.Item3 ?? false;
        }

        var databaseDtos = databases.ToDtoList();
        foreach (var databaseModel in databaseDtos)
        {
            // Uses the same matching as for web servers. Because all kinds share one states list,
            // an id that appears twice in it resolves to its first entry.
            var state = componentsStates.Find(cs => cs.Item1 == databaseModel.Id);
            databaseModel.IsUsed = state?.Item2 ?? false;
            databaseModel.IsActive = state?.Item3 ?? false;
        }
        
        var appServerDtos = appServers.ToDtoList();
        foreach (var serverModel in appServerDtos)
        {
            // Same lookup again, so the total cost is the number of components times the number of
            // state rows.
            var state = componentsStates.Find(cs => cs.Item1 == serverModel.Id);
            serverModel.IsUsed = state?.Item2 ?? false;
            serverModel.IsActive = state?.Item3 ?? false;
        }
        
        // The three enriched lists go back together in a single DTO with a 200 result.
        return Ok(new ProductComponentsDto { WebServers = webServerDtos, Databases = databaseDtos, AppServers = appServerDtos });
    }

    #region Продуктовый веб-сервер
    
    /// <summary>
    /// Добавить новый веб-сервер
    /// </summary>
    /// <param name="webServer">Модель веб-сервера</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Идентификатор созданного веб-сервера</returns>
    [HttpPost("web-servers/create")]
    [Consumes("application/json")]
    [Produces("text/plain")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.AddProductServer)]
    public async Task<ActionResult<Guid>> AddProductWebServer([FromBody] ProductWebServerDto webServer,  CancellationToken cancellationToken)
    {
        // The parent product must exist first. An unknown ProductId ends in 404 with no validation
        // and no writes.
        var productExists = await _Repository.Products.ExistsAsync(webServer.ProductId, cancellationToken);
        if (!productExists)
        {
            return Problem(Resources.ProductNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        // Any Id the client sent is overwritten, so the Guid returned below is always generated
        // here and never one supplied by the caller.
        webServer.Id = Guid.NewGuid(); // для валидации на null
        // Null stands in for the stored entity because none exists yet on a create.
        var result = await _DataIntegrityValidator.ValidateAsync(webServer, null, cancellationToken);
        if (!result.IsValid)
        {
            return ValidationProblem(result);
        }
        // The write uses the DTO after its Id was replaced, so the stored row and the returned
        // Guid carry the same id.
        await _Repository.Products.CreateWebServerAsync(webServer.ToEntity(), cancellationToken);
        
        // The version is the current Unix time in milliseconds as a decimal string; for example,
        // 1700000000123 becomes "1700000000123". It is written only after the component write
        // returns, so a create that is rejected or throws leaves the key as it was.
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        // Every component create, update and delete in this class writes this same key, so its
        // value reflects the latest of any of them.
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return Ok(webServer.Id);
    }
    
    /// <summary>
    /// Обновить веб-сервер
    /// </summary>
    /// <param name="webServer">Модель веб-сервера</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Результат выполнения операции</returns>
    [HttpPost("web-servers/update")]
    [Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.UpdateProductServer)]
    public async Task<ActionResult> ChangeProductWebServer([FromBody] ProductWebServerDto webServer,  CancellationToken cancellationToken)
    {
        // Looks up the server by the DTO's own Id. Unlike a create, an update keeps the Id the
        // client sent.
        var entity = await _Repository.Products.ReadWebServerAsync(webServer.Id, cancellationToken);
        if (entity is null)
        {
            return Problem(Resources.ProductServerNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        // A component stays with the product it was created for. Comparing the stored ProductId
        // with the incoming one rejects any move to another product with 400, before validation
        // runs.
        if (entity.ProductId != webServer.ProductId)
        {
            return Problem(Resources.ChangingTheComponentProductIsNotAllowed, statusCode: StatusCodes.Status400BadRequest);
        }
        var result = await _DataIntegrityValidator.ValidateAsync(webServer, entity, cancellationToken);
        if (!result.IsValid)
        {
            return ValidationProblem(result);
        }
        // Replaces the stored server from the DTO. The timestamp below is bumped only after this
        // write returns.
        await _Repository.Products.UpdateWebServerAsync(webServer.ToEntity(), cancellationToken);
        
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return NoContent();
    }
    
    /// <summary>
    /// Удалить веб-сервер
    /// </summary>
    /// <param name="id">Идентификатор удаляемого веб-сервера</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Результат выполнения операции</returns>
    [HttpPost("web-servers/delete")]
    [Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [Action(ActionType.DeleteProductServer)]
    public async Task<ActionResult> DeleteProductWebServer([FromBody] Guid id, CancellationToken cancellationToken)
    {
        // Only existence is checked before deleting. No validator runs on a delete.
        var exists = await _Repository.Products.ExistsWebServerAsync(id, cancellationToken);
        if (!exists)
        {
            return Problem(Resources.ProductServerNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        // The delete and the timestamp update are separate awaits. A 404 above returns before
        // either of them runs.
        await _Repository.Products.DeleteWebServerAsync(id, cancellationToken);
        
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return NoContent();
    }

    #endregion
    
    #region Базы данных

    /// <summary>
    /// Добавить новую БД
    /// </summary>
    /// <param name="database">Модель БД</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Идентификатор созданной СУБД</returns>
    [HttpPost("databases/create")]
    [Consumes("application/json")]
    [Produces("text/plain")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.AddProductDatabase)]
    public async Task<ActionResult<Guid>> AddProductDatabase([FromBody] ProductDatabaseDto database, CancellationToken cancellationToken)
    {
        // Follows the same create sequence as for web servers: parent check, server-generated Id,
        // validation against null, write, then timestamp.
        var productExists = await _Repository.Products.ExistsAsync(database.ProductId, cancellationToken);
        if (!productExists)
        {
            return Problem(Resources.ProductNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        database.Id = Guid.NewGuid(); // для валидации на null
        var result = await _DataIntegrityValidator.ValidateAsync(database, null, cancellationToken);
        if (!result.IsValid)
        {
            return ValidationProblem(result);
        }
        await _Repository.Products.CreateDatabaseAsync(database.ToEntity(), cancellationToken);
        
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return Ok(database.Id);
    }
    
    /// <summary>
    /// Обновить БД
    /// </summary>
    /// <param name="database">Модель БД</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Результат выполнения операции</returns>
    [HttpPost("databases/update")]
    [Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.UpdateProductDatabase)]
    public async Task<ActionResult> ChangeProductDatabase([FromBody] ProductDatabaseDto database,  CancellationToken cancellationToken)
    {
        // Not-found uses the database-specific message, while the web server and app server
        // actions share the server message.
        var entity = await _Repository.Products.ReadDatabaseAsync(database.Id, cancellationToken);
        if (entity is null)
        {
            return Problem(Resources.ProductDatabaseNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        // Same ownership rule as for web servers: a database cannot be moved to another product
        // through an update.
        if (entity.ProductId != database.ProductId)
        {
            return Problem(Resources.ChangingTheComponentProductIsNotAllowed, statusCode: StatusCodes.Status400BadRequest);
        }
        var result = await _DataIntegrityValidator.ValidateAsync(database, entity, cancellationToken);
        if (!result.IsValid)
        {
            return ValidationProblem(result);
        }
        await _Repository.Products.UpdateDatabaseAsync(database.ToEntity(), cancellationToken);
        
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return NoContent();
    }
    
    /// <summary>
    /// Удалить БД
    /// </summary>
    /// <param name="id">Идентификатор удаляемой БД</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Результат выполнения операции</returns>
    [HttpPost("databases/delete")]
    [Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [Action(ActionType.DeleteProductDatabase)]
    public async Task<ActionResult> DeleteProductDatabase([FromBody] Guid id, CancellationToken cancellationToken)
    {
        // Same existence-then-delete sequence as for web servers, with the database not-found
        // message.
        var exists = await _Repository.Products.ExistsDatabaseAsync(id, cancellationToken);
        if (!exists)
        {
            return Problem(Resources.ProductDatabaseNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        await _Repository.Products.DeleteDatabaseAsync(id, cancellationToken);
        
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return NoContent();
    }

    #endregion

    #region Сервер приложений

    /// <summary>
    /// Добавить новый сервер приложений
    /// </summary>
    /// <param name="appServer">Модель сервера приложений</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Идентификатор созданного сервера приложений</returns>
    [HttpPost("app-servers/create")]
    [Consumes("application/json")]
    [Produces("text/plain")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [ProducesResponseType(typeof(ValidationProblemDetails), StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.AddProductServer)]
    public async Task<ActionResult<Guid>> AddProductAppServer([FromBody] ProductAppServerDto appServer, CancellationToken cancellationToken)
    {
        // App server creates use the AddProductServer action type, the same one web server creates
        // use, so both are tagged alike.
        var productExists = await _Repository.Products.ExistsAsync(appServer.ProductId, cancellationToken);
        if (!productExists)
        {
            return Problem(Resources.ProductNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        appServer.Id = Guid.NewGuid(); // для валидации на null
        var result = await _DataIntegrityValidator.ValidateAsync(appServer, null, cancellationToken);
        if (!result.IsValid)
        {
            return ValidationProblem(result);
        }
        await _Repository.Products.CreateAppServerAsync(appServer.ToEntity(), cancellationToken);
        
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return Ok(appServer.Id);
    }
    
    /// <summary>
    /// Обновить сервер приложений
    /// </summary>
    /// <param name="appServer">Модель сервера приложений</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Результат выполнения операции</returns>
    [HttpPost("app-servers/update")]
    [Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status400BadRequest)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [ValidateModel]
    [Action(ActionType.UpdateProductServer)]
    public async Task<ActionResult> ChangeProductAppServer([FromBody] ProductAppServerDto appServer,  CancellationToken cancellationToken)
    {
        // Same sequence of read, ownership check and validation as for web servers and databases.
        var entity = await _Repository.Products.ReadAppServerAsync(appServer.Id, cancellationToken);
        if (entity is null)
        {
            return Problem(Resources.ProductServerNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        if (entity.ProductId != appServer.ProductId)
        {
            return Problem(Resources.ChangingTheComponentProductIsNotAllowed, statusCode: StatusCodes.Status400BadRequest);
        }
        var result = await _DataIntegrityValidator.ValidateAsync(appServer, entity, cancellationToken);
        if (!result.IsValid)
        {
            return ValidationProblem(result);
        }
        // Replaces the stored app server. The timestamp write that follows matches every other
        // component action.
        await _Repository.Products.UpdateAppServerAsync(appServer.ToEntity(), cancellationToken);
        
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return NoContent();
    }
    
    /// <summary>
    /// Удалить сервер приложений
    /// </summary>
    /// <param name="id">Идентификатор удаляемого сервера приложений</param>
    /// <param name="cancellationToken">Идентификатор операции отмены</param>
    /// <returns>Результат выполнения операции</returns>
    [HttpPost("app-servers/delete")]
    [Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType(typeof(ProblemDetails), StatusCodes.Status404NotFound)]
    [Authorize(Roles = "Admin")]
    [Action(ActionType.DeleteProductServer)]
    public async Task<ActionResult> DeleteProductAppServer([FromBody] Guid id, CancellationToken cancellationToken)
    {
        // Same existence-then-delete sequence. The not-found message is the one web servers use as
        // well.
        var exists = await _Repository.Products.ExistsAppServerAsync(id, cancellationToken);
        if (!exists)
        {
            return Problem(Resources.ProductServerNotFound, statusCode: StatusCodes.Status404NotFound);
        }
        await _Repository.Products.DeleteAppServerAsync(id, cancellationToken);
        
        var version = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", version, cancellationToken);
        
        return NoContent();
    }

    #endregion
}
