/*
 * Carries edits to a permission: name, description, code and the list of permission-mask items,
 * each wrapped in Optional<T>. The remaining members come from IUpdateRequest and IWebApiRequest.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

/// <summary>
/// PermissionItems wraps the whole List&lt;IPermissionItem&gt; in one Optional&lt;T&gt; rather than
/// wrapping each item. UpdatePermissionRequest is the registered class and is written without a
/// type discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdatePermissionRequest))]
public interface IUpdatePermissionRequest : IUpdateRequest, IWebApiRequest
{
    /// <summary>
    /// Имя
    /// </summary>
    Optional<string> Name { get; set; }

    /// <summary>
    /// Описание
    /// </summary>
    Optional<string> Description { get; set; }

    /// <summary>
    /// Код
    /// </summary>
    Optional<string> Code { get; set; }

    /// <summary>
    /// Элементы маски прав доступа
    /// </summary>
    Optional<List<IPermissionItem>> PermissionItems { get; set; }
}
