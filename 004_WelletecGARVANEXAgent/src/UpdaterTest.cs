using System.Threading.Tasks;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Common;
using Grpc.Net.Client;
using Grpc.Core;
using System;
using System.Text.Json;
using System.IO;
using Welletec.GARVANEX.Agent;

namespace Welletec.GARVANEX.Agent
{
    public class UpdaterTest
    {
        private ILogger logger = null;
        public UpdaterTest(ILoggerFactory loggerFactory)
        {
            logger = loggerFactory.CreateLogger<UpdaterTest>();
        }

        public async Task<COMMANDRESPONSE> GetNewAgentVersion(string agentId, string monitorHost, string ext, string targetPath, bool useHttpClient)
        {
            var response = new COMMANDRESPONSE() { State = CommandState.CmdExecuting, TaskId = -10, AgentId = agentId };
            if (string.IsNullOrEmpty(targetPath))
            {
                response.State = CommandState.CmdFailed;
                response.Result = $"Не удалось найти/создать папку {targetPath} для скачивания пакета установки";
                return response;
            }

            string fileBaseName = "welletec-garvanex-agent";
            if (ext == "msi")
            {
                fileBaseName = "Welletec.GARVANEX.Agent";
            }
            string url = $"http://{monitorHost}:5000/api/download/{fileBaseName}*{ext}";

            var datajson = await CommonFunc.GetHttpString(url, 1500);
            if (datajson.result)
            {
                try
                {
                    var package = JsonSerializer.Deserialize<DownloadPackage>(datajson.value, CommonSerializeOptions.Get());
                    if (package == null)
                    {
                        response.State = CommandState.CmdFailed;
                        response.Result = $"Не удалось получить объект DownloadPackage из полученных данных: {datajson.value}";
                        logger?.LogWarning($"Не удалось получить объект DownloadPackage из полученных данных: {datajson.value}");
                        return response;
                    }
                    if (!package.FileName.Empty())
                    {
                        if (Path.GetFileName(package.FileName) != package.FileName || package.FileName == "." || package.FileName == "..")
                        {
                            response.State = CommandState.CmdFailed;
                            response.Result = $"Недопустимое имя файла {package.FileName}";
                            logger?.LogWarning($"Недопустимое имя файла {package.FileName}");
                            return response;
                        }
                        string destinationPath = Path.Combine(targetPath, package.FileName);
                        if (File.Exists(destinationPath))
                        {
                            try
                            {
                                File.Delete(destinationPath);
                            }
                            catch (Exception)
                            {
                                response.State = CommandState.CmdFailed;
                                response.Result = $"Не получилось удалить старый файл {destinationPath}";
                                logger?.LogWarning($"Не получилось удалить старый файл {destinationPath}");
                                return response;
                            }
                        }

                        var (result, value) = useHttpClient ? await GetFileHttpClient(monitorHost, package.FileName, targetPath) : await GetFileWget(monitorHost, package.FileName, targetPath);
                        response.State = result ? CommandState.CmdCompleted : CommandState.CmdFailed;
                        response.Result = value;
                        return response;
                    }

                    response.State = CommandState.CmdResult;
                    response.Result = $"Не найдено обновление";
                    logger?.LogWarning($"Не найдено обновление");
                    return response;

                }
                catch (Exception ex)
                {
                    response.State = CommandState.CmdFailed;
                    response.Result = $"Ошибка обработки контента {datajson.value}: {ex.Message}";
                    logger?.LogWarning($"Ошибка обработки контента {datajson.value}: {ex.Message}");
                }
            }
            else
            {
                response.State = CommandState.CmdFailed;
                response.Result = $"Обращение про адресу {url} возвращает ошибку {datajson.value}";
                logger?.LogError($"Обращение про адресу {url} возвращает ошибку {datajson.value}");
            }
            
            return response;
        }

        private async Task<(bool result, string value)> GetFileHttpClient(string monitorHost, string filename, string targetPath)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                logger?.LogError($"Не удалось найти/создать папку {targetPath} для скачивания пакета установки");
                return (false, $"Не удалось найти/создать папку {targetPath}");
            }
            var url = $"http://{monitorHost}:5000/api/download/download/{filename}";
            
            logger?.LogInfo($"Запрос файла по адресу {url}");
            
            var downloadResult = await CommonFunc.GetFileTo(url, targetPath, "");
            if (downloadResult.result)
            {
                logger?.LogInfo($"Успешно скачан {downloadResult.destinationPath}. Размер файла: {downloadResult.fileLength}");
                return (downloadResult.result, $"Успешно получен {downloadResult.destinationPath}. Размер файла: {downloadResult.fileLength}");
            }
            logger?.LogError($"Не удалось получить файл {filename}: {downloadResult.message}");
            return (downloadResult.result, downloadResult.message);
        }

        private async Task<(bool result, string value)> GetFileWget(string monitorHost, string filename, string targetPath)
        {
            var msg = "";
            if (string.IsNullOrEmpty(targetPath))
            {
                msg = $"Не удалось найти/создать папку {targetPath} для скачивания пакета установки";
                logger?.LogError(msg);
                return (false, msg);
            }
            var destinationPath = Path.Combine(targetPath, filename);
            var logFile = Path.Combine(targetPath, "agent.wget.log");
            var args = $"-P \"{targetPath}\" -a \"{logFile}\" http://{monitorHost}:5000/api/download/download/{Uri.EscapeDataString(filename)}";
            msg = $"Выполняется запрос на скачивание файла : wget {args}";
            logger?.LogInfo(msg);
            ProcessSettings.SetConsole(true);
            var process = new WrapProcess("UpdaterTest.GetFile", "wget", args, 14, logger);
            (bool success, int exitCode, string error) = await process.StartAsync();
            ProcessSettings.SetConsole(false);
            msg += $"\nProcess.Result: success {success} exitCode {exitCode}";
            logger.LogInfo(msg);
            if (File.Exists(logFile))
            {
                msg += $"\n{File.ReadAllText(logFile)}";
            }
            if (File.Exists(destinationPath))
            {
                msg += $"\nУспешно получен {destinationPath}";
                return (true, msg);
            }
            msg += $"Не удалось получить файл {filename} ((((";
            return (false, msg);

        }

    }
}
