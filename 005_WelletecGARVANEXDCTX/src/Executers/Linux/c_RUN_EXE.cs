using System;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Executers.Linux
{
    internal static class c_RUN_EXE
    {
        public static string Run(string RunExeParametersJson)
        {
            var parameters = CommandParameter.Deserialize<RunExeParameter>(RunExeParametersJson);

            Uri.TryCreate(parameters.ExePath, UriKind.Absolute, out _);

            var res = CXE.Execute(parameters.ExePath, parameters.ExeArguments);
            if (res.exitCode != 0)
            {
                throw new Exception(res.stdout);
            }

            return res.stdout;
        }


    }
}
