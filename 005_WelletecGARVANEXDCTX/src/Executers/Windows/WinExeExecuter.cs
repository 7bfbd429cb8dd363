using System.Diagnostics;
using System.Management;
using System.Text;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Executers.Windows;

public class WinExeExecuter
{
    private TimeSpan counter;

    public string[] Execute(WinRunExeParameter ExeInfo, int TaskId)
    {
        return RunExe(ExeInfo.ExePath, ExeInfo.ExeArguments, TaskId);
    }


    public string[] RunExe(string exePath, string args, int TaskId)
    {

        string[] errors = new string[0];
        
        using (Process pr = new Process())
        {
            string outputData = "";
            int exitCode = 0;

            {
                //if path contains env variable - materialize it

                string path = exePath;

                if (exePath.StartsWith('%'))
                {
                    string[] strings = exePath.Split('%');

                    path = System.IO.Path.Combine(Environment.GetEnvironmentVariable(strings[1]), strings[2].Substring(strings[2].IndexOf("\\") + 1));
                }

                pr.StartInfo.FileName = path;
                pr.StartInfo.Arguments = args;
                pr.StartInfo.CreateNoWindow = true;
                pr.StartInfo.UseShellExecute = false;
                pr.StartInfo.RedirectStandardOutput = true;
                pr.StartInfo.Verb = "runas";

                //for russian charset
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                pr.StartInfo.StandardOutputEncoding = Encoding.GetEncoding(866);

                pr.Start();

                DateTime dt = DateTime.Now;
                double mins = 0;
                System.Threading.Thread.Sleep(1000);
                do
                {
                    if (!pr.HasExited)
                    {
                        TimeSpan processTime = this.CalculateProcessorTime(pr);
                        if (processTime > counter)
                        {
                            counter = processTime;
                            mins = 0;

                        }
                        else
                        {
                            mins = (DateTime.Now - dt).TotalMinutes;
                        }

                        if ((DateTime.Now - dt).TotalMinutes >= 3 && mins <= 3)
                        {
                            ProgressEvent.Invoke(new ProgressEventArgs(TaskId));

                            dt = DateTime.Now;
                        }
                    }
                }
                while (!pr.WaitForExit(10000));

                outputData = pr.StandardOutput.ReadToEnd();
                exitCode = pr.ExitCode;

                CommonData.LogInfo($"Выполнение {path} {args} завершено. errorCode {exitCode} \n{outputData}");
            }

            if (exitCode != 0)
            {
                switch (exitCode)
                {
                    case 1641:
                    case 3010:
                    case 0: break;
                    default:
                        throw new Exception($"Программа завершилась с кодом ошибки - {exitCode}.\r\n{outputData}");
                }
            }

            if (String.IsNullOrEmpty(outputData))
            {
                errors = new[] { "Программа завершилась без ошибок" };
            }
            else
            {
                errors = outputData.Split(new[] { '\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        return errors;
    }

    private TimeSpan CalculateProcessorTime(Process process)
    {
        process.Refresh();
        TimeSpan result = process.TotalProcessorTime;
        foreach (Process childProcess in process.GetChildProcesses())
        {
            result += CalculateProcessorTime(childProcess);
        }

        return result;
    }
}

public static class ProcessExtensions
{
    public static IList<Process> GetChildProcesses(this Process process)
    {
        string str = $"Select * From Win32_Process Where ParentProcessID={process.Id}";

        return new ManagementObjectSearcher(str).Get().Cast<ManagementObject>().Select<ManagementObject, Process>(mo => Process.GetProcessById(Convert.ToInt32(mo["ProcessID"]))).ToList<Process>();
    }
}
