/*
 * Gives access to the security model's external-authorization, RabbitMQ and SSL configuration
 * objects. Each one is fetched as a data object from the core object manager and wrapped through
 * the security model factory. Deploy hands the registry to the deployer, and the static Create
 * wires a members factory to a new registry.
 */
using System;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.Deployment;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
	public class ExternalAuthorizationModelRegistry : ModelRegistry, IExternalAuthorizationModelRegistry
	{
		public ExternalAuthorizationModelRegistry(ISecurityModelFactory modelFactory, ICoreObjectManager objectManager)
			: base(modelFactory, objectManager)
		{
			ModelObjectsFactory = modelFactory;
		}

		public ISecurityModelFactory ModelObjectsFactory { get; }

		public void Deploy()
		{
			ExternalAuthorizationModelDeployer.Deploy(this);
		}
		/// <summary>
		/// This property and RabbitMqConfiguration build a new wrapper on every read rather than
		/// caching one.
		/// </summary>
		public IExternalAuthorization ExternalAuthorization => CreateExternalAuthorizationIntegration();

		public IRabbitMqConfiguration RabbitMqConfiguration => CreateRabbitConfiguration();

		public IRabbitMqConfiguration CreateRabbitConfiguration()
		{
			var rabbitMqConfigurationData = _objectManager.Instance<RabbitMqConfigurationData>();
			return (IRabbitMqConfiguration)ModelObjectsFactory.Create(rabbitMqConfigurationData);
		}
		public ISslConfiguration CreateSslConfiguration()
		{
			var sslConfigurationData = _objectManager.Instance<SslConfigurationData>();
			return (ISslConfiguration)ModelObjectsFactory.Create(sslConfigurationData);
		}
		public IExternalAuthorization CreateExternalAuthorizationIntegration()
		{
			var dataObject = _objectManager.Instance<ExternalAuthorizationData>();
			return ModelObjectsFactory.CreateExternalAuthorization(dataObject);
		}


		/// <summary>
		/// The members factory is initialised with the registry only after the registry exists,
		/// since Init takes it; this method does not keep the factory itself.
		/// </summary>
		public static IExternalAuthorizationModelRegistry Create(IObjectSpace objectSpace, ISecurityModelFactory factory)
		{
			var collectionWrappersFactory = new MembersFactory(objectSpace.SubscriptionsManager);

			var objectManager = objectSpace.CoreObjectManager;

			var registry = new ExternalAuthorizationModelRegistry(factory, objectManager);

			collectionWrappersFactory.Init(registry);

			return registry;
		}

		/// <summary>
		/// Disposes the model factory only when it implements IDisposable; otherwise nothing is
		/// released.
		/// </summary>
		public void Dispose()
		{
			(ModelObjectsFactory as IDisposable)?.Dispose();
		}
	}
}
