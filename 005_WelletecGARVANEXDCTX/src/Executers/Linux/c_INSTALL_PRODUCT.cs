using System;

using System.IO;
using System.Collections.Generic;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Executers;
using Welletec.GARVANEX.DCTX.OSDetection;

using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.DCTX.Executers.Linux
{
    internal static class c_INSTALL_PRODUCT
    {
        private static OSKind _OS;

        private static readonly string _sourcesListRootDir = "/etc/apt";
        private static readonly string _welletecListFileName = "welletec.garvanex.agent.list";
        private static readonly string _sourcesListDir = Path.Combine(_sourcesListRootDir, "sources.list.d");

        static c_INSTALL_PRODUCT()
        {
            _OS = OSDetector.Detect();
            OSDetector.OSDetect();
        }
        public static string Install(string InstallParametersJson)
        {
            // Повторное определение ОС, если она не определена
            if (OSDetector.OSKind == OSKind.Empty)
            {
                OSDetector.OSDetect();
            }

            var outputMessage = new System.Text.StringBuilder();
            try
            {
                InstallProductParameter packageParameters = CommandParameter.Deserialize<InstallProductParameter>(InstallParametersJson);
                ValidateParameters(packageParameters, outputMessage);
                /* Установка доверия к репозиторию */
                AddRepoKey(packageParameters, outputMessage); // Установка доверия к репозиторию
                                                              /* Создание списка репозиториев */
                CreateBackupList(packageParameters, outputMessage); // Сохраняем старый файл репозиториев
                WriteRepoAddresses(packageParameters, outputMessage); // Запись репозиториев
                ApplyPackageVersion(packageParameters, out string InstallPackageName, outputMessage); //Версия для установки
                RunUpdateCommand(packageParameters, outputMessage); // Обновление пакетов ОС
                RunPreinstallScript(packageParameters, outputMessage); // Запуск скрипта
                RunApplyPackageParameters(packageParameters, out Dictionary<string, string> PackageParameters, outputMessage); // Настройка и исполнение скрипта с выбранными параметрами
                RunInstallPackage(packageParameters, InstallPackageName, PackageParameters, outputMessage); // Установка пакета
                RunPostinstallScript(packageParameters, outputMessage); // Запуск скрипта
            }
            catch
            {
                throw;
            }
            finally
            {
                RestoreRepoListFromBackup(); // Возвращение полученного файла в исходное состояние
            }
            return outputMessage.ToString();
        }

        //--------------------------------------------------------
        private static void ValidateParameters(InstallProductParameter package, System.Text.StringBuilder outputMessage)
        {
            if (string.IsNullOrEmpty(package.PackageName))
            {
                outputMessage.AppendLine("PackageName");
                throw new ArgumentNullException(outputMessage.ToString());
            }
        }

        private static void AddRepoKey(InstallProductParameter package, System.Text.StringBuilder outputMessage)
        {
            if (_OS == OSKind.altlinux || _OS == OSKind.debian)
            {
                foreach (var url in package.RepositoryKeyURLsList)
                {
                    var getGpgKeyResult = CXE.Execute("bash", "-c \"wget -O - '" + url.Replace("'", "'\\''") + "' | apt-key add -\"");
                    outputMessage.AppendLine(getGpgKeyResult.stdout);
                    if (getGpgKeyResult.exitCode != 0)
                    {
                        throw new Exception(outputMessage.ToString());
                    }
                }
            }
            else if (_OS == OSKind.fedora)
            {
                foreach (var url in package.RepositoryKeyURLsList)
                {
                    var getGpgKeyResult = CXE.Execute("rpm", "--import " + url);
                    outputMessage.AppendLine(getGpgKeyResult.stdout);
                    if (getGpgKeyResult.exitCode != 0)
                    {
                        throw new Exception(outputMessage.ToString());
                    }
                }
            }
        }

        private static void CreateBackupList(InstallProductParameter package, System.Text.StringBuilder outputMessage)
        {
            string repoFilePath = "";
            string repoFilePathBackup = "";

            if (_OS == OSKind.debian || _OS == OSKind.altlinux)
            {
                repoFilePath = Path.Combine(new[] { "/", "etc", "apt", "sources.list.d", "welletec-repo.list" });
                repoFilePathBackup = Path.Combine(new[] { "/", "etc", "apt", "sources.list.d", "welletec-repo.list.backup" });
            }
            else if (_OS == OSKind.fedora)
            {
                repoFilePath = Path.Combine("/", "etc", "yum.repos.d", "welletec-repo.repo");
                repoFilePathBackup = Path.Combine("/", "etc", "yum.repos.d", "welletec-repo.repo.backup");
            }

            outputMessage.AppendLine($"Копирование файла {repoFilePath} в {repoFilePathBackup}...");

            if (File.Exists(repoFilePath))
            {
                try
                {
                    File.Copy(repoFilePath, repoFilePathBackup, true);
                    outputMessage.AppendLine("Копирование завершено.");
                }
                catch (Exception e)
                {
                    outputMessage.AppendLine($"Копирование не выполнено: {e.Message}");
                }
            }
        }

        private static void WriteRepoAddresses(InstallProductParameter package, System.Text.StringBuilder outputMessage)
        {
            string repoFilePath = "";

            if (_OS == OSKind.debian || _OS == OSKind.altlinux)
            {
                repoFilePath = Path.Combine(new[] { "/", "etc", "apt", "sources.list.d", "welletec-repo.list" });
            }
            else if (_OS == OSKind.fedora)
            {
                repoFilePath = Path.Combine("/", "etc", "yum.repos.d", "welletec-repo.repo");
            }

            using (var sw = new StreamWriter(repoFilePath, false))
            {
                foreach (var repo in package.RepositorySourcesList)
                {
                    sw.WriteLine(repo.Replace("lsb_release", OSDetector.Codename).Replace("osid", OSDetector.OSID));
                }
            }

            outputMessage.Append($"File {repoFilePath} contains now:");
            using (StreamReader sr = new StreamReader(repoFilePath))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    outputMessage.Append(line);
                }
            }
        }

        private static void WriteRepoPriority(InstallProductParameter package, System.Text.StringBuilder outputMessage)
        {
            if (_OS == OSKind.debian || _OS == OSKind.altlinux)
            {
                using (var sw = new StreamWriter(Path.Combine(new[] { "/", "etc", "apt", "preferences.d", "99ascon-repo" }), false))
                {
                    sw.WriteLine("Package: *");
                    sw.WriteLine("Pin: release o=" + OSDetector.Codename);
                    sw.WriteLine("Pin-Priority: 999");
                }
            }
        }

        private static void ApplyPackageVersion(InstallProductParameter package, out string InstallPackageName, System.Text.StringBuilder outputMessage)
        {
            var VersionSymbol = "";
            var PackageVersion = package.PackageVersion ?? "";

            if (!string.IsNullOrEmpty(PackageVersion))
            {
                if (_OS == OSKind.debian || _OS == OSKind.altlinux)
                {
                    VersionSymbol = "=";
                }
                else if (_OS == OSKind.fedora)
                {
                    VersionSymbol = "-";
                }
            }
            InstallPackageName = package.PackageName.Trim() + VersionSymbol + PackageVersion.Trim();
        }

        private static void RunUpdateCommand(InstallProductParameter package, System.Text.StringBuilder outputMessage)
        {
            string UpdateExe = "";
            string UpdateArguments = "";
            if (_OS == OSKind.debian || _OS == OSKind.altlinux)
            {
                UpdateExe = "apt-get";
                UpdateArguments = "update";
            }
            else if (_OS == OSKind.fedora)
            {
                UpdateExe = "bash";
                UpdateArguments = "-c \"yum check-update || [ $? -eq 100 ]\"";
            }

            var res = CXE.Execute(UpdateExe, UpdateArguments);
            outputMessage.AppendLine(res.stdout);
            if (res.exitCode != 0)
            {
                throw new Exception(outputMessage.ToString());
            }
        }

        static void _executeScript(RunScriptParameter script, System.Text.StringBuilder outputMessage)
        {
            if (script != null && !string.IsNullOrEmpty(script.ScriptName))
            {
                outputMessage.AppendLine(c_RUN_SCRIPT.Run(script.Serialize()));
            }
        }

        private static void RunPreinstallScript(InstallProductParameter package, System.Text.StringBuilder outputMessage)
        {
            _executeScript(package.BeforeScriptParameter, outputMessage);
        }

        private static void RunApplyPackageParameters(InstallProductParameter package, out Dictionary<string, string> Parameters, System.Text.StringBuilder outputMessage)
        {
            Parameters = new Dictionary<string, string>();
            if (_OS == OSKind.debian)
            {
                if (package.PackageParameters != null)
                    foreach (var arg in package.PackageParameters.Values)
                    {
                        var outputSetDebSelect = CXE.Execute("bash", "-c \"echo '" + arg.Replace("'", "'\\''") + "' | debconf-set-selections\"");
                        outputMessage.AppendLine(outputSetDebSelect.stdout);
                        if (outputSetDebSelect.exitCode != 0)
                        {
                            throw new Exception(outputMessage.ToString());
                        }
                    }
                Parameters.Add("DEBIAN_FRONTEND", "noninteractive");
            }
            else if (_OS == OSKind.altlinux || _OS == OSKind.fedora)
            {
                if (package.PackageParameters != null)
                    foreach (var arg in package.PackageParameters.Select(p => p.Key + "=" + p.Value))
                    {
                        string[] param = arg.Split('=', 2);
                        Parameters.Add(param[0], param[1]);
                    }
            }
        }

        private static void RunInstallPackage(InstallProductParameter package, string InstallPackageName,
                                              Dictionary<string, string> PackageParameters, System.Text.StringBuilder outputMessage)
        {
            string InstallExe = "";
            if (_OS == OSKind.debian || _OS == OSKind.altlinux)
            {
                InstallExe = "apt-get";
            }
            else if (_OS == OSKind.fedora)
            {
                InstallExe = "yum";
            }

            string InstallArguments = "";
            
            var res = CXE.Execute(InstallExe, InstallArguments + $"install -y {InstallPackageName}", 0, PackageParameters);
            outputMessage.AppendLine(res.stdout);
            if (res.exitCode != 0)
            {
                throw new Exception(outputMessage.ToString());
            }
        }

        private static void RunPostinstallScript(InstallProductParameter package, System.Text.StringBuilder outputMessage)
        {
            _executeScript(package.AfterScriptParameter, outputMessage);
        }

        private static void RestoreRepoListFromBackup()
        {
            string repoFilePath = "";
            string repoFilePathBackup = "";
            if (_OS == OSKind.debian || _OS == OSKind.altlinux)
            {
                repoFilePath = Path.Combine(new[] { "/", "etc", "apt", "sources.list.d", "welletec-repo.list" });
                repoFilePathBackup = Path.Combine(new[] { "/", "etc", "apt", "sources.list.d", "welletec-repo.list.backup" });
            }
            else if (_OS == OSKind.fedora)
            {
                repoFilePath = Path.Combine("/", "etc", "yum.repos.d", "welletec-repo.repo");
                repoFilePathBackup = Path.Combine("/", "etc", "yum.repos.d", "welletec-repo.repo.backup");
            }

            if (File.Exists(repoFilePathBackup))
            {
                File.Copy(repoFilePathBackup, repoFilePath, true);
                File.Delete(repoFilePathBackup);
            }
        }
    }
}
