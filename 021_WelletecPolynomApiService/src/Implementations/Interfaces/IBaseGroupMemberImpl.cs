using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBaseGroupMember.
/// </summary>
internal interface IBaseGroupMemberImpl : IApiObjectImpl
{
    IBaseGroupMember BaseGroupMember { get; }
}
