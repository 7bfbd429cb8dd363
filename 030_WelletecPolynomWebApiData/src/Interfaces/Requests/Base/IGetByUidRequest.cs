/*
 * Request that looks an object up by uid; IBaseMeasureEntityDataService.GetByUidAsync takes it.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

/// <summary>
/// Serialization targets GetByUidRequest.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Data.Requests.Base.GetByUidRequest))]
public interface IGetByUidRequest : IWebApiRequest
{
    /// <summary>
    /// The uid is carried as a string in this property named Id.
    /// </summary>
    string Id { get; set; }
}
