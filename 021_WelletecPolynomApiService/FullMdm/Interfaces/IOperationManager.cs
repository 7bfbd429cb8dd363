namespace Welletec.Polynom.Wrapper.FullMdm.Interfaces
{
    /// <summary>
    /// Runs the asynchronous operations that in-process API objects start.
    /// </summary>
    public interface IOperationManager
    {
        void AddOperation(Welletec.Polynom.Api.IAsyncOperation asyncOperation);
    }
}
