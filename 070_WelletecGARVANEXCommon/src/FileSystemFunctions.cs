/*
 * Holds file-system helpers: a lazy file enumeration that skips folders it cannot read, and
 * builders for the product configuration and temporary folder paths that create the folder when
 * needed.
 */
namespace Welletec.GARVANEX.Common;

public static class FileSystemFunctions
{
    public static IEnumerable<string> SafeEnumerateFiles(string path,
                                     string searchPattern = "*.*",
                                     SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        // An explicit stack replaces recursion and gives a depth-first walk; subfolders pushed
        // last are visited first.
        Stack<string> dirs = new Stack<string>();

        dirs.Push(path);

        while (dirs.Count > 0)
        {
            string currentDir = dirs.Pop();

            // Добавляем вложенные каталоги для рекурсивного поиска
            if (searchOption == SearchOption.AllDirectories)
            {
                try
                {
                    foreach (string subDir in Directory.GetDirectories(currentDir))
                    {
                        dirs.Push(subDir);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                    // A folder whose subfolders cannot be listed is skipped whole, including its
                    // own files; a missing start path likewise yields nothing instead of throwing.
                    continue; // Пропустить каталог, если отказано в доступе
                }
                catch (DirectoryNotFoundException)
                {
                    continue; // Пропустить каталог, если он был удален
                }
            }

            // Получаем файлы, соответствующие шаблону
            string[] files = null;
            try
            {
                files = Directory.GetFiles(currentDir, searchPattern);
            }
            catch (UnauthorizedAccessException)
            {
                continue; // Пропустить каталоги без доступа
            }
            catch (DirectoryNotFoundException)
            {
                continue; // Пропустить удалённые каталоги
            }

            // Files are yielded per folder as it is popped, so the caller sees results before the
            // whole tree is scanned.
            foreach (string file in files)
            {
                yield return file;
            }
        }
    }

    /// <summary>
    /// The base folder depends on the OS: WELLETEC under the common application data folder on
    /// Windows, or /etc/welletec on Unix. Parts are joined under it, and the folder is created if it
    /// is missing.
    /// </summary>
    public static string GetProductConfigPath(params string[] parts)
    {
        PlatformID platform = Environment.OSVersion.Platform;
        string folderPath = string.Empty;
        switch (platform)
        {
            case PlatformID.Win32NT:
                folderPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "WELLETEC");
                break;
            case PlatformID.Unix:
                folderPath = System.IO.Path.Combine("/etc", "welletec");
                break;
            default:
                break;
        }
        
        if (parts.Length > 0)
        {
            parts = CommonFunc.AppendToStart(ref parts, folderPath);

            folderPath = Path.Combine(parts);
        }
        
        if (Directory.Exists(folderPath) == false)
        {
            // CreateDirectory also creates any missing parent folders.
            Directory.CreateDirectory(folderPath);
        }

        return folderPath;
    }
    
    public static async Task<string> GetTempFolderPath(int versionMajor)
    {
        (string tempFolder, string folderInfo) ret;
        // Any OS other than Linux takes the windir branch below.
        if (OperatingSystem.IsLinux())
        {
            ret = await CommonFunc.CreateCombinePath("var", "tmp", "garvanex", $"{versionMajor}");
            // An Empty() tempFolder sends Linux to the same RootPath/temp fallback used on other
            // systems.
            if (ret.tempFolder.Empty())
            {
                ret = await CommonFunc.CreateCombinePath(CommonData.RootPath, "temp");
            }
        }
        else {
            string? winDir = Environment.GetEnvironmentVariable("windir");
            // True only for a non-null winDir that is not Empty(): for a null value ?. gives null,
            // ?? turns it into true, and the negation sends control to the RootPath fallback.
            if (!(winDir?.Empty() ?? true))
            {
                ret = await CommonFunc.CreateCombinePath(winDir, "Temp", "GARVANEX", $"{versionMajor}");
            }
            else {
                ret = await CommonFunc.CreateCombinePath(CommonData.RootPath, "temp");
            }
        }
        return ret.tempFolder;

    }


}
