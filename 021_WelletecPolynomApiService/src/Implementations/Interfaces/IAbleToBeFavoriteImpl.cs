using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IAbleToBeFavorite.
/// </summary>
internal interface IAbleToBeFavoriteImpl : IApiObjectImpl
{
    IAbleToBeFavorite AbleToBeFavorite { get; }
}
