/*
 * Serves HTTP endpoints that read and change products kits and the per-product components assigned
 * to each kit, using one repository and a data-integrity validator. Each mutating action (create,
 * update, delete, component update) writes the current Unix time in milliseconds to the
 * "ProductsKitsTimestamp" metadata key after its repository write, so clients can compare
 * timestamps to detect changes. Read endpoints return that stored value unchanged. Mutating
 * actions require the Admin role and carry the session and action attributes. FillKitsProducts is
 * shared by the snapshot and the full listing: it loads all products once, then builds each kit's
 * product list from that kit's components.
 */
namespace Welletec.Common.Web.Server;

using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Swagger;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

/// <summary>
/// Контроллер, управляющий наборами изделий.
/// </summary>
/// <param name="repository">Репозиторий для работы с БД.</param>
/// <param name="dataIntegrityValidator">Валидатор для проверки целостности данных.</param>
[Route("/api/products-kits")]
[ApiController]
[SwaggerTag("Products kits")]
internal class ProductsKitsController(IRepository repository, IDataIntegrityValidator dataIntegrityValidator) : ControllerBase
{
    /// <summary>
    /// Every action goes through this repository, including the metadata timestamp reads and
    /// writes.
    /// </summary>
    private readonly IRepository _Repository = repository;
    private readonly IDataIntegrityValidator _DataIntegrityValidator = dataIntegrityValidator;

    /// <summary>
    /// Возвращает таймстэмп, указывающий, когда последний раз изменялись продуктовые наборы.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Таймстэмп.</returns>
    [HttpGet("timestamp")]
    [Produces("text/plain")]
    [ProducesResponseType<string>(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType<ValidationProblemDetails>(StatusCodes.Status422UnprocessableEntity)]
    [SwaggerExclude]
    public async Task<ActionResult<string>> GetTimestamp(CancellationToken cancellationToken)
    {
        // The value is null if the key has never been written. It is passed to Ok unchanged, and
        // ASP.NET Core's default no-content formatter then answers 204, which matches the declared
        // response. GetSnapshot instead turns null into an empty string.
        var timestamp = await _Repository.Metadata.ReadAsync("ProductsKitsTimestamp", cancellationToken);
        return Ok(timestamp);
    }

    /// <summary>
    /// Возвращает список всех продуктовых наборов.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Продуктовые наборы.</returns>
    [HttpPost("get-all")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public async Task<ActionResult<List<ProductsKitDto>>> GetAll(CancellationToken cancellationToken)
    {
        var kits = await _Repository.ProductsKits.ReadAllAsync(cancellationToken);
        var result = kits.ToDtoList();
        // Holds the kit ids that at least one session refers to. A kit is marked active only when
        // its id appears here.
        var usedKitsIds = await _Repository.Sessions.ReadAllProductsKitsIdsAsync(cancellationToken);
        // Mutates the DTOs in place. For example, with kits A and B and sessions using only A, A
        // gets IsActive true and B gets false.
        result.ForEach(item => item.IsActive = usedKitsIds.Contains(item.Id));
        return Ok(result);
    }

    /// <summary>
    /// Возвращает таймстэмп и список всех продуктовых наборов.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Снепшот продуктовых наборов.</returns>
    [HttpPost("get-snapshot")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public async Task<ActionResult<ProductsKitsSnapshotDto>> GetSnapshot(CancellationToken cancellationToken)
    {
        var timestamp = await _Repository.Metadata.ReadAsync("ProductsKitsTimestamp", cancellationToken);
        var kits = await _Repository.ProductsKits.ReadAllAsync(cancellationToken);
        var kitsModels = kits.ToDtoList();
        // Fills Products on each DTO. IsActive is not computed on this path, unlike GetAll.
        await FillKitsProducts(kitsModels, cancellationToken);
        // A missing timestamp becomes an empty string, so the snapshot always carries a non-null
        // Timestamp.
        var snapshot = new ProductsKitsSnapshotDto() { Timestamp = timestamp ?? string.Empty, ProductsKits = kitsModels };
        return Ok(snapshot);
    }

    /// <summary>
    /// Возвращает список всех продуктовых наборов с информацией об изделиях.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Продуктовые наборы.</returns>
    [HttpPost("get-all-with-products")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [SwaggerExclude]
    public async Task<ActionResult<List<ProductsKitDto>>> GetAllWithProducts(CancellationToken cancellationToken)
    {
        var kits = await _Repository.ProductsKits.ReadAllAsync(cancellationToken);
        var result = kits.ToDtoList();
        await FillKitsProducts(result, cancellationToken);
        return Ok(result);
    }

    /// <summary>
    /// Возвращает список продуктовых наборов с указанным признаком сервера приложений.
    /// </summary>
    /// <param name="serverIdentifier">Признак сервера приложений.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Список продуктовых наборов.</returns>
    [HttpPost("get-all-by-server-identifier")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    public async Task<ActionResult<List<ProductsKitDto>>> GetAllByServerId([FromBody] string serverIdentifier, CancellationToken cancellationToken)
    {
        // The identifier arrives as a raw text/plain body, and the repository does the filtering.
        // The resulting DTOs carry no product lists.
        var kits = await _Repository.ProductsKits.ReadAllByWebServerIdentifierAsync(serverIdentifier, cancellationToken);
        return Ok(kits.ToDtoList());
    }

    /// <summary>
    /// Возвращает продуктовый набор.
    /// </summary>
    /// <param name="id">Идентификатор продуктового набора.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Продуктовый набор.</returns>
    [HttpPost("get-by-id")]
    [Consumes("text/plain")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType<ProblemDetails>(StatusCodes.Status404NotFound)]
    public async Task<ActionResult<ProductsKitDto>> GetProductsKit([FromBody] Guid id, CancellationToken cancellationToken)
    {
        var kit = await _Repository.ProductsKits.ReadAsync(id, cancellationToken);

        // A missing kit yields a ProblemDetails 404 rather than an empty 200.
        if (kit == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound, title: Resources.ProductsKitNotFound);
        }

        return Ok(kit.ToDto());
    }

    /// <summary>
    /// Добавляет продуктовый набор.
    /// </summary>
    /// <param name="kit">Добавляемый продуктовый набор.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Идентификатор добавленного продуктового набора.</returns>
    [HttpPost("create")]
    [Consumes("application/json")]
    [Produces("text/plain")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType<ValidationProblemDetails>(StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [UserSession]
    [ValidateModel]
    [ActionAttribute(ActionType.AddProductsKit)]
    public async Task<ActionResult<Guid>> AddProductsKit([FromBody] ProductsKitDto kit, CancellationToken cancellationToken)
    {
        // The server always assigns a fresh id, so any Id sent by the client is ignored and
        // returned ids are server-generated.
        kit.Id = Guid.NewGuid();

        // Guards against a collision with an existing kit. This throws rather than returning a
        // status, so the response depends on how the pipeline handles the exception.
        if (await _Repository.ProductsKits.ExistsAsync(kit.Id, cancellationToken))
        {
            throw new InvalidOperationException(Resources.IdentifierAlreadyExists);
        }

        // A null current entity tells the validator this is a creation. The update action passes
        // the stored entity instead.
        var validationResult = await _DataIntegrityValidator.ValidateAsync(kit, null, cancellationToken);

        // An invalid kit returns before anything is written, so neither the kit nor the timestamp
        // changes.
        if (!validationResult.IsValid)
        {
            return ValidationProblem(validationResult);
        }

        await _Repository.ProductsKits.CreateAsync(kit.ToEntity(), cancellationToken);
        // The timestamp is written only after the kit is stored, so a failed create leaves the
        // previous timestamp in place.
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", timestamp, cancellationToken);
        return Ok(kit.Id);
    }

    /// <summary>
    /// Обновляет продуктовый набор.
    /// </summary>
    /// <param name="kit">Обновляемый продуктовый набор.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Задача.</returns>
    [HttpPost("update")]
    [Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType<ProblemDetails>(StatusCodes.Status400BadRequest)]
    [ProducesResponseType<ProblemDetails>(StatusCodes.Status404NotFound)]
    [ProducesResponseType<ValidationProblemDetails>(StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [UserSession]
    [ValidateModel]
    [ActionAttribute(ActionType.UpdateProductsKit)]
    public async Task<ActionResult> UpdateProductsKit([FromBody] ProductsKitDto kit, CancellationToken cancellationToken)
    {
        // The target is found by the Id in the body, and a missing kit returns 404 before
        // validation runs.
        var currentEntity = await _Repository.ProductsKits.ReadAsync(kit.Id, cancellationToken);

        if (currentEntity == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound, title: Resources.ProductsKitNotFound);
        }

        var validationResult = await _DataIntegrityValidator.ValidateAsync(kit, currentEntity, cancellationToken);

        if (!validationResult.IsValid)
        {
            return ValidationProblem(validationResult);
        }

        // The stored entity is replaced by one built entirely from the incoming DTO.
        await _Repository.ProductsKits.UpdateAsync(kit.ToEntity(), cancellationToken);
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", timestamp, cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Удаляет продуктовый набор.
    /// </summary>
    /// <param name="id">Идентификатор продуктового набора.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Задача.</returns>
    [HttpPost("delete")]
    [Consumes("text/plain")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType<ProblemDetails>(StatusCodes.Status400BadRequest)]
    [Authorize(Roles = "Admin")]
    [UserSession]
    [ActionAttribute(ActionType.DeleteProductsKit)]
    public async Task<ActionResult> DeleteProductsKit([FromBody] Guid id, CancellationToken cancellationToken)
    {
        // This action has no existence check. Once DeleteAsync returns, the timestamp is refreshed
        // whether or not a kit was actually removed.
        await _Repository.ProductsKits.DeleteAsync(id, cancellationToken);
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", timestamp, cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Возвращает список экземпляров продуктов из продуктового набора.
    /// </summary>
    /// <param name="id">Идентификатор продуктового набора.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Список экземпляров продуктов из продуктового набора.</returns>
    [HttpPost("{id:guid}/products/get-all")]
    [Produces("application/json")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType<ProblemDetails>(StatusCodes.Status404NotFound)]
    public async Task<ActionResult<List<ProductsKitProductDto>>> GetProductsInstances(Guid id, CancellationToken cancellationToken)
    {
        // Checks only for existence, so an unknown id returns 404 before any product or component
        // data is loaded.
        var exists = await _Repository.ProductsKits.ExistsAsync(id, cancellationToken);

        if (!exists)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound, title: Resources.ProductsKitNotFound);
        }

        // Loads every product, not only those used by the kit, so the response has one entry per
        // product.
        var products = await _Repository.Products.ReadAllAsync(cancellationToken);
        // The tuple's first, second and third lists are read as web server, database and app
        // server components, in that order.
        var components = await _Repository.ProductsKits.ReadAllComponentsAsync(id, cancellationToken);
        var models = new List<ProductsKitProductDto>();

        // Unlike FillKitsProducts, products without any component are still listed, with all three
        // parts null. For example, with products P1 and P2 and only a web server component for P1,
        // P1 gets WebServer set and the others null, while P2 gets all null.
        foreach (var product in products)
        {
            // If several components of one kind share a product id, only the first match is used.
            var webServer = components.Item1.FirstOrDefault(item => item.ProductId == product.Id);
            var database = components.Item2.FirstOrDefault(item => item.ProductId == product.Id);
            var appServer = components.Item3.FirstOrDefault(item => item.ProductId == product.Id);

            models.Add(new ProductsKitProductDto()
            {
                Id = product.Id,
                WebServer = webServer == null ? null : webServer.ToDto(),
                Database = database == null ? null : database.ToDto(),
                AppServer = appServer == null ? null : appServer.ToDto(),
            });
        }

        return Ok(models);
    }

    /// <summary>
    /// Обновляет экземпляры продуктов из продуктового набора по перечню идентификаторов компонентов.
    /// </summary>
    /// <param name="id">Идентификатор продуктового набора.</param>
    /// <param name="componentsIds">Идентификаторы экземпляров продуктов.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    /// <returns>Задача.</returns>
    [HttpPost("{id:guid}/products/update-by-components-ids")]
    [Consumes("application/json")]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [ProducesResponseType<ProblemDetails>(StatusCodes.Status400BadRequest)]
    [ProducesResponseType<ProblemDetails>(StatusCodes.Status404NotFound)]
    [ProducesResponseType<ValidationProblemDetails>(StatusCodes.Status422UnprocessableEntity)]
    [Authorize(Roles = "Admin")]
    [UserSession]
    [ActionAttribute(ActionType.UpdateProductsKitComponents)]
    public async Task<ActionResult> UpdateProductInstance(Guid id, [FromBody] List<Guid> componentsIds, CancellationToken cancellationToken)
    {
        // Only the kit's existence is checked here. The component ids are passed to the repository
        // as received.
        var kit = await _Repository.ProductsKits.ReadAsync(id, cancellationToken);

        if (kit == null)
        {
            return Problem(statusCode: StatusCodes.Status404NotFound, title: Resources.ProductsKitNotFound);
        }

        // The timestamp is updated only after this call returns, so a failing update leaves it
        // unchanged.
        await _Repository.ProductsKits.UpdateAllComponentsAsync(id, componentsIds, cancellationToken);
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
        await _Repository.Metadata.CreateOrUpdateAsync("ProductsKitsTimestamp", timestamp, cancellationToken);
        return NoContent();
    }

    /// <summary>
    /// Заполняет коллекцию изделий для каждого продуктового набора из списка.
    /// </summary>
    /// <param name="kits">Продуктовые наборы.</param>
    /// <param name="cancellationToken">Токен отмены операции.</param>
    private async Task FillKitsProducts(List<ProductsKitDto> kits, CancellationToken cancellationToken)
    {
        // Products are read once and reused for every kit. Components are read with one repository
        // call per kit.
        var products = await _Repository.Products.ReadAllAsync(cancellationToken);

        foreach (var kitDto in kits)
        {
            // Resets the list so each kit's products come only from its own components.
            kitDto.Products = [];
            var components = await _Repository.ProductsKits.ReadAllComponentsAsync(kitDto.Id, cancellationToken);

            foreach (var product in products)
            {
                var webServer = components.Item1.FirstOrDefault(item => item.ProductId == product.Id);
                var database = components.Item2.FirstOrDefault(item => item.ProductId == product.Id);
                var appServer = components.Item3.FirstOrDefault(item => item.ProductId == product.Id);

                // Products with no component in this kit are left out. For example, if a kit has
                // only a database component for P2, its list holds just P2, with Database set and
                // the other two parts null.
                if (webServer != null || database != null || appServer != null)
                {
                    kitDto.Products.Add(new ProductsKitProductDto()
                    {
                        Id = product.Id,
                        WebServer = webServer == null ? null : webServer.ToDto(),
                        Database = database == null ? null : database.ToDto(),
                        AppServer = appServer == null ? null : appServer.ToDto(),
                    });
                }
            }
        }
    }
}
