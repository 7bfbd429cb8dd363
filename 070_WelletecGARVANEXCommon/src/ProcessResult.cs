namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Exit code and output of a process run by OrdinaryProcess.ExecuteAsync. It reads as an
    /// (exitCode, result) pair as well; ExitCode/Output and exitCode/result/output name the same two values.
    /// </summary>
    public readonly struct ProcessResult
    {
        public int ExitCode { get; }
        public string Output { get; }
        public int exitCode => ExitCode;
        public string result => Output;
        public string output => Output;
        public string stdout => Output;
        public int Item1 => ExitCode;
        public string Item2 => Output;

        public ProcessResult(int exitCode, string output)
        {
            ExitCode = exitCode;
            Output = output ?? "";
        }

        public void Deconstruct(out int exitCode, out string output)
        {
            exitCode = ExitCode;
            output = Output;
        }

        public static implicit operator ProcessResult((int exitCode, string output) r) => new ProcessResult(r.exitCode, r.output);
        public static implicit operator (int, string)(ProcessResult r) => (r.ExitCode, r.Output);
    }
}
