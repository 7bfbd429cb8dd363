using System;
using System.IO;

namespace Welletec.Plm.Common.IO;

/// <summary>
/// Расширяет функционал класс <see cref="System.IO.Path"/>.
/// </summary>
/// <remarks>В Linux пути всегда начинаются с / - корневой ветки файловой системы.
/// т.е. <c>Path.Combine("/containers", "xrm-service", "test.txt")</c> => <c>/containers/xrm-service/test.txt</c>
/// В Windows - <c>Path.Combine("C:", "test.txt")</c> => "C:\test.txt"
/// Т.е. в win пути могут начинаться с буквы диска, а в Linux невозможно.
/// Установим правило по умолчанию, что всегда передаем полный путь относительно корня файловой системы.
/// Особая обработка нужна для UNC путей.
/// </remarks>
public static class PathEx
{
    /// <summary>
    /// Fixed to '\' regardless of platform, so UNC paths and appended separators are always built
    /// with backslashes.
    /// </summary>
    private const char WindowsDirectorySeparator = '\\';
    
    /// <summary>
    /// With this prefix Windows skips path normalisation. Paths passed through MakeLong must be
    /// absolute and use '\', because relative segments and '/' are not resolved.
    /// </summary>
    internal const string LongPathPrefix = @"\\?\";
    internal const string UNCLongPathPrefix = @"\\?\UNC\";
    /// <summary>
    /// Examples: C:\a\b.txt becomes \\?\C:\a\b.txt, and \\srv\share\f becomes \\?\UNC\srv\share\f.
    /// An already prefixed path, UNC form included, is returned unchanged, so calling twice is
    /// harmless. Null and empty come back as given.
    /// </summary>
    public static string MakeLong(string path) 
    {
        if(string.IsNullOrEmpty(path)) 
        {
            return path;
        }
        if(path.StartsWith(LongPathPrefix))
        {
            return path;
        }
        if(path.StartsWith("\\\\")) // UNC путь
        {
            return UNCLongPathPrefix + path.Substring(2);
        }
        return LongPathPrefix + path;
    }

    /// <summary>
    /// Null and empty are returned as given; \\?\C:\a becomes C:\a.
    /// </summary>
    public static string RemoveLongPathPrefix(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return path;
        }
        if (path.StartsWith(UNCLongPathPrefix))
        {
            return $"{WindowsDirectorySeparator}{WindowsDirectorySeparator}" + path.Substring(UNCLongPathPrefix.Length);
        }
        if (path.StartsWith(LongPathPrefix))
        {
            return path.Substring(LongPathPrefix.Length);
        }

        return path;
    }

    /// <summary>
    /// Every ':' in path becomes '$', giving an administrative share: C:\data\f.txt on server srv
    /// becomes \\srv\C$\data\f.txt.
    /// </summary>
    public static string GetUncPath(string path, string server = "")
    {
        // When server contains '\' after its first character, only its directory part is used:
        // srv\share yields srv. A server that starts with '\' takes the plain branch.
        if (server.IndexOf(WindowsDirectorySeparator) > 0)
        {
            return $"{WindowsDirectorySeparator}{WindowsDirectorySeparator}" 
                   + Path.GetDirectoryName(server) 
                   + WindowsDirectorySeparator 
                   + path.Replace(':', '$');
        }
        
        return $"{WindowsDirectorySeparator}{WindowsDirectorySeparator}" 
               + server + WindowsDirectorySeparator 
               + path.Replace(':', '$');
    }

    /// <summary>
    /// Выполняет добавление слэша в конец пути, если его нет.
    /// </summary>
    /// <remarks>
    /// Получаем следующий результат /p1 -> /p1\, /p1/ -> /p1\, null -> string.Empty</remarks>
    /// <param name="path">Путь.</param>
    /// <returns></returns>
    public static string AddBackslash(string path)
    {
        // Null becomes empty, and whitespace-only input is returned unchanged with no separator
        // appended.
        if (string.IsNullOrWhiteSpace(path))
        {
            return path ?? string.Empty;
        }

        return RemoveBackslash(path) + WindowsDirectorySeparator;
    }

    /// <summary>
    /// Удаляет слэш в конце пути, если он есть.
    /// </summary>
    /// <remarks>
    /// Получаем следующий результат /p1 -> /p1, /p1/ -> /p1, null -> null</remarks>
    /// <returns></returns>
    public static string RemoveBackslash(string path)
    {
        // All trailing '\', platform and alternate separators are trimmed, so /p1// becomes /p1.
        return path?.TrimEnd(WindowsDirectorySeparator, Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
    }

    /// <summary>
    /// Выполняет получение относительного пути.
    /// </summary>
    /// <param name="relativeTo">Путь до которого относителен путь.</param>
    /// <param name="path">Путь.</param>
    /// <returns>Путь.</returns>
    public static string GetRelativePath(string relativeTo, string path)
    {
        // The trailing separator makes Uri treat relativeTo as a directory; otherwise its last
        // segment would be dropped. Both arguments must be absolute, or Uri throws
        // UriFormatException. Example: C:\a\b and C:\a\b\c\d.txt give c\d.txt.
        var baseUri = new Uri(AddBackslash(relativeTo));
        var pathUri = new Uri(path);
        return baseUri.MakeRelativeUri(pathUri).ToString().Replace('/', Path.DirectorySeparatorChar);
    }
}
