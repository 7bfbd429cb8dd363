/*
 * Request that looks an object up by a single code string;
 * IBaseMeasureEntityDataService.GetByCodeAsync takes it.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Bound to GetByCodeRequest; unregistered implementations serialize as this interface.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.GetByCodeRequest))]
public interface IGetByCodeRequest : IWebApiRequest
{
    /// <summary>
    /// Код.
    /// </summary>
    string Code { get; set; }
}
