using Welletec.Polynom.Wrapper.Common.Extensions.Model.AsyncOperations;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;

/// <summary>
/// Background operation that sets the unique flag of a contract property (see SetIsUniquePropertyAsyncOperation).
/// </summary>
public interface ISetIsUniquePropertyAsyncOperation : IAsyncOperation
{
}
