using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common;

/// <summary>
/// Stateless helpers; every method is static and keeps no fields, so calls are independent apart
/// from the files and mounts they change on disk.
/// </summary>
public static class BashUtils
{
    /// <summary>
    /// Проверяет, установлена ли программа.
    /// </summary>
    /// <param name="soft">Имя программы для проверки.</param>
    /// <returns>True, если программа установлена, иначе False.</returns>
    public static async Task<bool> CheckupSoft(string soft)
    {
        // Two probes are used: the external which first, then the bash builtin command -v, which
        // can also find programs that which misses.
        string program = "/bin/bash";
        string script = $"which '{soft}'";
        var whichResult = await OrdinaryProcess.ExecuteAsync("CheckupSoft", program, $"-c \"{script}\"", (true, true));
        // Success needs both a zero exit code and non-empty output, so a which that exits 0 but
        // prints nothing still falls through to the second probe.
        if (whichResult.ExitCode==0 && whichResult.Output.NoEmpty()) 
            return true;
        
        // command -v prints nothing itself here because its output is discarded; only the echo of
        // yes after a successful lookup reaches Output, so the method returns true only on an
        // exact yes match.
        script = $"command -v \"{soft}\">/dev/null 2>&1 && echo -n \"yes\"";
        var commandResult = await OrdinaryProcess.ExecuteAsync("CheckupSoft", program, $"-c \"{script}\"", (true, true));
        return commandResult.Output=="yes";
    }
    
    /// <summary>
    /// Создает файл с учетными данными для указанного имени пользователя, домена и пароля.
    /// </summary>
    /// <param name="username">Имя пользователя.</param>
    /// <param name="domain">Домен пользователя.</param>
    /// <param name="password">Пароль пользователя.</param>
    /// <returns>Кортеж, содержащий true в случае успеха или false в противном случае, а также путь к файлу или сообщение об ошибке.</returns>
    public static async Task<(bool Success, string Output)> CreateCredentials(string username, string domain, string password)
    {
        // The random name from Path.GetRandomFileName gets a leading dot, making the file hidden
        // inside /root.
        string userdata = "/root/." + Path.GetRandomFileName();
        // Creates the file empty and locks it to mode 600 and owner root before any secret is
        // written, so the password never sits in a file with wider permissions.
        string cmd = $"echo -n \\\"\\\"  >> {userdata}; chmod 600 {userdata}; chown root {userdata}";

        // The result is kept only to report its output if the file was not created; success is
        // judged by File.Exists below, not by the exit code.
        var res = await OrdinaryProcess.ExecuteAsync("userdata", "/bin/bash", $"-c \"{cmd}\"", (false, false), timeoutMsec: 5000);
        if (File.Exists(userdata))
        {
            try
            {
                // Short pause between the shell creating the file and the StreamWriter opening it
                // for append.
                await Task.Delay(500);
                using StreamWriter writer = new StreamWriter(userdata, append: true);
                // The key=value lines match the format of a mount.cifs credentials file; domain is
                // written only when given, and the password line has no trailing newline.
                await writer.WriteLineAsync("username=" + username);
                if (!domain.Empty()) await writer.WriteLineAsync("domain=" + domain);
                await writer.WriteAsync("password=" + password);
            }
            catch (Exception e)
            {
                // A write failure returns the exception text instead of the path, but the finally
                // block still registers the file for removal.
                return (false, e.Message);
            }
            finally
            {
                // Runs on both success and failure, so any file created here is handed to
                // TempFileManager with a ten-minute lifetime.
                TempFileManager.RegisterFile(userdata, TimeSpan.FromMinutes(10));
            }
            
            // On success the caller gets the file path, which can be passed to a credentials=
            // mount option.
            return (true, userdata);
        }
        // Reached only when the shell step did not create the file; the bash output explains why.
        return (false, res.Output);
    }

    /// <summary>
    /// Асинхронно получает текущего пользователя системы.
    /// </summary>
    /// <returns>Текущий пользователь системы.</returns>
    public static async Task<string> GetCurrentUser()
    {
        // Returned unchanged if the first command fails or throws, so callers always get a
        // non-empty string.
        string currentUser = "???";
        try
        {
            // Step one reads $USER; the later steps only refine it when each earlier step
            // succeeded.
            string cmd = @"echo $USER";
            var resultW = await OrdinaryProcess.ExecuteAsync("GetCurrentUser", "bash", $"-c \"{cmd}\"");
            string output = resultW.Output;
            if (resultW.ExitCode == 0 && !string.IsNullOrEmpty(output))
            {
                // Each successful step overwrites currentUser, so the final value is the most
                // detailed output available.
                currentUser = output;
                
                cmd = @"id";
                // id prints uid, gid and the group list, which replaces the plain user name from
                // $USER.
                var id = await OrdinaryProcess.ExecuteAsync("GetCurrentUser","bash", $"-c \"{cmd}\"");
                output = id.Output;
                if (id.ExitCode == 0 && !string.IsNullOrEmpty(output))
                {
                    currentUser = output;
                    
                    // A plain substring test on the id line, so a group or user name containing
                    // sudo both trigger the whoami lookup.
                    if (currentUser.Contains("sudo"))  
                    {
                        cmd = @"whoami";
                        var whoami = await OrdinaryProcess.ExecuteAsync("GetCurrentUser", "bash", $"-c \"{cmd}\"");
                        output = whoami.Output;
                        if (whoami.ExitCode == 0 && !string.IsNullOrEmpty(output) && !output.Equals(currentUser))
                        {
                            // The whoami name is appended in parentheses only when it differs from
                            // the id line, for example uid=0(root) ... groups=...(sudo) becomes
                            // the same text followed by (root).
                            currentUser += $"({output})";
                        }
                    }
                }
            }
        }
        catch (Exception e) 
        {
            // Errors are logged and swallowed; the caller still receives whatever value was
            // reached before the exception.
            CommonData.LogErrorPlus("workArea.GetCurrentUser.Error : " + e.Message);
        }
        return currentUser;
    }
    
    /// <summary>
    /// Устанавливает значение указанной переменной среды.
    /// </summary>
    /// <param name="varName">Имя переменной среды.</param>
    /// <param name="varValue">Значение переменной среды.</param>
    /// <returns>True, если операция выполнена успешно, в противном случае false.</returns>
    public static async Task<bool> SetEnvironment(string varName, string varValue)
    {
        // Escaping order matters: backslashes are doubled first so the backslashes added for
        // quotes are not doubled again. Example: a"b becomes a\"b, and it's becomes it'\''s,
        // closing and reopening the single-quoted shell string.
        string escapedValue = varValue
            .Replace("\\", "\\\\")
            .Replace("'", "'\\''")
            .Replace("\"", "\\\"");
        string line = varName + "=" + escapedValue;
        // grep -qxF matches the whole line literally, so the tee append runs only when the exact
        // NAME=value line is not already in /etc/environment; repeated calls with the same value
        // add nothing.
        var result = await BashCommand($"grep -qxF '{line}' /etc/environment || echo '{line}' | sudo tee -a /etc/environment");
        if (!result.success)
        {
            // Failure of the /etc/environment step stops the method before the profile script and
            // the process variable are touched.
            return false;
        }
        
        // The profile.d script exports the variable for login shells; its result is not checked,
        // so a failure there still returns true.
        string export = $"export {varName}=\"{escapedValue}\"";
        string f1 = "/etc/profile.d/" + varName + ".sh";
        await BashCommand($"echo '{export}' | sudo tee {f1} && sudo chmod +x {f1}"); 
        // The current process gets the raw, unescaped value, so it sees the variable at once
        // without a new login.
        System.Environment.SetEnvironmentVariable(varName, varValue, EnvironmentVariableTarget.Process);
        return true;
    }

    /// <summary>
    /// Возвращает значение переменной среды.
    /// </summary>
    /// <param name="varName">Имя переменной среды.</param>
    /// <returns>Значение переменной среды.</returns>
    public static async Task<(bool Success, string Value)> GetEnvironment(string varName)
    {
        // printenv exits non-zero when the variable is not set, which gives the false branch
        // below.
        string s = "printenv " + varName;
        var result = await OrdinaryProcess.ExecuteAsync("GetEnvironment", "bash", $"-c \"{s}\"", (true, true), timeoutMsec: 5000);
        if (result.ExitCode == 0)
        {
            // The chained trims strip CR and LF from both ends. Example: v\r\n is unchanged by the
            // first Trim('\r') because it ends in \n, becomes v\r after Trim('\n'), and v after
            // the last Trim('\r').
            return (true, result.Output.Trim('\r').Trim('\n').Trim('\r'));
        }
        // On failure the raw, untrimmed output is returned.
        return (false, result.Output);
    }
    
    /// <summary>
    /// Выполняет bash команду.
    /// </summary>
    /// <param name="command">Текст команды.</param>
    /// <returns>Кортеж, содержащий результат выполнения команды и ее вывод.</returns>
    public static async Task<(bool success, string output)> BashCommand(string command)
    {
        // The command is wrapped in double quotes for bash -c, so callers must write it with
        // single quotes or escaped double quotes, as SetEnvironment does.
        var result = await OrdinaryProcess.ExecuteAsync("Bash Command", "bash", $"-c \"{command}\"", (true, true));
        if (result.ExitCode == 0)
        {
            // Same CR/LF trimming as GetEnvironment; only successful output is trimmed.
            return (true, result.Output.Trim('\r').Trim('\n').Trim('\r'));
        }
        return (false, result.Output);
    }
    
    /// <summary>
    /// Создает файл с паролем, доступный только root.
    /// </summary>
    /// <param name="psw">Пароль.</param>
    /// <returns>Кортеж, содержащий значение true и путь к файлу, если файл был успешно создан, в противном случае - false и сообщение об ошибке.</returns>
    public static async Task<(bool Success, string Message)> CreatePswFile(string psw)
    {
        // Same create-then-lock sequence as CreateCredentials: an empty hidden file in /root, mode
        // 600 and owner root before the password is written.
        string userdata = "/root/." + Path.GetRandomFileName();
        string cmd = $"echo -n \\\"\\\" >> {userdata}; chmod 600 {userdata}; chown root {userdata}";
        var res = await OrdinaryProcess.ExecuteAsync("userdata", "/bin/bash", $"-c \"{cmd}\"", (false, false), timeoutMsec: 5000);
        if (File.Exists(userdata))
        {
            try
            {
                // Pause before appending, as in CreateCredentials.
                await Task.Delay(500);
                using StreamWriter writer = new StreamWriter(userdata, append: true);
                // Only the password is written, with no key and no newline, so the whole file
                // content is the secret.
                await writer.WriteAsync(psw);
            }
            catch (Exception e)
            {
                return (false, e.Message);
            }
            finally
            {
                // Registered for removal after ten minutes whether or not the write succeeded.
                TempFileManager.RegisterFile(userdata, TimeSpan.FromMinutes(10));
            }
            
            // On success the caller gets the file path rather than the password.
            return (true, userdata);
        }
        // Reached when bash did not create the file; its output is returned as the message.
        return (false, res.Output);
    }
    
    /// <summary>
    /// Создает пустой файл с указанным именем файла.
    /// </summary>
    /// <param name="path">Путь к файлу.</param>
    /// <returns>Кортеж, содержащий значение true, если файл был успешно создан, в противном случае - false, и сообщение об ошибке, если операция завершилась неудачей.</returns>
    public static async Task<(bool Success, string Message)> CreateEmptyFile(string path)
    {
        // Appending an empty string creates the file without truncating an existing one; chmod 666
        // then makes it readable and writable by everyone.
        string cmd = $"echo -n \\\"\\\" >> {path}; chmod -R 666 {path};";
        var res = await OrdinaryProcess.ExecuteAsync("empty file", "/bin/bash", $"-c \"{cmd}\"", (false, false), timeoutMsec: 5000);

        // An already existing file also counts as success, and the chmod outcome is not checked.
        if (File.Exists(path))
        {
            return (true, string.Empty);
        }
        return (false, res.Output);
    }
    
    
    /// <summary>
    /// Асинхронно получает билет Kerberos для указанного имени пользователя и домена.
    /// </summary>
    /// <param name="login">Имя пользователя.</param>
    /// <param name="domain">Доменное имя.</param>
    /// <param name="password">Пароль.</param>
    /// <returns>Задача, представляющая асинхронную операцию.</returns>
    public static async Task GetKrbTicket(string login, string domain, string password)
    {
        // With an empty domain nothing runs and the method just completes.
        if (!domain.Empty())
        {
            string bashCmd = $"kinit {login}@{domain.ToUpper()}";
            bashCmd = $"-c \"{bashCmd}\"";
            // kinit reads the password from standard input, so it is passed through the input
            // argument rather than on the command line.
            await OrdinaryProcess.ExecuteAsync("GetKrbTicket","/bin/bash", $"{bashCmd}", (true, true), input: password);
            // klist only shows the resulting ticket cache; its result is not used.
            await OrdinaryProcess.ExecuteAsync("AD", "klist", "", (true, true));
        }
    }
    
    /// <summary> 
    /// Получает список файлов и директорий, находящихся в удаленной папке на сервере samba по указанному пути.
    /// </summary>
    /// <param name="path">Путь к папке на сервере Samba.</param>
    /// <param name="requestSource">Источник запроса.</param>
    /// <param name="username">Имя пользователя для авторизации.</param>
    /// <param name="password">Пароль пользователя для авторизации.</param>
    /// <returns>Список имен файлов и директорий.</returns>
    public static async Task<(IEnumerable<string>? result, string exception)> SmbclientGetDirs(string path, string requestSource, string username, string password)
    {
        // Holds the last smbclient output so it can be returned when all three attempts fail.
        string msg = string.Empty;
        try
        {
            // An empty path is rejected at once with the fixed message path.Empty.
            if (path.Empty())
            {
                return (null, "path.Empty");
            }
            
            string resourcePath = path;
            CommonData.LogInfo("SmbclientGetDirs: Будет выполнено чтение ресурса " + resourcePath + " по smbclient");
            string domain = string.Empty;
            // DomainUsername splits a domain-qualified login; when a domain is found it is passed
            // to smbclient through the -W option and only the bare user name goes to --user.
            var du = new DomainUsername(username.Trim());
            if (!du.Domain.Empty())
            {
                username = du.Username;
                domain = " -W " + du.Domain;
            }
            // Passwords made only of letters, digits and a fixed set of punctuation count as
            // simple; the empty password matches too because of *. A password with a space or a
            // quote is not simple and switches to the bash -c form below.
            bool simplePsw = Regex.IsMatch(password, @"^[a-zA-Z0-9-_!@#$%^&*()><+.]*$");

            // Up to three spellings of the share path are tried in order; the first attempt that
            // exits with code 0 ends the method.
            for (int slashCase = 0; slashCase <= 2; slashCase++)
            {
                switch (slashCase)
                {
                    case 0 :
                        //two shashes
                        resourcePath = path.Replace("\\", "/");
                        // Example: \\srv\share becomes //srv/share.
                        break;
                    case 1 :
                        //four shashes
                        resourcePath = simplePsw ? path.Replace("\\", "\\\\") : path.Replace("\\", "\\\\\\");
                        // Each backslash is doubled for a direct call and tripled when the command
                        // goes through bash, which removes one level of escaping.
                        break;
                    case 2 :
                        // Last try passes the path exactly as given.
                        resourcePath = path; 
                        break;
                }
                string command = "";
                string arguments = "";
                
                // The quoted form is passed only as hidePassword; the password itself reaches the
                // process through the PASSWD variable.
                string pw = simplePsw ? password : password.InSingleQuotes();
                if (simplePsw)
                {
                    command = "smbclient";
                    arguments = $"\"{resourcePath}\" --user {username}{domain} -c \"dir\"";
                }
                else 
                {
                    command = "/bin/bash";
                    // In the bash form the inner quotes are escaped so they survive the outer -c
                    // "..." quoting.
                    arguments = $"smbclient \\\"{resourcePath}\\\" --user {username}{domain} -c \\\"dir\\\"";
                    arguments = $"-c \"{arguments}\"";
                }
                // The password is not in the arguments; it goes in a PASSWD process variable,
                // which smbclient accepts as the password source.
                var result = await OrdinaryProcess.ExecuteAsync("SmbclientDir << " + requestSource, command, arguments, (true, true), timeoutMsec: 5000, hidePassword: pw, processVariables: new() { ["PASSWD"] = password });
                msg = result.Output;
                if (result.ExitCode == 0)
                {
                    // smbclient can exit 0 and still report a failure in text, so any output
                    // containing failed, in any case, is treated as an error.
                    if (msg.ToLower().Contains("failed"))
                    {
                        return (null, msg);
                    }

                    // The listing is split into tab-separated columns and only the first column of
                    // each row is kept as the entry name.
                    var dirTable = CommonFunc.SplitTable(msg, "\t");
                    List<string> lst = new List<string>();
                    if (dirTable.Length > 0)
                    {
                        foreach (var cols in dirTable)
                        {
                            lst.Add(cols[0]);
                        }
                    }
                    // An exit code of 0 returns here even when the list is empty; only non-zero
                    // exit codes lead to the next path spelling.
                    return (lst, string.Empty);
                }
            }
        }
        catch (Exception e)
        {
            // Any exception ends all attempts and its message is returned with a null list.
            CommonData.LogError("!!!SmbclientGetDirs " + path + " Error: " + e.Message);
            return (null, e.Message);
        }

        // All three spellings failed; the output of the last attempt explains why.
        return (null, msg);
    }

    /// <summary>
    /// SmbclientGetFiles — это асинхронный метод, предназначенный для извлечения информации о файлах из ресурса SMB с помощью инструмента SmbClient.
    /// </summary>
    /// <param name="path">Путь к файлу.</param>
    /// <param name="requestSource">Источник запроса.</param>
    /// <param name="username">Имя пользователя.</param>
    /// <param name="password">Пароль пользователя.</param>
    /// <returns>Признак успеха, таблица с информацией о файлах и сообщение об ошибке.</returns>
    public static async Task<(bool success, string[][] table, string exception)> SmbclientGetFiles(string path, string requestSource, string username, string password)
    {
        string msg = string.Empty;
        // Starts as an empty array so every return path has a non-null table.
        string[][] table = [];
        try
        {
            if (path.Empty())
            {
                return (false, table, "path.Empty");
            }
            string resourcePath = path;

            CommonData.LogInfo("SmbclientGetFiles: Будет выполнено чтение файлов ресурса " + resourcePath + " по smbclient");
            string domain = string.Empty;
            // Domain handling is the same as in SmbclientGetDirs: the domain goes to -W and only
            // the bare user name to --user.
            var du = new DomainUsername(username.Trim());
            if (!du.Domain.Empty())
            {
                username = du.Username;
                domain = " -W " + du.Domain;
            }
            // Same simple-password test as SmbclientGetDirs; it chooses between a direct smbclient
            // call and one through bash -c.
            bool simplePsw = Regex.IsMatch(password, @"^[a-zA-Z0-9-_!@#$%^&*()><+.]*$");

            // Same three path spellings as SmbclientGetDirs, in the same order.
            for (int slashCase = 0; slashCase <= 2; slashCase++)
            {
                switch (slashCase)
                {
                    case 0 :
                        //two slashes
                        resourcePath = path.Replace("\\", "/");
                        break;
                    case 1 :
                        // Backslashes are doubled for a direct call and tripled in the bash form.
                        resourcePath = simplePsw ? path.Replace("\\", "\\\\") : path.Replace("\\", "\\\\\\");
                        break;
                    case 2 :
                        resourcePath = path; 
                        break;
                }
                
                string command = "";
                string arguments = "";
                string pw = simplePsw ? password : password.InSingleQuotes();

                if (simplePsw)
                {
                    command = "smbclient";
                    // prompt OFF and recurse ON make dir walk every subdirectory without asking,
                    // so the table covers the whole tree.
                    arguments = $"\"{resourcePath}\" --user {username}{domain} -c \"prompt OFF;recurse ON;dir\"";
                }
                else
                {
                    command = "/bin/bash";
                    arguments = $"smbclient \\\"{resourcePath}\\\" --user {username}{domain} -c \\\"prompt OFF;recurse ON;dir\\\"";
                    arguments = $"-c \"{arguments}\"";
                }
                
                
                // Password handling matches SmbclientGetDirs: PASSWD carries the password, and pw
                // is only passed as hidePassword.
                var result = await OrdinaryProcess.ExecuteAsync("SmbclientGetFiles << " + requestSource, command, arguments, (true, true), timeoutMsec: 5000, hidePassword: pw, processVariables: new() { ["PASSWD"] = password });
                msg = result.Output;
                if (result.ExitCode == 0)
                {
                    // Unlike SmbclientGetDirs, an exit-0 result counts as failure only when the
                    // text contains both failed and error.
                    if (msg.ToLower().Contains("failed") && msg.ToLower().Contains("error"))
                    {
                       return (false, table, msg);
                    }
                    // The whole output goes into the table, one row per line split on tabs, with
                    // no filtering of headers or summary lines.
                    table = CommonFunc.SplitTable(msg, "\t");
                    return (true, table, string.Empty);
                }
            }
        }
        catch (Exception e)
        {
            CommonData.LogError("!!!SmbclientGetFiles.Error: " + e.Message);
            return (false, table, e.Message);
        }

        // Reached after three non-zero exit codes; returns the empty table and the last output.
        return (false, table, msg);
    }
    
    /// <summary>
    /// Читает информацию обо всех смонтированных ресурсах cifs/samba
    /// </summary>
    /// <returns>Коллекция MountResourceInfo, содержащая информацию о смонтированных ресурсах.</returns>
    public static async Task<List<MountResourceInfo>> GetMountInfo()
    {
        List<MountResourceInfo> mounts = new List<MountResourceInfo>();
        // findmnt -t cifs lists only CIFS mounts, with three columns: mount target, source share
        // and mount options.
        string cmd = @"findmnt -t cifs -o target,source,options";
        var result = await OrdinaryProcess.ExecuteAsync("GetMountInfo", "/bin/bash", $"-c \"{cmd}\"", (true, true), timeoutMsec: 5000);
        string output = result.Output;
        
        if (result.ExitCode == 0)
        {
            // Rows are split into three columns and only rows with exactly three cells are used.
            var rows = CommonFunc.SplitTable(output, 3);
            if (rows.Length > 0)
            {
                foreach (var l in rows)
                {
                    if (l.Length == 3)
                    {
                        MountResourceInfo info = new MountResourceInfo();
                        info.MountPath = l[0];
                        info.SharePath = l[1];
                        var args = l[2].Split(',');
                        if (args.Length > 0)
                        {
                            // The server address is taken from the addr= mount option;
                            // Substring(5) drops the five characters of addr=, so addr=X gives X.
                            // Mounts without that option keep the default MountAddress.
                            string? addr = args.ToList().Find(o => o.StartsWith("addr="));
                            if (addr != null)
                            {
                                info.MountAddress = addr.Substring(5);
                            }
                        }
                        mounts.Add(info);
                    }
                }
            }
        }
        // Logging only; the list is returned the same way whether or not it is empty.
        if (mounts.Count() > 0)
        {
            foreach (var m in mounts)
            {
                CommonData.LogInfo($"[0]{m.SharePath} \t[1]{m.MountPath} \t[2]{m.MountAddress}");
            }
        }
        return mounts;
    }
    
    /// <summary>
    /// Проверяет существование каталога в операционной системе Linux.
    /// </summary>
    /// <param name="path">Путь к каталогу.</param>
    /// <param name="ct">Cancellation token</param>
    /// <returns>Задача с результатом типа bool, указывающим результат проверки.</returns>
    public static async Task<bool> LinuxDirectoryExists(string path, CancellationToken ct, int timeOutSec = 5)
    {
        // Within the bash -c string the escaped quotes let test -d handle paths with spaces, and
        // echo -n prints one of two markers with no newline.
        string cmd = "if [ -d \\\"" + path + "\\\" ]; then " + 
            " echo -n \\\"EXISTS\\\" ;else " + 
            " echo -n \\\"NOT EXISTS\\\";" +
            " fi";
        // The timeout is given in seconds and converted to milliseconds, so the default of 5 gives
        // 5000; the cancellation token is passed through.
        var result1 = await OrdinaryProcess.ExecuteAsync("LinuxDirectoryExists", "/bin/bash", $"-c \"{cmd}\"",
            (true, true), "", timeOutSec * 1000,"", null, false, null, null, ct);
        
        string output = result1.Output;
        if (result1.ExitCode == 0)
        {
            // Only an exact marker counts; any other output, a non-zero exit or a timeout returns
            // false, so false does not tell whether the directory is missing or the check failed.
            if (output.Equals("NOT EXISTS"))
            {
                return false;
            } 
            if (output.Equals("EXISTS"))
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
     /// Определить является ли указанный путь точкой монтирования
     /// </summary>
     /// <param name="path">Папка, которая проверяется на наличие в точках монтирования</param>
     /// <param name="requestSource">Источник запроса.</param>
     /// <returns>mounted - признак точки монтирования (null, если определить не удалось), mountSource - смонтированный ресурс, exception - сообщение об ошибке</returns>
    public static async Task<(bool? mounted, string mountSource, string exception)> WaitMountPoint(string path, string requestSource)
    {
        try
        {
            // An empty path gives an unknown (null) answer rather than false.
            if (path.Empty())
                return (null, string.Empty, string.Empty);
            // One check through FindMountPoint; nothing here waits or repeats.
            var res = await FindMountPoint(path, requestSource);
            if (res.Success)
            {
                // Mounted is true only when FindMountPoint succeeds and its directory matches path
                // by StringExtensions.LikeAs; a success with a non-matching directory falls
                // through to null.
                if (StringExtensions.LikeAs(res.MountDir, path))
                {
                    if (!res.MountSource!.Empty())
                    {
                        // Forward slashes in the source are turned into backslashes, so
                        // //srv/share comes back as \\srv\share.
                        return (true, res.MountSource.Replace("/", "\\"), res.Output ?? "");                       
                    }
                    return (true, string.Empty, res.Output ?? "");
                }
            }
            else
            {
                // A failed lookup gives false together with FindMountPoint's message, which can
                // explain why.
                return (false, string.Empty, res.Output ?? "");
            }
            
        }
        catch (Exception e)
        {
            CommonData.LogError("!!!WaitMountPoint.Error: " + e.Message);
            return (null, string.Empty, e.Message);
        }

        // Reached when the directory did not match; the state is reported as unknown.
        return (null, string.Empty, string.Empty);
    }
    
    /// <summary>
    /// Асинхронный метод для поиска точки монтирования по указанному пути.
    /// </summary>
    /// <param name="path">Путь, для которого необходимо проверить, используется ли он как точка монтирования.</param>
    /// <param name="requestSource">Источник запроса.</param>
    /// <returns>Признак точки монтирования, каталог, смонтированный ресурс и сообщение о проблеме.</returns>
    public static async Task<(bool Success, string MountDir, string? MountSource, string Output)> FindMountPoint(string path, string requestSource)
    {
        // findmnt with a path prints a header line and one line for that mount point, or exits
        // non-zero when the path is not a mount point.
        string cmd = $"findmnt \"{path}\"";
        // The one-second timeout keeps the check short when a share hangs.
        var result = await OrdinaryProcess.ExecuteAsync("FindMountPoint << " + requestSource, "bash", $"-c \"{cmd}\"", (true, true), "", 1000);
        string output = result.Output ?? "";
        if (result.ExitCode == 0 && !output.Empty())
        {
            string[] lines = output.SplitIntoLines();
            CommonData.ConsoleInfo($"findmnt result: lines.Count = {lines.Count()}",LogLevel.Information);
            // Two lines are the header plus one mount; three allow for an extra trailing line. Any
            // other count is only logged, and the method falls through to the mountpoint check.
            if ((lines.Count() == 3) || (lines.Count() == 2))
            {
                //[0]TARGET [1]SOURCE [2]FSTYPE [3]OPTIONS
                string[] lineParts = lines[1].Split(" ", StringSplitOptions.RemoveEmptyEntries);
                if (lineParts.Count() > 0)
                {
                    string source = lineParts[0];
                    string mountDir = lineParts[1].Replace("/", "\\");
                    CommonData.ConsoleInfo("FindMountPoint yes:  " + source + " = " + mountDir, LogLevel.Information);
                    return (true, source, mountDir, String.Empty);
                }
                else
                {
                    output = "FindMountPoint problem: не удается распарсить на слова " + lines[1];
                    CommonData.LogError(output);
                }
            }
            else
            {
                for (int i = 0; i < lines.Count(); i++)
                {
                    CommonData.LogInfo($"FindMountPoint.result.lines[{i}] = {lines[i]}");
                }
            }
        }
        else if (result.ExitCode != 0)
        {
            // The failure text is stored in output for the log; it is replaced by the result of
            // the mountpoint command below.
            output = $"FindMountPoint problem: findmnt {path}.ExitCode {result.ExitCode} Output: {(output.Empty() ? "EMPTY" : output)}";
            CommonData.LogWarning(output);
        }
        else if (output.Empty())
        {
            output = $"FindMountPoint problem: findmnt {path} ExitCode {result.ExitCode} Output is EMPTY";
            CommonData.LogWarning(output);
        }
        
        //вариант 2 - через sudo mountpoint /mnt/123
        cmd = $"sudo mountpoint {path}";
        
        // Second method: mountpoint is run whenever findmnt gave no parsed answer, whether it
        // failed or printed an unexpected number of lines.
        var result1 = await OrdinaryProcess.ExecuteAsync("FindMountPoint << " + requestSource, "bash", $"-c \"{cmd}\"", (true, true), "", 1000);
        output = result1.Output ?? "";
        if (!output.Empty())
        {
            // Both the English and the Russian wording of mountpoint are accepted, with the
            // Russian negative form excluded. The exact output Host is down also counts as
            // mounted, because a lost network share is still a mount point.
            if ((output.Contains("is a mountpoint")) || ((output.Contains("является") && !output.Contains("не является")) || output == "Host is down"))
            {
                CommonData.ConsoleInfo($"FindMountPoint mountpoint {path} output contains \" is a mountpoint\" => является mountpoint",LogLevel.Information);
                return (true, path, string.Empty, string.Empty);
            }
        }

        // A clear negative answer returns false with empty output, so callers can tell it apart
        // from the unclear case below, which returns the raw text.
        if (output.Contains("is not") || output.Contains("не является"))
        {
            CommonData.ConsoleInfo($"FindMountPoint mountpoint {path} output contains \" is a mountpoint\" => является mountpoint",LogLevel.Information);
            return (false, path, string.Empty, string.Empty);    
        }
        
        // Neither wording matched; the raw output goes back to the caller as the problem
        // description.
        return (false, path, string.Empty, output);    
    }
    
    /// <summary>
    /// Проверяет работоспособность директории.
    /// </summary>
    /// <param name="path">Путь к директории.</param>
    /// <param name="requestSource">Источник запроса.</param>
    /// <param name="ct">Cancellation Token</param>
    /// <returns>Признак доступности, код завершения и вывод команды.</returns>
    public static async Task<(bool succes, int exitCode, string output)> CheckupMountPointEnabled(string path, string requestSource, CancellationToken ct = default)
    {
        string output = string.Empty;
        if (!path.Empty())
        {
            // stat --file-system --format=%T prints the type of the file system holding the path;
            // the call fails or prints an error when the share cannot be reached.
            string s = @"stat --file-system --format=%T " + "\"" + path + "\"";
            
            // The one-second timeout stops the check from hanging on a share that does not answer;
            // ct is passed through.
            var result1 = await OrdinaryProcess.ExecuteAsync("CheckupMountPointEnabled << " + requestSource, "bash", $"-c \"{s}\"", (true, true), "", 1000, "", null, false, null, null, ct);
            output = result1.Output ?? "";
            // Besides a zero exit code, the output must not contain English or Russian phrases for
            // a missing file or a host that is down.
            if (result1.ExitCode == 0 &&
                !output.ContainsAny(["cannot", "невозможно", "нет такого", "is down", "выключен"]))
            {
                return (true, 0, string.Empty);
            }
            CommonData.LogError($"Ресурс {path} недоступен 😭(exitCode {result1.ExitCode}): {output}");
            return (false, result1.ExitCode, output);
        }
        // An empty path is reported with exit code -1, a value no real process exit returns here.
        return (false, -1, "Не задан путь к ресурсу");
    }

    /// <summary>
    /// Метод проверяет доступность ресурса.
    /// </summary>
    /// <param name="path">Путь к ресурсу.</param>
    /// <param name="requestSource">Source запроса</param>
    /// <param name="username">Имя пользователя.</param>
    /// <param name="password">Пароль пользователя.</param>
    /// <param name="ct">Cancellation Token</param>
    /// <returns>Ответ о доступности ресурса.</returns>
    public static async Task<(bool success, int exitCode, string output)> CheckupMountPointEnabled(string path, string requestSource, string username, string password, CancellationToken ct = default)
    {
        string output = string.Empty;
        if (!path.Empty())
        {
            string command = String.Empty;
            string arguments = String.Empty;
            
            string domain = string.Empty;
            // As in the listing methods, the domain goes to -W and only the bare user name to
            // --user.
            var du = new DomainUsername(username.Trim());
            if (!du.Domain.Empty())
            {
                username = du.Username;
                domain = $" -W {du.Domain}";
            }
            
            // The simple-password test picks a direct smbclient call or the bash -c form, as in
            // SmbclientGetDirs.
            bool simplePsw = Regex.IsMatch(password, @"^[a-zA-Z0-9-_!@#$%^&*()><+.]*$");
            string pw = simplePsw ? password : password.InSingleQuotes();
            
            if (simplePsw)
            {
                command = "smbclient";
                // smbclient -L lists the shares on the server, which shows that it can be reached
                // and that the login is accepted.
                arguments = $"-L \"{path}\" --user {username}{domain}";
            }
            else
            {
                pw =  password.InSingleQuotes();
                command = "/bin/bash";
                arguments = $"smbclient -L \\\"{path}\\\" --user {username}{domain}";
                arguments = $"-c \"{arguments}\"";
            }
            
            // PASSWD supplies the password, pw is passed as hidePassword, and ct can cancel the
            // run.
            var result1 = await OrdinaryProcess.ExecuteAsync("CheckupMountPointEnabled << " + requestSource, command, arguments, (true, true), hidePassword: pw, timeoutMsec: 5000, processVariables: new() { ["PASSWD"] = password }, cancellationToken: ct);
            
            // After cancellation the output is not read, so the caller gets an empty message with
            // whatever exit code came back.
            if (ct.IsCancellationRequested)
            {
                return (false, result1.ExitCode, output);
            }
            
            output = result1.Output ?? "";
            // The run counts as a success only when the exit code is 0 and the output contains
            // neither error nor failed, in any case.
            if (result1.ExitCode == 0 && !output.ToLower().Contains("error") &&
                !output.ToLower().Contains("failed"))
            {
                CommonData.LogInfo("Доступ к ресурсу " + path + " подтвержден ✔\uFE0F");
                return (true, 0, output);
            }
            CommonData.LogError($"Ресурс {path} недоступен 😭 (exitCode {result1.ExitCode}): {output}");
            return (false, result1.ExitCode, output);
        }
        // An empty path gives exit code -1, as in the other overload.
        return (false, -1,  "Не задан путь к ресурсу");
    }
    
    /// <summary>
    /// Удаление указанной папки на сервере
    /// </summary>
    /// <param name="path">Путь к удаляемой папке</param>
    /// <returns>Кортеж, содержащий значение true, если операция была успешной, в противном случае - false, и сообщение об ошибке.</returns>
    public static async Task<(bool success, string output)> RemoveFolder(string path)
    {
        string output = string.Empty;
        CommonData.ConsoleInfo("RemoveFolder " + path + " Started", LogLevel.Information);
        
        try
        {
            // Backslash paths are turned into Linux form first, so \mnt\a becomes /mnt/a.
            path = path.Replace("\\", "/");
            // rm -R with sudo deletes the whole tree; a failure is only logged.
            string s = "sudo rm -R "+ "\"" + path + "\"";
            var result = await OrdinaryProcess.ExecuteAsync("RemoveFolder", "bash", $"-c \"{s}\"", (true, true), timeoutMsec: 4000);
            output = result.Output ?? "";
            if (result.ExitCode != 0)
            {
                CommonData.LogError($"RemoveFolder({path}).ExitCode: " + result.ExitCode + " Output: " + (output ?? ""));
            }
        }
        catch
        {
        }

        // The result depends only on whether the directory still exists afterwards, not on rm's
        // exit code, so a folder that was already absent counts as removed.
        if ((await CommonFunc.GetDirectoryExistsAsync(path, 5)).exists)
        {
            return (false, output ?? "");
        }

        return (true, output ?? "");
    }

    /// <summary>
    /// Создает папку в указанном пути.
    /// </summary>
    /// <param name="path">Путь к папке, которую нужно создать.</param>
    /// <param name="logger">Возможность логирования</param>
    /// <returns>Кортеж, представляющий результат операции создания папки.
    /// <para>Элемент кортежа "success" имеет тип bool и указывает, была ли операция успешной.</para>
    /// <para>Элемент кортежа "message" имеет тип string и содержит сообщение об успехе или ошибке операции.</para>
    /// </returns>
    public static async Task<(bool success, string output)> CreateFolder(string path, ILogger? logger)
    {
        string output = string.Empty;
        CommonData.ConsoleInfo("CreateFolder " + path + " Started", LogLevel.Information);
        try
        {
            // mkdir runs only when the directory is missing; an existing directory goes straight
            // to the final check and returns success.
            if (!(await CommonFunc.GetDirectoryExistsAsync(path, 5)).exists)
            {
                // -p creates missing parents and does not fail on an existing directory; -m 755
                // sets the permissions of the new directory.
                string command = $"sudo mkdir -p -m 755 \"{path}\"";
                CommonData.ConsoleInfo($"command <{command}>", LogLevel.Information);
                
                var makeDirResult = await OrdinaryProcess.ExecuteAsync("CreateFolder", "bash", $"-c \"{command}\"", (true, true), timeoutMsec: 1000);
                output = makeDirResult.Output;
                
                if (makeDirResult.ExitCode != 0)
                {
                    // File exists means something other than a plain directory sits at path,
                    // possibly a stale mount point, so the mount state is checked before one
                    // retry.
                    if (output!=null && output.Contains("File exists"))
                    {
                        logger?.LogError($"CreateFolder({path}).ExitCode: " + makeDirResult.ExitCode + " Output: " + (output ?? ""));
                        var checkmount = await WaitMountPoint(path, $"CreateFolder {path} (error = FileExists)");
                        if (checkmount.mounted==true)
                        {
                            // UmountShare returns false once the path is no longer a mount point,
                            // so !res.success means the unmount worked and mkdir is tried again.
                            var res = await UmountShare(path, $"CreateFolder {path} (error = FileExists)");
                            if (!res.success)
                            {
                                CommonData.LogInfo($"Каталог {path} размонтирован для того, чтобы создать его заново");
                                await Task.Delay(500);
                                //повторяем попытку создать каталог
                                command = $"sudo mkdir -p -m 755 \"{path}\"";
                                // The retry has no explicit timeout; its exit code is checked just
                                // below together with the first attempt's.
                                makeDirResult = await OrdinaryProcess.ExecuteAsync("CreateFolder", "bash", $"-c \"{command}\"", (true, true));
                                output = makeDirResult.Output;
                            }
                        }
                        
                    }
                    // Any non-zero exit left after the optional retry fails the method with
                    // mkdir's output.
                    if (makeDirResult.ExitCode != 0)
                    {
                        logger?.LogError($"CreateFolder({path}).ExitCode: " + makeDirResult.ExitCode + " Output: " + (output ?? ""));
                        return (false, output);                        
                    }
                }
                
                // Even with exit code 0, error words in the output trigger an existence check, and
                // the method fails only if the directory is really missing.
                if (!string.IsNullOrEmpty(output)&& output.ContainsAny(["Error", "Cannot"]))
                {
                    logger?.LogError(output??"");
                    if (!(await CommonFunc.GetDirectoryExistsAsync(path, 5)).exists)
                    {
                        output = "Не удается создать папку " + path + ": " + output;
                        return (false, output);
                    }
                }
            }
                
            // The final existence check decides success in every path that reaches it.
            if (!(await CommonFunc.GetDirectoryExistsAsync(path, 5)).exists)
            {
                output = "Папка не создана " + path + ": " + output;
                return (false, output);                    
            }
                
            return (true, "Папка успешно создана");    
        }
        catch (Exception e)
        {
            output = e.Message ?? "";
            logger?.LogError("CreateFolder.error " + e.Message);
        }

        // Reached only after an exception; output then holds its message.
        return (false, output);
    }

    /// <summary>
    /// Отмонтирует папку из сетевого ресурса.
    /// </summary>
    /// <param name="path">Путь к папке, которую требуется отмонтировать</param>
    /// <param name="requestSource">Исходный запрос для отмонтирования</param>
    /// <returns>Кортеж, представляющий результат отмонтирования папки.
    /// <para>Item1: Логическое значение, указывающее, осталась ли папка точкой монтирования.</para>
    /// <para>Item2: Строка, содержащая сообщение об успешном отмонтировании или об ошибке.</para>
    /// </returns>
    public static async Task<(bool success, string output)> UmountShare(string path, string requestSource)
    {
        string output = string.Empty;
        CommonData.ConsoleInfo("UMountShare(" + path + ") Started << " + requestSource, LogLevel.Information);
        try
        {
            if (path.Empty())
            {
                output = "Не задан путь к каталогу";
                return (false, output);
            }
            // umount -l detaches the mount at once and finishes cleanup when it is no longer busy,
            // so it does not fail on a busy share.
            string cmd = "umount -l " + "\"" + path + "\"";
            var result = await OrdinaryProcess.ExecuteAsync("UmountShare << " + requestSource, "bash", $"-c \"{cmd}\"", (true, true), timeoutMsec: 1000);
            // A non-zero exit code and error words are only logged; the final mount check decides
            // the result.
            output = result.Output;

            if (result.ExitCode != 0)
            {
                CommonData.LogError($"ExitCode = {result.ExitCode}");
            }

            if (!string.IsNullOrEmpty(output) && output.ContainsAny(["Error", "Cannot"]))
            {
                CommonData.LogError("Скорее всего, папку " + path + " размонтировать не удалось: " + output);
            }
        }
        catch (Exception e)
        {
            output = e.Message ?? string.Empty;
            CommonData.LogError("UmountShare << " + requestSource + ": error " + e.Message);
        }

        // Success is checked by looking at the mount state again, so a path that was never mounted
        // also ends as unmounted.
        var check = await WaitMountPoint(path, "UmountShare << " + requestSource);
        // The first tuple value means the folder is still a mount point: false, including an
        // unknown state, is the success case, and CreateFolder relies on this.
        if (check.mounted != true)
        {
            CommonData.ConsoleInfo("Папка " + path + " успешно размонтирована", LogLevel.Information);
            return (false, "Папка успешно размонтирована");
        }

        // Still mounted; the output of umount or the exception message explains why.
        return (true, output);
    }

    /// <summary>
    /// Асинхронно монтирует сетевую папку в локальную файловую систему с использованием протокола SMB/CIFS.
    /// </summary>
    /// <param name="localMountPath">Локальный путь для монтирования сетевой папки.</param>
    /// <param name="sharePath">Путь к сетевой папке для монтирования.</param>
    /// <param name="username">Имя пользователя для аутентификации на сетевом ресурсе.</param>
    /// <param name="password">Пароль пользователя для аутентификации на сетевом ресурсе.</param>
    /// <param name="requestSource">Источник запроса для монтирования сетевой папки.</param>
    /// <returns>Кортеж, представляющий результат монтирования сетевой папки.
    /// <para>Item1: Логическое значение, указывающее, была ли папка успешно смонтирована.</para>
    /// <para>Item2: Строка, содержащая сообщение об успешном монтировании или об ошибке.</para>
    /// </returns>
    public static async Task<(bool success, string output)> MountShare(string localMountPath, string sharePath, string username, string password, string requestSource)
    {
        string output = string.Empty;
        try
        {
            if (localMountPath.Empty())
            {
                output = "Не задан путь к каталогу";
                return (false, output);
            }

            // The mount target must already exist; this method does not create it, so CreateFolder
            // is the step to run first.
            var result = await CommonFunc.GetDirectoryExistsAsync(localMountPath, 5);
            if (!result.exists)
            {
                output = "Папка не найдена " + localMountPath + ": " + result.message;
                return (false, output);                    
            }

            if (sharePath.Empty())
            {
                output = "Не задан путь к монтируемому ресурсу";
                return (false, output);                    
            }
            
            // If the folder is already a mount point, nothing is mounted again.
            var check = await WaitMountPoint(localMountPath, $"MountShare({sharePath}) checkup << " + requestSource);
            if (check.mounted == true)
            {
                output = "Папка " + localMountPath + " уже является точкой монтирования " + check.mountSource;
                CommonData.LogInfo(output);
                // Exact string comparison with the source from WaitMountPoint, which uses
                // backslashes, so a sharePath written with forward slashes reports false even for
                // the same share.
                if (sharePath.Equals(check.mountSource))
                {
                    return (true, output);                        
                }
                else
                {
                    return (false, output);
                }
            }
                
            string resourcePath = sharePath;

            CommonData.LogInfo("MountShare: Будет выполнено монтирование ресурса " + resourcePath + " в папку " + localMountPath);
            string command = "";
            string arguments = "";
            // mount.cifs options take the user name and an optional domain as username="..." and
            // domain="...", for example username="u",domain="CORP".
            var du = new DomainUsername(username.Trim());
            string usernamePart = "username=\"" + du.Username + "\"";
            if (!du.Domain.Empty())
            {
                usernamePart += ",domain=\"" + du.Domain + "\"";
            }

            // Same simple-password test as the smbclient methods; it chooses between a direct
            // mount call and one through bash -c.
            bool simplePsw = Regex.IsMatch(password, @"^[a-zA-Z0-9-_!@#$%^&*()><+.]*$");

            // Same three-spellings retry as the smbclient methods, but this order starts with
            // doubled backslashes and tries forward slashes second.
            for (int slashCase = 0; slashCase <= 2; slashCase++)
            {
                switch (slashCase)
                {
                    case 0 :
                        //four shashes
                        resourcePath = sharePath.Replace("\\", "\\\\");
                        break;
                    case 1 :
                        //two shashes
                        resourcePath = sharePath.Replace("\\", "/");
                        break;
                    case 2 :
                        resourcePath = sharePath; 
                        break;
                }
                    
                command = "";
                arguments = "";
                if (simplePsw) 
                {
                    command = "mount";
                    // iocharset=utf8 makes file names on the share appear in UTF-8; the password
                    // is not in the options.
                    arguments = $"-t cifs -o " + usernamePart + @",iocharset=utf8 " + "\"" + resourcePath + "\" \"" + localMountPath + "\"";
                }
                else 
                {
                    command = "/bin/bash";
                    // The bash form escapes the inner quotes around both paths so they survive the
                    // -c "..." quoting.
                    arguments = $"mount -t cifs -o " + usernamePart + @",iocharset=utf8" + " \\\"" + resourcePath + "\\\" \\\"" + localMountPath + "\\\"";
                    arguments = "-c \"" + arguments + "\"";
                }
                
                // The password reaches mount.cifs through the PASSWD variable, which it reads when
                // no password option is given.
                var result1 = await OrdinaryProcess.ExecuteAsync("MountShare << " + requestSource, command, arguments, (false, true), timeoutMsec: 5000, processVariables: new() { ["PASSWD"] = password });
                output = result1.Output;
                    
                // A non-zero exit is logged and the loop moves on to the next spelling; after the
                // third it just ends.
                if (result1.ExitCode != 0)
                {
                    CommonData.LogWarning($"MountShare: mount.ExitCode = {result1.ExitCode} => " + 
                        (slashCase<2 ? " continue, replace slash" : ($"Монтирование не выполнено ((( " + output)));
                    
                }
                    
                
                else if (!output.Empty() && output.ContainsAny(["error", "cannot","does not", "ошибка"]))
                {
                    CommonData.LogWarning("MountShare.mount NO SUCCESS: " + output);
                    // If the folder already has content, which suggests the mount took effect, the
                    // original output is kept instead of the failure message.
                    if (!CommonFunc.FolderNoEmpty(localMountPath))
                    {
                        output = $"Не удалось смонтировать папку {localMountPath}: {output}";
                    }
                }
                else
                    break;
            }
                
            // The loop result alone does not decide success; the folder must actually be a mount
            // point afterwards.
            check = await WaitMountPoint(localMountPath, $"MountShare finally checkup << " + requestSource);
            if (check.mounted != true)
            {
                return (false, output);
            }

            // resourcePath holds the last spelling tried, which is the one that succeeded when the
            // loop broke early.
            CommonData.LogInfo($"MountShare: Ресурс {resourcePath} успешно смонтирован в {localMountPath} ");
            return (true, "Папка успешно смонтирована");
        }
        catch (Exception e)
        {
            output = e.Message ?? ""; 
            CommonData.LogError($"!!! MountFolder.MountShare {sharePath} to {localMountPath} error {e.Message}");
        }

        // Reached only after an exception; output holds its message.
        return (false, output);
    }
}
