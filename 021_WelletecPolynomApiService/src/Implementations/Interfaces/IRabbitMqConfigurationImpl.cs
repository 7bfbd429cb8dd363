/*
 * Specializes the broker configuration contract for RabbitMQ and exposes the
 * IRabbitMqConfiguration.
 */
using Welletec.Polynom.Wrapper.FullMdm;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces
{
	internal interface IRabbitMqConfigurationImpl : IBrokerConfigurationImpl
	{
		IRabbitMqConfiguration RabbitMqConfiguration { get; }
	}
}
