using System.Diagnostics;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Runs a program and waits for it: the exit code and the standard output followed by the
    /// error output.
    /// </summary>
    public static class CXE
    {
        /// <summary>
        /// timeoutMs 0 waits without limit; a program still running after the limit is killed and
        /// gives exit code -1. A program that cannot start gives -1 and the error text.
        /// </summary>
        public static ProcessResult Execute(string fileName, string arguments, int timeoutMs = 0, Dictionary<string, string>? environment = null)
        {
            var info = new ProcessStartInfo(fileName, arguments)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            if (environment != null)
                foreach (var e in environment)
                    info.Environment[e.Key] = e.Value;
            try
            {
                using var process = Process.Start(info)!;
                var stdout = process.StandardOutput.ReadToEndAsync();
                var stderr = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(timeoutMs > 0 ? timeoutMs : Timeout.Infinite))
                {
                    process.Kill(true);
                    return new ProcessResult(-1, $"Превышено время ожидания {timeoutMs} мс: {fileName} {arguments}");
                }
                process.WaitForExit();
                string output = stdout.Result;
                if (!string.IsNullOrEmpty(stderr.Result))
                    output += (output.Length > 0 ? Environment.NewLine : "") + stderr.Result;
                return new ProcessResult(process.ExitCode, output.TrimEnd('\r', '\n'));
            }
            catch (Exception ex)
            {
                return new ProcessResult(-1, ex.Message);
            }
        }
    }
}
