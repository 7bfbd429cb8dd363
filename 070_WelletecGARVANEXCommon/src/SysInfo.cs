/*
 * Reports free disk space in bytes. The Linux version adds up the Available column that df prints
 * for ext4 filesystems. The Windows version reads the drive whose root matches the root of the
 * system folder, and falls back to a drive whose name starts with "C:". GetDrivesInfo prints
 * details of every drive to the console and then waits for a key press. None of these methods
 * picks a version by platform.
 */
using System.IO;
using System.Linq;

namespace Welletec.GARVANEX.Common;

public static class SysInfo
{
    /// <summary>
    /// Возвращает системный диск
    /// </summary>
    /// <returns></returns>
    public static string GetSystemPath() => Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System)) ?? "";
    
    public static long GetFreeSpaceL()
    {
        long freeSpace = 0;
        
        // With -kT, df prints Filesystem, Type, 1K-blocks, Used, Available, Use% and Mounted on,
        // so $5 is the available space in kilobytes. grep keeps only lines that contain ext4,
        // which also drops the header.
        var cmd = "df -kT | grep ext4 | awk '{ print $5 }'";
        // The command is wrapped in double quotes for bash -c, so the single quotes around the awk
        // program reach bash intact.
        var result = CXE.Execute("bash", $"-c \"{cmd}\"");
        CommonData.LogInfo(cmd);
        CommonData.LogInfo(result.output);
        if (!result.output.Empty())
        {
            var outLines = result.output.SplitIntoLines();
            if (outLines is { Length: > 0 })
            {
                foreach (var cursor in outLines)
                {
                    // Lines that do not parse as a number are skipped, and empty output leaves the
                    // total at 0.
                    if (long.TryParse(cursor, out var val))
                    {
                        freeSpace += val;
                    }
                }
            }
        }
        CommonData.LogInfo($"freeSpace: {freeSpace} Кб");
        // The total is in kilobytes. For example, two ext4 mounts with 1000 and 500 available give
        // 1500, which returns 1,536,000 bytes.
        return freeSpace * 1024;
    }

    public static long GetFreeSpaceW()
    {
        try
        {
            var drives = DriveInfo.GetDrives();
            // Drive names such as "C:\" are compared without regard to case with the root of the
            // system folder. An empty root from GetSystemPath matches no drive.
            var sysDrive = DriveInfo.GetDrives().Where((d) => d.Name.Equals(GetSystemPath(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (sysDrive != null)
            {
                Console.WriteLine($" Определен системный диск {sysDrive.Name}. Свободно: {sysDrive.AvailableFreeSpace} байт");
            }
            else
            {
                sysDrive = DriveInfo.GetDrives().Where((d) => d.Name.StartsWith("C:")).FirstOrDefault();
                if (sysDrive == null)
                {
                    Console.WriteLine($" Не удалось определить системный диск {GetSystemPath()}");
                    return 0;
                }
            }
            // AvailableFreeSpace counts the space open to the current user, so it can be less than
            // TotalFreeSpace when quotas apply.
            return sysDrive.AvailableFreeSpace;
        }
        catch (Exception error)
        {
            // Any exception also gives 0, which callers cannot tell apart from a full disk.
            Console.WriteLine($"Error GetFreeSpace: {error.Message}");
            return 0;
        }
    }
    
    public static void GetDrivesInfo()
    {
        var drives = DriveInfo.GetDrives();
        var sysDrive = DriveInfo.GetDrives().Where((d) => d.Name.Equals(GetSystemPath(), StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        if (sysDrive != null)
        {
            Console.WriteLine($" Определен системный диск {sysDrive.Name}. Свободно: {sysDrive.AvailableFreeSpace} байт");
        }
        else
        {
            Console.WriteLine($" Не удалось определить системный диск {GetSystemPath()}");
        }
        Console.WriteLine("Количество логических дисков на компьютере = " + drives.Count().ToString());
        foreach (DriveInfo d in drives)
        {
            Console.WriteLine("Имя = " + d.Name);
            Console.WriteLine(" Тип диска = " + d.DriveType.ToString());
            // A drive that is not ready, such as an empty removable drive, is not queried for its
            // format, size or label.
            if (d.IsReady == true)
            {
                Console.WriteLine(" Формат файловой системы          = " + d.DriveFormat);
                // Bytes are divided by 1024^3 as a double, so 53687091200 bytes prints as 50.
                Console.WriteLine(" Общий размер                     = " + (d.TotalSize / Math.Pow(1024, 3)).ToString() + " Гб.");
                Console.WriteLine(" Свободное место                  = " + (d.TotalFreeSpace / Math.Pow(1024, 3)).ToString() + " Гб.");
                Console.WriteLine(" Доступное свободное пространство = " + (d.AvailableFreeSpace / Math.Pow(1024, 3)).ToString() + " Гб.");
                Console.WriteLine(" Метка тома                       = " + d.VolumeLabel.ToString());
                Console.WriteLine(" Корневой каталог                 = " + d.RootDirectory.FullName.ToString());
            }
            else
            {
                Console.WriteLine(" Диск не готов! Другая информация не доступна!");
            }
            Console.WriteLine();
        }
        // Blocks until a key is pressed, so this needs an interactive console.
        Console.ReadKey(true);
    }
}
