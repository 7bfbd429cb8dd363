/*
 * Scans a folder for log files named after an app and groups them by the date in the file name.
 * GetLogFiles builds one LogDate per distinct day and adds each file to it as a LogDateNum holding
 * the name's numeric suffix. It returns the days in ascending order, with each day's files sorted
 * by that number.
 */
using System.Globalization;

namespace Welletec.GARVANEX.Common;

public class LogDateNum(string strNum, int num, string filePath)
{
    public int Num { get; set; } = num;
    public string StrNum { get; set; } = strNum;
    public string FilePath { get; set; } = filePath;

    public override string ToString()
    {
        if (!StrNum.Empty())
            return StrNum;
        return "Без номера";
    }
}

public class LogDate
{
    public DateTime Date { get; set; }

    public List<LogDateNum> Nums { get; set; } = [];

    public void AddNum(string rest, string filePath)
    {
        if (rest == "")
        {
            // A file with no suffix gets 1000, so it sorts after numbered files below that; a
            // non-numeric suffix gets 0 and sorts first.
            Nums.Add(new LogDateNum("", 1000, filePath));
            return;
        }

        if (int.TryParse(rest, out int num))
            Nums.Add(new LogDateNum(rest, num, filePath));
        else
            Nums.Add(new LogDateNum(rest, 0, filePath));
    }

    public override string ToString()
    {
        return Date.ToString("dd.MM.yyyy");
    }
}

public static class GARVANEXLog
{
    public static List<LogDate> GetLogFiles(string folderPath, string app)
    {
        List<LogDate> logDates = [];

        if (!Directory.Exists(folderPath))
            return logDates;

        DirectoryInfo root = new DirectoryInfo(folderPath);

        FileInfo[] files = root.GetFiles(app + "_*.log");
        if ((files == null) || (files.Count() == 0))
            return logDates;

        CultureInfo enUs = CultureInfo.InvariantCulture;
        foreach (var file in files)
        {
            try
            {
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(file.FullName);
                // Example with app "agent": in "agent_yyyy-MM-dd_3" the date starts at index 6 and
                // the suffix at index 17, giving rest "3"; "agent_yyyy-MM-dd" is only 16 long, so
                // rest is empty.
                string dateStr = fileNameWithoutExtension.Substring(app.Length + 1,
                        length: 10);
                string rest = fileNameWithoutExtension.Length > (app.Length + 2 + 10) ?
                    fileNameWithoutExtension.Substring(app.Length + 2 + 10) :
                        "";
                DateTime dt = DateTime.ParseExact(dateStr, "yyyy-MM-dd", enUs);

                LogDate? ld = logDates.Find(ld => ld.Date == dt);
                if (ld == null)
                {
                    ld = new LogDate()
                    {
                        Date = dt
                    };
                    logDates.Add(ld);
                }
                ld.AddNum(rest, file.FullName);
            }
            catch (Exception ex)
            {
                // Names too short to hold the date, or whose date does not parse, throw above and
                // are logged and skipped.
                CommonData.LogErrorPlus($"GetLogDates({app}).Error " + ex.Message);
            }
        }

        foreach (var logDate in logDates.ToList())
        {
            if (logDate.Nums.Count() > 1)
            {
                logDate.Nums = logDate.Nums
                            .OrderBy(l => l.Num)
                            .ToList();
            }
        }

        return [.. logDates.OrderBy(l => l.Date)];
    }
}
