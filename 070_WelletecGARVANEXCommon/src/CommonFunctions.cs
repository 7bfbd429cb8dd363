/*
 * Extension helpers for three jobs: checking a user's write rights on a directory through Windows
 * ACLs, formatting byte counts and bit rates as text, and testing int membership in an array.
 * CheckUserRights walks the directory's access rules and passes the first rule whose account
 * matches to IsWriteAllowed for the rights-mask test. The size formatters scale values by powers
 * of 1024 and choose the unit suffix by magnitude. NetworkSpeedView climbs through five
 * bit-per-second units until the value fits.
 */
using Microsoft.Extensions.Configuration;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text.RegularExpressions;
 
namespace Welletec.GARVANEX.Common;

 

public static class AccessExtension
{
    /// <summary>
    /// Only the first allow or deny rule whose account matches the name decides, inherited rules
    /// included; a matching deny rule returns false. No matching rule means no access. Windows ACL
    /// APIs; other platforms land in the catch.
    /// </summary>
    public static (bool, string) CheckUserRights(this string directoryPath, string userName)
    {
        try
        {
            var ds = new DirectoryInfo(directoryPath);
            // The rules are returned as SIDs, covering both explicit and inherited entries, and
            // each is translated to an NTAccount name so it can be compared with userName. A SID
            // that cannot be translated throws and lands in the general catch.
            var rules = ds.GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));
             
            foreach (var rule in rules)
            {
                if (rule is FileSystemAccessRule fileSystemRule)
                {
                    if (fileSystemRule.IdentityReference.Translate(typeof(NTAccount)) is NTAccount account)
                    {
                        if (account.Value.Equals(userName, StringComparison.OrdinalIgnoreCase))
                        {
                            // A matching deny rule gives false no matter which rights it covers.
                            var writeAllowed = fileSystemRule.AccessControlType == AccessControlType.Allow &&
                                               IsWriteAllowed(fileSystemRule);
                            // The message is empty on success and names the directory when write
                            // access is missing.
                            return (writeAllowed, writeAllowed?"" : "Нет прав записи в " + directoryPath);
                        }
                    }
                }
            }
            return (false, "Нет доступа к " + directoryPath);
        }
        catch (UnauthorizedAccessException ex)
        {
            return (false, "Нет доступа к " + directoryPath + ": " + ex.Message);
        }
        catch (ArgumentException ex)
        {
            return (false, "Нет доступа к " + directoryPath + ": " + ex.Message);
        }
        catch (Exception ex)
        {
            return (false, "Нет доступа к " + directoryPath + ": " + ex.Message);
        }
    }

    private static bool IsWriteAllowed(FileSystemAccessRule rule)
    {
        // A rule counts as writable if it has the CreateFiles bit or carries every bit of Modify
        // or of FullControl; for example, a rule with only Write passes through CreateFiles.
        return (rule.FileSystemRights & FileSystemRights.CreateFiles) != 0 ||
               (rule.FileSystemRights & FileSystemRights.Modify) == FileSystemRights.Modify ||
               (rule.FileSystemRights & FileSystemRights.FullControl) == FileSystemRights.FullControl;
    }
}

public static class DoubleExtension
{
    public static float MB(this double value)
    {
        // Converts bytes to mebibytes rounded to one decimal, so 5,242,880 gives 5.0.
        return (float)Math.Round(value/(1024*1024), 1);
    }
    public static float OneSize(this double value)
    {
        return (float)Math.Round(value);
    }

    public static double ToTenths(this double value)
    {
        return Math.Round(value, 1);
    }
}
public static class SizeExtension
{
    public static long GB = 1024 * 1024 * 1024;

    private static readonly string[] SizeSuffixes = {
        "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

    public enum SizeUnits
    {
        Byte, KB, MB, GB, TB, PB, EB, ZB, YB
    }
    /// <summary>
    /// The magnitude is the integer base-1024 logarithm. For example, 1536 gives magnitude 1 and
    /// "1.5 KB". 1,047,552 first gives 1023.0 KB; because that rounds to 1000 or more, it is
    /// promoted to "1.0 MB". Negative values recurse on their absolute value and add a minus sign,
    /// and a negative decimalPlaces throws.
    /// </summary>
    public static string MemorySizeSuffix(long value, int decimalPlaces = 1)
    {
        if (decimalPlaces < 0) { throw new ArgumentOutOfRangeException("decimalPlaces"); }

        if (value < 0) { return "-" + MemorySizeSuffix(-value, decimalPlaces); }
        if (value == 0) { return string.Format("{0:n" + decimalPlaces + "} bytes", 0); }

        int mag = (int)Math.Log(value, 1024);

        decimal adjustedSize = (decimal)value / (1L << (mag * 10));

        if (Math.Round(adjustedSize, decimalPlaces) >= 1000)
        {
            mag += 1;
            adjustedSize /= 1024;
        }

        return string.Format("{0:n" + decimalPlaces + "} {1}",
            adjustedSize,
            SizeSuffixes[mag]);
    }

    /// <summary>
    /// Divides by 1024 raised to the enum's ordinal (Byte = 0, KB = 1, and so on) and always
    /// formats two decimals, so 1536 with KB gives "1.50".
    /// </summary>
    public static string ToSize(this long value, SizeUnits unit)
    {
        return (value / (double)Math.Pow(1024, (Int64)unit)).ToString("0.00");
    }

    /// <summary>
    /// The value is divided by the unit step until it falls below that step. A whole result is
    /// returned in the current unit; otherwise the previous unit's value is returned truncated. For
    /// example, 2000 gives "2 Кбит/с" and 1500 gives "1500 Бит/с". Zero and negative values give an
    /// empty string.
    /// </summary>
    public static string NetworkSpeedView(long speedBps)
    { 
        // Признак деления на 1000. 
        // Деление на 1024 (ближе к адекватности), деление на 1000 проще и пользуется чаще

        if (speedBps <= 0) return "";
        double s = speedBps;
        string sTest = speedBps.ToString();
        int metricAvail = 1024;
        if (Regex.IsMatch(sTest, @"^\d[0]*"))
        {
            //минимум 1кбит , 1000 будет выглядеть как 1,0к, 1024 - 1,02к =>
            metricAvail = 1000;
        }
        double mult = s;
        double res = s;
        double multer = 1;
        int metr = 0; 
        string[] speedMetrics = ["Бит/с", "Кбит/с", "Мбит/С", "Гбит/с", "Тбит/с"];
        do
        {
            mult = s / multer;
            if (mult < metricAvail)
            {

                if (Math.Truncate(mult) == mult)
                {
                    return $"{mult} {speedMetrics[metr]}";
                }
                // Because speedBps is an integer, the unit-less first pass is always whole, so
                // this fallback runs only at metr 1 or higher.
                if (metr > 0)
                {

                    mult = Math.Truncate(res);

                    return $"{mult} {speedMetrics[--metr]}";
                }
            }
            multer *= metricAvail;
            res = mult;
            metr++;
        } while (metr <= 4);
        mult = Math.Truncate(s / (8.0 * 1024 * 1024 * 1024 * 1024));
        return $"{mult} ТБайт/с";
    }
}

public static class IntExtensions
{
    /// <summary>
    /// Uses LINQ Contains, so variants must not be null.
    /// </summary>
    public static bool In(this int value, int[] variants)
    {
        return variants.Contains(value);
    }
}
