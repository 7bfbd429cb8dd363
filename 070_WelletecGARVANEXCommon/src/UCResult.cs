/*
 * Carries a shell command's text, its standard output, its standard error and an error flag.
 */
namespace Welletec.GARVANEX.Common
{
    public class UCResult
    {
        public string Command { get; set; } = string.Empty;
        public string Result { get; set; } = string.Empty;
        public string Error { get; set; } = string.Empty;
        public bool IsError { get; set; } = false;
    }
}
