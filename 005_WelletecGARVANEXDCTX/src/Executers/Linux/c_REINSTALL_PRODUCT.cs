using System;

using Welletec.GARVANEX.DCTX.Executers;
using Welletec.GARVANEX.DCTX.OSDetection;

using Welletec.GARVANEX.Grpc;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.DCTX.Executers.Linux
{
    internal static class c_REINSTALL_PRODUCT
    {
        private static OSKind _OS;

        static c_REINSTALL_PRODUCT()
        {
            _OS = OSDetector.Detect();
        }

        public static string Reinstall(string ReinstallationParametersJson)
        {
            var package = CommandParameter.Deserialize<ReinstallProductParameter>(ReinstallationParametersJson);
            var productName = package.ProductName;
            _checkParameters(package);
            var outputMessage = new System.Text.StringBuilder();
            if (package.BeforeScriptParameter != null && !string.IsNullOrEmpty(package.BeforeScriptParameter.ScriptName))
            {
                outputMessage.AppendLine(c_RUN_SCRIPT.Run(package.BeforeScriptParameter.Serialize()));
            }
            string argument = "";
            string exe = "";
            if (_OS == OSKind.altlinux || _OS == OSKind.debian)
            {
                exe = "apt-get";
                argument = "install --reinstall -y " + productName;
            }
            else if (_OS == OSKind.fedora)
            {
                exe = "yum";
                argument = @"reinstall -y " + productName;
            }
            var res = CXE.Execute(exe, argument);
            outputMessage.AppendLine(res.stdout);
            if (res.exitCode != 0)
            {
                throw new Exception(outputMessage.ToString());
            }
            if (package.AfterScriptParameter != null && !string.IsNullOrEmpty(package.AfterScriptParameter.ScriptName))
            {
                outputMessage.AppendLine(c_RUN_SCRIPT.Run(package.AfterScriptParameter.Serialize()));
            }
            return outputMessage.ToString();
        }

        private static void _checkParameters(ReinstallProductParameter parameter)
        {
            if (string.IsNullOrEmpty(parameter.ProductName))
            {
                throw new ArgumentNullException("ProductName");
            }
        }
    }
}
