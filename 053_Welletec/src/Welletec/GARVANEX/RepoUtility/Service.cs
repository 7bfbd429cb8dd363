namespace Welletec.GARVANEX.RepoUtility
{
    /// <summary>
    /// The hosted service of the utility (run as a Windows service or systemd unit): keeps the
    /// consoles list saved while the host runs and when it stops.
    /// </summary>
    public class Service : BackgroundService
    {
        private readonly ILogger<Service> _logger;

        public Service(ILogger<Service> logger)
        {
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            _logger.LogInformation("Служба репозитория запущена.");
            try
            {
                while (!stoppingToken.IsCancellationRequested)
                {
                    await Task.Delay(TimeSpan.FromMinutes(10), stoppingToken);
                    Program.SaveConsolesList(_logger);
                }
            }
            catch (OperationCanceledException) { }
            Program.SaveConsolesList(_logger);
            _logger.LogInformation("Служба репозитория остановлена.");
        }
    }
}
