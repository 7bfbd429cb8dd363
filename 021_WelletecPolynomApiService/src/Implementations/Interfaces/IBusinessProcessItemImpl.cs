using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBusinessProcessItem.
/// </summary>
internal interface IBusinessProcessItemImpl : IApiObjectImpl
{
    IBusinessProcessItem BusinessProcessItem { get; }
}
