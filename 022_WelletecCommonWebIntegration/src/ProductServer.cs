using System;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Integration;

/// <summary>
/// Серверное приложение программного продукта
/// </summary>
public class ProductServer
{
    /// <summary>
    /// Properties are get-only, so values are fixed at construction and later changes to the
    /// transfer record do not reach this object. A null data argument throws NullReferenceException
    /// at the first read.
    /// </summary>
    public ProductServer(ProductWebServerDto data)
    {
        Id = data.Id;
        ProductId = data.ProductId;
        Name = data.Name;
        Identifier = data.Identifier;
        RemoteAddress = data.RemoteAddress;
    }

    /// <summary>
    /// Идентификатор
    /// </summary>
    public Guid Id { get; }

    /// <summary>
    /// Идентификатор программного продукта
    /// </summary>
    public Guid ProductId { get; }

    /// <summary>
    /// Наименование
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Идентификатор(Тег, по которому компонент будет идентифицирован в системе)
    /// </summary>
    public string Identifier { get; }

    /// <summary>
    /// Адрес удаленного доступа
    /// </summary>
    public string RemoteAddress { get; }
}
