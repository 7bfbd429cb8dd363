/*
 * Gathers the current user's name, groups and local-admin flag by running shell commands. On
 * Windows it runs whoami and whoami /groups through CmdUtils. On Linux it runs whoami, groups and
 * an id check through BashUtils. Each async call is blocked on with .Result. On Windows only the
 * raw group table is kept and IsLocalAdmin stays false.
 */
using System.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Text.RegularExpressions;

namespace Welletec.GARVANEX.Common;

public class UserSettings
{
    public List<string> Groups { get; set; } = new();
    public string GroupsTable { get; set; } = "";
    public string Username { get; set; }
    /// <summary>
    /// Является локальным админом?
    /// </summary>
    public bool IsLocalAdmin { get; set; } = false;

    /// <summary>
    /// Информация о пользователе
    /// </summary>
    public override string ToString()
    {
        var result = $"Пользователь: {Username}";
        // Groups is only filled by the Linux path. The Windows path supplies only GroupsTable.
        if (Groups.Count > 0)
        {
            result += $"\nГруппы:\n{string.Join("\n", Groups)}";
        }
        else if(!GroupsTable.Empty()) result += "\n" + GroupsTable;
        else result += "\nГруппы не найдены";
        return result;
    }
    
    public static UserSettings Get()
    {
        if (OperatingSystem.IsLinux())
        {
            CommonData.LogInfo("Wow! It's Linux!");
            return GetForLinux();
        }
        CommonData.LogInfo("Wow! It's Windows!");
        return GetForWindows();
    }
    
    public static UserSettings GetForWindows()
    {
        var command = "whoami";
        // Task.Run followed by .Result blocks the caller. An exception inside the call surfaces
        // wrapped in an AggregateException.
        var envResult = Task.Run(async () => await CmdUtils.CmdCommand(command)).Result;
        
        var result = new UserSettings();
        result.Username = envResult.output;
        
        command = "whoami /groups";
        envResult = Task.Run(async () => await CmdUtils.CmdCommand(command)).Result;
        if(envResult.success)
            result.GroupsTable = envResult.output;
        
        return result;
    }

    static List<string> GetLocalAdmins()
    {
        var result = new List<string>();
        var computerName = Environment.MachineName;
        var ad = new DirectoryEntry("WinNT://" + computerName + "");
        // Looks up the local group by the exact name "Администраторы" through the WinNT ADSI
        // provider.
        var group = ad.Children.Find("Администраторы", "group");
        // The ADSI "members" method returns a COM enumerable. Each member is wrapped in a
        // DirectoryEntry, and its name is stored in lower case.
        object members = group.Invoke("members", null);
        foreach (var member in (IEnumerable)members)
        {
            var x = new DirectoryEntry(member);
            result.Add(x.Name.ToLower());
        }

        var s = string.Join(",", result);
        CommonData.LogInfo("LocalAdmins: " + s);
        return result;
    }

    public static UserSettings GetForLinux()
    {
        var command = "whoami";
        var envResult = Task.Run(async () => await BashUtils.BashCommand(command)).Result;
        var result = new UserSettings();
        result.Username = envResult.output;
        
        command = $"groups {result.Username}";
        // groups runs only when the trimmed user name consists solely of letters, digits, '.',
        // '_', '@' and '-'. The \z anchor allows no trailing newline.
        if (Regex.IsMatch(result.Username?.Trim() ?? "", @"^[A-Za-z0-9._@-]+\z"))
        {
            envResult = Task.Run(async () => await BashUtils.BashCommand(command)).Result;
            if (envResult.success)
            {
                var text = envResult.output;
                // For output "alice : alice sudo", the text after the colon, " alice sudo", splits
                // on spaces into "", "alice" and "sudo". If there is no colon, Groups stays empty,
                // but the raw table is still stored.
                var index = text.IndexOf(":");
                if (index >= 0)
                {
                    text = text.Substring(index + 1);
                    var groupNames = text.Split(" ");
                    foreach (var name in groupNames)
                    {
                        result.Groups.Add(name);
                    }
                }
                result.GroupsTable = "Сведения о группах: \n" + envResult.output;
            }
        }
        
        // Membership in root is enough. Otherwise the user counts as admin only when the id check
        // finds the whole word sudo among the groups of $USER and prints exactly "is root".
        if (result.Groups.Contains("root")) result.IsLocalAdmin = true;
        else
        {
            command = "if id -nG \\\"$USER\\\" | grep -qw \\\"sudo\\\"; then  echo is root; else echo $USER is not root; fi";
            envResult = Task.Run(async () => await BashUtils.BashCommand(command)).Result;
            if (envResult.success)
            {
                result.IsLocalAdmin = envResult.output.Equals("is root");
            }
        }
        
        return result;
    }
}
