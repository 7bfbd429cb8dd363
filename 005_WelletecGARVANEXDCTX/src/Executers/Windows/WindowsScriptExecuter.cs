using System;
using System.IO;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Text;

using Welletec.GARVANEX.Common;

using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Executers.Windows
{
    public static class WindowsScriptExecuter
	{
        public static string Execute(RunScriptParameter ScriptInfo)
        {
            string returnData = "";
            if (!File.Exists(ScriptInfo.ScriptName))
            {
                throw new Exception("Не найден или недоступен файл скрипта \"" + ScriptInfo.ScriptName + "\"");
            }
            // Определим чем запускать скрипт по его расширению
            string ext = Path.GetExtension(ScriptInfo.ScriptName);
            if (ext.Length >= 2)
            {
                ext = ext.Substring(1).ToLower();
                if (ext.Equals("ps1"))
                {
                    returnData = PowerShellExecute(ScriptInfo);
                }
                else if (ext.Equals("vbs"))
                {
                    returnData = VBScriptExecute(ScriptInfo);
                }
                else if (ext.Equals("bat") || ext.Equals("cmd"))
                {
                    returnData = CommandFileExecute(ScriptInfo);
                }
                return returnData;
            }
            else
            {
                throw new Exception("Не удалось определить тип (расширение) скрипта");
            }
        }

        public static string UTF8String(this string value, Encoding encodingFrom)
        {
            byte[] bytes = encodingFrom.GetBytes(value);
            return Encoding.UTF8.GetString(bytes);
        }

        private static string PowerShellExecute(RunScriptParameter ScriptInfo)
        {
            var res = PowerShellProcess($"-ExecutionPolicy Bypass -File \"{ScriptInfo.ScriptName}\" {ScriptInfo.ScriptArguments}");
            return res.Output;
        }

        private static (string fulloutput, string output, string error, int exitCode) PowerShellCmdProcess(string args, int timeoutMin = 10)
        {
            (string fulloutput, string output, string error, int exitCode) result = ("","","",-1);
            Task.Run(async () =>
            {
                result = await OrdinaryProcess.RunScriptAsync("cmd.exe", "/c powershell " + args, timeoutMin);
            }).Wait();

            return result;
        }
        private static (string Output, string Error, int ExitCode) PowerShellProcess(string args, int timeoutMin = 10)
        {
            var psFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System),
                                      @"WindowsPowerShell\v1.0\powershell.exe");
            return OrdinaryProcess.RunScript(psFile, args, timeoutMin, true);
        }

        static byte[] buffer = new byte[65536];
        static int bufferLen = 0;

        static void AsyncRead(this Process process)
        {
            process.StandardOutput.BaseStream.BeginRead(buffer, 0, buffer.Length, asyncResult =>
            {
                int blen = process.StandardOutput.BaseStream.EndRead(asyncResult);
                if (blen == 0)
                {
                    var data = BitConverter.ToString(buffer, 0, bufferLen);
                    CommonData.LogInfo("AsyncRead.Data: " + data);
                    return;
                }
                bufferLen += blen;
                process.AsyncRead();
            }, null);
        }

        private static string VBScriptExecute(RunScriptParameter ScriptInfo)
        {
            string cargs = ScriptInfo.ScriptArguments;

            (string fulloutput, string output, string error, int exitCode) result = ("", "", "", -1);
            Task.Run(async () =>
            {
                result = await OrdinaryProcess.RunScriptAsync("cscript.exe", "/B /NoLogo \"" + ScriptInfo.ScriptName + "\" " + cargs, 5);
            }).Wait();

            if (!string.IsNullOrEmpty(result.error))
            {
                throw new Exception(result.fulloutput);
            }
            else
            {
                if (string.IsNullOrEmpty(result.output))
                {
                    result.output = "Скрипт завершился без ошибок";
                }
                return result.output;
            }
        }

        private static string CommandFileExecute(RunScriptParameter ScriptInfo)
        {
            string cargs = ScriptInfo.ScriptArguments;
            (string fulloutput, string output, string error, int exitCode) result = ("", "", "", -1);
            Task.Run(async () =>
            {
                result = await OrdinaryProcess.RunScriptAsync("cmd.exe", "/c \"" + ScriptInfo.ScriptName + "\" " + cargs, 5);
            }).Wait();

            if (result.exitCode == 0 && string.IsNullOrEmpty(result.error))
            {
                if (string.IsNullOrEmpty(result.output))
                {
                    result.output = "Скрипт завершился без ошибок";
                }
            }
            else
            {
                throw new Exception(result.fulloutput);
            }
            return result.output;
        }

        private static string CommandFileWrapExecute(RunScriptParameter ScriptInfo, string ext)
        {
            string cargs = ScriptInfo.ScriptArguments;

            string tempParentDirectoryName = Path.GetTempPath();
            var (CombinedPath, Exception) = CommonFunc.CombinePath(tempParentDirectoryName, "CMD");
            if (CombinedPath.Empty())
            {
                CommonData.LogError("Ошибка при создании временной папки выполнения скриптов BAT/CMD: " + Exception);
            }
            else
            {
                tempParentDirectoryName = CombinedPath;
            }
            string filePath = CommonFunc.GetDestinationPath(tempParentDirectoryName, "run." + ext, true);

            using (var sw = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                sw.WriteLine("chcp 1251");
                sw.WriteLine("call \"" + ScriptInfo.ScriptName + "\" " + cargs);
            }

            var cmdargs = "/c \"" + filePath + "\"";


            (string fulloutput, string output, string error, int exitCode) result = ("", "", "", -1);
            Task.Run(async () =>
            {
                result = await OrdinaryProcess.RunScriptAsync("cmd.exe", "/c \"" + ScriptInfo.ScriptName + "\" " + cargs, 5);
            }).Wait();

            if (result.exitCode == 0 && string.IsNullOrEmpty(result.error))
            {
                if (string.IsNullOrEmpty(result.output))
                {
                    result.output = "Скрипт завершился без ошибок";
                }
            }
            else
            {
                throw new Exception(result.fulloutput);
            }
            return result.output;
        }

        static void RunChcp(int code)
        {
            PowerShellProcess($"chcp {code}", 0);
        }

        static Encoding GetChcp()
        {
            Encoding encoding = null;
            var out_chcp = PowerShellProcess("chcp", 1);
            if (string.IsNullOrEmpty(out_chcp.Error) && !string.IsNullOrEmpty(out_chcp.Output))
            {
                var codepage = out_chcp.Output.Split(":");
                if (codepage.Length == 2 && int.TryParse(codepage[1], out int page))
                {
                    encoding = Encoding.GetEncoding(page);
                }
            }
            return encoding;
        }


    }
}
