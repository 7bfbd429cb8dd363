using Welletec.Polynom.Wrapper.Common.Extensions.Model.AsyncOperations;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

/// <summary>
/// Background operation that resets the unique flag of a contract property (see ResetIsUniquePropertyAsyncOperation).
/// </summary>
public interface IResetIsUniquePropertyAsyncOperation : IAsyncOperation
{
}
