using System;
using System.Text.RegularExpressions;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Executers;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Executers.Linux
{
    internal static class c_COPY_FILES
    {
        public static string Copy(string copyParameteresJson)
        {
            var parameters = CommandParameter.Deserialize<CopyFilesParameter>(copyParameteresJson);
            var outputMessage = new System.Text.StringBuilder();
            var user_host = string.Empty;
            if (string.IsNullOrEmpty(parameters.CopySourcePath))
            {
                outputMessage.AppendLine($"Файл не найден: {parameters.CopySourcePath}");
                throw new Exception(outputMessage.ToString());
            }
            if (!string.IsNullOrEmpty(parameters.CopyUser) && !string.IsNullOrEmpty(parameters.CopyHost))
            {
                user_host = parameters.CopyUser + "@" + parameters.CopyHost + ":";
            }
            if (!System.IO.Directory.Exists(parameters.CopyDestinationPath))  
            {
                System.IO.Directory.CreateDirectory(parameters.CopyDestinationPath); 
            }
            // Each argument is quoted for bash; quotes written around a part of an argument
            // (--exclude '*.log') group it as the shell does and are not passed on.
            var copyArgs = string.Join(" ", Regex.Matches(parameters.CopyArguments ?? string.Empty, "(?:'[^']*'|\"[^\"]*\"|\\S)+")
                .Select(m => ShellQuote(Regex.Replace(m.Value, "'([^']*)'|\"([^\"]*)\"", "$1$2"))));
            var res = CXE.Execute("bash", $"-c \"rsync -e 'ssh -oBatchMode=yes' {copyArgs} " +
                $"{ShellQuote(user_host + parameters.CopySourcePath)} {ShellQuote(parameters.CopyDestinationPath)}\"");  
            outputMessage.AppendLine(res.stdout);
            if (res.exitCode != 0)
            {
                throw new Exception(outputMessage.ToString());
            }
            return outputMessage.ToString();
        }

        private static string ShellQuote(string value)
        {
            var quoted = "'" + value.Replace("'", "'\\''") + "'";
            return Regex.Replace(quoted, "(\\\\*)\"", m => m.Groups[1].Value + m.Groups[1].Value + "\\\"");
        }
        
    }
}
