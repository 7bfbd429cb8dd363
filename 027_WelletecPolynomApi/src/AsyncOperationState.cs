namespace Welletec.Polynom.Api
{
    /// <summary>State of an operation running on the application server. Sent as a byte.</summary>
    public enum AsyncOperationState : byte
    {
        Unknown = 0,
        Started = 1,
        Aborted = 2,
        SuccessfullyFinished = 3,
        Error = 4,
        Failed = Error
    }
}
