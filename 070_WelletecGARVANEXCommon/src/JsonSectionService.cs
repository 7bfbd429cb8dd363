/*
 * Reads and writes one named top-level section of a JSON file as an object of type T. Read loads
 * the whole file as a JsonObject, takes the section node and deserializes it to T, first creating
 * the file with an empty object if it is missing. Write loads the same document, replaces only
 * that section with the serialized new value, writes the whole document back and then calls Read
 * to confirm the value reads again. Both return an error text instead of throwing, and failures go
 * to the optional logger and to CommonData's log.
 */
using System;
using System.DirectoryServices;
using Microsoft.Extensions.Logging;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace Welletec.GARVANEX.Common;

/// <summary>
/// Работает с определенной секцией в определенном файле json. 
/// Читает/пишет параметры
/// 
///     JsonSectionService<SmtpSettings> jss = new("SmtpSettings", "common-options.json", _logger);
/// </summary>
/// <typeparam name="T">  Класс параметров</typeparam>
/// <param name="section">Параметр "section" в записи { "{section}": { "параметр name": "параметр value"... } } json файла </param>
/// <param name="file">Имя файла json, в котором есть параметр "section". Файл должен лежать в CommonData.RootPath, например CommonData.RootPath/common-options.json</param>
/// <param name="logger">Если задан, то лог будет литься туда, иначе просто в консоль</param>
public class JsonSectionService<T> where T : class, new()
{
    public JsonSectionService(string section, string file, ILogger? logger = null)
    {
        this.section = section;
        this.file = file;
        this.logger = logger;
        // Resolved once against the current directory; all file reads and writes use this full
        // path.
        JustPath = new FileInfo(file).FullName;

    }
    
    private string JustPath = "";
    private readonly string section;
    private readonly string file;
    private ILogger? logger = null;

    public void SetLogger(ILogger logger)
    {
        this.logger = logger;
    }

    /// <summary>
    /// Static fields of a generic class exist once per closed type, so this lock is shared by all
    /// instances with the same T but not across different T.
    /// </summary>
    static object _fileLocker = new object();


    public (T? value, string error) Read()
    {
        if (!File.Exists(file))
        {
            lock (_fileLocker)
            {
                using (FileStream fileStream = File.Create(file))
                {
                    using (StreamWriter sw = new StreamWriter(fileStream))
                    {
                        // A new file gets an empty object, so the parse below succeeds and only
                        // the section lookup reports an error.
                        sw.WriteLine(@"{ }");
                    }
                }
            }
        }

        JsonObject? o;
        T? presPolicySettings = default;
        string err = "";
        try
        {
            o = JsonSerializer.Deserialize<JsonObject>(File.ReadAllText(JustPath));
            if (o != null)
            {
                // Example: for section "SmtpSettings" and file {"SmtpSettings":{"Host":"x"}}, res
                // is {"Host":"x"} and is deserialized to T with default options. A section whose
                // value is JSON null is reported as not found.
                if (o.TryGetPropertyValue(section, out JsonNode? verGridApplyData) &&
                    verGridApplyData != null)
                {
                    string res = verGridApplyData.ToString() ?? "";
                    try
                    {
                        presPolicySettings = JsonSerializer.Deserialize<T>(res);
                    }
                    catch
                    {
                        err = "Не удалось получить объект " + typeof(T).Name + " из этого: " + res;
                    }
                }
                else
                {
                    err = @"Не удалось получить найти секцию " +  section + " в файле " + file;
                }
            }
            else
            {
                err = @"Не удалось получить JsonObject из содержимого файла " + file;
            }


        }
        catch (Exception ex)
        {
            err = @"Не удалось получить JsonObject из содержимого файла " + file + @": " + ex.Message;
        }

        // Logging depends only on a null result, so each failure path above is logged once to each
        // sink.
        if (presPolicySettings == null)
        {
            logger?.LogErrorPlus($"JsonSectionService<{typeof(T)}>.Read: {err}");
            CommonData.LogErrorPlus($"JsonSectionService<{typeof(T)}>.Read: {err}");
        }

        return (presPolicySettings, err);
    }
    
    /// <summary>
    /// Записывает новые значения
    /// </summary>
    /// <param name="newValue">Новые параметры</param>
    /// <returns>Если success, то все в порядке, иначе сообщение об ошибке</returns>
    public (bool success, string message) Write(T newValue)
    {
        bool success = false;
        string message = "";

        lock (_fileLocker)
        {
        JsonObject? dataObj = null;
        try
        {
            string deserializeStr = "";
            lock (_fileLocker)
            {
                // Unlike Read, Write does not create a missing file: the read throws, the message
                // is set, and nothing is written.
                deserializeStr = File.ReadAllText(JustPath);
            }

            dataObj = JsonSerializer.Deserialize<JsonObject>(deserializeStr);
        }
        catch(Exception ex)
        {
            message = @"Не удалось получить JsonObject из содержимого файла " + file + @": " + ex.Message;
            logger?.LogErrorPlus($"JsonSectionService<{typeof(T)}>.Write: {message}");
            CommonData.LogErrorPlus($"JsonSectionService<{typeof(T)}>.Write: {message}");
        }

        if (dataObj != null)
        {
            if (newValue != null)
            {
                try
                {
                    // The section is serialized with default options, matching the default options
                    // Read uses to deserialize it; only the whole document is written with
                    // CommonSerializeOptions.
                    string str = JsonSerializer.Serialize(newValue);

                    dataObj[section] = JsonNode.Parse(str);

                    lock (_fileLocker)
                    {
                        File.WriteAllText(JustPath,
                                          JsonSerializer.Serialize(dataObj, CommonSerializeOptions.Get()));
                    }



                    CommonData.LogInfo($"JsonSectionService<{typeof(T)}>.Write : Данные сохранены в файле {@file}");
                    success = true;
                    message = "Данные сохранены в файле " + file;
                }
                catch (Exception ex)
                {
                    logger?.LogErrorPlus($"JsonSectionService<{typeof(T)}>.Write: {ex.Message}");
                    CommonData.LogErrorPlus($"JsonSectionService<{typeof(T)}>.Write: Не удается записать данные в файл {ex.Message}");
                    message = "Не удается записать данные в файл " + ex.Message;
                }
            }

            (T? newValueRetRead, string messageRetRead) = Read();
            if (newValueRetRead != null)
            {
                logger?.LogInfo("Настройки подключения прочитаны из " + file);
            }
            else
            {
                success = false;
                // The read-back error is appended on a new line after any earlier message.
                message += $"{(message.Empty() ? "" : "\n")}JsonSectionService<{typeof(T)}>.Write: Не удается перечитать данные из файла {file}: {messageRetRead}";
            }
        }


        }

        return (success, message);
    }

    /// <summary>
    /// Ждет пока освободится файл
    /// </summary>
    /// <param name="maxWaitTime"></param>
    /// <exception cref="FileLoadException"></exception>
    private void WaitFile(int maxWaitTime)
    {
        // Example: with maxWaitTime 250 the file is checked at about 0, 100 and 200 ms; after the
        // third wait waitT is 300, the loop ends and FileLoadException is thrown.
        int waitT = 0;
        do
        {
            if (IsFileReady(JustPath))
                return;

            Task.Delay(100).Wait();
            waitT += 100;
        } while (waitT < maxWaitTime);

        throw new FileLoadException("Файл занят другим процессом");
    }
    
    public bool IsFileReady(string filename)
    {
        // If the file can be opened for exclusive access it means that the file
        // is no longer locked by another process.

        if (!File.Exists(filename))
            throw new IOException("Файл не найден " + filename + "!");

        bool ret = false;
        try
        {
            using (FileStream inputStream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // An empty file also counts as not ready, as does any failure to open it
                // exclusively.
                ret = (inputStream.Length > 0);
            }
        }
        catch
        {

        }
        return ret;
    }


}
