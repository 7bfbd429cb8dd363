using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;

/// <summary>
/// Запрос на создание хранилища из базы данных
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreateStorageRequest))]
public interface ICreateStorageRequest
{
    /// <summary>
    /// Название хранилища
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Тип СУБД
    /// </summary>
    DbmsTypes ProviderType { get; set; }

    /// <summary>
    /// База данных
    /// </summary>
    string DataSource { get; set; }

    /// <summary>
    /// Порт
    /// </summary>
    int Port { get; set; }

    /// <summary>
    /// Пользователь (необязательный для MSSQL)
    /// </summary>
    string UserName { get; set; }

    /// <summary>
    /// Пароль (необязательный для MSSQL)
    /// </summary>
    string Password { get; set; }
}
