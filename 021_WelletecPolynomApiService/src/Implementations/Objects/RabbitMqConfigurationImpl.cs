/*
 * Adapts a RabbitMQ broker configuration from the wrapper layer to the API's index-based property
 * and operation model. Each override first offers the index to the base broker configuration and
 * only checks the RabbitMQ members (VirtualHost, UseSsl, SslConfiguration, CheckConnection) if the
 * base did not handle it. In this class, writes cover VirtualHost and UseSsl, while
 * SslConfiguration is only read, as API object data. Property-change notifications from the
 * wrapped object become queued property events keyed by the matching meta member.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.RabbitMq;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;
using RabbitMQ.Client.Exceptions;
using System;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
	internal sealed class RabbitMqConfigurationImpl : BrokerConfigurationImpl, IRabbitMqConfigurationImpl, IBrokerConfigurationImpl, IObjectImpl, IEntityImpl
	{
		public IRabbitMqConfiguration RabbitMqConfiguration { get; }

		internal RabbitMqConfigurationImpl(ObjectManager objectManager, IRabbitMqConfiguration fullMdmRabbitMqConfiguration) :
			base(objectManager, Meta.RabbitMqConfiguration, fullMdmRabbitMqConfiguration)
		{
			RabbitMqConfiguration = fullMdmRabbitMqConfiguration;
		}

		public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			// The `||` short-circuits, so CheckConnection is tried only when the base declines the
			// index. It then calls the wrapped object's own CheckConnection and hands the result
			// to ReturnResult; any other index yields false.
			return base.ExecuteOperation(operationImpl, index) ||
				(Meta.RabbitMqConfiguration.CheckConnection.Match(index) && operationImpl.ReturnResult(RabbitMqConfiguration.CheckConnection()));
		}

		protected override bool GetValue(byte index, out object value)
		{
			if (base.GetValue(index, out value))
			{
				return true;
			}
			if (Meta.RabbitMqConfiguration.VirtualHost.Match(index))
			{
				value = RabbitMqConfiguration.VirtualHost;
				return true;
			}
			if (Meta.RabbitMqConfiguration.UseSsl.Match(index))
			{
				value = RabbitMqConfiguration.UseSsl;
				return true;
			}
			if (Meta.RabbitMqConfiguration.SslConfiguration.Match(index))
			{
				// The nested SSL configuration goes through ObjectManager and is returned as API
				// object data rather than as the wrapper object itself.
				value = ObjectManager.GetApiObjectData(RabbitMqConfiguration.SslConfiguration);
				return true;
			}

			return false;
		}

		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value))
			{
				return true;
			}
			if (Meta.RabbitMqConfiguration.VirtualHost.Match(index))
			{
				// A direct cast, so a non-string value throws InvalidCastException; null passes
				// and is compared like any string.
				var change = (string)value;
				// Assigning only on a real change keeps an unchanged value from reaching the
				// wrapped setter.
				if (RabbitMqConfiguration.VirtualHost != change)
				{
					RabbitMqConfiguration.VirtualHost = change;
				}
				// Reports the index as handled even when nothing was assigned.
				return true;
			}
			if (Meta.RabbitMqConfiguration.UseSsl.Match(index))
			{
				// Unboxing throws on null or on a non-bool value.
				var change = (bool)value;
				if (RabbitMqConfiguration.UseSsl != change)
				{
					RabbitMqConfiguration.UseSsl = change;
				}
				return true;
			}
			return false;
		}

		protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
		{
			base.ProcessPropertyChangedEvent(publisher, propertyName);
			// Names not listed here are ignored; the base call above has already dealt with its
			// own members.
			switch (propertyName)
			{
				case nameof(IRabbitMqConfiguration.VirtualHost):
					EnqueuePropertyEvent(Meta.RabbitMqConfiguration.VirtualHost);
					break;
				case nameof(IRabbitMqConfiguration.UseSsl):
					EnqueuePropertyEvent(Meta.RabbitMqConfiguration.UseSsl);
					break;
				case nameof(IRabbitMqConfiguration.SslConfiguration):
					EnqueuePropertyEvent(Meta.RabbitMqConfiguration.SslConfiguration);
					break;
			}
		}

		public override bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
		{
			if (base.ExecuteOperationManualRealization(operationImpl, index))
			{
				return true;
			}

			// This path tests the connection itself rather than calling the wrapped
			// CheckConnection: the check succeeds only if configuring a fresh consumer throws
			// nothing.
			if (Meta.RabbitMqConfiguration.CheckConnection.Match(index))
			{
				bool result;
				var consumer = new RabbitMqConsumer(null);
				try
				{
					consumer.Configure(ObjectManager);
					result = true;
				}
				catch (Exception e)
				{
					result = false;
					// Client failures arrive wrapped; only the RabbitMQ client message is logged
					// for them, and any other exception is logged whole. Either way the exception
					// is swallowed and the result is false.
					var clientException = e.InnerException as RabbitMQClientException;
					if (clientException != null)
					{
						Logger.Current.Error(clientException.Message);
					}
					else
					{
						Logger.Current.Error(e);
					}
				}
				finally
				{
					// Runs on success and on failure, so the temporary consumer is closed before
					// the result is returned.
					consumer.Close();
				}

				return operationImpl.ReturnResult(result);
			}
			return false;
		}
	}
}
