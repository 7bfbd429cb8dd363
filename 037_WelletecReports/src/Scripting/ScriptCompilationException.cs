namespace Welletec.Reports.Scripting
{
    /// <summary>
    /// Thrown when the scripts of a template fail to compile; <see cref="Errors"/> holds the compiler messages.
    /// </summary>
    public class ScriptCompilationException : Exception
    {
        public ScriptCompilationException(IEnumerable<string> errors)
            : base(string.Join(Environment.NewLine, errors ?? Array.Empty<string>()))
        {
            Errors = (errors ?? Array.Empty<string>()).ToList();
        }

        public IReadOnlyList<string> Errors { get; }
    }
}
