/*
 * Service wrapper that creates the UpdaterActorSystem from the given NLog factory in its
 * constructor. Start builds that actor system and Stop terminates it.
 */
using NLog;
using Welletec.GARVANEX.Updater._4._8.Actors;

namespace Welletec.GARVANEX.Updater._4._8
{
  public class Worker
  {
    private UpdaterActorSystem _updaterActorSystem { get; set; }
    private LogFactory _logFactory { get; set; }
    private ILogger _logger { get; set; }
    public Worker(LogFactory loggerFactory)
    {
      _logFactory = loggerFactory;
      _logger = _logFactory.GetCurrentClassLogger();
      _updaterActorSystem = new UpdaterActorSystem(_logFactory);
    }

    /// <summary>
    /// Because this is async void, the caller returns at the first await and cannot observe when
    /// creation finishes or whether it failed.
    /// </summary>
    public async void Start()
    {
      _logger?.Info("--------------------- Start service ------------------");
      await _updaterActorSystem.CreateActorSystem();
    }

    public async void Stop()
    {
      _logger?.Info("--------------------- Stop service -------------------");
      await _updaterActorSystem.Terminate();
    }
  }
}
