/*
 * Keeps a flat string-to-string map mirrored in a JSON file. The constructor loads the file once.
 * Every SetValue or RemoveValue changes the in-memory dictionary and then rewrites the whole file
 * under the same lock. Reads come only from memory, so changes other processes make to the file
 * after construction are not seen. A missing or unparsable file is overwritten with the current
 * contents, which are empty at that point. Write failures are only logged, so memory and disk can
 * drift apart.
 */
using System.Text.Json.Serialization;
using System.Text.Json;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.RepoUtility.Models.Helpers;

/// <summary>
/// Чтение и запись файла с данными string, string
/// </summary>
public class AnyData
{
    #region Поля
    string _filePath;
    private Dictionary<string, string> _dataPairs = new Dictionary<string, string>();
    private object _locker = new object();

    private Microsoft.Extensions.Logging.ILoggerFactory? _loggerFactory;
    private Microsoft.Extensions.Logging.ILogger? _logger;
    private readonly JsonSerializerOptions _options = new JsonSerializerOptions { WriteIndented = true };
    #endregion

    #region Конструкторы
    public AnyData( string filePath, Microsoft.Extensions.Logging.ILoggerFactory? loggerFactory )
    {
        _filePath = filePath;
        _loggerFactory = loggerFactory;
        _logger = _loggerFactory?.CreateLogger<AnyData>();
        Load();
    }
    #endregion

    #region Методы
    public string GetValue( string key )
    {
        // A missing key yields an empty string, so callers cannot tell a missing key from one
        // stored with an empty value.
        string result = string.Empty;
        if ( _dataPairs.TryGetValue( key, out var val ) )
        {
            result = val;
        }

        return result;
    }

    public void SetValue( string key, string value )
    {
        lock ( _locker )
        {
            _dataPairs[ key ] = value;
            Save();
        }
    }


    public void RemoveValue( string key )
    {
        lock ( _locker )
        {
            _dataPairs.Remove( key );
            Save();
        }
    }

    /// <summary>
    /// Загружает дополнительные данные из файла
    /// </summary>
    private void Load()
    {
        // The map is cleared first, so a failed read leaves it empty, and Save then overwrites the
        // file with an empty JSON object.
        lock ( _locker )
        {
            _dataPairs.Clear();

            if ( System.IO.File.Exists( _filePath ) )
            {
                try
                {
                    string text = File.ReadAllText( _filePath );
                    // A JSON null literal deserializes to null, which is replaced by an empty map.
                    _dataPairs = JsonSerializer.Deserialize<Dictionary<string, string>>( text, _options ) ?? new();
                    return;
                }
                catch
                {
                    Save();
                }
            }
            else
            {
                Save();
            }
        }
    }

    /// <summary>
    /// Called only from inside the _locker blocks of Load, SetValue and RemoveValue, and takes no
    /// lock itself; it rewrites the entire dictionary each time.
    /// </summary>
    private void Save()
    {
        try
        {
            string json = JsonSerializer.Serialize( _dataPairs, _options );
            File.WriteAllText( _filePath, json );
        }
        catch ( Exception ex )
        {
            _logger?.LogWarning( "Не удалось записать файл дополнительных данных: '" + _filePath + "'.\nПричина:\n\t" + ex.Message );
        }
    }
    #endregion

}

[Serializable]
public class DataPair
{
    public string Key = string.Empty;
    public string Value = string.Empty;
}
