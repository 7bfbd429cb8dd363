using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDepartment.
/// </summary>
internal interface IDepartmentImpl : ISecurityElementImpl, IAbleToHaveDescriptionImpl, IDepartmentOwnerImpl, IAbleToHaveIdImpl
{
    IDepartment Department { get; }
}
