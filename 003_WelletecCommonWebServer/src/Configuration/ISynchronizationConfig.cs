/*
 * Read-only synchronization switch plus the RabbitMQ settings it uses.
 */
namespace Welletec.Common.Web.Server.Configuration
{
    public interface ISynchronizationConfig
    {
        bool IsEnabled { get; }
        IRabbitMqConfig RabbitMq { get; }
    }
}
