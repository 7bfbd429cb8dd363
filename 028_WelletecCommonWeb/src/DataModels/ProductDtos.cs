// Product and products kit DTOs used by 003 ProductsController/ProductsKitsController, 001 clients.
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.DataModels;

public record ProductDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; }
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("description")] public string? Description { get; set; }
}

public record ProductWebServerDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; }
    [JsonPropertyName("productId")] public Guid ProductId { get; set; }
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("identifier")] public string Identifier { get; set; } = string.Empty;
    [JsonPropertyName("remoteAddress")] public string RemoteAddress { get; set; } = string.Empty;
    [JsonPropertyName("isUsed")] public bool IsUsed { get; set; }
    [JsonPropertyName("isActive")] public bool IsActive { get; set; }
}

public record ProductDatabaseDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; }
    [JsonPropertyName("productId")] public Guid ProductId { get; set; }
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("configuration")] public string Configuration { get; set; } = string.Empty;
    [JsonPropertyName("isUsed")] public bool IsUsed { get; set; }
    [JsonPropertyName("isActive")] public bool IsActive { get; set; }
}

public record ProductAppServerDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; }
    [JsonPropertyName("productId")] public Guid ProductId { get; set; }
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("host")] public string Host { get; set; } = string.Empty;
    [JsonPropertyName("port")] public int Port { get; set; }
    [JsonPropertyName("isUsed")] public bool IsUsed { get; set; }
    [JsonPropertyName("isActive")] public bool IsActive { get; set; }
}

public record ProductsKitDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; }
    [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
    [JsonPropertyName("products"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public List<ProductsKitProductDto>? Products { get; set; }
    [JsonPropertyName("isActive")] public bool IsActive { get; set; }
}

public record ProductsKitProductDto
{
    [JsonPropertyName("id")] public Guid Id { get; set; }
    [JsonPropertyName("webServer")] public ProductWebServerDto? WebServer { get; set; }
    [JsonPropertyName("database")] public ProductDatabaseDto? Database { get; set; }
    [JsonPropertyName("appServer")] public ProductAppServerDto? AppServer { get; set; }
}

public record ProductsKitsSnapshotDto
{
    [JsonPropertyName("timestamp")] public string Timestamp { get; set; } = string.Empty;
    [JsonPropertyName("productsKits")] public List<ProductsKitDto> ProductsKits { get; set; } = [];
}

public record CommonServerDescriptionDto
{
    [JsonPropertyName("identifier")] public string Identifier { get; set; } = string.Empty;
    [JsonPropertyName("version")] public string Version { get; set; } = string.Empty;
    [JsonPropertyName("productId")] public Guid ProductId { get; set; }
    [JsonPropertyName("state")] public int State { get; set; }
    [JsonPropertyName("repositoryVersion"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public string? RepositoryVersion { get; set; }
}
