using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDepartmentOwner.
/// </summary>
internal interface IDepartmentOwnerImpl : IApiObjectImpl
{
    IDepartmentOwner DepartmentOwner { get; }
}
