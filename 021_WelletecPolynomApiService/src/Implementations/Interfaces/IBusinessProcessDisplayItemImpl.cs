using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcessDisplayItem.
/// </summary>
internal interface IBusinessProcessDisplayItemImpl : IDeleteableApiObjectImpl
{
    IBusinessProcessDisplayItem BusinessProcessDisplayItem { get; }
}
