namespace Welletec.Reports.Scripting
{
    /// <summary>Thrown when a template script is missing or fails while running.</summary>
    public class ScriptExecutionException : Exception
    {
        public ScriptExecutionException(string message) : base(message) { }

        public ScriptExecutionException(string message, Exception innerException) : base(message, innerException) { }
    }
}
