/*
 * Builds the external authorization objects through the registry and links them: an SSL
 * configuration is attached to a broker configuration, which is then attached to the integration.
 */
namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.Deployment
{
    public class ExternalAuthorizationModelDeployer
    {
        public static void Deploy(IExternalAuthorizationModelRegistry registry)
        {
          
            var integration = registry.CreateExternalAuthorizationIntegration();
            var config = registry.CreateRabbitConfiguration();
            var sslConfiguration = registry.CreateSslConfiguration();
            config.SetSslConfiguration(sslConfiguration);
            integration.SetBrokerConfiguration(config);
        }
    }
}
