/*
 * Starts the external authorization message loops for each configured storage that qualifies, and
 * keeps them running until they end. DoWorkAsync first disposes the consumer and producer pairs
 * left from an earlier call. It then opens an ObjectManager for each reachable storage and keeps
 * only those whose external authorization is in use and whose queue name is listed in the service
 * configuration. For each kept manager it builds a bounded queue shared by a RabbitMQ consumer and
 * producer, configures both from the manager, caches the pair by queue name and starts their
 * loops. The call returns once every loop has finished.
 */
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.StorageService;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Api.Service.ExternalAuthorization.TaskQueue;
using Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker;
using Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.RabbitMq;
using Welletec.Polynom.Engine.Orm;
using Welletec.Polynom.Engine.Storage;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using Welletec.Polynom.Engine.Orm.Interfaces;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;


namespace Welletec.Polynom.Api.Service.ExternalAuthorization;

public class ExternalAuthorizationProcessor : IExternalAuthorizationProcessor
{
    /// <summary>
    /// Holds the pairs started by the latest call, keyed by queue name, so that the next call can
    /// dispose them before it starts over.
    /// </summary>
    private Dictionary<string, (IMessageBrokerConsumer, IMessageBrokerProducer)> _cache = new();

    public async Task DoWorkAsync(CancellationToken cancellationToken)
    {
        try
        {
            if (_cache.Count != 0)
            {
                foreach (var (consumer, producer) in _cache.Values)
                {
                    consumer.Dispose();
                    producer.Dispose();
                }
                _cache = new();
            }

            var results = new List<(ObjectManager Manager, string QueueKey)>();

            var configuration = ConfigurationFactory.EnsureGet();
            var serviceConfiguration = ServiceConfigurationFactory.EnsureGet();
            foreach (var storage in configuration.Storages)
            {

                // A storage that uses integrated security gets its authorization info replaced
                // before the driver is built, and this changes the storage entry itself.
                if (storage.AuthorizationInfo.IntegratedSecurity)
                    storage.AuthorizationInfo = AuthorizationInfo.Create("", "");

                try
                {
                    var driver = DatabaseServiceFactory.CreateDriver(storage.ToDatabaseConfiguration());
                    var dbTools = DatabaseToolsFactory.Create(driver);
                    // A storage that can't be reached, or whose user access check fails, is
                    // skipped without logging.
                    if (!(dbTools.TryCheckConnection() && dbTools.TryCheckAccessUser()))
                        continue;

                    using var storageInfoRepository = StorageInfoFactory.Create(driver);
                    if (!storageInfoRepository.TryCheck())
                        continue;

                    var objectManager = new ObjectManager();
                    objectManager.OpenExternalAuthorization(driver, GetClientConnectionInfo());

                    var external = objectManager.ExternalAuthorizationModelRegistry.ExternalAuthorization;

                    var queueKey = external.BrokerConfiguration.QueueName;
                    // A manager that is not kept is disposed at once, while a kept one stays open
                    // for its consumer and producer.
                    if (external.Usage && serviceConfiguration.ExternalAuthorizationQueues.Contains(queueKey))
                        results.Add((objectManager, queueKey));
                    else
                        objectManager.Dispose();
                }
                catch(Exception ex)
                {
                    Logger.Current.Error(ex);
                }
            }

            const int queueSize = 1000;
            var integrationTasks = new List<Task>();
            foreach (var item in results)
            {
                var backgroundQueue = new BackgroundCasErrorQueue(queueSize);

                var consumer = new RabbitMqConsumer(backgroundQueue);
                var producer = new RabbitMqProducer();

                try
                {
                    consumer.Configure(item.Manager);
                    producer.Configure(item.Manager, backgroundQueue);
                    _cache.TryAdd(item.QueueKey, (consumer, producer));
                }
                catch (Exception ex)
                {
                    Logger.Current.Error(ex);
                    // If either configuration step fails, both objects are disposed and no loop is
                    // started for this queue.
                    consumer.Dispose(); producer.Dispose();
                    continue;
                }

                integrationTasks.Add(consumer.ConsumeAsync(cancellationToken));
                integrationTasks.Add(producer.DequeueAsync(cancellationToken));
            }
            // A fault in any loop surfaces only after all loops have ended, and it is written to
            // the console rather than to the logger.
            await Task.WhenAll(integrationTasks);
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex);
        }
    }

    private static ClientConnectionInfo GetClientConnectionInfo()
    {
        var process = System.Diagnostics.Process.GetCurrentProcess();
        return new ClientConnectionInfo
        {
            MachineName = System.Environment.MachineName,
            ProcessId = process.Id,
            ProcessName = process.ProcessName
        };
    }
}
