/*
 * Request that looks an object up by its absolute code, a separate key from the plain Code in
 * IGetByCodeRequest.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Serialization targets GetByAbsoluteCodeRequest.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.GetByAbsoluteCodeRequest))]
public interface IGetByAbsoluteCodeRequest : IWebApiRequest
{
    /// <summary>
    /// Абсолютный код.
    /// </summary>
    string AbsoluteCode { get; set; }
}
