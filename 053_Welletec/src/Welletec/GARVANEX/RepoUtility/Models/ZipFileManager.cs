/*
 * Periodically deletes files older than one day, judged by creation time, from the zip package
 * directory and all its subdirectories. Start replaces any running timer with one that first fires
 * after five seconds and then every _timerPerion minutes. Stop disposes the timer.
 */
namespace Welletec.GARVANEX.RepoUtility.Models;

/// <summary>
/// Периодически удаляет архивы, созданные дольше чем время храниения файла
/// </summary>
public class ZipFileManager
{
    #region Fields
    private System.Threading.Timer? _timer;
    private Microsoft.Extensions.Logging.ILoggerFactory? _loggerFactory;
    private Microsoft.Extensions.Logging.ILogger? _logger;

    private readonly TimeSpan _filePeriod = TimeSpan.FromDays( 1 );
    private readonly long _timerPerion = 35;
    #endregion

    #region Public methods

    public ZipFileManager( Microsoft.Extensions.Logging.ILoggerFactory? loggerFactory )
    {
        _loggerFactory = loggerFactory;
        _logger = _loggerFactory?.CreateLogger<ZipFileManager>();
        _logger?.LogInformation( $"Создан ZipFileManager. Время храниения архивов: {_filePeriod.TotalHours} часов; Период проверки: {_timerPerion} мин." );
    }

    public void Start()
    {
        Stop();
        // The period is 60000 ms times 35, i.e. 35 minutes, and the callback runs on the thread
        // pool.
        _timer = new Timer( Update, null, 5000, 60000 * _timerPerion );
    }

    public void Stop()
    {
        _timer?.Dispose();
    }
    #endregion

    #region Private methods

    /// <summary>
    /// An exception on any file ends the pass, leaving the remaining old files until the next tick;
    /// a missing directory is skipped without logging.
    /// </summary>
    private void Update( object? state )
    {
        try
        {
        if ( !Directory.Exists( ServiceSettings.ZipPackagePath ) )
        {
            return;
        }

        string[] files = Directory.GetFiles( ServiceSettings.ZipPackagePath, "*", SearchOption.AllDirectories );

        if ( files.Length > 0 )
        {
            _logger?.LogDebug( $"В папке с архивами {files.Length} файлов" );
        }

        foreach ( var file in files )
        {
            var fileInfo = new FileInfo( file );
            // Both values use local time; for example, a file created 25 hours ago exceeds the
            // 24-hour period and is deleted.
            var timeFromCreate = DateTime.Now - fileInfo.CreationTime;
            if ( timeFromCreate > _filePeriod )
            {
                _logger?.LogInformation( $"Файл {file} удален, т.к. был создан {timeFromCreate.TotalHours} часов назад" );
                fileInfo.Delete();
            }
        }
        }
        catch ( Exception ex )
        {
            _logger?.LogError( ex, "Ошибка при удалении старых архивов" );
        }
    }
    #endregion

}
