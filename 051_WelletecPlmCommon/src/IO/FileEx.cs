using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WPath = System.IO.Path;

namespace Welletec.Plm.Common.IO;

/// <summary>
/// Класс расширяющий функционал класса <see cref="System.IO.File"/>.
/// </summary>
[Obsolete("Устаревший класс, назначенный к удалению")]
public static class FileEx
{
    /// <summary>
    /// Opens filePath or, when that fails with an IOException such as a lock held elsewhere, the
    /// first of name_1.ext through name_25.ext that opens. At most 26 names are tried, e.g.
    /// C:\d\a.txt, then C:\d\a_1.txt, C:\d\a_2.txt. newPath holds the name that opened, or the last
    /// one tried when the exception is rethrown. With the default FileMode.Create, an existing file
    /// that opens is truncated, not skipped.
    /// </summary>
    public static FileStream OpenNotUsedFile(
        string filePath,
        out string newPath,
        FileMode mode = FileMode.Create,
        FileAccess access = FileAccess.ReadWrite,
        FileShare share = FileShare.None,
        bool ignoreReadOnly = true)
    {
        // For a root such as C:\ this returns null, and Path.Combine then throws
        // ArgumentNullException before any attempt. A bare file name gives an empty directory, so
        // the candidates stay relative.
        var dirPath = WPath.GetDirectoryName(filePath);
        var fileName = WPath.GetFileNameWithoutExtension(filePath);
        var ext = WPath.GetExtension(filePath);
        var i = 0;
        while (true)
        {
            // The suffix goes before the extension, and attempt 0 uses the name unchanged.
            newPath = WPath.Combine(dirPath, fileName + (i > 0 ? "_" + i + ext : ext));
            try
            {
                // mw is disposed on return, after Open has produced the stream. The read-only flag
                // is therefore put back while the returned stream stays open with the access it
                // was granted.
                using var mw = MakeWritable(newPath, ignoreReadOnly);
                return Open(newPath, mode, access, share, ignoreReadOnly);
            }
            catch (IOException)
            {
                // Only IOException moves on to the next name; other exceptions, e.g.
                // UnauthorizedAccessException, leave at once. DirectoryNotFoundException is an
                // IOException, so a missing directory is retried all 26 times before it surfaces.
                if (i >= 25)
                    throw;
            }
            i++;
        }
    }

    /// <summary>
    /// A null result is allowed in a using statement: C# skips Dispose for null, so callers need no
    /// branch.
    /// </summary>
    private static ReadOnlyChecker MakeWritable(string path, bool makeWritable = true)
    {
        return makeWritable ? new ReadOnlyChecker(path) : null;
    }

    /// <summary>
    /// Trims every trailing platform separator and appends exactly one: C:\d\\ becomes C:\d\. The
    /// alternate '/' is not trimmed, and null throws NullReferenceException.
    /// </summary>
    public static string NormalDir(string path)
    {
        return $"{path.TrimEnd(WPath.DirectorySeparatorChar)}{WPath.DirectorySeparatorChar}";
    }

    /// <summary>
    /// Clears the read-only attribute of an existing file for the lifetime of the instance and
    /// restores it on Dispose. A missing path makes it a no-op.
    /// </summary>
    private class ReadOnlyChecker : IDisposable
    {
        private readonly FileInfo _info;
        private readonly bool _readOnlyState;

        public ReadOnlyChecker(string path)
        {
            _info = new FileInfo(PathEx.MakeLong(path));
            // A file that does not exist yet is left alone, so a file created inside the using
            // scope ends up writable.
            if (!_info.Exists)
                _info = null;

            if (_info != null)
            {
                // The original state is kept so Dispose only re-sets the flag on files that had
                // it. Files that were already writable are never marked read-only.
                _readOnlyState = _info.IsReadOnly;
                _info.IsReadOnly = false;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_info == null || !_readOnlyState)
                return;

            // FileInfo caches its state, so Refresh is needed to see a delete or move done inside
            // the scope. Setting IsReadOnly on a missing file throws FileNotFoundException, which
            // the Exists check avoids after Delete.
            _info.Refresh();
            if (_info.Exists)
                _info.IsReadOnly = true;
        }

        #endregion
    }

    /// <summary>
    /// Получает размер файла. Если файл не найден, генерируется исключение.
    /// </summary>
    /// <returns></returns>
    public static long GetSize(string path)
    {
        return new FileInfo(PathEx.MakeLong(path)).Length;
    }

    /// <summary>
    /// Выполняет получение контрольной суммы по алогиритму CRC32 для файла.
    /// Если файл не найден или к нему нет доступа, генерится исключение.
    /// </summary>
    public static uint GetCrc32(string path)
    {
        using var fs = OpenRead(path);
        return Crc32.ComputeHash(fs);
    }

    /// <summary>
    /// Возвращает значение, указывающее, является ли файл, доступный только для чтения.
    /// </summary>
    /// <param name="path">Путь к файлу.</param>
    public static bool IsReadOnly(string path)
    {
        // For a path that does not exist, FileInfo.IsReadOnly returns true rather than throwing.
        var fileInfo = new FileInfo(PathEx.MakeLong(path));
        return fileInfo.IsReadOnly;
    }

    /// <summary>
    /// Устанавливает значение, указывающее, доступен ли файл только для чтения.
    /// </summary>
    /// <param name="path">Путь к файлу.</param>
    /// <param name="readOnly">Значение <c>true</c>, предоставляющее доступ только для чтения; в противном случае — <c>false</c>.</param>
    public static void SetReadOnly(string path, bool readOnly)
    {
        var fileInfo = new FileInfo(PathEx.MakeLong(path));
        // Because a missing file reads as read-only, SetReadOnly(path, true) on a missing file
        // does nothing. SetReadOnly(path, false) on a missing file throws FileNotFoundException
        // from the setter.
        if (fileInfo.IsReadOnly != readOnly)
        {
            fileInfo.IsReadOnly = readOnly;
        }
    }

    /// <summary>
    /// Добавляет в указанный файл указанные строки с использованием кодировки UTF-8 и затем закрывает файл.
    /// Если файл не существует, он создается.
    /// </summary>
    /// <param name="path">Расположение файла для добавления. </param>
    /// <param name="contents">Список строк для добавления в файл. </param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void AppendAllLines(string path, IEnumerable<string> contents, bool ignoreReadOnly = true)
    {
        // The flag is cleared only while the append runs and is restored afterwards. A file
        // created by the append stays writable.
        using (MakeWritable(path, ignoreReadOnly))
            File.AppendAllLines(PathEx.MakeLong(path), contents);
    }

    /// <summary>
    /// Добавляет указанные строки к файлу, используя указанную кодировку, и затем закрывает файл. Если файл не существует, он создается.
    /// </summary>
    /// <param name="path">Расположение файла для добавления. </param>
    /// <param name="contents">Список строк для добавления в файл. </param>
    /// <param name="encoding">Кодирование символов для использования. </param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void AppendAllLines(string path, IEnumerable<string> contents, Encoding encoding, bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly))
            File.AppendAllLines(PathEx.MakeLong(path), contents, encoding);
    }

    /// <summary>
    /// Открытие файла, добавление указанной строки к файлу, а затем закрытие файла.
    /// Если файл не существует, он будет создан.
    /// </summary>
    /// <param name="path">Файл, к которому надо добавить. </param>
    /// <param name="contents">Подлежащие записи символы. </param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void AppendAllText(string path, string contents, bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly))
            File.AppendAllText(PathEx.MakeLong(path), contents);
    }

    /// <summary>
    /// Открытие файла, добавление указанной строки к файлу, а затем закрытие файла.
    /// Если файл не существует, он будет создан.
    /// </summary>
    /// <param name="path">Файл, к которому надо добавить. </param>
    /// <param name="contents">Подлежащие записи символы. </param>
    /// <param name="encoding">Кодирование символов для использования. </param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void AppendAllText(string path, string contents, Encoding encoding, bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly))
            File.AppendAllText(PathEx.MakeLong(path), contents, encoding);
    }

    /// <summary>
    /// Создает объект <see cref="System.IO.StreamWriter"/>, добавляет UTF-8-кодированный текст к существующему файлу с указанным путем или создает объект нового файла.
    /// </summary>
    /// <param name="path">Файл для добавления или создания файла, содержащего текст.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    /// <returns>Объект <see cref="System.IO.StreamWriter"/>, доступный для записи UTF-8-кодированного текста.</returns>
    public static StreamWriter AppendText(string path, bool ignoreReadOnly = true)
    {
        // The checker is disposed as the writer is returned, so the flag may be back on while the
        // caller still writes through it.
        using (MakeWritable(path, ignoreReadOnly))
            return File.AppendText(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Копирование существующего файла в новый файл, при этом перезапись существующего файла запрещается.
    /// </summary>
    /// <param name="sourceFileName">Файл для копирования.</param>
    /// <param name="destFileName">Имя копируемого файла.</param>
    public static void Copy(string sourceFileName, string destFileName)
    {
        // This overload always clears the destination flag; ignoreReadOnly is not offered.
        // File.Copy still throws IOException if the destination exists, and Dispose then restores
        // its flag.
        using (MakeWritable(destFileName))
            File.Copy(PathEx.MakeLong(sourceFileName), PathEx.MakeLong(destFileName));
    }

    /// <summary>
    /// Копирование существующего файла в новый файл. Разрешается перезапись существующего файла.
    /// </summary>
    /// <param name="sourceFileName">Файл для копирования. </param>
    /// <param name="destFileName">Имя копируемого файла.</param>
    /// <param name="overwrite">Значение <c>true</c>, чтобы разрешить перезапись существующего файла; в противном случае — <c>false</c>.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void Copy(string sourceFileName, string destFileName, bool overwrite, bool ignoreReadOnly = true)
    {
        // Clearing the flag lets overwrite replace a read-only destination. Dispose then sets
        // read-only on the new copy, because the old file had it.
        using (MakeWritable(destFileName, ignoreReadOnly))
            File.Copy(PathEx.MakeLong(sourceFileName), PathEx.MakeLong(destFileName), overwrite);
    }

    /// <summary>
    /// Создает файл в указанном пути.
    /// </summary>
    /// <param name="path">Путь и имя создаваемого файла.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    /// <returns>
    /// Объект <see cref="System.IO.FileStream"/>, используемый для записи в файл.
    /// </returns>
    public static FileStream Create(string path, bool ignoreReadOnly = true)
    {
        // As with AppendText, the flag is restored while the returned stream is still open.
        using (MakeWritable(path, ignoreReadOnly))
            return File.Create(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Удаляет файл, с установленным или без установленного атрибутом
    /// <see cref="System.IO.FileAttributes.ReadOnly"/>, по указанному пути.
    /// Исключение возникает, если указанный путь является каталогом.
    /// </summary>
    /// <param name="path">Имя удаляемого файла.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void Delete(string path, bool ignoreReadOnly = true)
    {
        // File.Delete refuses read-only files, hence the flag is cleared first. After deletion
        // Refresh reports the file missing, so nothing is restored.
        using (MakeWritable(path, ignoreReadOnly))
            File.Delete(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Returns false for any exception, including failures while clearing the flag. A file that is
    /// already missing returns true, since File.Delete does not throw for it.
    /// </summary>
    public static bool TryDelete(string path, bool ignoreReadOnly = true)
    {
        try
        {
            using (MakeWritable(path, ignoreReadOnly))
                File.Delete(PathEx.MakeLong(path));
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Определяет, существует ли указанный файл.
    /// </summary>
    /// <param name="path">Проверяемый файл.</param>
    /// <returns>
    /// Значение <c>true</c>, если вызывающий объект имеет требуемые разрешения и filepath содержит имя существующего файла; в противном случае — <c>false</c>.
    /// </returns>
    public static bool Exists(string path)
    {
        // MakeLong passes null and empty through, so those reach File.Exists unchanged and give
        // false. A directory also gives false.
        return File.Exists(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Получает <see cref="FileAttributes"/> указанного файла.
    /// </summary>
    /// <param name="path">Путь к файлу.</param>
    /// <returns>
    /// <see cref="FileAttributes"/> файла по пути <paramref name="path"/>.
    /// </returns>
    public static FileAttributes GetAttributes(string path)
    {
        return File.GetAttributes(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Возвращает дату и время создания указанного файла или каталога.
    /// </summary>
    /// <param name="path">Файл или каталог для проверки даты и времени создания.</param>
    /// <returns>
    /// Дата и время создания указанного файла или каталога. Это значение выражено в местном времени.
    /// </returns>
    public static DateTime GetCreationTime(string path)
    {
        return File.GetCreationTime(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Возвращает дату и время создания указанного файла или каталога, выраженные во всемирном координированном времени (UTC).
    /// </summary>
    /// <param name="path">Файл или каталог для проверки даты и времени создания.</param>
    /// <returns>
    /// Дата и время создания указанного файла или каталога. Это значение выражено во всемирном времени UTC.
    /// </returns>
    public static DateTime GetCreationTimeUtc(string path)
    {
        return File.GetCreationTimeUtc(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Возвращает значение, указывающее, когда последний раз указанный файл или каталог был получен местным владельцем.
    /// </summary>
    /// <param name="path">Файл или каталог для проверки сведений о доступе.</param>
    /// <returns>
    /// Значение, указывающее, когда последний раз указанный файл или каталог был получен местным владельцем.
    /// Это значение выражено в местном времени.
    /// </returns>
    public static DateTime GetLastAccessTime(string path)
    {
        return File.GetLastAccessTime(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Возвращает значение, указывающее, когда в последний раз указанный файл или каталог был получен местным владельцем.
    /// Это значение выражено во всемирном времени.
    /// </summary>
    /// <param name="path">Файл или каталог для проверки сведений о доступе.</param>
    /// <returns>
    /// Значение, указывающее, когда последний раз указанный файл или каталог был получен местным владельцем.
    /// Это значение выражено во всемирном времени.
    /// </returns>
    public static DateTime GetLastAccessTimeUtc(string path)
    {
        return File.GetLastAccessTimeUtc(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Возвращает дату и время последней записи в указанный файл или каталог.
    /// </summary>
    /// <param name="path">Файл или каталог для проверки сведений о записи.</param>
    /// <returns>
    /// Значение, указывающее, когда последний раз указанный файл или каталог был записан информацией в местном времени.
    /// </returns>
    public static DateTime GetLastWriteTime(string path)
    {
        return File.GetLastWriteTime(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Возвращает значение, указывающее, когда в последний раз указанный файл или каталог был записан информацией во всемирном времени.
    /// </summary>
    /// <param name="path">Файл или каталог для проверки сведений о записи.</param>
    /// <returns>
    /// Значение, указывающее, когда последний раз указанный файл или каталог был записан информацией во всемирном времени.
    /// </returns>
    public static DateTime GetLastWriteTimeUtc(string path)
    {
        return File.GetLastWriteTimeUtc(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Перемещение указанного файла в новое расположение.
    /// </summary>
    /// <param name="sourceFileName">Перемещаемый файл.</param>
    /// <param name="destFileName">Новый путь к файлу.</param>
    public static void Move(string sourceFileName, string destFileName)
    {
        File.Move(PathEx.MakeLong(sourceFileName), PathEx.MakeLong(destFileName));
    }

    /// <summary>
    /// Перемещение указанного файла в новое расположение, с заменой или без замены целевого файла,
    /// если он существует.
    /// </summary>
    /// <param name="sourceFileName">Перемещаемый файл.</param>
    /// <param name="destFileName">Новый путь к файлу.</param>
    /// <param name="overwrite"><c>true</c> для перезаписи файла, если он существует; в противном случае — <c>false</c>.</param>
    public static void Move(string sourceFileName, string destFileName, bool overwrite)
    {
        // Delete clears a read-only flag on the destination so it can be removed before the move.
        if (overwrite && Exists(destFileName))
            Delete(destFileName);
        File.Move(PathEx.MakeLong(sourceFileName), PathEx.MakeLong(destFileName));
    }

    /// <summary>
    /// Открывает файл в определенном режиме.
    /// </summary>
    /// <param name="path">Путь к файлу для открытия.</param>
    /// <param name="mode">Параметр значения <see cref="System.IO.FileMode"/>, определяющего способ открытия или создания файла.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    /// <returns>
    /// Объект <see cref="System.IO.FileStream"/>, неограниченный доступ для чтения и записи в указанный файл.
    /// </returns>
    public static FileStream Open(string path, FileMode mode, bool ignoreReadOnly = true)
    {
        // File.Open without an access argument opens for read and write, so the flag is cleared
        // whenever ignoreReadOnly is set.
        using (MakeWritable(path, ignoreReadOnly))
            return File.Open(PathEx.MakeLong(path), mode);
    }

    /// <summary>
    /// Открывает файл, при этом <see cref="System.IO.FileStream"/> предоставляет разрешения
    /// доступа, указанные параметром access.
    /// </summary>
    /// <param name="path">Путь к файлу для открытия. </param>
    /// <param name="mode">Параметр значения <see cref="System.IO.FileMode"/>, определяющего способ открытия или создания файла.</param>
    /// <param name="access">Параметр значения <see cref="System.IO.FileAccess"/>, определяющий способ доступа к файлу.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>, если <see cref="System.IO.FileAccess"/> отличный от <see cref="System.IO.FileAccess.Read"/>.</param>
    /// <returns>Объект <see cref="System.IO.FileStream"/>, доступный для доступа в соответствии со значением параметра access.</returns>
    public static FileStream Open(string path, FileMode mode, FileAccess access, bool ignoreReadOnly = true)
    {
        // A read-only file can be opened for reading as is, so Read access never touches the
        // attribute.
        using (MakeWritable(path, ignoreReadOnly && access != FileAccess.Read))
            return File.Open(PathEx.MakeLong(path), mode, access);
    }

    /// <summary>
    /// Открывает файл. При этом <see cref="System.IO.FileStream"/> предоставляет разрешения доступа, указанные параметром access,
    /// а также разрешения на чтение, запись или чтение и
    /// запись для файла, указанного параметром share.
    /// </summary>
    /// <param name="path">Путь к файлу для открытия. </param>
    /// <param name="mode">Параметр значения <see cref="System.IO.FileMode"/>, определяющего способ открытия или создания файла.</param>
    /// <param name="access">Параметр значения <see cref="System.IO.FileAccess"/>, определяющий способ доступа к файлу.</param>
    /// <param name="share">Параметр значения <see cref="System.IO.FileShare"/>, определяющий способ открытия файла для других дескрипторов.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>, если <see cref="System.IO.FileAccess"/> отличный от <see cref="System.IO.FileAccess.Read"/>.</param>
    /// <returns>Объект <see cref="System.IO.FileStream"/>, доступный для доступа в соответствии со значением параметра access и закрытый для других потоков в соответствии со значением параметра share.</returns>
    public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share,
        bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly && access != FileAccess.Read))
            return File.Open(PathEx.MakeLong(path), mode, access, share);
    }

    /// <summary>
    /// Открывает существующий файл для чтения.
    /// </summary>
    /// <param name="path">Файл для открытия для чтения.</param>
    /// <returns>Объект FileStream только для чтения для указанного пути.</returns>
    public static FileStream OpenRead(string path)
    {
        // Reading needs no checker: read-only files open for read without clearing the flag.
        return File.OpenRead(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Считывает содержимое файла в массив байтов.
    /// </summary>
    /// <param name="path">Файл для открытия для чтения.</param>
    /// <returns>Массив байтов с содержимым файла.</returns>
    public static byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(PathEx.MakeLong(path));
    }

    /// <summary>
    /// Задает дату и время создания для указанного файла.
    /// </summary>
    /// <param name="path">Файл для хранения файлов или каталогов, включая путь.</param>
    /// <param name="creationTime">Дата и время Date и Time, указывающие на создаваемые файлы или каталоги.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void SetCreationTime(string path, DateTime creationTime, bool ignoreReadOnly = true)
    {
        // The flag is cleared only while the timestamp is written, so the file keeps its read-only
        // state afterwards.
        using (MakeWritable(path, ignoreReadOnly))
            File.SetCreationTime(PathEx.MakeLong(path), creationTime);
    }

    /// <summary>
    /// Устанавливает дату и время создания для указанного файла в UTC.
    /// </summary>
    /// <param name="path">Файл для установки этих значений.</param>
    /// <param name="creationTimeUtc">Значение <see cref="System.DateTime"/>, содержащее дату и время создания файла UTC.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void SetCreationTimeUtc(string path, DateTime creationTimeUtc, bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly))
            File.SetCreationTimeUtc(PathEx.MakeLong(path), creationTimeUtc);
    }

    /// <summary>
    /// Устанавливает дату и время последнего получения местным владельцем для указанного файла.
    /// </summary>
    /// <param name="path">Файл для хранения файлов или каталогов, включая путь.</param>
    /// <param name="lastAccessTime">Дата и время файлов и каталогов Date and Time.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void SetLastAccessTime(string path, DateTime lastAccessTime, bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly))
            File.SetLastAccessTime(PathEx.MakeLong(path), lastAccessTime);
    }

    /// <summary>
    /// Устанавливает дату и время последнего получения локальным владельцем для указанного файла.
    /// </summary>
    /// <param name="path">Файл для хранения файлов или каталогов, включая путь.</param>
    /// <param name="lastAccessTimeUtc">Значение <see cref="System.DateTime"/>, содержащее дату и время UTC, когда файл освобождается.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void SetLastAccessTimeUtc(string path, DateTime lastAccessTimeUtc, bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly))
            File.SetLastAccessTimeUtc(PathEx.MakeLong(path), lastAccessTimeUtc);
    }

    /// <summary>
    /// Устанавливает дату и время последней записи для указанного файла.
    /// </summary>
    /// <param name="path">Файл для хранения файлов или каталогов, включая путь.</param>
    /// <param name="lastWriteTime">Дата и время DateTime, когда файлы и каталоги записываются в место сохранения.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void SetLastWriteTime(string path, DateTime lastWriteTime, bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly))
            File.SetLastWriteTime(PathEx.MakeLong(path), lastWriteTime);
    }

    /// <summary>
    /// Устанавливает дату и время последней записи для указанного файла.
    /// </summary>
    /// <param name="path">Файл для установки этих значений.</param>
    /// <param name="lastWriteTimeUtc">Значение DateTime, содержащее дату и время файла UTC.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void SetLastWriteTimeUtc(string path, DateTime lastWriteTimeUtc, bool ignoreReadOnly = true)
    {
        using (MakeWritable(path, ignoreReadOnly))
            File.SetLastWriteTimeUtc(PathEx.MakeLong(path), lastWriteTimeUtc);
    }

    /// <summary>
    /// Создает новый файл, записывает в файл указанный массив байтов и закрывает файл.
    /// </summary>
    /// <param name="path">Файл, в который производится запись.</param>
    /// <param name="bytes">Массив байтов, записываемый в файл.</param>
    /// <param name="ignoreReadOnly">Признак установки игнорирования файлов с атрибутом <see cref="System.IO.FileAttributes.ReadOnly"/>.</param>
    public static void WriteAllBytes(string path, byte[] bytes, bool ignoreReadOnly = true)
    {
        // Replaces the whole content; a read-only target gets its flag back after the write.
        using (MakeWritable(path, ignoreReadOnly))
            File.WriteAllBytes(PathEx.MakeLong(path), bytes);
    }
}
