using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IApprovementStage.
/// </summary>
internal interface IApprovementStageImpl : IAccountableSecurityElementsContainerOwnerImpl, IAbleToHaveChangeableNameImpl, IDeleteableApiObjectImpl
{
    IApprovementStage ApprovementStage { get; }
}
