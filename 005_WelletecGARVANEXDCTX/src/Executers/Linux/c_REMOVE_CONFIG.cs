using Welletec.GARVANEX.Grpc;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;


namespace Welletec.GARVANEX.DCTX.Executers.Linux
{
    internal static class c_REMOVE_CONFIG
    {
        public static void Set(string FileParametersJson, List<string> AllowedDirectories)
        {
            var config = CommandParameter.Deserialize<RemoveConfigParameter>(FileParametersJson);
            if (!File.Exists(config.ConfigFilePath))
            {
                throw new FileNotFoundException("Файл не найден", config.ConfigFilePath);
            }
            var fullPath = Path.GetFullPath(config.ConfigFilePath);
            if (AllowedDirectories.Any(c => fullPath.StartsWith(c.TrimEnd('/') + "/")))
            {
                File.Delete(config.ConfigFilePath);
            }
            else
            {
                throw new Exception("Файл не находится в одной из допустимых директорий: " + String.Join(", ", AllowedDirectories));
            }
        }
    }
}
